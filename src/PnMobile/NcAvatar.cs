/*
 * Maintains a fixed 21-bone skeleton rooted at the hips, fills it with pose results from an
 * NclibAdapter avatar and copies them onto Unity transforms. Init creates the NcSensorAdapter that
 * supplies the library avatar id. Update then lets that adapter refresh this avatar from realtime
 * or offline results, and ApplyToTransformAvatar writes each bone's local rotation and position to
 * a transform list with matching indices. Calibration and NcRealtimeReset make the next quaternion
 * frame re-derive the heading correction used afterwards. A second path caches raw sensor frames,
 * replays them on a shadow avatar and reads its results frame by frame.
 */
using System;
using System.Collections.Generic;
using Client.Utils;
using DG.Tweening;
using UnityEngine;

namespace PnMobile
{
    public class NcAvatar
    {
        /// <summary>
        /// Set by calibration and NcRealtimeReset. It is consumed by the next
        /// SetNcWorldQuaternions(float[]) call, which recomputes zerooutRotation from that frame's
        /// hips quaternion.
        /// </summary>
        bool flagZeroOut;
        public NCBoneMass ncBoneMass = new NCBoneMass();
        public Quaternion zerooutRotation { get; private set; }
        public NcSensorAdapter sensorAdapter;

        /// <summary>
        /// Indexed by bone id: BuildNcAvatar adds bones in id order 0–20, so ncBones[i] has id i.
        /// </summary>
        List<NcBone> ncBones = new List<NcBone>();
        private NcBone ncBoneHips;
        private bool inited = false;

        public NcAvatar()
        {
            BuildNcAvatar();
        }

        /// <summary>
        /// Out-of-range ids return null instead of throwing, and the uint type rules out negative
        /// ids.
        /// </summary>
        public NcBone GetBone(uint boneId)
        {
            if (boneId < ncBones.Count)
            {
                return ncBones[((int)boneId)];
            }
            return null;
        }
        public NcBone NcBoneHips { get { return ncBoneHips; } }
        /// <summary>
        /// Resets both heading corrections on every call, but creates and initialises the adapter
        /// only once, so repeated calls keep the same adapter.
        /// </summary>
        public void Init()
        {
            zerooutRotation = Quaternion.identity;
            zerooutY_Rotation = Quaternion.identity;
            if (!inited)
            {
                sensorAdapter = new NcSensorAdapter();
                sensorAdapter.Init(0);
                inited = true;
            }
        }
        /// <summary>
        /// Unlike Init(), a repeat call changes nothing, including the heading corrections; na is
        /// forwarded to the adapter's Init.
        /// </summary>
        public void Init(NcAvatar na)
        {
            if (!inited)
            {
                zerooutRotation = Quaternion.identity;
                zerooutY_Rotation = Quaternion.identity;
                sensorAdapter = new NcSensorAdapter();
                sensorAdapter.Init(0, na);
                inited = true;
            }
        }
        /// <summary>
        /// True only between StartCacheCWRRawDataForNClibPost and StopCacheCWRRawDataForNClibPost.
        /// </summary>
        public bool hasAtsPos = false;

        /// <summary>
        /// With a null argument the adapter's own atsPosData is used. The result code from
        /// NcSetAtsPos is discarded. Bone mass is then refreshed from the new calibration, and the
        /// next quaternion frame resets the heading.
        /// </summary>
        public void RunNCLibATSCalibration(NcAtsPosData data)
        {
            NcAtsPosData use_ats_data = data;
            if (data == null)
                use_ats_data = sensorAdapter.atsPosData;

            use_ats_data.NcSetAtsPos(GetAvatarId());
            UpdateBoneMass();
            flagZeroOut = true;
        }

        public int GetAvatarId()
        {
            return sensorAdapter.NcAvatarId;
        }
        /// <summary>
        /// 调整账变基于 重心的校准值
        /// </summary>
        public void UpdateBoneMass()
        {
            // Reads one end position per bone index from the library, 21 in all. These go to
            // ncBoneMass together with NCGetHumanSize for the same avatar, followed by a fixed set
            // of four weight ratios.
            Vector3[] posi = new Vector3[21];
            for (int i = 0; i < 21; i++)
            {
                posi[i] = NclibAdapter.NCGetEndPosiInBone(GetAvatarId(), i);
            }
            Debug.LogError("UpdateBoneMass");
            ncBoneMass.UpdateBoneCenterOfMassInBoneCenter(posi, NclibAdapter.NCGetHumanSize(GetAvatarId(), 20));
            ncBoneMass.UpdateBoneWeightRatioWithTrunkDifferent(new float[] { 0.14f, 0.31f, 0.22f, 0.33f });
        }

