/*
 * Replays recorded sensor files through the NCLib motion library so that real-time and offline
 * results can be compared on a debug skeleton. Each OnGUI button is one step, and the steps must
 * run in order: read the A-, T-, S-pose and recording files, create the real-time avatar, set body
 * sizes, then simulate. Simulation fits the avatar on the three pose sets, then feeds every
 * recorded frame through it. From frame 50 it snapshots the calibration and initial state and
 * caches the raw frames for an offline pass on a second avatar. Both passes store PNHitData
 * histories that Update plays back one frame per tick.
 */
namespace zalroVex.Example_DebugDeviceData
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using zalroVex.Test;
	using PnMobile;
	using zalroVex.NCLib;
	using zalroVex.Data;
	using Client.Utils;
	using System.Linq;
	using Com.Torvafen.WR.Device;
	using SensorModuleData = PnMobile.SensorModuleData;
	
	public class Demo_02_nclib_old : MonoBehaviour
	{
		/// <summary>
		/// File paths built in Start from Root; each points at one recorded session under the demo
		/// folder.
		/// </summary>
		private string Apose_filename = string.Empty;
		private string Tpose_filename = string.Empty;
		private string Spose_filename = string.Empty;
		private string recording_filename = string.Empty;
		private string cali_filename = string.Empty;
		public PlayStatus _status;
		/// <summary>
		/// One reader is shared by all four files; OnGUI swaps its filePath before each Read.
		/// </summary>
		public OriSenserDataBinaryReader reader_ori_bin;
		private string Root;

		public DebugPlayer _debugPlayer;
		public bool isSaveRealCalcData;
		private List<List<SensorModuleAgqPack>> APose_frameDatas;
		private List<List<SensorModuleAgqPack>> TPose_frameDatas;
		private List<List<SensorModuleAgqPack>> SPose_frameDatas;
		private List<List<SensorModuleAgqPack>> recording_frameDatas;
		/// <summary>
		/// Both avatar ids use -1 to mean "not created yet", which OnDestroy checks before removing
		/// them.
		/// </summary>
		private int ncAvatarId = -1;
		private int offline_ncAvatarId = -1;
		private UserInfo currentUserInfo;

		/// <summary>
		/// Per-bone sensor-to-bone rotations for 21 bones, taken from the real-time avatar when
		/// caching starts and later pushed into the offline avatar.
		/// </summary>
		private Quaternion[] quatInBoneRhand = new Quaternion[21];
		/// <summary>
		/// Per-IMU acceleration drift for the same 21 slots, captured and restored together with
		/// quatInBoneRhand.
		/// </summary>
		private Vector3[] acceInBoneRhand = new Vector3[21];

		/// <summary>
		/// Deep-cloned raw frames collected while isStartCollectOfflineData is true; an empty or
		/// null frame is stored as a null entry so that indices stay aligned with the recording.
		/// </summary>
		private IList<SensorModuleData []> WRRawDatasCache = new List<SensorModuleData []>();
		/// <summary>
		/// Bone quaternions, joint positions and joint velocities from the frame where caching
		/// started; NCSetOfflineInit uses them as the offline starting state.
		/// </summary>
		private float[] init_bone_quat;
		private float[] init_joint_posi;
		private float[] init_joint_velo;
		private HandleCWRRawData CWRRawDataHandler;
		public bool isStartCollectOfflineData;
		/// <summary>
		/// Set only around each PNHitDataReceived call in the offline loop, so that
		/// PNHitDataReceived routes the frame to the offline history.
		/// </summary>
		private bool isOfflineCalcRunning;
		private int WRRawDataCacheCounter;
		private Quaternion zerooutRotaton = Quaternion.identity;

		private List<PNHitData> _realtime_historyData = new List<PNHitData> ();
		private List<PNHitData> _offline_historyData = new List<PNHitData> ();

		public delegate void HandleCWRRawData (SensorModuleData[] sensorModuleDatas);

		/// <summary>
		/// NcLibDef.Init runs before any avatar can be created by the OnGUI buttons.
		/// </summary>
		void Start ()
		{
			PnMobile.NcLibDef.Init();
			Root = "D:\\git_torvafen\\zalrovex_dev\\Assets\\Examples\\Example_DebugDeviceData\\Demo_02";
			Apose_filename = FileHelper.FormatPath (string.Format ("{0}/{1}", Root, "APOS_16_04_39_8067/orign_binary_data.txt"));
			Tpose_filename = FileHelper.FormatPath (string.Format ("{0}/{1}", Root, "TPOS_16_03_31_2139/orign_binary_data.txt"));
			Spose_filename = FileHelper.FormatPath (string.Format ("{0}/{1}", Root, "SPOSE_16_04_56_2222/orign_binary_data.txt"));
			recording_filename = FileHelper.FormatPath (string.Format ("{0}/{1}", Root, "Pose_16_05_14_5273/orign_binary_data.txt"));
			cali_filename = FileHelper.FormatPath (string.Format ("{0}/{1}", Root, "Pose_16_05_14_5273/cali_user.txt"));
			// This initial path is overwritten by the read button before the reader is used.
			reader_ori_bin = new OriSenserDataBinaryReader (recording_filename);
		}

		void OnDestroy ()
		{
			// Each avatar created through the init buttons is released here, and the count that
			// NCRemoveAvatar returns is logged.
			if (ncAvatarId != -1) {
				Debug.LogError ("OnDestroy ncAvatarId:" + ncAvatarId);
				var count = NclibAdapter.NCRemoveAvatar (ncAvatarId);
				Debug.LogError ("OnDestroy count:" + count);
			}
			if (offline_ncAvatarId != -1) {
				Debug.LogError ("OnDestroy ncAvatarId:" + offline_ncAvatarId);
				var count = NclibAdapter.NCRemoveAvatar (offline_ncAvatarId);
				Debug.LogError ("OnDestroy count:" + count);
			}
		}

		void OnGUI ()
		{
			// Reads the four files one after another with the same reader; each packList is
			// grouped into per-frame lists before the path changes and Read runs again.
			if (GUILayout.Button ("开始读取文件")) {
				reader_ori_bin.filePath = Apose_filename;
				reader_ori_bin.Read ();
				APose_frameDatas = DeviceDataUtils.PackegeFrameSensorData (reader_ori_bin.packList);

				reader_ori_bin.filePath = Tpose_filename;
				reader_ori_bin.Read ();
				TPose_frameDatas = DeviceDataUtils.PackegeFrameSensorData (reader_ori_bin.packList);

				reader_ori_bin.filePath = Spose_filename;
				reader_ori_bin.Read ();
				SPose_frameDatas = DeviceDataUtils.PackegeFrameSensorData (reader_ori_bin.packList);

				reader_ori_bin.filePath = recording_filename;
				reader_ori_bin.Read ();
				recording_frameDatas = DeviceDataUtils.PackegeFrameSensorData (reader_ori_bin.packList);
			}

			if (GUILayout.Button ("实时Avator NCLib初始化")) {
				Singleton<RealTimeNCLibManager>.Instance.Init ();
				ncAvatarId = Singleton<RealTimeNCLibManager>.Instance.NcAvatarId;
			}

			if (GUILayout.Button ("拉伸骨骼尺寸1")) {
				// Builds a body from the fixed PNStduioModelLength constants rather than a user
				// file, applies it to the real-time avatar and rescales the debug skeleton to
				// match. It does not set currentUserInfo.
				BodyInfo TestBodyInfo = new BodyInfo ();//构造测试数据

				TestBodyInfo.head = PNStduioModelLength.HeadLength;
				TestBodyInfo.neck = PNStduioModelLength.NeckLength;
				TestBodyInfo.body = PNStduioModelLength.BodyLength;
				TestBodyInfo.upperLeg = PNStduioModelLength.UpperlegLength;
				TestBodyInfo.lowerLeg = PNStduioModelLength.LowerLegLength;
				TestBodyInfo.heelHeight = PNStduioModelLength.HellHeight;
				TestBodyInfo.footLength = PNStduioModelLength.FootLength;
				TestBodyInfo.shoulderWidth = PNStduioModelLength.ShoulderWidth;
				TestBodyInfo.upperArm = PNStduioModelLength.UpperAramLength;
				TestBodyInfo.foreArm = PNStduioModelLength.ForAarmLength;
				TestBodyInfo.palm = PNStduioModelLength.PlamLength;
				TestBodyInfo.hipWidth = PNStduioModelLength.HipWidth;

				BoneDimension_t bodyDimension = DeviceDataUtils.GetBoneDimension (TestBodyInfo);
				Singleton<RealTimeNCLibManager>.Instance.SetBodyInfo (bodyDimension);

				SkelectonScaleUtils.SetScale (_debugPlayer, TestBodyInfo);
			}

			if (GUILayout.Button ("设置骨骼尺寸")) {
				// Loads body sizes from the session's calibration file. This also sets
				// currentUserInfo, which PNHitDataReceived reads when real-time results are saved.
				Dictionary<string, object> userDic = MonoSingleton<FileManager>.Instance.ReadJsonObject (cali_filename);
				currentUserInfo = new UserInfo (userDic, ClientConfig.DataVersionCode);
				BodyInfo TestBodyInfo = currentUserInfo.bodyInfo;
				Debug.LogError ("head:" + TestBodyInfo.head);
				BoneDimension_t bodyDimension = DeviceDataUtils.GetBoneDimension (TestBodyInfo);
				Singleton<RealTimeNCLibManager>.Instance.SetBodyInfo (bodyDimension);

				SkelectonScaleUtils.SetScale (_debugPlayer, TestBodyInfo);
			}

			// Needs the read and real-time init buttons to have run first, since it reads the pose
			// frame lists and the avatar id they fill.
			if (GUILayout.Button ("模拟实时")) {
				int currentAvatarId = Singleton<RealTimeNCLibManager>.Instance.NcAvatarId;

				List<List<float>> CWBoneQuatList_ParaPose = new List<List<float>> ();
				List<List<float>> CWJositPosiArrayList_ParaPose = new List<List<float>> ();
				List<List<byte>> CWInertiaValidArrayList_ParaPose = new List<List<byte>> ();

				List<List<float>> CWBoneQuatList_T = new List<List<float>> ();
				List<List<float>> CWJositPosiArrayList_T = new List<List<float>> ();
				List<List<byte>> CWInertiaValidArrayList_T = new List<List<byte>> ();


				List<List<float>> CWBoneQuatList_Spose = new List<List<float>> ();
				List<List<float>> CWJositPosiArrayList_Spose = new List<List<float>> ();
				List<List<byte>> CWInertiaValidArrayList_Spose = new List<List<byte>> ();
					
				DateTime current = DateTime.Now;
				// The timestamp, e.g. 16_05_14_5273, gives each run its own pair of output files.
				string currentStr = current.ToString ("HH_mm_ss_ffff");
				OriSenserDataStringWriter oriwriter = new OriSenserDataStringWriter ("C:\\Users\\torvafen\\Desktop\\test\\" + currentStr + "_orisenser.txt");
				CaptureDataWriter writer = new CaptureDataWriter ("C:\\Users\\torvafen\\Desktop\\test\\" + currentStr + "_processdata.txt");
				for (int i = 0; i < APose_frameDatas.Count; i++) {
					for (int j = 0; j < APose_frameDatas [i].Count; j++) {
						oriwriter.Write (APose_frameDatas [i] [j]);
					}
				}
				// The A-pose frames are packed with PackegeAllFrameData, while the T- and S-pose
				// frames below use PackegeAllFrameData_2.
				List<SensorModuleData []> apose_datalist = DeviceDataUtils.PackegeAllFrameData (APose_frameDatas);


				RecordToPosList (apose_datalist, ref CWBoneQuatList_ParaPose, ref CWJositPosiArrayList_ParaPose, ref CWInertiaValidArrayList_ParaPose);

				for (int i = 0; i < apose_datalist.Count; i++) {
					writer.Write (apose_datalist [i]);
				}

				List<SensorModuleData []> tpose_datalist = DeviceDataUtils.PackegeAllFrameData_2 (TPose_frameDatas);

				RecordToPosList (tpose_datalist, ref CWBoneQuatList_T, ref CWJositPosiArrayList_T, ref CWInertiaValidArrayList_T);


				List<SensorModuleData []> spose_datalist = DeviceDataUtils.PackegeAllFrameData_2 (SPose_frameDatas);

				RecordToPosList (spose_datalist, ref CWBoneQuatList_Spose, ref CWJositPosiArrayList_Spose, ref CWInertiaValidArrayList_Spose);


				// Fits the avatar on the A-, T- and S-pose samples. The S-pose passes only
				// quaternions and lost flags, with no acceleration list.
				int _avatarID = NclibAdapter.NCRunATSVPoseBase (currentAvatarId, CWBoneQuatList_ParaPose, CWJositPosiArrayList_ParaPose, CWInertiaValidArrayList_ParaPose, CWBoneQuatList_T, CWJositPosiArrayList_T, CWInertiaValidArrayList_T, CWBoneQuatList_Spose, CWInertiaValidArrayList_Spose);
				// Resets the real-time state after the pose fit, before the recording is streamed.
				NclibAdapter.NCRunRealtimeReset (currentAvatarId);
				NCBoneMass bonemass = new NCBoneMass ();
				Quaternion zerooutRotaton = Quaternion.identity;
				List<SensorModuleData []> recording_datalist = DeviceDataUtils.PackegeAllFrameData (recording_frameDatas);
				for (int i = 0; i < recording_datalist.Count; i++) {
					float [] sensorQuat = null;
					float [] imu_acc = null;
					float [] recordBoneQuat = null;
					byte [] sensorLostStatus = null;
					DeviceDataUtils.GetCallNCLibData (recording_datalist [i], ref sensorQuat, ref imu_acc, ref recordBoneQuat, ref sensorLostStatus);
					// NCRunRealtimeBase takes bools, so each lost byte is mapped: 0 becomes false,
					// any other value becomes true.
					bool[] lostArray = new bool[sensorLostStatus.Length];
					for (int j = 0; j < sensorLostStatus.Length; j++) {
						lostArray [j] = (sensorLostStatus [j] == 0) ? false : true;
					}
					NclibAdapter.NCRunRealtimeBase (currentAvatarId, sensorQuat, imu_acc, recordBoneQuat, lostArray);
					// Results are read back with index 0 because the real-time run holds one frame
					// at a time.
					float [] bonequat = NclibAdapter.NCGetBoneQuat (currentAvatarId, 0);
					float [] jointPosi = NclibAdapter.NCGetJointPosi (currentAvatarId, 0);
					float [] jointVelo = NclibAdapter.NCGetJointVelo (currentAvatarId, 0);
					// Caching starts at frame 50 and stops at the last frame. Stop runs before the
					// collect check below, so the last frame is not cached. With 200 frames,
					// frames 50 to 198 are cached, 149 in all. A recording of 50 frames or fewer
					// never starts caching.
					if (i == 50) {
						StartCacheCWRRawDataForNClibPost ();
						// StartCache has just set these arrays to null, so this copy always takes
						// frame 50's result: 668 quaternion floats and 501 floats each for
						// position and velocity.
						if (init_bone_quat == null || init_joint_posi == null || init_joint_velo == null) {
							init_bone_quat = new float [668];
							Array.Copy (bonequat, init_bone_quat, 668);
							init_joint_posi = new float [501];
							Array.Copy (jointPosi, init_joint_posi, 501);
							init_joint_velo = new float [501];
							Array.Copy (jointVelo, init_joint_velo, 501);
						}
					} else if (i == recording_datalist.Count - 1) {
						StopCacheCWRRawDataForNClibPost ();
					}
					if (isStartCollectOfflineData) {
						handleCWRRawSensorModuleData (recording_datalist [i]);
					}
					// The zero-out rotation comes from the first frame's bone quaternions and is
					// reused for every later frame of this run.
					if (i == 0) {
						zerooutRotaton = DeviceDataUtils.GetZerooutRotation (bonequat);
					}
					if (isSaveRealCalcData) {
						PNHitData pndata = DeviceDataUtils.PackegePNHitData (recording_datalist [i], bonequat, jointPosi, jointVelo, zerooutRotaton, bonemass);
						// Nothing is saved unless isSaveRealCalcData is set.
						PNHitDataReceived (pndata, zerooutRotaton, currentUserInfo);
					}
				}
				Debug.LogError ("模拟实时计算结束：" + _realtime_historyData.Count);
			}

			if (GUILayout.Button ("开始播放实时数据")) {
				Debug.LogError ("开始播放数据");
				if (_realtime_historyData.Count > 0) {
					// The shared index restarts so that Update replays the real-time history from
					// its first frame.
					index = 0;
					_status = PlayStatus.RealTimeData;
				}
			}

			if (GUILayout.Button ("离线NCLib 计算 初始化")) {
				Singleton<OfflineNCLibManager>.Instance.Init ();
				offline_ncAvatarId = Singleton<OfflineNCLibManager>.Instance.NcAvatarId;
			}

			if (GUILayout.Button ("离线NCLib 骨骼设置")) {
				Dictionary<string, object> userDic = MonoSingleton<FileManager>.Instance.ReadJsonObject (cali_filename);
				currentUserInfo = new UserInfo (userDic, ClientConfig.DataVersionCode);
				BodyInfo TestBodyInfo = currentUserInfo.bodyInfo;

				// Loads the user file for currentUserInfo, then replaces every length with the
				// fixed model constants before applying them to the offline avatar.
				TestBodyInfo.head = PNStduioModelLength.HeadLength;
				TestBodyInfo.neck = PNStduioModelLength.NeckLength;
				TestBodyInfo.body = PNStduioModelLength.BodyLength;
				TestBodyInfo.upperLeg = PNStduioModelLength.UpperlegLength;
				TestBodyInfo.lowerLeg = PNStduioModelLength.LowerLegLength;
				TestBodyInfo.heelHeight = PNStduioModelLength.HellHeight;
				TestBodyInfo.footLength = PNStduioModelLength.FootLength;
				TestBodyInfo.shoulderWidth = PNStduioModelLength.ShoulderWidth;
				TestBodyInfo.upperArm = PNStduioModelLength.UpperAramLength;
				TestBodyInfo.foreArm = PNStduioModelLength.ForAarmLength;
				TestBodyInfo.palm = PNStduioModelLength.PlamLength;
				TestBodyInfo.hipWidth = PNStduioModelLength.HipWidth;
				Debug.LogError ("head:" + TestBodyInfo.head);
				BoneDimension_t bodyDimension = DeviceDataUtils.GetBoneDimension (TestBodyInfo);
				Singleton<OfflineNCLibManager>.Instance.SetBodyInfo (bodyDimension);

				SkelectonScaleUtils.SetScale (_debugPlayer, TestBodyInfo);
			}


			// Uses the cache and snapshots taken during simulation, so simulation must have
			// reached frame 50 first.
			if (GUILayout.Button ("离线计算")) {
				int currentAvatarId = offline_ncAvatarId;
				Console.WriteLine ("=====================1========================");
				// Copies the calibration captured from the real-time avatar into the offline
				// avatar, bone by bone.
				for (int boneId = 0; boneId < 21; boneId++) {
					NclibAdapter.NCSetSensorQuatInBone (currentAvatarId, boneId, quatInBoneRhand [boneId]);
				}
				for (int imuId = 0; imuId < 21; imuId++) {
					NclibAdapter.NCSetSensorAcceDriftInIMU (currentAvatarId, imuId, acceInBoneRhand [imuId]);
				}
				NCBoneMass bonemass = new NCBoneMass ();
				Vector3[] humanDimension = new Vector3[21];
				for (int j = 0; j < 21; j++) {
					humanDimension [j] = NclibAdapter.NCGetEndPosiInBone (currentAvatarId, j);
				}
				Debug.LogError ("UpdateBoneMass");
				// Bone mass centers are derived from each bone's end position and the right-foot
				// toe human-size entry. The four trunk weight ratios sum to 1.0.
				bonemass.UpdateBoneCenterOfMassInBoneCenter (humanDimension, NclibAdapter.NCGetHumanSize (currentAvatarId, (int)HumanInfo.RightFootToePosi2));
				bonemass.UpdateBoneWeightRatioWithTrunkDifferent (new float []{ 0.14f, 0.31f, 0.22f, 0.33f });
				Console.WriteLine ("=====================2========================");
				IList<SensorModuleData []> WRRawDatasCache_temp = WRRawDatasCache;
				int len = WRRawDatasCache_temp.Count;
				List<float []> cacheQuatList = new List<float []> (len);
				List<float []> cacheJositPosiArrayList = new List<float []> (len);
				List<float []> cacheJositVeloArrayList = new List<float []> (len);
				List<byte []> cacheInertiaValidArrayList = new List<byte []> (len);
				for (int i = 0; i < len; i++) {
					float [] sensorQuat = null;
					float [] imu_acc = null;
					float [] recordBoneQuat = null;
					byte [] sensorLostStatus = null;

					// The four arrays from each cached frame are appended in this order; they are
					// passed to NCRunContactBase in the same order, whatever the list names
					// suggest.
					DeviceDataUtils.GetCallNCLibData (WRRawDatasCache_temp [i], ref sensorQuat, ref imu_acc, ref recordBoneQuat, ref sensorLostStatus);
					cacheQuatList.Add (sensorQuat);
					cacheJositPosiArrayList.Add (imu_acc);
					cacheJositVeloArrayList.Add (recordBoneQuat);
					cacheInertiaValidArrayList.Add (sensorLostStatus);
				}
				Console.WriteLine ("=====================3========================");
				Debug.LogError ("离线计算缓存数量:" + WRRawDatasCache_temp.Count);
				if (WRRawDatasCache_temp.Count > 0) {
					Console.WriteLine ("init_bone_quat = {0},init_joint_posi={1}, init_joint_velo={2}", init_bone_quat, init_joint_posi, init_joint_velo);
					// The offline pass starts from the state snapshot taken at frame 50.
					NclibAdapter.NCSetOfflineInit (currentAvatarId, init_bone_quat, init_joint_posi, init_joint_velo);
					int procedSucess = NclibAdapter.NCRunContactBase (currentAvatarId, WRRawDatasCache_temp.Count,
						                   cacheQuatList, cacheJositPosiArrayList, cacheJositVeloArrayList,
						                   cacheInertiaValidArrayList);
					Console.WriteLine ("NCRunOfflineBase ret : " + procedSucess);
					List<float []> bonequatList = new List<float []> ();
					List<float []> jointPosiList = new List<float []> ();
					// Unlike the real-time loop, results here are read by frame index i across the
					// whole processed batch.
					for (int i = 0; i < cacheInertiaValidArrayList.Count; i++) {
						string str = string.Empty;
						for (int j = 0; j < cacheInertiaValidArrayList [i].Length; j++) {
							str = str + " " + cacheInertiaValidArrayList [i] [j];
						}
						Console.WriteLine ("===========Offline get =============" + " i:" + i + "  :" + str);
						float [] bonequat_ = NclibAdapter.NCGetBoneQuat (currentAvatarId, i);
						Console.WriteLine ("===========Offline get 1");
						float [] jointPosi_ = NclibAdapter.NCGetJointPosi (currentAvatarId, i);
						Console.WriteLine ("===========Offline get 2");
						float [] jointVelo_ = null;
						Console.WriteLine ("===========Offline get 3");
						// Element-wise copies of the returned arrays are kept in the lists. The
						// per-frame hit data is still built from the arrays as returned.
						float [] bonequat = new float [bonequat_.Length];
						for (int j = 0; j < bonequat.Length; j++) {
							bonequat [j] = bonequat_ [j];
						}
						float [] jointPosi = new float [jointPosi_.Length];
						for (int j = 0; j < jointPosi.Length; j++) {
							jointPosi [j] = jointPosi_ [j];
						}
						bonequatList.Add (bonequat);
						jointPosiList.Add (jointPosi);
						// Zero-out is recomputed from the first offline frame, so the offline run
						// does not reuse the real-time value.
						if (i == 0) {
							zerooutRotaton = DeviceDataUtils.GetZerooutRotation (bonequat_);
						}
						// No joint velocities are passed here; jointVelo_ is null.
						PNHitData pndata = DeviceDataUtils.PackegePNHitData (WRRawDatasCache_temp [i], bonequat_, jointPosi_, jointVelo_, zerooutRotaton, bonemass);
						isOfflineCalcRunning = true;
						PNHitDataReceived (pndata, zerooutRotaton, currentUserInfo);
						isOfflineCalcRunning = false;
					}
				}
			}

			if (GUILayout.Button ("开始播放离线数据")) {
				Debug.LogError ("开始播放离线数据");
				if (_offline_historyData.Count > 0) {
					index = 0;
					_status = PlayStatus.OfflineData;
				}
			}
		}

		/// <summary>
		/// Resets the snapshot and cache, then captures the real-time avatar's current
		/// sensor-to-bone rotations and drift for all 21 slots before collection is turned on.
		/// </summary>
		public void StartCacheCWRRawDataForNClibPost ()
		{
			init_bone_quat = null;
			init_joint_posi = null;
			init_joint_velo = null;
			WRRawDatasCache.Clear ();
			Debug.LogError ("重新开始缓存原始数据");
			for (int i = 0; i < 21; i++) {
				Quaternion _quat = NclibAdapter.NCGetSensorQuatInBone (ncAvatarId, i);
				Vector3 _acce = NclibAdapter.NCGetSensorAcceDriftInIMU (ncAvatarId, i);
				quatInBoneRhand [i] = _quat;
				acceInBoneRhand [i] = _acce;
			}
			isStartCollectOfflineData = true;
			CWRRawDataHandler = handleCWRRawSensorModuleData;
		}

		/// <summary>
		/// Each module is deep-cloned, so later changes to the source frame do not alter the cache.
		/// Null modules stay null.
		/// </summary>
		private void handleCWRRawSensorModuleData (SensorModuleData[] sensorModuleDatas)
		{
			if (sensorModuleDatas == null || sensorModuleDatas.Length <= 0) {
				WRRawDatasCache.Add (null);
				return;
			}

			SensorModuleData[] sensorModuleDataCache = new SensorModuleData [sensorModuleDatas.Length];
			for (int i = 0; i < sensorModuleDatas.Length; i++) {
				sensorModuleDataCache [i] = (sensorModuleDatas [i] == null) ? null : sensorModuleDatas [i].DeepClone ();
			}
			WRRawDatasCache.Add (sensorModuleDataCache);
		}

		/// <summary>
		/// Records how many frames were cached, then turns collection off so later frames are not
		/// added.
		/// </summary>
		public void StopCacheCWRRawDataForNClibPost ()
		{
			WRRawDataCacheCounter = WRRawDatasCache.Count;
			Debug.LogErrorFormat ("停止缓存原始数据,缓存数量={0}", WRRawDataCacheCounter);
			CWRRawDataHandler = null;
			isStartCollectOfflineData = false;
		}

		/// <summary>
		/// Unpacks flattened arrays of 4 floats per quaternion and 3 per vector. For slot 2, the
		/// quaternion comes from indices 8 to 11 and the vector from 6 to 8. Both arrays need at
		/// least 84 and 63 floats. If either array is null, nothing changes.
		/// </summary>
		public void ApplyAtsResult (int _ncAvatarId, float[] _quatInBoneRhand, float[] _acceInBoneRhand)
		{
			if (_quatInBoneRhand != null && _acceInBoneRhand != null) {
				for (int i = 0; i < this.quatInBoneRhand.Length; i++) {
					this.quatInBoneRhand [i] = new Quaternion (_quatInBoneRhand [i * 4], _quatInBoneRhand [i * 4 + 1], _quatInBoneRhand [i * 4 + 2], _quatInBoneRhand [i * 4 + 3]);
				}
				for (int i = 0; i < this.acceInBoneRhand.Length; i++) {
					this.acceInBoneRhand [i] = new Vector3 (_acceInBoneRhand [i * 3], _acceInBoneRhand [i * 3 + 1], _acceInBoneRhand [i * 3 + 2]);
				}
				for (int boneId = 0; boneId < 21; boneId++) {
					NclibAdapter.NCSetSensorQuatInBone (_ncAvatarId, boneId, this.quatInBoneRhand [boneId]);
				}
				for (int imuId = 0; imuId < 21; imuId++) {
					NclibAdapter.NCSetSensorAcceDriftInIMU (_ncAvatarId, imuId, this.acceInBoneRhand [imuId]);
				}
			}
		}

		/// <summary>
		/// Converts each frame's NCLib inputs into new lists appended to the given outputs. A null
		/// output list is skipped, so callers can collect only the parts they need.
		/// </summary>
		private void RecordToPosList (List<SensorModuleData []> frameDatas, ref List<List<float>> quatPosList, ref List<List<float>> accPosList, ref List<List<byte>> lostPosList)
		{
			for (int m = 0; m < frameDatas.Count; m++) {
				float [] sensorQuat = null;
				float [] imu_acc = null;
				float [] recordBoneQuat = null;
				byte [] sensorLostStatus = null;
				DeviceDataUtils.GetCallNCLibData (frameDatas [m], ref sensorQuat, ref imu_acc, ref recordBoneQuat, ref sensorLostStatus);
				if (quatPosList != null) {
					List<float> tempList = new List<float> ();
					tempList.AddRange (sensorQuat);
					quatPosList.Add (tempList);
				}
				if (accPosList != null) {
					List<float> tempList = new List<float> ();
					tempList.AddRange (imu_acc);
					accPosList.Add (tempList);
				}
				if (lostPosList != null) {
					List<byte> tempList = new List<byte> ();
					tempList.AddRange (sensorLostStatus);
					lostPosList.Add (tempList);
				}
			}
		}

		/// <summary>
		/// Fills in skeleton slot 21 from a reference bone: slot 14 when the user's
		/// grasp_ClubeStyle is set, otherwise slot 10. It then files the frame into a history and
		/// always shows it on the debug player. The hit data is changed in place, so the caller's
		/// object and the stored history entry are the same instance.
		/// </summary>
		public void PNHitDataReceived (PNHitData hitData, Quaternion zerooutRotation, UserInfo _userInfo)
		{
			Vector3 center = hitData.hitData.massCenter;
			PNHitData a_pnhitdata = hitData;
			bool a_UserGraspInfo = _userInfo.userBaseInfo.grasp_ClubeStyle;

			if (a_UserGraspInfo)
			{
				// The derived rotation and speeds are filled in only when slot 21's acceleration
				// is exactly zero. They point slot 21's down direction along the reference bone's
				// forward axis, adjusted by the zero-out rotation, and copy that bone's speeds.
				if (hitData.hitData.skeletonsData[21].accSpeed.Equals(Vector3.zero))
				{
					hitData.hitData.skeletonsData[21].rotation = (zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[14].rotation) * Vector3.forward)).eulerAngles;
					hitData.hitData.skeletonsData[21].accSpeed = hitData.hitData.skeletonsData[14].accSpeed;
					hitData.hitData.skeletonsData[21].angleSpeed = hitData.hitData.skeletonsData[14].angleSpeed;
				}
				// Slot 21 is placed 0.06 along the reference bone's own left axis, then moved 0.08
				// back along slot 21's down direction.
				hitData.hitData.skeletonsData[21].position = hitData.hitData.skeletonsData[14].position + (Quaternion.Euler(hitData.hitData.skeletonsData[14].rotation) * Vector3.left).normalized * 0.06f - (Quaternion.Euler(hitData.hitData.skeletonsData[21].rotation) * Vector3.down).normalized * 0.08f;
			}
			else
			{
				if (hitData.hitData.skeletonsData[21].accSpeed.Equals(Vector3.zero))
				{
					hitData.hitData.skeletonsData[21].rotation = (zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[10].rotation) * Vector3.forward)).eulerAngles;
					hitData.hitData.skeletonsData[21].accSpeed = hitData.hitData.skeletonsData[10].accSpeed;
					hitData.hitData.skeletonsData[21].angleSpeed = hitData.hitData.skeletonsData[10].angleSpeed;
				}
				// The same placement mirrored, using the reference bone's right axis.
				hitData.hitData.skeletonsData[21].position = hitData.hitData.skeletonsData[10].position + (Quaternion.Euler(hitData.hitData.skeletonsData[10].rotation) * Vector3.right).normalized * 0.06f - (Quaternion.Euler(hitData.hitData.skeletonsData[21].rotation) * Vector3.down).normalized * 0.08f;
			}
			// Offline frames go to the offline history only; real-time frames to the real-time one.
			if (isOfflineCalcRunning) {
				_offline_historyData.Add (hitData);
			} else if (isSaveRealCalcData) {
				_realtime_historyData.Add (hitData);
			}
			_debugPlayer.PlayRealtimeHitData (hitData);
		}

		/// <summary>
		/// Shared playback cursor for both histories; the play buttons reset it to 0.
		/// </summary>
		public int index;

		/// <summary>
		/// Plays one stored frame per Update call. At the end of the list it resets the cursor and
		/// stops.
		/// </summary>
		void Update ()
		{
			if (_status == PlayStatus.RealTimeData) {
				if (index < _realtime_historyData.Count) {
					_debugPlayer.PlayRealtimeHitData (_realtime_historyData [index]);
					index++;
				} else {
					index = 0;
					_status = PlayStatus.None;
				}
			} else if (_status == PlayStatus.OfflineData) {
				if (index < _offline_historyData.Count) {
					_debugPlayer.PlayRealtimeHitData (_offline_historyData [index]);
					index++;
				} else {
					index = 0;
					_status = PlayStatus.None;
				}
			}
		}
	}
}
