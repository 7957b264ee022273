/*
 * Two sensor filters that tell a caller which sensor ids to skip, which combination mode to report
 * and how many sensors should be active. The arm filter keeps a fixed set of six ids chosen by the
 * hand given at construction. The full-body filter keeps every id and expects as many sensors as
 * the bind list holds.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Com.Torvafen.PNLib
{
    public class ArmOnlyModelSensorFilter : IPNSensorFilter
    {
        private bool IsRightHand = true;

        public ArmOnlyModelSensorFilter(bool isRightHand)
        {
            this.IsRightHand = isRightHand;
        }

        /// <summary>
        /// Returns false only for the six ids kept for the chosen hand. Ids 1, 17 and 18 are kept
        /// for both hands, so for example id 9 is ignored for the right hand and kept for the left.
        /// </summary>
        public bool Ignore(int sensorid)
        {
            if(IsRightHand)
            {
                if(sensorid == 1 || sensorid == 13 || sensorid == 14 || sensorid == 15 || sensorid == 17 || sensorid == 18)
                    return false;
            }
            else
            {
                if(sensorid == 1 || sensorid == 9 || sensorid == 10 || sensorid == 11 || sensorid == 17 || sensorid == 18)
                    return false;
            }
            return true;
        }

        public PNLibCSharpImporter.SensorCombinationModes GetSensorMode()
        {
            return PNLibCSharpImporter.SensorCombinationModes.SC_ArmOnly;
        }

        public int GetExceptingActiveSensorCount()
        {
            return 6;
        }
    }

    public class FullbodyModelSensorFilter : IPNSensorFilter
    {
        public FullbodyModelSensorFilter()
        {
        }

        public bool Ignore(int sensorid)
        {
            return false;
        }

        public PNLibCSharpImporter.SensorCombinationModes GetSensorMode()
        {
            return PNLibCSharpImporter.SensorCombinationModes.SC_FullBody;
        }

        public int GetExceptingActiveSensorCount()
        {
            return Com.Torvafen.PNLibrary.PNLibManager.BIND_SENSOR_ID.Count();
        }
    }
}
