/*
 * Replays recorded sensor files through NclibAdapter twice, first frame by frame on a realtime
 * avatar and then as one batch on an offline avatar, and plays the resulting skeleton frames on a
 * DebugPlayer. OnGUI buttons drive the steps and expect a set order: read files, initialise the
 * realtime avatar, set body sizes, simulate realtime, then initialise the offline avatar, set its
 * bones, and run the offline calculation. During the realtime pass, frames from the first frame up
 * to the last are deep-copied into WRRawDatasCache, together with the per-sensor rotation and
 * drift values the realtime avatar holds at that moment. The offline pass copies those values onto
 * the offline avatar and computes from that cache. PNHitDataReceived adds derived club data to
 * each result and stores it in one of two histories, which Update then plays back one entry per
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client.Utils;
using System.IO;
using zalroVex.Data;
using PnMobile;
using System;
using zalroVex.NCLib;
using zalroVex.Test;
using zalroVex;
using Com.Torvafen.WR.Device;
using SensorModuleData = PnMobile.SensorModuleData;

namespace zalroVex.Example_DebugDeviceData
{
    /// <summary>
    /// Debug component with a GUI panel that reads recorded files from local folders.
    /// </summary>
    public class Demo_03_nclib_new : MonoBehaviour
    {
        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayStatus _status;

        /// <summary>
        /// Reader for recorded binary data. Start creates one for the recording file, and the read
        /// button replaces it with a new reader for each file it loads.
        /// </summary>
        private OriSenserDataBinaryReader reader_ori_bin;

        /// <summary>
        /// Target for PNHitDataReceived and Update playback, and for skeleton scaling. It must be
        /// assigned, because the body-size buttons, PNHitDataReceived and Update use it without a
        /// null check.
        /// </summary>
        public DebugPlayer _debugPlayer;

        /// <summary>
        /// Default folder for the pose recordings. Init_new overwrites this value and the file
        /// names below before Start builds the paths.
        /// </summary>
        private string PoseDataRoot = "D:\\git_torvafen\\zalrovex_dev\\Assets\\Examples\\Example_DebugDeviceData\\Demo_03\\data_01";
        private string Apose_filename = @"APOSE\orign_binary_data.txt";
        private string Tpose_filename = @"TPOSE\orign_binary_data.txt";
        private string Spose_filename = @"SPOSE\orign_binary_data.txt";
        private string Wpose_filename = @"WPOSE\orign_binary_data.txt";

        /// <summary>
        /// Full pose file paths. Start builds them from PoseDataRoot and the pose file names.
        /// </summary>
        private string APOSE_FilePath;
        private string TPOSE_FilePath;
        private string SPOSE_FilePath;
        private string WPOSE_FilePath;

        /// <summary>
        /// Default folder for the recording and calibration files. Init_new also overwrites this
        /// value.
        /// </summary>
        private string RecordingDataRoot = "D:\\git_torvafen\\zalrovex_dev\\Assets\\Examples\\Example_DebugDeviceData\\Demo_03\\data_01";
        private string recording_filename = @"orign_binary_data.txt";
        private string cali_filename = @"cali_user.txt";

        /// <summary>
        /// Full paths for the recording, the calibration JSON and the yaw debug output. Start fills
        /// all three.
        /// </summary>
        private string Recording_FilePath;
        private string Calib_FilePath;
        private string DebugYaw_FilePath;

        /// <summary>
        /// When true, the realtime simulation turns each frame into a PNHitData and stores it in
        /// the realtime history. When false, the simulation computes frames but keeps none for
        /// playback.
        /// </summary>
        public bool isSaveRealCalcData = false;
        /// <summary>
        /// APOSE 数据帧
        /// </summary>
        private List<List<SensorModuleAgqPack>> APose_frameDatas;
        /// <summary>
        /// TPOSE 数据帧
        /// </summary>
        private List<List<SensorModuleAgqPack>> TPose_frameDatas;
        /// <summary>
        /// SPOSE 数据帧
        /// </summary>
        private List<List<SensorModuleAgqPack>> SPose_frameDatas;
        /// <summary>
        /// WPOSE 数据帧
        /// </summary>
        private List<List<SensorModuleAgqPack>> WPose_frameDatas;
        ///<summary>
        ///本地录制数据
        /// </summary>
        private List<List<SensorModuleAgqPack>> recording_frameDatas;

        /// <summary>
        /// -1 means no avatar yet. OnDestroy removes only ids that were changed from -1, so each
        /// avatar is removed once.
        /// </summary>
        private int ncAvatarId = -1;
        private int offline_ncAvatarId = -1;

        /// <summary>
        /// Next history entry Update will play. The play buttons set it to 0 and Update sets it
        /// back to 0 at the end of a list.
        /// </summary>
        public int index;
        /// <summary>
        /// Histories filled by PNHitDataReceived. Which list gets a frame depends on
        /// isOfflineCalcRunning and isSaveRealCalcData.
        /// </summary>
        private List<PNHitData> _realtime_historyData = new List<PNHitData>();
        private List<PNHitData> _offline_historyData = new List<PNHitData>();

        /// <summary>
        /// Loaded from the calibration JSON by the body-setting buttons. PNHitDataReceived reads
        /// its grasp style, so one of those buttons must run before any frame is processed.
        /// </summary>
        private UserInfo currentUserInfo;

        /// <summary>
        /// Copies of the first realtime frame's outputs: 668 bone floats and 501 joint position and
        /// velocity floats. StartCacheCWRRawDataForNClibPost sets them back to null.
        /// </summary>
        private float[] init_bone_quat;
        private float[] init_joint_posi;
        private float[] init_joint_velo;
        /// <summary>
        /// Per-sensor rotation and drift for 21 sensors. They are captured from the realtime avatar
        /// when caching starts, or set by ApplyAtsResult, and applied to the offline avatar before
        /// the offline calculation.
        /// </summary>
        private Quaternion[] quatInBoneRhand = new Quaternion[21];
        private Vector3[] acceInBoneRhand = new Vector3[21];

        /// <summary>
        /// Holds handleCWRRawSensorModuleData only while caching is active. Start and Stop set and
        /// clear it, but nothing in this class invokes it.
        /// </summary>
        private HandleCWRRawData CWRRawDataHandler;
        public delegate void HandleCWRRawData(SensorModuleData[] sensorModuleDatas);
        public bool isStartCollectOfflineData = false;
        private bool isOfflineCalcRunning = false;
        /// <summary>
        /// Cache size recorded when caching stops, used only for the log message.
        /// </summary>
        private int WRRawDataCacheCounter = 0;
        /// <summary>
        /// Deep copies of the raw frames for the offline pass. A null entry stands in for a frame
        /// that arrived null or empty.
        /// </summary>
        private IList<SensorModuleData[]> WRRawDatasCache = new List<SensorModuleData[]>();
        /// <summary>
        /// Zero-out rotation taken from the first offline result frame and passed to every later
        /// offline frame.
        /// </summary>
        private Quaternion zerooutRotaton = Quaternion.identity;

        /// <summary>
        /// Sets the data folder and the time-stamped pose and recording file names used by this
        /// run. Wpose is set but Spose is not, so the SPOSE path keeps its default name.
        /// </summary>
        private void Init_new()
        {
            PoseDataRoot = "C:\\Users\\torvafen\\Desktop\\data_04";
            Apose_filename = @"APOSE_18_43_17_7489\orign_binary_data.txt";
            Tpose_filename = @"TPOSE_18_43_45_9891\orign_binary_data.txt";
            Wpose_filename = @"WPOSE_18_44_21_5611\orign_binary_data.txt";

            RecordingDataRoot = "C:\\Users\\torvafen\\Desktop\\data_04";
            recording_filename = @"18_45_03_5215\orign_binary_data.txt";
            cali_filename = @"18_45_03_5215\cali_user.txt";
        }
        // Use this for initialization
        void Start()
        {
            // Start initialises the native library definitions first, before any avatar or adapter
            // call.
            PnMobile.NcLibDef.Init();
            Init_new();

            // Joins each root and relative name with a forward slash. The relative names contain
            // backslashes, so every joined path then goes through FileHelper.FormatPath.
            APOSE_FilePath = string.Format("{0}/{1}", PoseDataRoot, Apose_filename);
            APOSE_FilePath = FileHelper.FormatPath(APOSE_FilePath);
            TPOSE_FilePath = string.Format("{0}/{1}", PoseDataRoot, Tpose_filename);
            TPOSE_FilePath = FileHelper.FormatPath(TPOSE_FilePath);
            SPOSE_FilePath = string.Format("{0}/{1}", PoseDataRoot, Spose_filename);
            SPOSE_FilePath = FileHelper.FormatPath(SPOSE_FilePath);
            WPOSE_FilePath = string.Format("{0}/{1}", PoseDataRoot, Wpose_filename);
            WPOSE_FilePath = FileHelper.FormatPath(WPOSE_FilePath);

            Recording_FilePath = string.Format("{0}/{1}", RecordingDataRoot, recording_filename);
            Recording_FilePath = FileHelper.FormatPath(Recording_FilePath);
            Calib_FilePath = string.Format("{0}/{1}", RecordingDataRoot, cali_filename);
            Calib_FilePath = FileHelper.FormatPath(Calib_FilePath);

            // Only used until the read button replaces it, because that button creates a new
            // reader for each file.
            reader_ori_bin = new OriSenserDataBinaryReader(Recording_FilePath);

            DebugYaw_FilePath = string.Format("{0}/{1}", RecordingDataRoot, "nc_get_yaw_modify.txt");
            DebugYaw_FilePath = FileHelper.FormatPath(DebugYaw_FilePath);
            // Removes yaw debug output left from an earlier run, so every run starts without it.
            if (File.Exists(DebugYaw_FilePath))
            {
                File.Delete(DebugYaw_FilePath);
            }

        }

        /// <summary>
        /// Releases the native avatars this component created. Each id is checked against -1
        /// separately, so a run that created only one avatar removes only that one.
        /// </summary>
        private void OnDestroy()
        {
            if (ncAvatarId != -1)
            {
                Debug.LogError("OnDestroy ncAvatarId:" + ncAvatarId);
                int count = NclibAdapter.NCRemoveAvatar(ncAvatarId);
                Debug.LogError("OnDestroy count:" + count);
            }
            if (offline_ncAvatarId != -1)
            {
                Debug.LogError("OnDestroy ncAvatarId:" + offline_ncAvatarId);
                int count = NclibAdapter.NCRemoveAvatar(offline_ncAvatarId);
                Debug.LogError("OnDestroy count:" + count);
            }
        }

        /// <summary>
        /// Joins the first seven values, each followed by a tab. For example, {1,2,3,4,5,6,7} gives
        /// "1\t2\t3\t4\t5\t6\t7\t". The array needs at least seven elements.
        /// </summary>
        private string GetDebugYawString(float[] values)
        {
            string result = string.Empty;
            for (int i = 0; i < 7; i++)
            {
                result = result + values[i] + "\t";
            }
            return result;
        }

        /// <summary>
        /// Immediate-mode GUI: each button's block runs in the frame it is clicked, so a long block
        /// such as the simulation holds up that frame until it finishes.
        /// </summary>
        void OnGUI()
        {
            if (GUILayout.Button("开始读取文件"))
            {
                // Each pose file is read with a new reader and then grouped into frames from the
                // reader's packList.
                reader_ori_bin = new OriSenserDataBinaryReader(APOSE_FilePath);
                reader_ori_bin.Read();
                APose_frameDatas = DeviceDataUtils.PackegeFrameSensorData(reader_ori_bin.packList);
                Debug.LogError("APose count:" + APose_frameDatas.Count);
                // Drops the first 30 frames and keeps the next 200. For example, 500 frames become
                // 470 and then 200. The file needs at least 230 frames, otherwise the second
                // RemoveRange throws.
                APose_frameDatas.RemoveRange(0, 30);
                APose_frameDatas.RemoveRange(200, APose_frameDatas.Count - 200);
                Debug.LogError("APose count:" + APose_frameDatas.Count);

                reader_ori_bin = new OriSenserDataBinaryReader(TPOSE_FilePath);
                reader_ori_bin.Read();
                TPose_frameDatas = DeviceDataUtils.PackegeFrameSensorData(reader_ori_bin.packList);
                Debug.LogError("TPose_frameDatas count:" + TPose_frameDatas.Count);
                TPose_frameDatas.RemoveRange(0, 30);
                TPose_frameDatas.RemoveRange(200, TPose_frameDatas.Count - 200);
                Debug.LogError("TPose count:" + TPose_frameDatas.Count);

                reader_ori_bin = new OriSenserDataBinaryReader(WPOSE_FilePath);
                reader_ori_bin.Read();
                WPose_frameDatas = DeviceDataUtils.PackegeFrameSensorData(reader_ori_bin.packList);
                Debug.LogError("WPose_frameDatas count:" + WPose_frameDatas.Count);
                // For the W pose only the first 30 frames are dropped, and all the remaining
                // frames are kept.
                WPose_frameDatas.RemoveRange(0, 30);

                reader_ori_bin = new OriSenserDataBinaryReader(Recording_FilePath);
                Debug.LogError("Recording_FilePath:" + Recording_FilePath);
                reader_ori_bin.Read();
                // The recording is kept whole. Every frame goes to the realtime simulation.
                recording_frameDatas = DeviceDataUtils.PackegeFrameSensorData(reader_ori_bin.packList);
            }
            if (GUILayout.Button("实时Avator NCLib初始化"))
            {
                // Creates the realtime avatar through its manager and keeps the id for the later
                // avatar-id reads and for OnDestroy.
                Singleton<RealTimeNCLibManager>.Instance.Init();
                ncAvatarId = Singleton<RealTimeNCLibManager>.Instance.NcAvatarId;
            }
            if (GUILayout.Button("拉伸骨骼尺寸1"))
            {
                // Builds body sizes from the PNStduioModelLength constants instead of user data.
                // It sizes the realtime solver and the displayed skeleton the same way, but leaves
                // currentUserInfo unchanged.
                BodyInfo pattern_b = new BodyInfo();
                pattern_b.head = PNStduioModelLength.HeadLength;
                pattern_b.neck = PNStduioModelLength.NeckLength;
                pattern_b.body = PNStduioModelLength.BodyLength;
                pattern_b.upperLeg = PNStduioModelLength.UpperlegLength;
                pattern_b.lowerLeg = PNStduioModelLength.LowerLegLength;
                pattern_b.heelHeight = PNStduioModelLength.HellHeight;
                pattern_b.footLength = PNStduioModelLength.FootLength;
                pattern_b.shoulderWidth = PNStduioModelLength.ShoulderWidth;
                pattern_b.upperArm = PNStduioModelLength.UpperAramLength;
                pattern_b.foreArm = PNStduioModelLength.ForAarmLength;
                pattern_b.palm = PNStduioModelLength.PlamLength;
                pattern_b.hipWidth = PNStduioModelLength.HipWidth;
                BoneDimension_t bone_b = DeviceDataUtils.GetBoneDimension(pattern_b);
                Singleton<RealTimeNCLibManager>.Instance.SetBodyInfo(bone_b);
                SkelectonScaleUtils.SetScale(_debugPlayer, pattern_b);
            }
            if (GUILayout.Button("设置骨骼尺寸"))
            {
                // Loads the user's calibration JSON and applies the user's own body sizes to the
                // realtime solver and the skeleton. It also sets currentUserInfo, which
                // PNHitDataReceived needs.
                Dictionary<string, object> userInfo_jsonObj = MonoSingleton<FileManager>.Instance.ReadJsonObject(Calib_FilePath);
                currentUserInfo = new UserInfo(userInfo_jsonObj, ClientConfig.DataVersionCode);
                BodyInfo click_body = currentUserInfo.bodyInfo;
                Debug.LogError("head:" + click_body.head);
                BoneDimension_t click_bone = DeviceDataUtils.GetBoneDimension(click_body);
                Singleton<RealTimeNCLibManager>.Instance.SetBodyInfo(click_bone);

                SkelectonScaleUtils.SetScale(_debugPlayer, click_body);
            }
            if (GUILayout.Button("模拟实时"))
            {
                // Reads the id from the manager into a local that shadows the field of the same
                // name. StartCacheCWRRawDataForNClibPost reads the field instead, so the init
                // button must also have run.
                int ncAvatarId = Singleton<RealTimeNCLibManager>.Instance.NcAvatarId;
                List<List<float>> init_quatPosList = new List<List<float>>();
                List<List<float>> init_accPosList = new List<List<float>>();
                List<List<byte>> init_lostPosList = new List<List<byte>>();
                List<List<float>> init_gyroList = new List<List<float>>();
                List<List<float>> single_quatPosList = new List<List<float>>();
                List<List<float>> single_accPosList = new List<List<float>>();
                List<List<float>> single_gyroList = new List<List<float>>();
                List<List<byte>> single_lostPosList = new List<List<byte>>();
                List<List<float>> start_quatPosList = new List<List<float>>();
                List<List<float>> start_accPosList = new List<List<float>>();
                List<List<float>> start_gyroList = new List<List<float>>();
                List<List<byte>> start_lostPosList = new List<List<byte>>();
                // Turns the trimmed A, T and W pose frames into per-frame float and flag lists,
                // one set of lists per pose.
                List<SensorModuleData[]> apose_sensorDatas = DeviceDataUtils.PackegeAllFrameData(APose_frameDatas);
                RecordToPosList(apose_sensorDatas, ref init_quatPosList, ref init_accPosList, ref init_gyroList, ref init_lostPosList);
                List<SensorModuleData[]> tpose_sensorDatas = DeviceDataUtils.PackegeAllFrameData(TPose_frameDatas);
                RecordToPosList(tpose_sensorDatas, ref single_quatPosList, ref single_accPosList, ref single_gyroList, ref single_lostPosList);
                List<SensorModuleData[]> wpose_sensorDatas = DeviceDataUtils.PackegeAllFrameData(WPose_frameDatas);
                RecordToPosList(wpose_sensorDatas, ref start_quatPosList, ref start_accPosList, ref start_gyroList, ref start_lostPosList);
                int rh_index = 12;
                // Passes each pose set under its own index value. All three must be set before
                // nc_run_cali runs.
                int ret = NclibAdapter.nc_set_input_imu(ncAvatarId, rh_index, init_quatPosList, init_accPosList, init_gyroList, init_lostPosList);
                Debug.LogError("Apose ret:" + ret);
                rh_index = 13;
                ret = NclibAdapter.nc_set_input_imu(ncAvatarId, rh_index, single_quatPosList, single_accPosList, single_gyroList, single_lostPosList);
                Debug.LogError("Tpose ret:" + ret);
                rh_index = 15;
                ret = NclibAdapter.nc_set_input_imu(ncAvatarId, rh_index, start_quatPosList, start_accPosList, start_gyroList, start_lostPosList);
                Debug.LogError("Wpose ret:" + ret);
                // The mass-center object stays at its default state in this pass, because only the
                // offline pass updates it.
                NclibAdapter.nc_run_cali(ncAvatarId);
                NCBoneMass massCenter = new NCBoneMass();
                Quaternion zerooutRotation = Quaternion.identity;
                List<SensorModuleData[]> recording_sensorDatas = DeviceDataUtils.PackegeAllFrameData(recording_frameDatas);
                for (int i = 0; i < recording_sensorDatas.Count; i++)
                {
                    float[] _QuatInBase = null; ;
                    float[] _AcceInBase = null;
                    float[] _GyroInBase = null;
                    byte[] lostFlagList = null;
                    // Flattens one frame into the base-frame rotation, acceleration, gyro and
                    // lost-flag arrays that the solver takes.
                    DeviceDataUtils.GetCallNCLibData(recording_sensorDatas[i], ref _QuatInBase, ref _AcceInBase, ref _GyroInBase, ref lostFlagList);
                    bool[] _isLost = new bool[lostFlagList.Length];
                    for (int j = 0; j < lostFlagList.Length; j++)
                    {
                        // Any non-zero lost byte means the sensor is lost, for example {0,1,2}
                        // becomes {false,true,true}.
                        _isLost[j] = lostFlagList[j] == 0 ? false : true;
                    }
                    NclibAdapter.NCRunRealtimeBase(ncAvatarId, _QuatInBase, _AcceInBase, _GyroInBase, _isLost);
                    // Reads frame index 0 after each realtime step, taking the result for the
                    // frame that was just submitted.
                    float[] Bone_Quat = NclibAdapter.NCGetBoneQuat(ncAvatarId, 0);
                    float[] Joint_Posi = NclibAdapter.NCGetJointPosi(ncAvatarId, 0);
                    float[] Joint_Velo = NclibAdapter.NCGetJointVelo(ncAvatarId, 0);
                    if (i == 0)
                    {
                        // On the first frame caching starts, which nulls the init arrays, so the
                        // copies below always run here. Array.Copy needs the solver arrays to hold
                        // at least 668 and 501 floats.
                        StartCacheCWRRawDataForNClibPost();
                        if (init_bone_quat == null || init_joint_posi == null || init_joint_velo == null)
                        {
                            init_bone_quat = new float[668];
                            Array.Copy(Bone_Quat, init_bone_quat, 668);
                            init_joint_posi = new float[501];
                            Array.Copy(Joint_Posi, init_joint_posi, 501);
                            init_joint_velo = new float[501];
                            Array.Copy(Joint_Velo, init_joint_velo, 501);
                        }
                    }
                    else if (i == recording_sensorDatas.Count - 1)
                    {
                        // Caching stops before the check below, so the last frame is left out. For
                        // example, 100 frames cache frames 0 to 98, 99 entries. With a single
                        // frame only the i == 0 branch runs and caching stays on.
                        StopCacheCWRRawDataForNClibPost();
                    }
                    if (isStartCollectOfflineData)
                        //模拟推送原始数据，在handleCWRRawSensorModuleData中做深拷贝并缓存以供离线计算
                        handleCWRRawSensorModuleData(recording_sensorDatas[i]);

                    if (i == 0)
                    {
                        // Every frame of this pass is zeroed against the first frame's bone
                        // rotation.
                        zerooutRotation = DeviceDataUtils.GetZerooutRotation(Bone_Quat);
                    }
                    if (isSaveRealCalcData)
                    {
                        PNHitData hitdata = DeviceDataUtils.PackegePNHitData(recording_sensorDatas[i], Bone_Quat, Joint_Posi, Joint_Velo, zerooutRotation, massCenter);
                        PNHitDataReceived(hitdata, zerooutRotation, currentUserInfo);
                    }
                }
                Debug.LogError("模拟实时计算结束：" + _realtime_historyData.Count);
            }
            if (GUILayout.Button("开始播放实时数据"))
            {
                Debug.LogError("开始播放数据");
                // Playback starts only when there is something to play, otherwise the status stays
                // unchanged.
                if (_realtime_historyData.Count > 0)
                {
                    index = 0;
                    _status = PlayStatus.RealTimeData;
                }
            }

            if (GUILayout.Button("离线NCLib 计算 初始化"))
            {
                // Creates a second native avatar, separate from the realtime one, for the batch
                // calculation.
                Singleton<OfflineNCLibManager>.Instance.Init();
                offline_ncAvatarId = Singleton<OfflineNCLibManager>.Instance.NcAvatarId;
            }
            if (GUILayout.Button("离线NCLib 骨骼设置"))
            {
                // Loads currentUserInfo from the calibration file but overwrites every length with
                // the model constants before applying them to the offline solver and the skeleton.
                Dictionary<string, object> userInfo_jsonObj = MonoSingleton<FileManager>.Instance.ReadJsonObject(Calib_FilePath);
                currentUserInfo = new UserInfo(userInfo_jsonObj, ClientConfig.DataVersionCode);
                BodyInfo click_body = currentUserInfo.bodyInfo;
                click_body.head = PNStduioModelLength.HeadLength;
                click_body.neck = PNStduioModelLength.NeckLength;
                click_body.body = PNStduioModelLength.BodyLength;
                click_body.upperLeg = PNStduioModelLength.UpperlegLength;
                click_body.lowerLeg = PNStduioModelLength.LowerLegLength;
                click_body.heelHeight = PNStduioModelLength.HellHeight;
                click_body.footLength = PNStduioModelLength.FootLength;
                click_body.shoulderWidth = PNStduioModelLength.ShoulderWidth;
                click_body.upperArm = PNStduioModelLength.UpperAramLength;
                click_body.foreArm = PNStduioModelLength.ForAarmLength;
                click_body.palm = PNStduioModelLength.PlamLength;
                click_body.hipWidth = PNStduioModelLength.HipWidth;
                Debug.LogError("head:"+ click_body.head);
                BoneDimension_t click_bone = DeviceDataUtils.GetBoneDimension(click_body);
                Singleton<OfflineNCLibManager>.Instance.SetBodyInfo(click_bone);
                SkelectonScaleUtils.SetScale(_debugPlayer, click_body);
            }
            if (GUILayout.Button("离线计算"))
            {
                // Works on the offline avatar. It needs the offline init button and a realtime
                // simulation that filled the cache and the sensor snapshots.
                int ncAvatarId = offline_ncAvatarId;
                Console.WriteLine("=====================1========================");
                for (int id = 0; id < 21; id++)
                {
                    // Copies the per-sensor rotation and drift captured from the realtime avatar,
                    // so both solvers start from the same sensor-to-bone setup.
                    NclibAdapter.NCSetSensorQuatInBone(ncAvatarId, id, quatInBoneRhand[id]);
                }
                for (int id = 0; id < 21; id++)
                {
                    NclibAdapter.NCSetSensorAcceDrift(ncAvatarId, id, acceInBoneRhand[id]);
                }
                NCBoneMass massCenter = new NCBoneMass();
                Vector3[] EndPosiInBone = new Vector3[21];
                for (int id = 0; id < 21; id++)
                {
                    // Reads end positions for all 21 bones and uses them, with the size value read
                    // under index 20, to place each bone's center of mass.
                    EndPosiInBone[id] = NclibAdapter.NCGetEndPosiInBone(ncAvatarId, id);
                }
                Debug.LogError("UpdateBoneMass");
                massCenter.UpdateBoneCenterOfMassInBoneCenter(EndPosiInBone, NclibAdapter.NCGetHumanSize(ncAvatarId, 20));
                // Four fixed trunk weight ratios passed to the mass model. Their sum is 1.0.
                float[] bodyRatio = new float[] { 0.14f, 0.31f, 0.22f, 0.33f };
                massCenter.UpdateBoneWeightRatioWithTrunkDifferent(bodyRatio);
                Console.WriteLine("=====================2========================");
                IList<SensorModuleData[]> _sensorModuleDatasPost = WRRawDatasCache;
                int count = _sensorModuleDatasPost.Count;

                List<float[]> _quatInBaseList_post = new List<float[]>(count);
                List<float[]> _accInBaseList_post = new List<float[]>(count);
                List<float[]> _gyroInBaseList_post = new List<float[]>(count);
                List<byte[]> _lostFlagList_post = new List<byte[]>(count);

                // Flattens every cached frame into the parallel lists NCRunContactBase expects.
                // List i holds frame i, so the indices line up with the result indices read below.
                for (int i = 0; i < count; i++)
                {
                    float[] Quat = null;
                    float[] Acce = null;
                    float[] Gyro = null;
                    byte[] isLostCollection = null;
                    DeviceDataUtils.GetCallNCLibData(_sensorModuleDatasPost[i], ref Quat, ref Acce, ref Gyro, ref isLostCollection);
                    _quatInBaseList_post.Add(Quat);
                    _accInBaseList_post.Add(Acce);
                    _gyroInBaseList_post.Add(Gyro);
                    _lostFlagList_post.Add(isLostCollection);
                }

                Console.WriteLine("=====================3========================");
                Debug.LogError("离线计算缓存数量:" + _sensorModuleDatasPost.Count);
                if (_sensorModuleDatasPost.Count > 0)
                {
                    Console.WriteLine("init_bone_quat = {0},init_joint_posi={1}, init_joint_velo={2}", init_bone_quat, init_joint_posi, init_joint_velo);
                    // Runs the whole cached sequence at once. Afterwards frame i's results are
                    // read back by index i.
                    int ret = NclibAdapter.NCRunContactBase(ncAvatarId, _sensorModuleDatasPost.Count, _quatInBaseList_post, _accInBaseList_post,
                                                             _gyroInBaseList_post, _lostFlagList_post);
                    Console.WriteLine("NCRunOfflineBase ret : " + ret);
                    List<float[]> _retBoneQuat_post = new List<float[]>();
                    List<float[]> _retJointPosi_post = new List<float[]>();
                    // Loops over the flag list because it has one entry per cached frame, the same
                    // count passed to the batch run.
                    for (int i = 0; i < _lostFlagList_post.Count; i++)
                    {
                        string lostFlag = string.Empty;
                        for (int j = 0; j < _lostFlagList_post[i].Length; j++)
                        {
                            lostFlag = lostFlag + " " + _lostFlagList_post[i][j];
                        }
                        Console.WriteLine("===========Offline get ============= i:" + i + "  :" + lostFlag);
                        float[] boneQuat = NclibAdapter.NCGetBoneQuat(ncAvatarId, i);
                        Console.WriteLine("===========Offline get 1");
                        float[] jointPosi = NclibAdapter.NCGetJointPosi(ncAvatarId, i);
                        Console.WriteLine("===========Offline get 2");
                        // Velocity is not read in the offline pass, so the hit data is built with
                        // null velocity.
                        float[] jointVelo = null;
                        Console.WriteLine("===========Offline get 3");
                        // Element-by-element copies of the returned arrays, kept per frame in the
                        // result lists.
                        float[] tryBoneQuat = new float[boneQuat.Length];
                        for (int j = 0; j < tryBoneQuat.Length; j++)
                        {
                            tryBoneQuat[j] = boneQuat[j];
                        }
                        float[] tryJointPosi = new float[jointPosi.Length];
                        for (int j = 0; j < tryJointPosi.Length; j++)
                        {
                            tryJointPosi[j] = jointPosi[j];
                        }
                        _retBoneQuat_post.Add(tryBoneQuat);
                        _retJointPosi_post.Add(tryJointPosi);

                        if (i == 0)
                        {
                            // As in the realtime pass, the first result frame defines the zero-out
                            // rotation for the rest of the run.
                            zerooutRotaton = DeviceDataUtils.GetZerooutRotation(boneQuat);
                        }
                        PNHitData hitdata = DeviceDataUtils.PackegePNHitData(_sensorModuleDatasPost[i], boneQuat, jointPosi, jointVelo, zerooutRotaton, massCenter);
                        // The flag routes this frame to the offline history. The finally block
                        // clears it even if the handler throws, otherwise later realtime frames
                        // would also go to the offline history.
                        isOfflineCalcRunning = true;
                        try
                        {
                            PNHitDataReceived(hitdata, zerooutRotaton, currentUserInfo);
                        }
                        finally
                        {
                            isOfflineCalcRunning = false;
                        }
                    }
                }
            }
            if (GUILayout.Button("开始播放离线数据"))
            {
                Debug.LogError("开始播放离线数据");
                // Same as the realtime play button, but it replays the offline history.
                if (_offline_historyData.Count > 0)
                {
                    index = 0;
                    _status = PlayStatus.OfflineData;
                }
            }
        }

        /// <summary>
        /// Opens a new capture: it clears earlier results and the cache, then records each of the
        /// 21 sensors' current rotation and drift from the realtime avatar field. It sets the
        /// collect flag last, so the caller's check in the same frame already caches the first
        /// frame.
        /// </summary>
        public void StartCacheCWRRawDataForNClibPost()
        {
            init_bone_quat = null;
            init_joint_posi = null;
            init_joint_velo = null;
            WRRawDatasCache.Clear();
            Debug.LogError("重新开始缓存原始数据");
            for (int i = 0; i < 21; i++)
            {
                Quaternion q = NclibAdapter.NCGetSensorQuatInBone(ncAvatarId, i);
                Vector3 v = NclibAdapter.NCGetSensorAcceDrift(ncAvatarId, i);
                quatInBoneRhand[i] = q;
                acceInBoneRhand[i] = v;
            }
            isStartCollectOfflineData = true;
            CWRRawDataHandler = handleCWRRawSensorModuleData;
        }
        /// <summary>
        /// Appends one frame to the offline cache. Null or empty input still adds a null entry, so
        /// the cache count matches the number of frames handled.
        /// </summary>
        private void handleCWRRawSensorModuleData(SensorModuleData[] sensorModuleDatas)
        {

            if (sensorModuleDatas == null || sensorModuleDatas.Length <= 0)
            {
                WRRawDatasCache.Add(null);
                return;
            }
            SensorModuleData[] copy = new SensorModuleData[sensorModuleDatas.Length];
            for (int i = 0; i < sensorModuleDatas.Length; i++)
            {
                // Each module is deep-cloned and null modules stay null, so later changes to the
                // source frame do not change the cached data.
                copy[i] = sensorModuleDatas[i] == null ? null : sensorModuleDatas[i].DeepClone();
            }
            WRRawDatasCache.Add(copy);
        }
        /// <summary>
        /// Ends the capture: it records the cache size and clears both the handler and the flag.
        /// The cached frames stay for the offline pass.
        /// </summary>
        public void StopCacheCWRRawDataForNClibPost()
        {
            WRRawDataCacheCounter = WRRawDatasCache.Count;
            Debug.LogErrorFormat("停止缓存原始数据,缓存数量={0}", WRRawDataCacheCounter);
            CWRRawDataHandler = null;
            isStartCollectOfflineData = false;
        }

        /// <summary>
        /// Applies flat solver arrays to the snapshots and to the given avatar. Rotations use four
        /// floats per sensor in x, y, z, w order, so sensor k reads k*4 to k*4+3, and sensor 2
        /// reads 8 to 11. Drift uses three floats per sensor. With 21 sensors the arrays need 84
        /// and 63 floats. If either array is null, nothing changes.
        /// </summary>
        public void ApplyAtsResult(int _ncAvatarId, float[] _quatInBoneRhand, float[] _acceInBoneRhand)
        {
            if (_quatInBoneRhand != null && _acceInBoneRhand != null)
            {
                for (int k = 0; k < quatInBoneRhand.Length; k++)
                {
                    quatInBoneRhand[k] = new Quaternion(_quatInBoneRhand[k * 4], _quatInBoneRhand[k * 4 + 1],
                                 _quatInBoneRhand[k * 4 + 2], _quatInBoneRhand[k * 4 + 3]);
                }
                for (int k = 0; k < acceInBoneRhand.Length; k++)
                {
                    acceInBoneRhand[k] = new Vector3(_acceInBoneRhand[k * 3],
                                                    _acceInBoneRhand[k * 3 + 1],
                                                    _acceInBoneRhand[k * 3 + 2]);
                }
                for (int id = 0; id < 21; id++)
                {
                    NclibAdapter.NCSetSensorQuatInBone(_ncAvatarId, id, quatInBoneRhand[id]);
                }
                for (int id = 0; id < 21; id++)
                {
                    NclibAdapter.NCSetSensorAcceDrift(_ncAvatarId, id, acceInBoneRhand[id]);
                }
            }
        }

        /// <summary>
        /// Converts each frame into four flat arrays and appends a new List copy of each to the
        /// matching output. A null output list is skipped. The lists are passed by ref but only
        /// appended to, never replaced.
        /// </summary>
        private void RecordToPosList(List<SensorModuleData[]> frameDatas, ref List<List<float>> quatPosList, ref List<List<float>> accPosList, 
            ref List<List<float>> gyroList, ref List<List<byte>> lostPosList)
        {
            for (int j = 0; j < frameDatas.Count; j++)
            {
                byte[] _lostFlagList = null;
                float[] _quatInBaseList = null;
                float[] _accInBaseList = null;
                float[] _gyroInBaseList = null;
                DeviceDataUtils.GetCallNCLibData(frameDatas[j], ref _quatInBaseList, ref _accInBaseList, ref _gyroInBaseList, ref _lostFlagList);
                if (quatPosList != null)
                {
                    List<float> _quatList = new List<float>();
                    _quatList.AddRange(_quatInBaseList);
                    quatPosList.Add(_quatList);
                }
                if (accPosList != null)
                {
                    List<float> _accList = new List<float>();
                    _accList.AddRange(_accInBaseList);
                    accPosList.Add(_accList);
                }
                if (gyroList != null)
                {
                    List<float> _gyroList = new List<float>();
                    _gyroList.AddRange(_gyroInBaseList);
                    gyroList.Add(_gyroList);
                }
                if (lostPosList != null)
                {
                    List<byte> _lostPosList = new List<byte>();
                    _lostPosList.AddRange(_lostFlagList);
                    lostPosList.Add(_lostPosList);
                }
            }
        }

        /// <summary>
        /// Adds a club pose to one hand, chosen by the user's grasp style: left hand when
        /// grasp_ClubeStyle is true, right hand otherwise. It then stores the frame and shows it on
        /// the player. _userInfo must not be null.
        /// </summary>
        public void PNHitDataReceived(PNHitData hitData, Quaternion zerooutRotation, UserInfo _userInfo)
        {
            Vector3 massCenter = hitData.hitData.massCenter;

            PNHitData mass_data = hitData;

            bool clubStyle = _userInfo.userBaseInfo.grasp_ClubeStyle;
            if (clubStyle)
            {
                // A club acceleration exactly equal to zero means the club has no motion data. Its
                // rotation is then derived by turning Vector3.down onto the hand's forward axis,
                // applied after the zero-out rotation, and it takes the hand's acceleration and
                // angular speed.
                if (hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].accSpeed.Equals(Vector3.zero))
                {
                    hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].rotation =
                           (zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_JOINT].rotation) * Vector3.forward)).eulerAngles;
                    hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].accSpeed = hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_JOINT].accSpeed;
                    hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].angleSpeed = hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_JOINT].angleSpeed;
                }
                // Places the club 0.06 along the hand's local left axis from the hand joint, then
                // moves it 0.08 back along its own local down axis. The club rotation set above is
                // used here.
                hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].position = hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_JOINT].position +
                                                                                (Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_JOINT].rotation) * Vector3.left).normalized * 0.06f -
                                                                                (Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.LEFT_HAND_CLUB].rotation) * Vector3.down).normalized * (float)(0.08);
            }
            else
            {
                if (hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].accSpeed.Equals(Vector3.zero))
                {
                    hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].rotation =
                           (zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_JOINT].rotation) * Vector3.forward)).eulerAngles;
                    hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].accSpeed = hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_JOINT].accSpeed;
                    hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].angleSpeed = hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_JOINT].angleSpeed;
                }
                // Same construction for the right hand, using the hand's local right axis.
                hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].position = hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_JOINT].position +
                                                                                (Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_JOINT].rotation) * Vector3.right).normalized * 0.06f -
                                                                                (Quaternion.Euler(hitData.hitData.skeletonsData[(int)HumanBone.RIGHT_HAND_CLUB].rotation) * Vector3.down).normalized * (float)(0.08);
            }

            // The realtime history is only filled when the save flag is on. The offline history
            // below is only appended during the offline computation.
            if (isOfflineCalcRunning)
            {
                _offline_historyData.Add(hitData);
            }
            else if (isSaveRealCalcData)
            {
                _realtime_historyData.Add(hitData);
            }
            // Every processed frame is also shown at once, whether or not it was stored.
            _debugPlayer.PlayRealtimeHitData(hitData);
        }
        /// <summary>
        /// Plays one stored frame per Update call while a play mode is active. At the end of the
        /// list it resets the index and stops, so a later play button starts again from the first
        /// frame.
        /// </summary>
        void Update()
        {
            if (_status == PlayStatus.RealTimeData)
            {
                if (index < _realtime_historyData.Count)
                {
                    _debugPlayer.PlayRealtimeHitData(_realtime_historyData[index]);
                    index++;
                }
                else
                {
                    index = 0;
                    _status = PlayStatus.None;
                }
            }
            else if (_status == PlayStatus.OfflineData)
            {
                if (index < _offline_historyData.Count)
                {
                    _debugPlayer.PlayRealtimeHitData(_offline_historyData[index]);
                    index++;
                }
                else
                {
                    index = 0;
                    _status = PlayStatus.None;
                }
            }
        }
    }
}