        /// <summary>
        /// Mirrors the library result on X, then applies zerooutRotation so the point follows the
        /// same heading correction as the bones. For example, (1, 2, 3) becomes (-1, 2, 3) before
        /// the rotation.
        /// </summary>
        public Vector3 GetBoneMassInUnity(Vector3[] posi)
        {
            Vector3 p = ncBoneMass.calc_posi_in_mass_center_ned(posi);
            p = new Vector3(-p.x, p.y, p.z);
            return zerooutRotation * p;
        }
        public void SetFakeAtsPlayer(NcTransfromPlayer fakeAposPlayer,
            NcTransfromPlayer fakeTposPlayer, NcTransfromPlayer fakeSposPlayer)
        {
        }

        /// <summary>
        /// 开始校准姿势
        /// </summary>
        public void StartAtsPos(OnAtsPosStateChangeHandler atsPosStateHandler, MonoBehaviour monoCaller, NcSensorAdapter.OnAtsPosEndDelegate endCallBack)
        {
            sensorAdapter.StartAtsPos(atsPosStateHandler, monoCaller, endCallBack);
        }

        /// <summary>
        /// 校准后应用，校准结果
        /// </summary>
        public void ApplyAtsResult(float[] _quatInBoneRhand, float[] _acceInBoneRhand)
        {
            sensorAdapter.ApplyAtsResult(_quatInBoneRhand, _acceInBoneRhand);
        }

        /// <summary>
        /// 开始实时模拟
        /// </summary>
        /// <param name="_fakeDataAvatar"></param>
        public void StartRealTime(NcTransfromPlayer _fakeDataAvatar = null)
        {
            sensorAdapter.StartRealTime(_fakeDataAvatar);
        }

        /// <summary>
        /// 离线处理
        /// </summary>
        public void StartOffline(int sensorFps, List<float[]> _resultQs, List<float[]> _resultPs)
        {
            sensorAdapter.StartOffline(sensorFps, _resultQs, _resultPs);
        }

        /// <summary>
        /// Marks the heading for recomputation before the library's realtime reset, so the first
        /// quaternion frame after it defines the new forward direction.
        /// </summary>
        public void NcRealtimeReset()
        {
            flagZeroOut = true;
            NclibAdapter.NCRunRealtimeReset(sensorAdapter.NcAvatarId);
        }
        /// <summary>
        /// Does nothing until Init has run. In realtime mode it also snapshots frame 0 of the
        /// library's bone quaternions, joint positions and joint velocities. The snapshot is taken
        /// once, and again after StartCacheCWRRawDataForNClibPost clears it; RunNCLibOffline
        /// refuses to run without it.
        /// </summary>
        public void Update()
        {
            if (inited)
            {
                sensorAdapter.Update();
                if (sensorAdapter.startedNcRealTime)
                {
                    sensorAdapter.UpgradeRealTimeNcAvatar(this);
                    if (init_bone_quat == null || init_joint_posi == null || init_joint_velo == null)
                    {
                        init_bone_quat = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
                        // Values are copied into arrays owned by this avatar, sized
                        // FULL_BODY_BONE_COUNT*4 for quaternions and *3 for the vectors.
                        Array.Copy(NclibAdapter.NCGetBoneQuat(GetAvatarId(), 0), init_bone_quat, NcLibDef.FULL_BODY_BONE_COUNT * 4);

                        init_joint_posi = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                        Array.Copy(NclibAdapter.NCGetJointPosi(GetAvatarId(), 0), init_joint_posi, NcLibDef.FULL_BODY_BONE_COUNT * 3);
                        var jv = NclibAdapter.NCGetJointVelo(GetAvatarId(), 0);
                        init_joint_velo = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                        Array.Copy(jv, init_joint_velo, NcLibDef.FULL_BODY_BONE_COUNT * 3);
                    }
                }
                else if (sensorAdapter.startedNcOffline)
                {
                    sensorAdapter.UpgradeOfflineNcAvatar(this);
                }
            }
        }

        /// <summary>
        /// Frame-0 snapshot from realtime mode. Null until the first realtime Update, and null
        /// again after caching restarts.
        /// </summary>
        public float[] init_bone_quat;
        public float[] init_joint_posi;
        public float[] init_joint_velo;

