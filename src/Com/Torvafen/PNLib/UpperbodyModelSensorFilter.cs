/*
 * Decides which sensor ids the upper-body setup uses. Ignore keeps the hub id 1 and ids 8 to 18,
 * and ignores every other id. GetSensorMode reports the upper-body combination mode. The expected
 * active count of 12 matches the twelve kept ids.
 */
using Com.Torvafen.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Torvafen.PNLib
{
	public class UpperbodyModelSensorFilter:IPNSensorFilter
	{
		#region IPNSensorFilter implementation

		public UpperbodyModelSensorFilter ()
		{
		}

		public bool Ignore (int sensorid)
		{
			const int hub=1;
			const int leftForeArm=8;
			const int rightForeArm=9;
			const int leftShoulder=10;
			const int leftUpperArm=11;
			const int leftHand=12;
			const int neck1=13;
			const int neck2=14;
			const int head=15;
			const int rightShoulder=16;
			const int rightUpperArm=17;
			const int rightHand=18;

			// Returning false keeps the sensor; any id outside this set, including 0 and negative
			// ids, makes Ignore return true.
			if (sensorid==hub ||
			    sensorid==leftForeArm ||
			    sensorid==rightForeArm ||
			    sensorid==leftShoulder || 
			    sensorid==leftUpperArm ||
			    sensorid==leftHand ||
			    sensorid==neck1 ||
			    sensorid==neck2 ||
			    sensorid==head ||
			    sensorid==rightShoulder||
			    sensorid==rightUpperArm||
			    sensorid==rightHand) {
				return false;
			}

			return true;
		}

		public PNLibCSharpImporter.SensorCombinationModes GetSensorMode ()
		{
			return PNLibCSharpImporter.SensorCombinationModes.SC_UpperBody;
		}

		public int GetExceptingActiveSensorCount(){
			// Must stay equal to the number of ids Ignore keeps: the hub plus eleven body sensors.
			return 12;
		}

		#endregion
	}
}
