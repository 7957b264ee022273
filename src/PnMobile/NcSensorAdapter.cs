/*
 * Drives one avatar in the native capture library. Init creates and configures that avatar and
 * binds its bones to sensors, and it has to run first, because the start methods act only once
 * ncInited is set. Each Update looks up missing sensor sources every few calls, and while
 * real-time is on it packs rotation, acceleration and gyro per bone into flat buffers for one
 * library step. UpgradeRealTimeNcAvatar then copies the library's pose into an NcAvatar, while the
 * offline path replays recorded frames with interpolation. A calibration coroutine records three
 * poses and then reads back per-sensor corrections.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PnMobile
{
    public class NcSensorAdapter
    {
        #region Adapter Event
        public delegate void HandleCWRRawData(SensorModuleData[] sensorModuleDatas);
        public delegate void HandleNCLibRawData(float[] positions, float[] quats, byte[] contacts);

        private HandleNCLibRawData NCLibRawDataHandler;
        private HandleCWRRawData CWRRawDataHandler;

        /// <summary>
        /// Adds the handler only if an equal delegate (same target and method) is not already in
        /// the invocation list, so subscribing twice has no effect.
        /// </summary>
        public void AddNCLibRawDataHandler(HandleNCLibRawData handler)
        {
            if (NCLibRawDataHandler != null)
            {
                foreach (Delegate d in NCLibRawDataHandler.GetInvocationList())
                {
                    if (d == (Delegate)handler)
                        return;
                }
            }
            NCLibRawDataHandler += handler;
        }

        /// <summary>
        /// Removing a handler that is not in the chain leaves the chain unchanged.
        /// </summary>
        public void RemoveNCLibRawDataHandler(HandleNCLibRawData handler)
        {
            if (NCLibRawDataHandler != null)
            {
                NCLibRawDataHandler -= handler;
            }
        }

        public void AddCWRRawDataHandler(HandleCWRRawData handler)
        {
            if (CWRRawDataHandler != null)
            {
                foreach (Delegate d in CWRRawDataHandler.GetInvocationList())
                {
                    if (d == (Delegate)handler)
                        return;
                }
            }
            CWRRawDataHandler += handler;
        }

        public void RemoveCWRRawDataHandler(HandleCWRRawData handler)
        {
            if (CWRRawDataHandler != null)
            {
                CWRRawDataHandler -= handler;
            }
        }
        #endregion

        /// <summary>
        /// Sensor slots per avatar; this sizes the calibration and interpolation arrays and their
        /// loops.
        /// </summary>
        public const int OneAvatarSensorCount = 21;

        //NC初始化中的set
        public static float NCSetContactSensitivity = 0.6f;
        /// <summary>
        /// Both settings are static and shared by every adapter, and they are read only by the
        /// parameterless InitNcLib, so a change takes effect at the next such Init.
        /// </summary>
        public static float NCSetChairHeightMin = 100;

        /// <summary>
        /// Id of the library avatar, -1 until Init runs.
        /// </summary>
        private int ncAvatarId = -1;
        public int NcAvatarId { get { return ncAvatarId; } }
        /// <summary>
        /// 传感器在AvatarView的ds id偏移，因为可能多个传感器的ds id 从0开始
        /// </summary>
        public int hubSensorIdOffset = 0;
        /// <summary>
        /// Gates StartAtsPos, StartRealTime and StartOffline; it is set only at the end of either
        /// InitNcLib.
        /// </summary>
        private bool ncInited = false;
        public bool startedNcRealTime = false;
        public bool startedNcOffline = false;

        /// <summary>
        /// Filled lazily by CheckBindSensor; a null entry marks that bone as lost in the real-time
        /// input.
        /// </summary>
        public SensorModuleData[] boneSensorSources = new SensorModuleData[NcLibDef.FULL_BODY_BONE_COUNT];

        /// <summary>
        /// When set, real-time input comes from this player's transforms instead of from sensors.
        /// </summary>
        private NcTransfromPlayer fakeDataAvatar = null;
        public bool hasAtsPos = false;

        private const int atsPosCount = 200;
        /// <summary>
        /// Starting at 15 makes the first lookup happen on the fourth Update; after that it runs on
        /// every 19th call.
        /// </summary>
        private int checkBindSensorCounter = 15;
        /// <summary>
        /// Calibration results per sensor, filled either by ApplyAtsResult or by OnSetAtsEnd after
        /// the coroutine.
        /// </summary>
        public Quaternion[] quatInBoneRhand = new Quaternion[OneAvatarSensorCount];
        public Vector3[] acceInBoneRhand = new Vector3[OneAvatarSensorCount];

        public NcAtsPosData atsPosData { get; private set; }
        public event OnAtsPosEndDelegate OnAtsPosEndEvent;
        public delegate void OnAtsPosEndDelegate();

        private int freq = 90;
        //用于送进去的数据
        float[] quat = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
        /// <summary>
        /// Reused every frame and overwritten slot by slot: four floats per bone in quat, three in
        /// acce and gyro, and one flag per bone in lost.
        /// </summary>
        float[] acce = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
        float[] gyro = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
        bool[] lost = new bool[NcLibDef.FULL_BODY_BONE_COUNT];

        private int offlineFrameId;
        private float offlineTimer;

        /// <summary>
        /// Replaced by 1/sensorFps in StartOffline.
        /// </summary>
        private float offlineSensorTimeInterval = 1f / 90;
        private List<float[]> offlineQs = new List<float[]>();
        private List<float[]> offlinePs = new List<float[]>();
        private Quaternion[] lerpOfflineQs = new Quaternion[OneAvatarSensorCount];
        private Vector3[] lerpOfflinePs = new Vector3[OneAvatarSensorCount];

        /// <summary>
        /// Creates a new NcAtsPosData, so it has to run before SetFakeAtsPlayer or StartAtsPos,
        /// which both use atsPosData. Returns the library avatar id.
        /// </summary>
        public int Init(int _hubSensorIdOffset)
        {
            atsPosData = new NcAtsPosData();
            hubSensorIdOffset = _hubSensorIdOffset;
            InitNcLib();
            return ncAvatarId;
        }

        /// <summary>
        /// A null avatar falls back to the default setup.
        /// </summary>
        public int Init(int _hubSensorIdOffset, NcAvatar na)
        {
            atsPosData = new NcAtsPosData();
            hubSensorIdOffset = _hubSensorIdOffset;
            InitNcLib(na);
            return ncAvatarId;
        }

        public void SetFakeAtsPlayer(NcTransfromPlayer fakeAposPlayer, NcTransfromPlayer fakeTposPlayer, NcTransfromPlayer fakeSposPlayer)
        {
            atsPosData.fakeAposPlayer = fakeAposPlayer;
            atsPosData.fakeTposPlayer = fakeTposPlayer;
            atsPosData.fakeSposPlayer = fakeSposPlayer;
        }

        /// <summary>
        /// Replaces any earlier end callback even when the library is not ready, but it starts the
        /// coroutine on monoCaller only after init.
        /// </summary>
        public void StartAtsPos(OnAtsPosStateChangeHandler atsPosStateHandler, MonoBehaviour monoCaller, OnAtsPosEndDelegate endCallBack)
        {
            OnAtsPosEndEvent = null;
            OnAtsPosEndEvent += endCallBack;

            if (ncInited)
            {
                atsPosData.ClearOnSetStateEvent();
                if (atsPosStateHandler != null)
                {
                    atsPosData.OnSetStateEvent += atsPosStateHandler.OnSetAtsState;
                }
                monoCaller.StartCoroutine(AtsCoroutine());
            }
        }

        /// <summary>
        /// Needs at least 84 quaternion floats and 63 acceleration floats (21×4 and 21×3). If
        /// either array is null, nothing changes and hasAtsPos keeps its value.
        /// </summary>
        public void ApplyAtsResult(float[] _quatInBoneRhand, float[] _acceInBoneRhand)
        {
            if (_quatInBoneRhand != null && _acceInBoneRhand != null)
            {
                for (int i = 0; i < quatInBoneRhand.Length; i++)
                {
                    quatInBoneRhand[i] = new Quaternion(_quatInBoneRhand[i * 4], _quatInBoneRhand[i * 4 + 1], _quatInBoneRhand[i * 4 + 2], _quatInBoneRhand[i * 4 + 3]);
                }

                for (int i = 0; i < acceInBoneRhand.Length; i++)
                {
                    acceInBoneRhand[i] = new Vector3(_acceInBoneRhand[i * 3], _acceInBoneRhand[i * 3 + 1], _acceInBoneRhand[i * 3 + 2]);
                }

                for (int i = 0; i < OneAvatarSensorCount; i++)
                {
                    NclibAdapter.NCSetSensorQuatInBone(ncAvatarId, i, quatInBoneRhand[i]);
                }

                for (int i = 0; i < OneAvatarSensorCount; i++)
                {
                    NclibAdapter.NCSetSensorAcceDriftInIMU(ncAvatarId, i, acceInBoneRhand[i]);
                }

                hasAtsPos = true;
            }
        }

        /// <summary>
        /// Copies the skeleton type and the 12 human sizes from the given avatar's library
        /// instance, unbinds every bone with -1, then binds bones 0 to 6 to sensors 1 to 7.
        /// </summary>
        private int InitNcLib(NcAvatar na)
        {
            if (na == null)
            {
                return InitNcLib();
            }

            else
            {
                UnityEngine.Debug.LogError("InitNcLib base on an avatar");
                ncAvatarId = NclibAdapter.NCCreateAvatar();
                int avatarId = na.GetAvatarId();
                NclibAdapter.NCSetSkeletonType(ncAvatarId, NclibAdapter.NCGetSkeletonType(avatarId));
                var sizes = new float[12];

                for (int i = 0; i < 12; i++)
                {
                    sizes[i] = NclibAdapter.NCGetHumanSize(avatarId, i);
                }
                NclibAdapter.NCSetHumanSize(ncAvatarId, sizes);

                NclibAdapter.NCSetSuitType(ncAvatarId, NcSourceDeviceType.legacy);
                NclibAdapter.NCSetHubFrequency(ncAvatarId, freq);

                for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
                {
                    NclibAdapter.NCBindSensor(ncAvatarId, i, -1);
                }
                //7路硬件传感器绑定
                for (int i = 0; i <= 6; i++)
                {
                    NclibAdapter.NCBindSensor(ncAvatarId, i, i + 1);
                }

                NclibAdapter.NcEnableFootContact(ncAvatarId, true);
                NclibAdapter.NCSetStepConstraint(NcAvatarId, 0);
                ncInited = true;
                NLog.Log("nclib inited");
                return ncAvatarId;
            }
        }

        /// <summary>
        /// Uses the film skeleton and only logs the default sizes. It binds every bone through
        /// NcBoneIdToSensorTable and applies the static contact and chair settings.
        /// </summary>
        private int InitNcLib()
        {
            UnityEngine.Debug.LogError("InitNcLib from null");
            ncAvatarId = NclibAdapter.NCCreateAvatar();
            NclibAdapter.NCSetSkeletonType(ncAvatarId, NcLibAvatarType.film);

            string boneSizeLog = "bone size: ";
            for (int i = 0; i < 12; i++)
            {
                var _s = NclibAdapter.NCGetHumanSize(ncAvatarId, i);
                boneSizeLog += _s.ToString("f2") + " , ";
            }
            NLog.Log(boneSizeLog);


            NclibAdapter.NCSetSuitType(ncAvatarId, NcSourceDeviceType.legacy);
            NclibAdapter.NCSetHubFrequency(ncAvatarId, freq);

      

            for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
            {
                UnityEngine.Debug.LogErrorFormat("NCBindSensor {0}:{1} ", i, NcLibDef.NcBoneIdToSensorTable[i]);
                NclibAdapter.NCBindSensor(ncAvatarId, i, NcLibDef.NcBoneIdToSensorTable[i]);
            }

            NclibAdapter.NcEnableFootContact(ncAvatarId, true);

            NclibAdapter.NCSetContactSensitivity(ncAvatarId, NCSetContactSensitivity);
            NclibAdapter.NCSetContactConstraintTolerance(ncAvatarId, 0.3f);
            NclibAdapter.NCSetJointConstraintTolerance(ncAvatarId, 0.3f);

            NclibAdapter.NCSetChairHeightMin(ncAvatarId, NCSetChairHeightMin);

            ncInited = true;
            NLog.Log("nclib inited");

            return ncAvatarId;
        }

        /// <summary>
        /// The owner calls this each frame; binding runs first, so a sensor found now already feeds
        /// this frame's step.
        /// </summary>
        public void Update()
        {
            CheckBindSensor();

     
            if (startedNcRealTime)
            {
                RunRealtimeToNcLib();
            }
        }

        /// <summary>
        /// Only empty slots are looked up, with id table entry + hubSensorIdOffset, so table 3 with
        /// offset 21 asks for sensor 24. A slot once filled is never looked up again.
        /// </summary>
        private void CheckBindSensor()
        {
            if (checkBindSensorCounter++ < 18)
            {
                return;
            }

            checkBindSensorCounter = 0;

            for (int i = 0; i < boneSensorSources.Length; i++)
            {
                if (boneSensorSources[i] == null)
                {
                    var sensorId = NcLibDef.NcBoneIdToSensorTable[i] + hubSensorIdOffset;
                    var sData = CaptureDataManager.Instance.GetSensorData((uint)sensorId);
                    if (sData != null)
                    {
                        NLog.LogFormat("avatar:{0} bone:{1} get sensor:{2}", ncAvatarId, (NcBoneMain)i, sensorId);
                        boneSensorSources[i] = sData;
                    }
                }
            }
        }

        /// <summary>
        /// Runs notSet, then the A, T and S recordings with 2-second pauses in between, and records
        /// one frame per rendered frame. Each loop ends only when PosState leaves that recording
        /// state. After allEnd and one more frame, the poses go to the library, the results are
        /// read back and the end event fires.
        /// </summary>
        private System.Collections.IEnumerator AtsCoroutine()
        {
            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.notSet);
            yield return new UnityEngine.WaitForSeconds(2);

            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingA);
            while (atsPosData.PosState == NcAtsPosData.AtsPosState.recordingA)
            {
                atsPosData.RecordFrame();
                yield return null;
            }
            yield return new UnityEngine.WaitForSeconds(2);
            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingT);

            while (atsPosData.PosState == NcAtsPosData.AtsPosState.recordingT)
            {
                atsPosData.RecordFrame();
                yield return null;
            }
            yield return new UnityEngine.WaitForSeconds(2);

            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.recordingS);
            while (atsPosData.PosState == NcAtsPosData.AtsPosState.recordingS)
            {
                atsPosData.RecordFrame();
                yield return null;
            }


            atsPosData.StartAtsPos(NcAtsPosData.AtsPosState.allEnd);
            yield return null;

            var result = atsPosData.NcSetAtsPos(ncAvatarId);
            NLog.Log("set ats pos, ret: " + result);

            OnSetAtsEnd();

            if (OnAtsPosEndEvent != null)
            {
                OnAtsPosEndEvent();
            }
        }

        /// <summary>
        /// The second loop asks the library again only to build the log line.
        /// </summary>
        private void OnSetAtsEnd()
        {

            hasAtsPos = true;
            for (int i = 0; i < OneAvatarSensorCount; i++)
            {
                var q = NclibAdapter.NCGetSensorQuatInBone(ncAvatarId, i);
                var d = NclibAdapter.NCGetSensorAcceDriftInIMU(ncAvatarId, i);
                quatInBoneRhand[i] = q;
                acceInBoneRhand[i] = d;
            }

            var s = "ats acc: ";
            for (int i = 0; i < OneAvatarSensorCount; i++)
            {
                var d = NclibAdapter.NCGetSensorAcceDriftInIMU(ncAvatarId, i);
                s += i + ":" + d + "  ;  ";
            }
            Debug.Log(s);
        }

        /// <summary>
        /// Every quaternion is written with isLhand true.
        /// </summary>
        public void RunRealtimeToNcLib()
        {
            var isLhand = true;

            if (fakeDataAvatar == null)
            {
                for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
                {
                    SensorModuleData source = null;
                    if (i < boneSensorSources.Length)
                    {
                        source = boneSensorSources[i];
                    }
                    // A missing sensor sends the converted identity rotation, zero acceleration
                    // and zero gyro, and is flagged lost.
                    if (source != null)
                    {
                        CommonUtility.SetQToFArray(ref quat, source.nclibRotation, i * 4, isLhand);
                        CommonUtility.SetVToFArray(ref acce, source.nclibAcc, i * 3);
                        CommonUtility.SetVToFArray(ref gyro, source.nclibGyro, i * 3);
                        lost[i] = false;
                    }
                    else
                    {
                        CommonUtility.SetQToFArray(ref quat, SensorModuleData.UnityLhandToNclibQuaternion(Quaternion.identity), i * 4, isLhand);
                        CommonUtility.SetVToFArray(ref acce, Vector3.zero, i * 3);
                        CommonUtility.SetVToFArray(ref gyro, Vector3.zero, i * 3);
                        lost[i] = true;
                    }
                }

                // Gets the whole source array, null entries included; the fake path never calls
                // it.
                if (CWRRawDataHandler != null)
                {
                    CWRRawDataHandler(boneSensorSources);
                }

            }
            else
            {
                for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
                {
                    Quaternion q = Quaternion.identity;
                    // This path counts table entries of 0 as mapped (>= 0), unlike the > 0 test
                    // used elsewhere, and it sends a fixed acceleration of (0,-0.98,0) with zero
                    // gyro.
                    if ((i < NcLibDef.NcBoneIdToSensorTable.Length) && NcLibDef.NcBoneIdToSensorTable[i] >= 0)
                    {
                        // A bone beyond the player's list sends identity.
                        if (i < fakeDataAvatar.ncTransforms.Count)
                        {
                            q = fakeDataAvatar.ncTransforms[i].rotation;
                        }
                        CommonUtility.SetQToFArray(ref quat, q, i * 4, isLhand);
                        CommonUtility.SetVToFArray(ref acce, new Vector3(0, -0.98f, 0), i * 3);
                        CommonUtility.SetVToFArray(ref gyro, Vector3.zero, i * 3);
                        lost[i] = false;
                    }
                    else
                    {
                        CommonUtility.SetQToFArray(ref quat, Quaternion.identity, i * 4, isLhand);
                        CommonUtility.SetVToFArray(ref acce, Vector3.zero, i * 3);
                        CommonUtility.SetVToFArray(ref gyro, Vector3.zero, i * 3);
                        lost[i] = true;
                    }
                }
            }



            // One library step per call, using all four buffers.
            NclibAdapter.NCRunRealtimeBase(ncAvatarId, quat, acce, gyro, lost);
        }

        /// <summary>
        /// Stores the fake source even before init, but it turns real-time on only once ncInited is
        /// set; a null argument means real sensors.
        /// </summary>
        public void StartRealTime(NcTransfromPlayer _fakeDataAvatar = null)
        {
            startedNcOffline = false;
            NLog.Log("StartRealTime");
            fakeDataAvatar = _fakeDataAvatar;
            if (ncInited)
            {
                startedNcRealTime = true;
            }
        }

        /// <summary>
        /// Real-time is stopped before the empty check, so empty input leaves both modes off. Each
        /// frame is an array of 4×21 quaternion floats and 3×21 position floats, and both lists are
        /// kept by reference.
        /// </summary>
        public void StartOffline(int sensorFps, List<float[]> _resultQs, List<float[]> _resultPs)
        {
            fakeDataAvatar = null;
            startedNcRealTime = false;
            if (_resultQs.Count == 0)
            {
                NLog.LogError("data count is zero!");
                return;
            }

            offlineFrameId = 0;
            offlineTimer = 0;
            offlineQs = _resultQs;
            offlinePs = _resultPs;
            offlineSensorTimeInterval = 1f / sensorFps;

            NLog.Log("StartOffline");
            if (ncInited)
            {
                startedNcOffline = true;
            }
        }

        /// <summary>
        /// Reads slot 0's bone quaternions and joint positions after the last library step, and
        /// passes them with the contacts to the raw handler.
        /// </summary>
        public void UpgradeRealTimeNcAvatar(NcAvatar ncAvatar)
        {
            var q = NclibAdapter.NCGetBoneQuat(ncAvatarId, 0);
            var p = NclibAdapter.NCGetJointPosi(ncAvatarId, 0);

            ncAvatar.SetNcWorldQuaternions(q);
            ncAvatar.SetNcWorldPositions(p);

            if (NCLibRawDataHandler != null)
            {
                byte[] ct = NclibAdapter.NCGetBoneContacts(ncAvatarId, 0);
                NCLibRawDataHandler(p, q, ct);
            }
        }

        /// <summary>
        /// Blends the previous frame into the current one by offlineTimer / interval, clamped to
        /// 0–1, and frame 0 is its own previous frame. At 90 fps, a timer of 0.0055 gives about
        /// 0.5. StopRealTime clears both lists, so StartOffline has to run again before this is
        /// called.
        /// </summary>
        public void UpgradeOfflineNcAvatar(NcAvatar ncAvatar)
        {
            var lastQs = offlineFrameId == 0 ? offlineQs[0] : offlineQs[offlineFrameId - 1];
            var lastPs = offlineFrameId == 0 ? offlinePs[0] : offlinePs[offlineFrameId - 1];
            var currentQs = offlineQs[offlineFrameId];
            var currentPs = offlinePs[offlineFrameId];

            float lerpTime = offlineTimer / offlineSensorTimeInterval;
            lerpTime = Mathf.Clamp01(lerpTime);

            for (int i = 0; i < OneAvatarSensorCount; i++)
            {
                //q
                var q0 = new Quaternion(currentQs[i * 4], currentQs[i * 4 + 1], currentQs[i * 4 + 2], currentQs[i * 4 + 3]);
                q0 = Math.FlipLRHandedRotation(q0);
                var p0 = new Vector3(currentPs[i * 3], currentPs[i * 3 + 1], currentPs[i * 3 + 2]);
                p0 = Math.FlipLRHandedPosition(p0);

                var q1 = new Quaternion(lastQs[i * 4], lastQs[i * 4 + 1], lastQs[i * 4 + 2], lastQs[i * 4 + 3]);
                q1 = Math.FlipLRHandedRotation(q1);
                var p1 = new Vector3(lastPs[i * 3], lastPs[i * 3 + 1], lastPs[i * 3 + 2]);
                p1 = Math.FlipLRHandedPosition(p1);

                // A NaN or zero current sample is passed through as is; failing that, a bad
                // previous sample is; only when both are valid is the result interpolated.
                if (Math.IsNaN(q0) || q0.IsZero())
                {
                    lerpOfflineQs[i] = q0;
                }
                else if (Math.IsNaN(q1) || q1.IsZero())
                {
                    lerpOfflineQs[i] = q1;
                }
                else
                {
                    lerpOfflineQs[i] = Quaternion.Slerp(q1.NormallizeCustom(), q0.NormallizeCustom(), lerpTime);
                }

                //p
                if (Math.IsNaN(p0))
                {
                    lerpOfflinePs[i] = p0;
                }
                else if (Math.IsNaN(p1))
                {
                    lerpOfflinePs[i] = p1;
                }
                else
                {
                    lerpOfflinePs[i] = Vector3.Lerp(p1, p0, lerpTime);
                }

            }

            ncAvatar.SetNcWorldQuaternions(lerpOfflineQs);
            ncAvatar.SetNcWorldPositions(lerpOfflinePs);

            offlineTimer += Time.deltaTime;
            int lcounter = 0;
            // Advances at most 16 frames per call. For example, deltaTime 0.05 at 90 fps steps 4
            // frames and leaves about 0.0056. At the end it wraps to frame 0 with the timer reset.
            while (offlineTimer > offlineSensorTimeInterval && lcounter++ < 16)
            {
                offlineTimer -= offlineSensorTimeInterval;
                offlineFrameId += 1;
                if (offlineFrameId >= offlineQs.Count)
                {
                    offlineFrameId = 0;
                    offlineTimer = 0;
                    break;
                }
            }
        }



        /// <summary>
        /// Also drops the offline lists but leaves startedNcOffline as it was.
        /// </summary>
        public void StopRealTime()
        {
            NLog.Log("StopRealTime");
            startedNcRealTime = false;
            offlineQs = null;
            offlinePs = null;
        }

        /// <summary>
        /// Clears both mode flags but keeps the offline data and the fake source.
        /// </summary>
        public void StopPlay()
        {
            NLog.Log("nc sensor adapter StopPlay");
            startedNcRealTime = false;
            startedNcOffline = false;
        }
    }
}