        /// <summary>
        /// Transform i receives bone i's local rotation, and indices past 20 get identity. The hips
        /// (index 0) take the library position when useHipMove is set and otherwise sit at zero
        /// local position. Other bones are moved only when useAllMove is set and otherwise keep
        /// their localPosition. force applies the pose even when neither realtime nor offline mode
        /// has started, and null transforms are skipped.
        /// </summary>
        public void ApplyToTransformAvatar(NcTransfromPlayer sampleAvatar, bool useHipMove, bool useAllMove, bool force = false)
        {
            if (inited)
            {
                if (sensorAdapter.startedNcRealTime || sensorAdapter.startedNcOffline || force)
                {
                    for (int i = 0; i < sampleAvatar.ncTransforms.Count; i++)
                    {
                        Transform jb = sampleAvatar.ncTransforms[i];
                        if (jb != null)
                        {
                            Quaternion q = GetLocalRotation((uint)i);
                            jb.localRotation = q;
                            Vector3 p = GetLocalPosition((uint)i);
                            if (i == 0)
                            {
                                if (useHipMove)
                                {
                                    jb.localPosition = p;
                                }
                                else
                                {
                                    jb.localPosition = Vector3.zero;
                                }
                            }

                            if (i != 0)
                            {
                                if (useAllMove)
                                {
                                    jb.localPosition = p;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The hierarchy runs from the hips to both upper legs and Spine, then Spine → Spine1 →
        /// Spine2, which carries Neck and both shoulders, then Neck → Neck1 → Head. Each limb is a
        /// chain ending at the hand or foot. Neck is created with id 17 and Neck1 with id 16,
        /// matching the order in which they are added to ncBones.
        /// </summary>
        void BuildNcAvatar()
        {
            ncBoneHips = new NcBone(0u, string.Empty);
            var ncBoneRightUpLeg = new NcBone(1u, string.Empty);
            var ncBoneRightLeg = new NcBone(2u, string.Empty);
            var ncBoneRightFoot = new NcBone(3u, string.Empty);

            var ncBoneLeftUpLeg = new NcBone(4u, string.Empty);
            var ncBoneLeftLeg = new NcBone(5u, string.Empty);
            var ncBoneLeftFoot = new NcBone(6u, string.Empty);

            var ncBoneRightShoulder = new NcBone(7u, string.Empty);
            var ncBoneRightArm = new NcBone(8u, string.Empty);
            var ncBoneRightForeArm = new NcBone(9u, string.Empty);
            var ncBoneRightHand = new NcBone(10u, string.Empty);

            var ncBoneLeftShoulder = new NcBone(11u, string.Empty);
            var ncBoneLeftArm = new NcBone(12u, string.Empty);
            var ncBoneLeftForeArm = new NcBone(13u, string.Empty);
            var ncBoneLeftHand = new NcBone(14u, string.Empty);

            var ncBoneHead = new NcBone(15u, string.Empty);
            var ncBoneNeck = new NcBone(17u, string.Empty);
            var ncBoneNeck1 = new NcBone(16u, string.Empty);

            var ncBoneSpine2 = new NcBone(18u, string.Empty);
            var ncBoneSpine1 = new NcBone(19u, string.Empty);
            var ncBoneSpine = new NcBone(20u, string.Empty);

            ncBoneHips.AddChild(ncBoneRightUpLeg, ncBoneLeftUpLeg, ncBoneSpine);
            ncBoneRightUpLeg.AddChild(ncBoneRightLeg);
            ncBoneRightLeg.AddChild(ncBoneRightFoot);

            ncBoneLeftUpLeg.AddChild(ncBoneLeftLeg);
            ncBoneLeftLeg.AddChild(ncBoneLeftFoot);

            ncBoneRightShoulder.AddChild(ncBoneRightArm);
            ncBoneRightArm.AddChild(ncBoneRightForeArm);
            ncBoneRightForeArm.AddChild(ncBoneRightHand);

            ncBoneLeftShoulder.AddChild(ncBoneLeftArm);
            ncBoneLeftArm.AddChild(ncBoneLeftForeArm);
            ncBoneLeftForeArm.AddChild(ncBoneLeftHand);

            ncBoneNeck1.AddChild(ncBoneHead);
            ncBoneNeck.AddChild(ncBoneNeck1);

            ncBoneSpine2.AddChild(ncBoneNeck, ncBoneRightShoulder, ncBoneLeftShoulder);
            ncBoneSpine1.AddChild(ncBoneSpine2);
            ncBoneSpine.AddChild(ncBoneSpine1);

            // This order must stay equal to the ids, because GetBone, GetLocalRotation and
            // ApplyToTransformAvatar index by id.
            ncBones.Add(ncBoneHips);
            ncBones.Add(ncBoneRightUpLeg);
            ncBones.Add(ncBoneRightLeg);
            ncBones.Add(ncBoneRightFoot);

            ncBones.Add(ncBoneLeftUpLeg);
            ncBones.Add(ncBoneLeftLeg);
            ncBones.Add(ncBoneLeftFoot);

            ncBones.Add(ncBoneRightShoulder);
            ncBones.Add(ncBoneRightArm);
            ncBones.Add(ncBoneRightForeArm);
            ncBones.Add(ncBoneRightHand);

            ncBones.Add(ncBoneLeftShoulder);
            ncBones.Add(ncBoneLeftArm);
            ncBones.Add(ncBoneLeftForeArm);
            ncBones.Add(ncBoneLeftHand);

            ncBones.Add(ncBoneHead);
            ncBones.Add(ncBoneNeck1);
            ncBones.Add(ncBoneNeck);

            ncBones.Add(ncBoneSpine2);
            ncBones.Add(ncBoneSpine1);
            ncBones.Add(ncBoneSpine);

        }

        /// <summary>
        /// The whole array goes to the hips bone. Unlike the float overloads, no zerooutRotation is
        /// passed.
        /// </summary>
        public void SetNcWorldQuaternions(Quaternion[] qs)
        {
            ncBoneHips.SetWorldQuaternionsLhand(qs);
        }

        public void SetNcWorldPositions(Vector3[] ps)
        {
            ncBoneHips.SetNcWorldPositionsLhand(ps);
        }
        public Quaternion zerooutY_Rotation
        {
            get;
            private set;
        }
        /// <summary>
        /// Reads qs[0..3] as the hips quaternion, flips its handedness and keeps only the
        /// horizontal part of its forward direction. down × (f × down) equals f minus its vertical
        /// component; for example, f = (0, 0.6, 0.8) gives (0, 0, 0.8). Both outputs are inverses
        /// of rotations toward that heading, so applying either one removes the hips' yaw.
        /// </summary>
        public void UpdateZerooutRotaion(float[] qs)
        {
            Quaternion q0 = new Quaternion(qs[0], qs[1], qs[2], qs[3]);
            q0 = Math.FlipLRHandedRotation(q0);
            Vector3 HipForward = q0 * Vector3.forward;
            HipForward = Vector3.Cross(Vector3.down, Vector3.Cross(HipForward, Vector3.down));
            Quaternion tq0 = Quaternion.FromToRotation(Vector3.forward, HipForward);

            zerooutRotation = Quaternion.Inverse(tq0);
            zerooutY_Rotation = Quaternion.Inverse(Quaternion.LookRotation(HipForward, Vector3.up));

        }


        /// <summary>
        /// The flag is cleared before use, so only the first frame after a calibration or reset
        /// sets the heading; every frame afterwards is corrected by it.
        /// </summary>
        public void SetNcWorldQuaternions(float[] qs)
        {
            if (flagZeroOut)
            {
                flagZeroOut = false;
                UpdateZerooutRotaion(qs);

            }
            ncBoneHips.SetNcWorldRotation(qs, zerooutRotation);
        }

        public void SetNcWorldPositions(float[] ps)
        {
            ncBoneHips.SetNcWorldPositions(ps, zerooutRotation);
        }


        public Quaternion GetLocalRotation(uint boneId)
        {
            if (boneId < ncBones.Count)
            {
                NcBone ncBone = ncBones[(int)boneId];
                return ncBone.LocalQ;
            }
            return Quaternion.identity;
        }

        public Vector3 GetLocalPosition(uint boneId)
        {
            if (boneId < ncBones.Count)
            {
                NcBone ncBone = ncBones[(int)boneId];
                return ncBone.LocalP;
            }
            return Vector3.zero;
        }

        public Vector3 GetWorldPosition(uint boneId)
        {
            if (boneId < ncBones.Count)
            {
                var ncBone = ncBones[(int)boneId];
                return ncBone.worldP;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Walks every transform under tsRoot, inactive ones included, and checks it against the
        /// NcBoneMain name of each bone index as a case-insensitive suffix. A match copies the
        /// transform's localPosition as that bone's default offset, and when several transforms
        /// match one bone, the last one found wins. This relies on NcBoneMain naming each index
        /// below ncBones.Count.
        /// </summary>
        public void SetBoneOffsetFromTransform(Transform tsRoot)
        {
            var tsAll = tsRoot.gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var ts in tsAll)
            {
                for (int i = 0; i < ncBones.Count; i++)
                {
                    var key = Enum.GetName(typeof(NcBoneMain), (NcBoneMain)i);
                    if (ts.name.EndsWith(key, StringComparison.OrdinalIgnoreCase))
                    {
                        ncBones[i].DefaultOffsetFromParent = ts.localPosition;
                    }
                }
            }
        }

        #region 离线分析

        /// <summary>
        /// One entry per received raw frame. Null entries stand for frames that arrived empty and
        /// keep frame numbers aligned for RunNCLibOffline and UpdateShadowAvatar.
        /// </summary>
        public  IList<SensorModuleData[]> WRRawDatasCache = new List<SensorModuleData[]>();

        /// <summary>
        /// Per-bone sensor-in-bone rotation and acceleration drift, captured when caching starts
        /// and later written into the shadow avatar.
        /// </summary>
        public Quaternion[] quatInBoneRhand = new Quaternion[21];
        public Vector3[] acceInBoneRhand = new Vector3[21];

        /// <summary>
        /// Clearing the init_* snapshot makes Update take a new one on the next realtime frame. The
        /// calibration values are read from the live avatar here, so they reflect the calibration
        /// in force at this moment.
        /// </summary>
        public void StartCacheCWRRawDataForNClibPost()
        {
            init_bone_quat = null;
            init_joint_posi = null;
            init_joint_velo = null;
            WRRawDatasCache.Clear();
            Debug.LogError("重新开始缓存原始数据");
            hasAtsPos = true;
            for (int i = 0; i < 21; i++)
            {
                Quaternion quatInBone = NclibAdapter.NCGetSensorQuatInBone(GetAvatarId(), i);
                Vector3 acceInDrift = NclibAdapter.NCGetSensorAcceDriftInIMU(GetAvatarId(), i);
                quatInBoneRhand[i] = quatInBone;
                acceInBoneRhand[i] = acceInDrift;
            }
            sensorAdapter.AddCWRRawDataHandler(HandleCWRRawData);
        }

        /// <summary>
        /// Library avatar used for offline replay; each RunNCLibOffline call replaces it.
        /// </summary>
        public NcAvatar offlineShadowAvatar { get; private set; }
        /// <summary>
        /// Any earlier shadow avatar is removed from the library first. Without the init_bone_quat
        /// snapshot the method stops there and leaves no shadow avatar. Otherwise it creates one,
        /// copies the cached calibration values into it, packs every cached frame into flat arrays
        /// and runs the offline solve over all of them.
        /// </summary>
        public void RunNCLibOffline()
        {

            if (offlineShadowAvatar != null)
            {
                NclibAdapter.NCRemoveAvatar(offlineShadowAvatar.GetAvatarId());
                offlineShadowAvatar = null;
            }

            if (init_bone_quat == null)
            {
                return;
            }
         
            offlineShadowAvatar = NcAvatarManager.Instance.CreateShadowNcAvatar(this);
            Debug.LogError("RunNCLibOffline 创建新的avatar" + offlineShadowAvatar.GetAvatarId());

            //设置离线数据
            for (int i = 0; i < 21; i++)
            {
                NclibAdapter.NCSetSensorQuatInBone(offlineShadowAvatar.GetAvatarId(), i, quatInBoneRhand[i]);
            }
            for (int i = 0; i < 21; i++)
            {
                NclibAdapter.NCSetSensorAcceDriftInIMU(offlineShadowAvatar.GetAvatarId(), i, acceInBoneRhand[i]);
            }
            var all_SensorQuat = new List<float[]>(WRRawDatasCache.Count);
            var all_SensorAcce = new List<float[]>(WRRawDatasCache.Count);
            var all_SensorGyro = new List<float[]>(WRRawDatasCache.Count);
            var all_SensorLost = new List<byte[]>(WRRawDatasCache.Count);

            // Slot i of a cached frame is taken as bone i directly, without the sensor-id table
            // that RecordToPosList uses.
            for (int frame = 0; frame < WRRawDatasCache.Count; frame++)
            {
                var quatArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
                var accArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                var gyroArray = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
                var lostArray = new byte[NcLibDef.FULL_BODY_BONE_COUNT];
                for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
                {
                    // A null or short frame treats the missing slots like a null sensor, which
                    // gets identity, zeros and lost flag 1.
                    SensorModuleData sensorData = null;
                    if (WRRawDatasCache[frame] != null && i < WRRawDatasCache[frame].Length)
                        sensorData = WRRawDatasCache[frame][i];
                    if (sensorData != null)
                    {
                        CommonUtility.SetQToFArray(ref quatArray, sensorData.nclibRotation, i * 4, true);
                        CommonUtility.SetVToFArray(ref accArray, sensorData.nclibAcc, i * 3);
                        CommonUtility.SetVToFArray(ref gyroArray, sensorData.nclibGyro, i * 3);

                        lostArray[i] = 0;
                    }
                    else
                    {
                        CommonUtility.SetQToFArray(ref quatArray, SensorModuleData.UnityLhandToNclibQuaternion(Quaternion.identity), i * 4, true);
                        CommonUtility.SetVToFArray(ref accArray, Vector3.zero, i * 3);
                        CommonUtility.SetVToFArray(ref gyroArray, Vector3.zero, i * 3);
                        lostArray[i] = 1;
                    }
                }
                all_SensorQuat.Add(quatArray);
                all_SensorAcce.Add(accArray);
                all_SensorGyro.Add(gyroArray);
                all_SensorLost.Add(lostArray);
            }
            Debug.LogError("离线计算缓存数量:" + WRRawDatasCache.Count);
            // With no cached frames the shadow avatar still exists but nothing is computed.
            // UpdateShadowAvatar then rejects every frame, since the count is 0.
            if (WRRawDatasCache.Count > 0)
            {
                Debug.LogErrorFormat("init_bone_quat = {0},init_joint_posi={1}, init_joint_velo={2}", init_bone_quat, init_joint_posi, init_joint_velo);
                NclibAdapter.NCRunOfflineBase(offlineShadowAvatar.GetAvatarId(), WRRawDatasCache.Count, all_SensorQuat, all_SensorAcce, all_SensorGyro, all_SensorLost);
            }
        }

        private int WRRawDataCacheCounter = 0;
        /// <summary>
        /// Removes the same method that StartCacheCWRRawDataForNClibPost added. The cache itself is
        /// kept for RunNCLibOffline.
        /// </summary>
        public void StopCacheCWRRawDataForNClibPost()
        {
            WRRawDataCacheCounter = WRRawDatasCache.Count;
            Debug.LogErrorFormat("停止缓存原始数据,缓存数量={0}", WRRawDataCacheCounter);
            sensorAdapter.RemoveCWRRawDataHandler(HandleCWRRawData);
            hasAtsPos = false;
        }


        /// <summary>
        /// Null or empty input still adds a null frame, so the cache index matches the callback
        /// count. Each element's DeepClone result goes into a new array, so the cache never holds
        /// the caller's array.
        /// </summary>
        private void HandleCWRRawData(SensorModuleData[] sensorModuleDatas)
        {
            if (sensorModuleDatas == null || sensorModuleDatas.Length <= 0)
            {
                WRRawDatasCache.Add(null);
                return;
            }
            var tmpW = new SensorModuleData[sensorModuleDatas.Length];
            for (int i = 0; i < sensorModuleDatas.Length; i++)
            {
                if (sensorModuleDatas[i] == null)
                    tmpW[i] = null;
                else
                    tmpW[i] = sensorModuleDatas[i].DeepClone();
            }
            WRRawDatasCache.Add(tmpW);
        }

        /// <summary>
        /// Returns false when no shadow avatar exists or frame lies outside 0 to count−1; with 120
        /// cached frames, for example, frame 120 is rejected. Otherwise it reads that frame's bone
        /// quaternions and joint positions from the shadow avatar's library results and sets them
        /// on the shadow skeleton.
        /// </summary>
        public bool UpdateShadowAvatar(int frame)
        {
            if (offlineShadowAvatar == null)
            {
                return false;
            }
            if (frame < 0 || frame >= WRRawDatasCache.Count)
            {
                return false;
            }
            float[] qs = NclibAdapter.NCGetBoneQuat(offlineShadowAvatar.GetAvatarId(), frame);
            float[] ps = NclibAdapter.NCGetJointPosi(offlineShadowAvatar.GetAvatarId(), frame);

            offlineShadowAvatar.SetNcWorldQuaternions(qs);
            offlineShadowAvatar.SetNcWorldPositions(ps);
            return true;
        }
        #endregion
    }

}
