/*
 * Holds a second, independent avatar in the NC library behind its own singleton. Its set-up
 * matches OfflineNCLibManager step for step. Init runs once and creates the avatar, sets the film
 * skeleton and legacy suit types, logs twelve default sizes, sets the hub frequency, binds the
 * sensors and turns on foot contact. SetBodyInfo and Calibrate need Init to have run, because
 * before that they send the id -1. Because this class calls NCCreateAvatar itself, its id is
 * separate from the offline manager's.
 */
using PnMobile;
using UnityEngine;
using System.Collections.Generic;

namespace zalroVex.Example_DebugDeviceData
{
    public class RealTimeNCLibManager : Client.Utils.Singleton<RealTimeNCLibManager>
    {
        /// <summary>
        /// Set only after the whole set-up sequence finishes, so a second Init call skips all of
        /// it.
        /// </summary>
        bool _init = false;

        /// <summary>
        /// Stays -1 until Init stores the id the library returns.
        /// </summary>
        int ncAvatarId = -1;

        public int NcAvatarId
        {
            get { return ncAvatarId; }
        }

        /// <summary>
        /// Sent once, inside Init, as 90.
        /// </summary>
        int freq = 90;

        public RealTimeNCLibManager()
        {
        }

        public void Init()
        {
            if( !_init )
            {
                ncAvatarId = NclibAdapter.NCCreateAvatar();

                NclibAdapter.NCSetSkeletonType(ncAvatarId, NcLibAvatarType.film);

                string boneSize = "bone size: ";
                // Logs the library's defaults for indices 0 to 11 before any SetBodyInfo call
                // replaces them.
                for( int i = 0; i < 12; i++ )
                {
                    float size = NclibAdapter.NCGetHumanSize(ncAvatarId, i);
                    boneSize += size.ToString("f2") + " , ";
                }

                NLog.Log(boneSize);

                NclibAdapter.NCSetSuitType(ncAvatarId, NcSourceDeviceType.legacy);
                NclibAdapter.NCSetHubFrequency(ncAvatarId, freq);

                // Each bone index is paired with the sensor number stored at the same index of
                // NcBoneIdToSensorTable.
                for( int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++ )
                {
                    NclibAdapter.NCBindSensor(ncAvatarId, (int) i, (int) NcLibDef.NcBoneIdToSensorTable[i]);
                }

                NclibAdapter.NcEnableFootContact(ncAvatarId, true);

                _init = true;
            }
        }

        /// <summary>
        /// Overwrites the avatar's twelve body sizes at once; a field left at 0 in dimenData is
        /// sent as 0.
        /// </summary>
        public void SetBodyInfo( zalroVex.NCLib.BoneDimension_t dimenData )
        {
            // Array positions follow the declared order from head to foot length, matching the
            // order of the fields below.
            float[] dimens = new float[12];
            dimens[0] = dimenData.Head;
            dimens[1] = dimenData.Neck;
            dimens[2] = dimenData.Body;
            dimens[3] = dimenData.ShoulderWidth;
            dimens[4] = dimenData.UpperArm;
            dimens[5] = dimenData.Forearm;
            dimens[6] = dimenData.Palm;
            dimens[7] = dimenData.HipWidth;
            dimens[8] = dimenData.UpperLeg;
            dimens[9] = dimenData.LowerLeg;
            dimens[10] = dimenData.HeelHeight;
            dimens[11] = dimenData.FootLength;

            PnMobile.NclibAdapter.NCSetHumanSize(ncAvatarId, dimens);
        }

        public int Calibrate( List<List<float>> apose_quat, List<List<float>> apose_acce, List<List<byte>> apose_lost,
                List<List<float>> tpose_quat, List<List<float>> tpose_acce, List<List<byte>> tpose_lost,
                List<List<float>> spose_quat, List<List<byte>> spose_lost )
        {
            // Pose calibration runs first and the realtime state is reset after it, so tracking
            // restarts from the calibrated pose. The library's result goes back to the caller.
            int result = NclibAdapter.NCRunATSVPoseBase(ncAvatarId, apose_quat, apose_acce, apose_lost, tpose_quat, tpose_acce, tpose_lost, spose_quat, spose_lost);
            NclibAdapter.NCRunRealtimeReset(ncAvatarId);
            return result;
        }

        void OfflineRun()
        {

        }
    }

}
