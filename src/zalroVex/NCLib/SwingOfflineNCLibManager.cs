/*
 * Records raw sensor packets, then replays them offline through a separate NC library avatar to
 * produce per-frame hit data. Packets are queued while isStartCollectOfflineData is true.
 * StartRecordOfflineData copies calibration (sensor-in-bone rotations, acceleration drift, yaw
 * corrections) and the frame-0 pose from a caller-supplied realtime avatar. StopRecordOfflineData
 * groups the queued packets into frames and calls OfflineRun. OfflineRun applies the copied
 * calibration and the user's body size to this class's own avatar, runs the offline solve, and
 * rebuilds hitDataList from each solved frame. Start must come before Stop; otherwise the
 * calibration arrays keep their defaults and the initial position and velocity arrays stay null.
 */
using Com.Torvafen.Utils;
using Com.Torvafen.WR.Device;
using SensorModuleData = PnMobile.SensorModuleData;
using zalroVex.Data;
using zalroVex.Test;
using PnMobile;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex.NCLib
{
    public class SwingOfflineNCLibManager
    {
        /// <summary>
        /// Backing field for Instance; it is public, so it can also be replaced directly.
        /// </summary>
        public static SwingOfflineNCLibManager _instance;
        /// <summary>
        /// Stays -1 until Init creates the avatar.
        /// </summary>
        private int ncAvatarId = -1;
        /// <summary>
        /// Passed to NCSetHubFrequency during Init.
        /// </summary>
        private int freq = 90;
        private bool _init = false;

        /// <summary>
        /// Per-bone calibration copied from the realtime avatar in StartRecordOfflineData and
        /// written into the offline avatar in OfflineRun.
        /// </summary>
        Quaternion[] quatInBoneRhand = new Quaternion[NcLibDef.FULL_BODY_BONE_COUNT];
        Vector3[] acceInBoneRhand = new Vector3[NcLibDef.FULL_BODY_BONE_COUNT];
        float club_yaw;
        /// <summary>
        /// Replaced by the array returned from nc_get_yaw_modify, so this initial allocation only
        /// matters before the first start.
        /// </summary>
        float[] yaw_modifys = new float[NcLibDef.FULL_BODY_BONE_COUNT];
        /// <summary>
        /// Index into the yaw-correction array; the returned array must have more than 26 entries
        /// or reading club_yaw throws.
        /// </summary>
        private int bindID_club_senser = 26;

        private float[] init_bone_quat;
        private float[] init_joint_posi;
        private float[] init_joint_velo;

        private LinkedQueue<SensorModuleAgqPack> agqPackQueue = new LinkedQueue<SensorModuleAgqPack>();
        private IList<SensorModuleData[]> WRRawDatasCache = new List<SensorModuleData[]>();
        private UserInfo userInfo;
        private bool temp_debug = false;
        /// <summary>
        /// Starts true, so packets are queued even before the first StartRecordOfflineData, which
        /// clears them.
        /// </summary>
        public bool isStartCollectOfflineData = true;

        public SwingOfflineNCLibManager()
        {
        }

        /// <summary>
        /// Lazily creates one shared instance on first access; the public constructor still allows
        /// other instances.
        /// </summary>
        public static SwingOfflineNCLibManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SwingOfflineNCLibManager();
                }
                return _instance;
            }
        }

        public int NcAvatarId
        {
            get
            {
                return ncAvatarId;
            }
        }

        /// <summary>
        /// Guarded by _init, so the avatar is created and configured only once per instance. Later
        /// SetBodyInfo and OfflineRun calls reuse that avatar.
        /// </summary>
        public void Init()
        {
            if (!_init)
            {

                ncAvatarId = NclibAdapter.NCCreateAvatar();

                NclibAdapter.NCSetSkeletonType(NcAvatarId, NcLibAvatarType.film);

                string str = "bone size: ";
                // Logs the 12 size values at the same indices that SetBodyInfo writes.
                for (int i = 0; i < 12; i++)
                {
                    float temp = NclibAdapter.NCGetHumanSize(NcAvatarId, i);
                    str += temp.ToString("f2") + " , ";
                }
                NLog.Log(str, null);

                NclibAdapter.NCSetSuitType(NcAvatarId, PnMobile.NcSourceDeviceType.legacy);

                NclibAdapter.NCSetHubFrequency(ncAvatarId, freq);

                // Binds every bone index to the sensor listed for it in NcBoneIdToSensorTable.
                for (int id = 0; id < NcLibDef.FULL_BODY_BONE_COUNT; id++)
                {
                    NclibAdapter.NCBindSensor(NcAvatarId, id, NcLibDef.NcBoneIdToSensorTable[id]);
                }
                NclibAdapter.NcEnableFootContact(ncAvatarId, true);

                _init = true;
            }
        }

        /// <summary>
        /// Packs the twelve dimensions into one array, in the index order the NC library expects,
        /// and calls Init first if needed.
        /// </summary>
        public void SetBodyInfo(BoneDimension_t dimenData)
        {
            if (!_init)
                Init();
            float[] temp = new float[12];
            temp[0] = dimenData.Head;
            temp[1] = dimenData.Neck;
            temp[2] = dimenData.Body;
            temp[3] = dimenData.ShoulderWidth;
            temp[4] = dimenData.UpperArm;
            temp[5] = dimenData.Forearm;
            temp[6] = dimenData.Palm;
            temp[7] = dimenData.HipWidth;
            temp[8] = dimenData.UpperLeg;
            temp[9] = dimenData.LowerLeg;
            temp[10] = dimenData.HeelHeight;
            temp[11] = dimenData.FootLength;

            NclibAdapter.NCSetHumanSize(NcAvatarId, temp);
        }

        /// <summary>
        /// Packets arriving while collection is off are dropped, not buffered.
        /// </summary>
        public void HandleCWRRawData(SensorModuleAgqPack agqPack)
        {
            if (isStartCollectOfflineData)
            {
                agqPackQueue.Enqueue(agqPack);
            }
        }

        public void StartRecordOfflineData(int realTime_ncAvatarId, UserInfo _userInfo)
        {
            userInfo = _userInfo;
            // Clears the initial pose so it is captured again from the realtime avatar on each
            // start.
            init_bone_quat = init_joint_posi = init_joint_velo = null;
            agqPackQueue.Clear();
            WRRawDatasCache.Clear();
            // Copies only the first 21 bone entries, although the arrays hold
            // FULL_BODY_BONE_COUNT.
            for (int i = 0; i < 21; i++)
            {
                var _quat = NclibAdapter.NCGetSensorQuatInBone(realTime_ncAvatarId, i);
                var _acce = NclibAdapter.NCGetSensorAcceDriftInIMU(realTime_ncAvatarId, i);
                quatInBoneRhand[i] = _quat;
                acceInBoneRhand[i] = _acce;
            }

            yaw_modifys = NclibAdapter.nc_get_yaw_modify(realTime_ncAvatarId);
            Console.WriteLine(" ====纠偏航向===== 0:" + WriteDebugYawString(yaw_modifys));
            club_yaw = yaw_modifys[bindID_club_senser];

            // Because the three arrays were set to null above, this block runs on every start and
            // takes frame 0 of the realtime avatar as the initial state.
            if (init_bone_quat == null || init_joint_posi == null || init_joint_velo == null)
            {
                var quat = NclibAdapter.NCGetBoneQuat(realTime_ncAvatarId, 0);
                var posi = NclibAdapter.NCGetJointPosi(realTime_ncAvatarId, 0);
                var velo = NclibAdapter.NCGetJointVelo(realTime_ncAvatarId, 0);

                // Array.Copy throws if the library returns fewer than FULL_BODY_BONE_COUNT × 4
                // values. Of these three arrays, only position and velocity are later passed to
                // the offline run.
                init_bone_quat = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
                Array.Copy(quat, init_bone_quat, NcLibDef.FULL_BODY_BONE_COUNT * 4);

                init_joint_posi = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                Array.Copy(posi, init_joint_posi, NcLibDef.FULL_BODY_BONE_COUNT * 3);

                init_joint_velo = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                Array.Copy(velo, init_joint_velo, NcLibDef.FULL_BODY_BONE_COUNT * 3);
            }

            isStartCollectOfflineData = true;
        }

        public void StopRecordOfflineData()
        {
            isStartCollectOfflineData = false;

            int count = agqPackQueue.Count;
            List<SensorModuleAgqPack> agqList = agqPackQueue.ToList();
            // Groups the flat packet list into per-frame lists. Each frame list is then turned
            // into one SensorModuleData array.
            List<List<SensorModuleAgqPack>> agqPackFrames = DeviceDataUtils.PackegeFrameSensorData(agqList);

            IList<SensorModuleData[]> frameDatas = DeviceDataUtils.PackegeAllFrameData(agqPackFrames);

            // Off by default. When on, it writes the raw packets in binary and text form, plus the
            // packaged frames, to timestamped files.
            if (temp_debug)
            {
                string file_name_suffix = DateTime.Now.ToString("HH_mm_ss_ffff");
                var Writer = new OriSenserDataBinaryWriter("C:\\Users\\torvafen\\Desktop\\test\\" + file_name_suffix + "_orign_binary_data.txt");
                var Writer2 = new OriSenserDataStringWriter("C:\\Users\\torvafen\\Desktop\\test\\" + file_name_suffix + "_senser_data.txt");
                var Writer3 = new CaptureDataWriter("C:\\Users\\torvafen\\Desktop\\test\\" + file_name_suffix + "_processdata.txt");
                for (var i = 0; i < agqList.Count; i++)
                {

                    Writer.Write(agqList[i]);
                }
                for (var i = 0; i < agqList.Count; i++)
                {

                    Writer2.Write(agqList[i]);
                }

                for (var i = 0; i < frameDatas.Count; i++)
                {
                    Writer3.Write(frameDatas[i]);
                }
            }


            Debug.LogErrorFormat("停止缓存原始数据,缓存数量={0}", agqPackFrames.Count);

            // Runs synchronously. When it returns, hitDataList holds the results for this
            // recording.
            OfflineRun(userInfo, frameDatas);
        }


        private List<HitData> _hitDataList = new List<HitData>();
        /// <summary>
        /// Returns the same list instance each time; it is cleared and refilled by every run, so
        /// held references see the new contents.
        /// </summary>
        public List<HitData> hitDataList
        {
            get { return _hitDataList; }
        }

        private void OfflineRun(UserInfo _userInfo, IList<SensorModuleData[]> frameDatas)
        {
            if (!_init)
                Init();

            // 数据
            BoneDimension_t dimenData = DeviceDataUtils.GetBoneDimension(_userInfo.bodyInfo);
            // SetBodyInfo sets the human size before the bone end positions are read further down.
            SetBodyInfo(dimenData);

            for (int i = 0; i < 21; i++)
            {
                NclibAdapter.NCSetSensorQuatInBone(ncAvatarId, i, quatInBoneRhand[i]);
            }
            for (int i = 0; i < 21; i++)
            {
                NclibAdapter.NCSetSensorAcceDriftInIMU(ncAvatarId, i, acceInBoneRhand[i]);
            }

            int count = frameDatas.Count;
            List<float[]> in_quats = new List<float[]>(count);
            List<float[]> in_gyros = new List<float[]>(count);
            List<float[]> in_acces = new List<float[]>(count);
            List<byte[]> in_states = new List<byte[]>(count);

            // Splits each frame into four parallel inputs, so index i in every list refers to the
            // same frame.
            for (int i = 0; i < count; i++)
            {
                float[] in_quat = null;
                float[] in_gyro = null;
                float[] in_acce = null;
                byte[] in_state = null;
                DeviceDataUtils.GetCallNCLibData(frameDatas[i], ref in_quat, ref in_gyro, ref in_acce, ref in_state);

                in_quats.Add(in_quat);
                in_gyros.Add(in_gyro);
                in_acces.Add(in_acce);
                in_states.Add(in_state);
            }

            // Clearing happens before the frame-count check, so an empty recording leaves the list
            // empty.
            _hitDataList.Clear();



            NCBoneMass nCBoneMass = new NCBoneMass();
            // Bone centers come from the offline avatar's end positions after the body size has
            // been applied.
            Vector3[] bone_centers = new Vector3[21];
            for (int i = 0; i < 21; i++)
            {
                bone_centers[i] = NclibAdapter.NCGetEndPosiInBone(NcAvatarId, i);
            }
            UnityEngine.Debug.LogError("UpdateBoneMass");
            nCBoneMass.UpdateBoneCenterOfMassInBoneCenter(bone_centers, NclibAdapter.NCGetHumanSize(NcAvatarId, 20));

            nCBoneMass.UpdateBoneWeightRatioWithTrunkDifferent(new float[4] { 0.14f, 0.31f, 0.22f, 0.33f });

            Quaternion zero_rot = Quaternion.identity;


            UnityEngine.Debug.LogError("离线计算缓存数量:" + frameDatas.Count);
            // With zero frames, no solve runs and no hit data is produced.
            if (frameDatas.Count > 0)
            {
                // Solves every frame in one call, starting from the joint positions and velocities
                // captured at start.
                var nc_code = NclibAdapter.NCRunOfflineBase(ncAvatarId, init_joint_posi, init_joint_velo, frameDatas.Count, in_quats, in_gyros, in_acces, in_states);

                var _yaw_modifys = NclibAdapter.nc_get_yaw_modify(ncAvatarId);
                Console.WriteLine(" ====纠偏航向===== 1111:" + WriteDebugYawString(_yaw_modifys));
                Console.WriteLine("============PackegePNHitData_Yaw: " + club_yaw);

                List<float[]> debug_Euler = new List<float[]>();
                List<float[]> debug_Euler2 = new List<float[]>();
                // Reads the solved bone rotations and joint positions per frame index; velocity is
                // passed as null.
                for (int i = 0; i < in_states.Count; i++)
                {
                    var _temp = string.Empty;
                    for (int j = 0; j < in_states[i].Length; j++)
                    {
                        _temp += " " + in_states[i][j];
                    }
                    float[] quat = NclibAdapter.NCGetBoneQuat(ncAvatarId, i);
                    float[] posi = NclibAdapter.NCGetJointPosi(ncAvatarId, i);
                    float[] velo = null;

                    // The zero-out rotation comes from the first frame only and is reused for
                    // every later frame.
                    if (i == 0)
                    {
                        zero_rot = DeviceDataUtils.GetZerooutRotation(quat);
                    }
                    // Builds the hit data from the raw frame, the solved pose, the bone mass model
                    // and the club yaw captured at start, then adjusts it for the user.
                    PNHitData _PNHitData = DeviceDataUtils.PackegePNHitData_Yaw(frameDatas[i], quat, posi, velo, zero_rot, nCBoneMass, club_yaw);
                    _PNHitData = DeviceDataUtils.HandleReceivedPNHitData(_PNHitData, zero_rot, _userInfo);
                    _hitDataList.Add(_PNHitData.hitData);
                }
            }
        }

        /// <summary>
        /// Formats each value with its index, tab-separated; for example, {0.5, 1} gives
        /// "[0:0.5]\t[1:1]\t".
        /// </summary>
        public string WriteDebugYawString(float[] values)
        {
            var result = string.Empty;
            for (int i = 0; i < values.Length; i++)
            {
                result += string.Format("[{0}:{1}]", i, values[i]) + "\t";
            }
            return result;
        }
    }
}
