/*
 * A singleton that opens a FlightScope sensor link through GolfSensorLocal and turns each reported
 * shot into a RadarRealData. StartFSServer first runs InitializeFS, which creates the sensor and
 * status objects on first use and attaches the result handler, then opens the connection at
 * FSServerIp and FSServerPort. Results arrive through the ResultAvailable event into
 * golfSensor_ResultAvailable, which copies sensor fields into labelled display values.
 */
using System;
using UnityEngine;
using EDH.GolfSensor.GolfSensorLocal;
using zalroVex.Data;
using Client.Utils;


namespace zalroVex.UI.Pad
{
    public class FlightScopeRadarDataManager:MonoSingleton<FlightScopeRadarDataManager>
    {
        public GolfSensorLocal golfSensor = null;
        public ExtendedStatus extendedStatus = null;


        #region FlightScope_Radar
        /// <summary>
        /// Flightscope IP
        /// </summary>
        public string FSServerIp = "192.168.2.1";

        /// <summary>
        /// Flightscope Port
        /// </summary>
        public UInt16 FSServerPort = 5100;

        /// <summary>
        /// Open reports success as a bool. Both outcomes are only logged with a timestamp, and
        /// nothing is retried.
        /// </summary>
        public void StartFSServer()
        {
            InitializeFS();

            if (golfSensor != null)
                if (golfSensor.Open(FSServerIp, FSServerPort))
                {
                    Debug.Log("连接成功-------" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                }
                else
                {
                    Debug.Log("Could not open TCP connection. Perhaps someone else already connected to it" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                }
        }
        public void CloseFSServer()
        {
        }

        /// <summary>
        /// The sensor and status objects are created only once. The handler is attached on every
        /// run, so each call to StartFSServer adds another subscription.
        /// </summary>
        private void InitializeFS()
        {
            if (golfSensor == null)
                golfSensor = new GolfSensorLocal();
            if (extendedStatus == null)
                extendedStatus = new ExtendedStatus();
            golfSensor.ResultAvailable += new ResultAvailableHandler(golfSensor_ResultAvailable);
            Debug.Log("初始化完成-----" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Each field is narrowed to float and paired with a display title.
        /// </summary>
        void golfSensor_ResultAvailable(GolfSensorLocal sender, GolfSensorResult result, string guid)
        {

            Debug.Log("获得实时数据" + result.CarryDistance);
            RadarRealData radarData = new RadarRealData();

            radarData.ClubSpeed.title = "Clubhead Speed";
            radarData.ClubSpeed.value = (float)result.ClubheadSpeed;

            radarData.Carry.title = "Carry";
            radarData.Carry.value = (float)result.CarryDistance;

            radarData.Smash.title = "Smash";
            radarData.Smash.value = (float)result.Smash;

            radarData.Path.title = "Club Path";
            radarData.Path.value = (float)result.ClubStrikeDirectionDeg;

            radarData.FaceToPath.title = "Face to Path";
            // Face to path is derived as face angle minus strike direction. Example: face 3°, path
            // 1° gives 2°.
            radarData.FaceToPath.value = (float)(result.ClubFaceAngleDeg - result.ClubStrikeDirectionDeg);

            radarData.Trajectory.title = "Trajectory";
            // Trajectory gets only a title and unit string; no value is set.
            radarData.Trajectory.unitStr = "Test";

            radarData.BallSpeed.title = "Ball Speed";
            radarData.BallSpeed.value = (float)result.LaunchSpeed;

            radarData.AttackAngle.title = "AOA";
            radarData.AttackAngle.value = (float)result.ClubAttackAngleDeg;

            radarData.VerticalLaunch.title = "Vertiacl Launch";
            radarData.VerticalLaunch.value = (float)result.LaunchElevDeg;

            radarData.HorizontalLaunch.title = "Horizontal Launch";
            radarData.HorizontalLaunch.value = (float)result.LaunchAzimDeg;

            radarData.VerticalSwingPanel.title = "VSP";
            radarData.VerticalSwingPanel.value = (float)result.ClubSwingPlaneTiltDeg;

            radarData.HoizontalSwingPanel.title = "HSP";
            radarData.HoizontalSwingPanel.value = (float)result.ClubSwingPlaneRotationDeg;

        }




        #endregion

    }
}
