/*
 * Turns raw sensor packets into per-frame, bone-indexed arrays for NCLib, and turns the solver's
 * bone quaternions and joint positions back into Unity-space hit data. PackegeFrameSensorData
 * splits incoming packets into frames. PackegeAllFrameData or PackegeAllFrameData_2 then build one
 * SensorModuleData array per frame through a dictionary keyed by sensor id, and GetCallNCLibData
 * flattens such an array into the float and byte buffers NCLib takes. On the way back,
 * PackegePNHitData or PackegePNHitData_Yaw flip rotations and positions from right- to
 * left-handed, apply the zero-out rotation from GetZerooutRotation and attach sensor acceleration
 * and gyro. HandleReceivedPNHitData then places the club head relative to a foot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using zalroVex.Data;
using PnMobile;
using Com.Torvafen.WR.Device;
using SensorModuleData = PnMobile.SensorModuleData;


namespace zalroVex.NCLib
{
    /// <summary>
    /// Holds only static helpers; none of the methods touch instance state, so they are called on
    /// the type directly.
    /// </summary>
    public class DeviceDataUtils : MonoBehaviour
    {
        /// <summary>
        /// 将传感器信息按帧进行打包
        /// </summary>
        /// <param name="sensorDataList">合并接收的传感器信息</param>
        /// <returns></returns>
        public static List<List<SensorModuleAgqPack>> PackegeFrameSensorData(List<SensorModuleAgqPack> sensorDataList)
        {            
            // Groups runs of consecutive packets with the same _index into frames; a new frame
            // starts whenever _index differs from the previous packet's. Indices 5,5,6,7,7 give
            // [[5,5],[6],[7,7]], while 5,6,5 gives three frames, since only adjacent packets are
            // merged. An empty input returns an empty list.
            int curIndex = -1;
            int lastIndex = -1;
            List<SensorModuleAgqPack> sensorFrameDatas = null;

            List<SensorModuleAgqPack> lastSensorFrame = null;
            List<List<SensorModuleAgqPack>> sensorFrameDatass = new List<List<SensorModuleAgqPack>>();

            for (int j = 0; j < sensorDataList.Count; j++)
            {
                if (sensorDataList[j]._index != curIndex)
                {
                    lastIndex = curIndex;
                    lastSensorFrame = sensorFrameDatas;

                    // The null check skips the flush when the first frame is opened, as there is
                    // no earlier frame to add yet.
                    if (sensorFrameDatas != null)
                    {
                        //将当前帧数据装入集合
                        sensorFrameDatass.Add(sensorFrameDatas);
                    }
                    curIndex = (int)sensorDataList[j]._index;
                    sensorFrameDatas = new List<SensorModuleAgqPack>();
                    sensorFrameDatas.Add(sensorDataList[j]);
                }
                else
                {
                    sensorFrameDatas.Add(sensorDataList[j]);
                }

                //将最后一帧数据装入集合
                if (j == sensorDataList.Count - 1)
                {
                    // The last frame is never followed by an index change, so it is flushed on the
                    // final packet; without this the trailing frame would be dropped.
                    sensorFrameDatass.Add(sensorFrameDatas);
                }
            }

            return sensorFrameDatass;
        }


        /// <summary>
        /// Builds each frame's bone array through PackegeFrameData, which clears the shared
        /// dictionary first, so each array holds only sensors present in that frame's packets.
        /// </summary>
        public static List<SensorModuleData[]> PackegeAllFrameData_2(List<System.Collections.Generic.List<Com.Torvafen.WR.Device.SensorModuleAgqPack>> sensorFrameDatas)
        {
            List<SensorModuleData[]> lt = new List<SensorModuleData[]>();

            Dictionary<uint, SensorModuleData> SensorModuleDic = new Dictionary<uint, SensorModuleData>();

            for (int i = 0; i < sensorFrameDatas.Count; i++)
            {
                lt.Add(PackegeFrameData(sensorFrameDatas[i], ref SensorModuleDic));  
            }

            return lt;
        }

        /// <summary>
        /// Builds each frame's bone array through PackegeFrameData_Repair_Split, which never clears
        /// the dictionary, so a sensor missing from a frame keeps its latest earlier values: if
        /// sensor 3 appears only in frame 1, frames 2 onward still fill its bone from frame 1.
        /// Earlier arrays stay unchanged because each packet stores a new SensorModuleData instead
        /// of altering the old one.
        /// </summary>
        public static List<SensorModuleData[]> PackegeAllFrameData(List<System.Collections.Generic.List<Com.Torvafen.WR.Device.SensorModuleAgqPack>> sensorFrameDatas)
        {
            List<SensorModuleData[]> lt = new List<SensorModuleData[]>();

            Dictionary<uint, SensorModuleData> SensorModuleDic = new Dictionary<uint, SensorModuleData>();

            for (int i = 0; i < sensorFrameDatas.Count; i++)
            {
                lt.Add(PackegeFrameData_Repair_Split(sensorFrameDatas[i], ref SensorModuleDic));
            }

            return lt;
        }


        /// <summary>
        /// Stores each packet as a new SensorModuleData under _data._id, replacing any earlier
        /// entry, so a repeated id within a frame keeps the last packet. It then picks the entries
        /// for the bone slots.
        /// </summary>
        public static SensorModuleData[] PackegeFrameData_Repair_Split(List<SensorModuleAgqPack> sensorDataList, ref Dictionary<uint, SensorModuleData> SensorModuleDic)
        {
            //组装NCLib接口所需要的格式group or battery
            int head = 0x5A;
            int sensorIndex = 0;
            for (int j = 0; j < sensorDataList.Count; j++)
            {
                SensorModuleAgqPack agqPack = sensorDataList[j];
                sensorIndex = (int)agqPack._index;

                if (SensorModuleDic.ContainsKey(agqPack._data._id))
                {
                    SensorModuleData sensorData = new SensorModuleData(agqPack);
                    //更新
                    SensorModuleDic[agqPack._data._id] = sensorData;
                }
                else
                {
                    //存储
                    SensorModuleDic.Add(agqPack._data._id, new SensorModuleData(agqPack));
                }             
            }

            int id;
            int offset = 0;

            // Only the first 21 slots (fewer if FULL_BODY_BONE_COUNT is smaller) are filled, each
            // from the sensor id NcBoneIdToSensorTable gives for that bone. Slots with no matching
            // entry stay null, which GetCallNCLibData marks as lost.
            SensorModuleData[] sensorDatas = new SensorModuleData[NcLibDef.FULL_BODY_BONE_COUNT];

            for (int i = 0; i < sensorDatas.Length && i < 21; i++)
            {
                id = NcLibDef.NcBoneIdToSensorTable[i] + offset;
                // When the table holds -1 for slot 16, sensor id 18 is looked up for that slot
                // instead; 18 is the same id PackegePNHitData reads as the club.
                if (id == -1 && i == 16) id = 18;
                if (SensorModuleDic.ContainsKey((uint)id))
                {
                    SensorModuleData sensorData = SensorModuleDic[(uint)id];
                    if (SensorModuleDic.ContainsKey((uint)id))
                    {
                        sensorDatas[i] = SensorModuleDic[(uint)id];
                    }
                }
            }

            return sensorDatas;
        }


        /// <summary>
        /// Same update and slot lookup as PackegeFrameData_Repair_Split, but without substituting
        /// sensor 18 for slot 16.
        /// </summary>
        public static SensorModuleData[] PackegeFrameData_Repair(List<SensorModuleAgqPack> sensorDataList, ref Dictionary<uint, SensorModuleData> SensorModuleDic)
        {
            //组装NCLib接口所需要的格式group or battery
            int head = 0x5A;
            int sensorIndex = 0;
            for (int j = 0; j < sensorDataList.Count; j++)
            {
                SensorModuleAgqPack agqPack = sensorDataList[j];
                sensorIndex = (int)agqPack._index;

                if (SensorModuleDic.ContainsKey(agqPack._data._id))
                {
                    SensorModuleData sensorData = new SensorModuleData(agqPack);
                    //更新
                    SensorModuleDic[agqPack._data._id] = sensorData;
                }
                else
                {
                    //存储
                    SensorModuleDic.Add(agqPack._data._id, new SensorModuleData(agqPack));
                }
            }

            int id;
            int offset = 0;

            SensorModuleData[] sensorDatas = new SensorModuleData[NcLibDef.FULL_BODY_BONE_COUNT];

            for (int i = 0; i < sensorDatas.Length && i < 21; i++)
            {
                id = NcLibDef.NcBoneIdToSensorTable[i] + offset;
                if (SensorModuleDic.ContainsKey((uint)id))
                {
                    SensorModuleData sensorData = SensorModuleDic[(uint)id];
                    if (SensorModuleDic.ContainsKey((uint)id))
                    {
                        sensorDatas[i] = SensorModuleDic[(uint)id];
                    }
                }
            }

            return sensorDatas;
        }


        /// <summary>
        /// 将传感器信息打包一次性输入NCLIB
        /// </summary>
        /// <param name="sensorDataList"></param>
        /// <returns></returns>
        public static SensorModuleData[] PackegeFrameData(List<SensorModuleAgqPack> sensorDataList, ref Dictionary<uint, SensorModuleData> SensorModuleDic)
        {
            // Clearing on entry means no data carries over between frames, even when every frame
            // is given the same dictionary.
            SensorModuleDic.Clear();
            
            //组装NCLib接口所需要的格式group or battery
            for (int j = 0; j < sensorDataList.Count; j++)
            {
                SensorModuleAgqPack agqPack = sensorDataList[j];
                if (SensorModuleDic.ContainsKey(agqPack._data._id))
                {
                    // A second packet with an id already seen in this frame is merged into the
                    // existing entry through UpgradeByModulePack rather than replacing it.
                    SensorModuleDic[agqPack._data._id].UpgradeByModulePack(agqPack);
                }
                else
                {
                    SensorModuleDic.Add(agqPack._data._id, new SensorModuleData(agqPack));
                }
            }

            int id;
            int offset = 0;

            SensorModuleData[] sensorDatas = new SensorModuleData[NcLibDef.FULL_BODY_BONE_COUNT];

            // Slot i takes the sensor whose id NcBoneIdToSensorTable lists for bone i; bones
            // without a sensor remain null.
            for (int i = 0; i < sensorDatas.Length && i < 21; i++)
            {
                id = NcLibDef.NcBoneIdToSensorTable[i] + offset;
                if (SensorModuleDic.ContainsKey((uint)id))
                {
                    sensorDatas[i] = SensorModuleDic[(uint)id];
                }
            }

            return sensorDatas;
        }


        //将数据进行转换 RH -> LH
        public static PNHitData PackegePNHitData(SensorModuleData[] sensorModuleDatas, float[] boneQuats, float[] jointPosis, float[] jointVelos, Quaternion zerooutRotation, NCBoneMass ncBoneMass)
        {
            // Converts 21 solved bones into hit data. Bone i reads its quaternion from
            // boneQuats[i*4..i*4+3] and its joint position from jointPosis[i*3..i*3+2], so bone 2
            // uses boneQuats[8..11] and jointPosis[6..8]. The arrays therefore need at least 84
            // and 63 floats.
            PNHitData pnHitData = new PNHitData();
            pnHitData.hitData = new HitData();

            //骨骼数据
            Vector3[] poss = new Vector3[21];

            for (uint i = 0; i <= 20; i++)
            {
                //1.骨骼身体数据对应以及坐标转换
                var boneQuat = new Quaternion(boneQuats[i * 4 + 0], boneQuats[i * 4 + 1], boneQuats[i * 4 + 2], boneQuats[i * 4 + 3]);
                boneQuat = PnMobile.Math.FlipLRHandedRotation(boneQuat);

                var pos = new Vector3(jointPosis[i * 3], jointPosis[i * 3 + 1], jointPosis[i * 3 + 2]);
                // The position is kept before the handedness flip because GetBoneMassInUnity works
                // on unflipped positions and does its own x negation.
                poss[i] = pos;
                pos = PnMobile.Math.FlipLRHandedPosition(pos);

                // SkelectonCommon picks the skeletonsData slot for this bone index. Rotation and
                // position are then turned by zerooutRotation, so they are relative to the zeroed
                // hip heading.
                SkeletonType t = SkelectonCommon.GetMappingType((NcBoneMain)i);
                pnHitData.hitData.skeletonsData[(int)t].rotation = (zerooutRotation * boneQuat).eulerAngles;
                pnHitData.hitData.skeletonsData[(int)t].position = zerooutRotation * pos;

                var magicID = NcLibDef.NcBoneIdToSensorTable[i];
                SensorModuleData sensorModuleData = GetSensorModuleData(sensorModuleDatas, (uint)magicID);
                if (sensorModuleData != null)
                {
                    // The sensor-frame acceleration is rotated by the sensor's own orientation
                    // into world axes, then by zerooutRotation; the gyro below goes through the
                    // same chain. Bones without a sensor keep the defaults of the new HitData.
                    pnHitData.hitData.skeletonsData[(int)t].accSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(sensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorModuleData.nclibAcc);
                    pnHitData.hitData.skeletonsData[(int)t].angleSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(sensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorModuleData.nclibGyro);
                }
            }

            //骨骼质心
            pnHitData.hitData.massCenter = GetBoneMassInUnity(ncBoneMass, poss, zerooutRotation);

            //补充部分坐标数据
            //underTorso is no sensor
            pnHitData.hitData.skeletonsData[(int)SkeletonType.UnderTorso].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine].accSpeed;
            // These copies must come after the loop, since they read Spine, Neck and Spine2 values
            // the loop has just written.
            pnHitData.hitData.skeletonsData[(int)SkeletonType.UnderTorso].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine].angleSpeed;
            //neck1 is no sensor
            pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck1].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck1].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck].angleSpeed;
            //hipbox is use spine2 accSpeed
            pnHitData.hitData.skeletonsData[(int)SkeletonType.HipBox].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.HipBox].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].angleSpeed;
            //torsobox is use spine2 accSpeed
            pnHitData.hitData.skeletonsData[(int)SkeletonType.TorsoBox].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.TorsoBox].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].angleSpeed;

            // 下一层对象 club
            SensorModuleData clubSensorModuleData = GetSensorModuleData(sensorModuleDatas, (uint)18);
            // Sensor id 18 is read as the club, and its orientation is reduced to the direction of
            // the shaft.
            if (clubSensorModuleData != null)
            {
                //1.球杆身体数据对应以及坐标转换
                Quaternion modifyClubRotation = PnMobile.SensorModuleData.NCLibRhandToUnityLHand(clubSensorModuleData.nclibRotation);
                // The club's back axis is taken as the shaft direction, and FromToRotation builds
                // the shortest rotation carrying down onto it, so any roll about the shaft is
                // dropped.
                Vector3 clubVecor3 = modifyClubRotation * Vector3.back;
                modifyClubRotation = Quaternion.FromToRotation(Vector3.down, clubVecor3);

                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation = (zerooutRotation * modifyClubRotation).eulerAngles;
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(clubSensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorModuleData.nclibAcc);
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(clubSensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorModuleData.nclibGyro);
            }
            else
            {
                //没有杆数据
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = Vector3.zero;
                // Without a club sensor, acceleration and gyro are set to exactly zero, and
                // HandleReceivedPNHitData takes that as the sign to build club values from a foot.
                // The club rotation keeps its default.
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = Vector3.zero;
            }

            return pnHitData;
        }

        //获得NCLIB返回的挥杆数据
        public static PNHitData PackegePNHitData_Yaw(SensorModuleData[] sensorModuleDatas, float[] boneQuats, float[] jointPosis, float[] jointVelos, Quaternion zerooutRotation, NCBoneMass ncBoneMass, float club_yaw)
        {
            // Same conversion as PackegePNHitData, except that the club rotation gets an extra
            // turn of club_yaw radians about the vertical axis.
            PNHitData pnHitData = new PNHitData();
            pnHitData.hitData = new HitData();

            //骨骼数据
            Vector3[] poss = new Vector3[21];

            for (uint i = 0; i <= 20; i++)
            {
                //1.骨骼身体数据对应以及坐标转换
                var boneQuat = new Quaternion(boneQuats[i * 4 + 0], boneQuats[i * 4 + 1], boneQuats[i * 4 + 2], boneQuats[i * 4 + 3]);
                boneQuat = PnMobile.Math.FlipLRHandedRotation(boneQuat);

                var pos = new Vector3(jointPosis[i * 3], jointPosis[i * 3 + 1], jointPosis[i * 3 + 2]);
                poss[i] = pos;
                pos = PnMobile.Math.FlipLRHandedPosition(pos);

                SkeletonType t = SkelectonCommon.GetMappingType((NcBoneMain)i);
                pnHitData.hitData.skeletonsData[(int)t].rotation = (zerooutRotation * boneQuat).eulerAngles;
                pnHitData.hitData.skeletonsData[(int)t].position = zerooutRotation * pos;

                var magicID = NcLibDef.NcBoneIdToSensorTable[i];
                SensorModuleData sensorModuleData = GetSensorModuleData(sensorModuleDatas, (uint)magicID);
                if (sensorModuleData != null)
                {
                    pnHitData.hitData.skeletonsData[(int)t].accSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(sensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorModuleData.nclibAcc);
                    pnHitData.hitData.skeletonsData[(int)t].angleSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(sensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(sensorModuleData.nclibGyro);
                }
            }

            //骨骼质心
            pnHitData.hitData.massCenter = GetBoneMassInUnity(ncBoneMass, poss, zerooutRotation);

            //补充部分坐标数据
            //underTorso is no sensor
            pnHitData.hitData.skeletonsData[(int)SkeletonType.UnderTorso].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.UnderTorso].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine].angleSpeed;
            //neck1 is no sensor
            pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck1].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck1].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Neck].angleSpeed;
            //hipbox is use spine2 accSpeed
            pnHitData.hitData.skeletonsData[(int)SkeletonType.HipBox].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.HipBox].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].angleSpeed;
            //torsobox is use spine2 accSpeed
            pnHitData.hitData.skeletonsData[(int)SkeletonType.TorsoBox].accSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].accSpeed;
            pnHitData.hitData.skeletonsData[(int)SkeletonType.TorsoBox].angleSpeed = pnHitData.hitData.skeletonsData[(int)SkeletonType.Spine2].angleSpeed;

            // 下一层对象 club
            SensorModuleData clubSensorModuleData = GetSensorModuleData(sensorModuleDatas, (uint)18);
            if (clubSensorModuleData != null)
            {

                float clubYaw = club_yaw;
                // Builds a half-angle quaternion about Y: club_yaw = π/2 (about 1.5708) gives (0,
                // 0.7071, 0, 0.7071), a quarter turn, while club_yaw = 0 gives identity and the
                // same club result as PackegePNHitData. Mathf.Sin and Mathf.Cos take radians.
                Quaternion Qyaw = new Quaternion(0, Mathf.Sin(clubYaw / 2), 0, Mathf.Cos(clubYaw / 2));
                Quaternion UnityYaw = PnMobile.SensorModuleData.NCLibRhandToUnityLHand(Qyaw);

                //1.球杆身体数据对应以及坐标转换
                Quaternion modifyClubRotation = PnMobile.SensorModuleData.NCLibRhandToUnityLHand(clubSensorModuleData.nclibRotation);
                Vector3 clubVecor3 = modifyClubRotation * Vector3.back;

                // The yaw is multiplied on the left, so it is applied after the shaft alignment
                // and turns the already aligned club about the vertical.
                modifyClubRotation = UnityYaw * Quaternion.FromToRotation(Vector3.down, clubVecor3);

                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation = (zerooutRotation * modifyClubRotation).eulerAngles;
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(clubSensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorModuleData.nclibAcc);
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = zerooutRotation *
                        PnMobile.Math.FlipLRHandedRotation(clubSensorModuleData.nclibRotation) * PnMobile.Math.FlipLRHandedPosition(clubSensorModuleData.nclibGyro);
            }
            else
            {
                //没有杆数据
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = Vector3.zero;
                pnHitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = Vector3.zero;
            }

            return pnHitData;
        }



        //获得NCLIB返回的挥杆数据
        public static PNHitData HandleReceivedPNHitData(PNHitData hitData, Quaternion zerooutRotation, UserInfo _userInfo)
        {
            // Fills the club-head slot relative to a foot: grasp_ClubeStyle true uses the right
            // foot, false the left. Changes are written into hitData, which is then returned.
            Vector3 pos = hitData.hitData.massCenter;

            PNHitData allData = hitData;
            bool isRighTyle = _userInfo.userBaseInfo.grasp_ClubeStyle;
            //acc是新建杆头数据 rotation是9轴转出来的 先覆盖掉9轴的数据
            if (isRighTyle)
            {
                // Exactly zero acceleration is what the PackegePNHitData methods write when no
                // club sensor exists. In that case the club rotation points down along the foot's
                // forward axis, and the foot's acceleration and gyro stand in for the club's.
                if (hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed.Equals(Vector3.zero))
                {
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation =
          Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.RightFoot].rotation) * Vector3.forward).eulerAngles;
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.RightFoot].accSpeed;
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.RightFoot].angleSpeed;
                }
                // The head position is always recomputed, with or without a club sensor: foot
                // position, plus 0.06 along the foot's left axis, minus 0.08 along the club's down
                // axis. With the foot at the origin, no foot rotation and the club pointing
                // straight down, the result is (-0.06, 0.08, 0).
                hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].position =
              hitData.hitData.skeletonsData[(int)SkeletonType.RightFoot].position + (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.RightFoot].rotation) * Vector3.left).normalized * 0.06f -
              (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation) * Vector3.down).normalized * 0.08f;
            }
            else
            {
                if (hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed.Equals(Vector3.zero))
                {
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation =
          Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.LeftFoot].rotation) * Vector3.forward).eulerAngles;
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].accSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.LeftFoot].accSpeed;
                    hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].angleSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.LeftFoot].angleSpeed;
                }

                // Mirrors the right-handed case: the offset uses the left foot's right axis, so
                // the head sits on the opposite side of that foot.
                hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].position =
              hitData.hitData.skeletonsData[(int)SkeletonType.LeftFoot].position + (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.LeftFoot].rotation) * Vector3.right).normalized * 0.06f -
              (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.ULClubHead].rotation) * Vector3.down).normalized * 0.08f;
            }

            return hitData;
        }

        //获得NCLIB所需要的数据格式
        public static void GetCallNCLibData(SensorModuleData[] boneSensorSources, ref float[] quat, ref float[] acce, ref float[] gyro, ref byte[] lost)
        {
            //构造NCLib函数需要的数据 四元数、加速度等是float[]  lost是byte[]
            quat = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
            acce = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
            gyro = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
            lost = new byte[NcLibDef.FULL_BODY_BONE_COUNT];

            //数据结构赋值
            for (int i = 0; i < NcLibDef.FULL_BODY_BONE_COUNT; i++)
            {
                // The arrays above are newly allocated, replacing whatever the caller passed. Bone
                // i fills quat[i*4..i*4+3], acce and gyro at i*3..i*3+2 and lost[i], so bone 2
                // fills quat[8..11] and acce[6..8]. boneSensorSources needs at least
                // FULL_BODY_BONE_COUNT entries.
                SensorModuleData data = boneSensorSources[i];
                if (data != null)
                {
                    CommonUtility.SetQToFArray(ref quat, data.nclibRotation, i * 4, true);
                    CommonUtility.SetVToFArray(ref acce, data.nclibAcc, i * 3);
                    CommonUtility.SetVToFArray(ref gyro, data.nclibGyro, i * 3);
                    lost[i] = (byte)0;
                }
                else
                {
                    // A null slot is written as the identity rotation converted to NCLib's
                    // convention with zero acceleration and gyro, and flagged 1 in lost; present
                    // bones are flagged 0.
                    CommonUtility.SetQToFArray(ref quat, SensorModuleData.UnityLhandToNclibQuaternion(Quaternion.identity), i * 4, true);
                    CommonUtility.SetVToFArray(ref acce, Vector3.zero, i * 3);
                    CommonUtility.SetVToFArray(ref gyro, Vector3.zero, i * 3);
                    lost[i] = (byte)1;
                }
            }
        }

        //matrix function for zero out
        /// <param name="qs"> hips entity world Transform</param>
        public static Quaternion GetZerooutRotation(float[] qs)
        {
            // Reads the hip quaternion from qs[0..3] and returns the rotation that undoes the
            // hips' heading about the vertical. The hip forward axis v is projected onto the
            // horizontal plane: for unit down d, d × (v × d) is v minus its vertical part, so v =
            // (0.6, 0.8, 0) becomes (0.6, 0, 0).
            Quaternion hip_tr = new Quaternion(qs[0], qs[1], qs[2], qs[3]);
            hip_tr = PnMobile.Math.FlipLRHandedRotation(hip_tr);
            Vector3 right_raw = hip_tr * Vector3.forward;

            Vector3 right_project_on_XZ = Vector3.Cross(Vector3.down, Vector3.Cross(right_raw, Vector3.down));

            Quaternion hip_dr_v = Quaternion.FromToRotation(Vector3.forward, right_project_on_XZ);//归零后的变换矩阵，将hip坐标系合y轴旋转至世界坐标系内
            // FromToRotation gives the turn from world forward to that horizontal heading. Its
            // inverse turns that heading back to forward, and applying it to every bone puts the
            // body in the zeroed frame.
            Quaternion hip_trans_to_ezzout = Quaternion.Inverse(hip_dr_v);

            return hip_trans_to_ezzout;
        }

        //matrix function for ball mass position
        public static Vector3 GetBoneMassInUnity(NCBoneMass ncBoneMass, Vector3[] posi, Quaternion zerooutRotation)
        {
            // calc_posi_in_mass_center_ned receives the raw solver positions. The x negation moves
            // the result to the left-handed frame, and zerooutRotation then aligns it with the
            // bones built in PackegePNHitData.
            Vector3 mass = ncBoneMass.calc_posi_in_mass_center_ned(posi);
            mass = new Vector3(-mass.x, mass.y, mass.z);//LRHandedFlip

            return zerooutRotation * mass;
        }


        //update modulePack
        public static void UpdateCurrentFrameData(SensorModuleData[] array, ref Dictionary<uint, SensorModuleData> current_SensorModuleDatas)
        {
            // Copies id, timestamp, accelerometer, gyroscope and rotation of each element into the
            // dictionary keyed by id. Existing entries are updated in place, so references to them
            // held elsewhere see the new values, and a repeated id leaves the last element's
            // values. Every element must be non-null.
            for (int i = 0; i < array.Length; i++)
            {
                if (!current_SensorModuleDatas.ContainsKey(array[i].id))
                {
                    SensorModuleData tempData = new SensorModuleData();
                    tempData.id = array[i].id;
                    tempData.timeStamp = array[i].timeStamp;
                    tempData.accelerometer = new Vector3(array[i].accelerometer.x,
                                                         array[i].accelerometer.y,
                                                         array[i].accelerometer.z);
                    tempData.gyroscope = new Vector3(array[i].gyroscope.x,
                                                     array[i].gyroscope.y,
                                                     array[i].gyroscope.z);
                    tempData.rotation = new Quaternion(array[i].rotation.x,
                                                       array[i].rotation.y,
                                                       array[i].rotation.z,
                                                       array[i].rotation.w);
                    current_SensorModuleDatas.Add(tempData.id, tempData);
                }
                else
                {
                    current_SensorModuleDatas[array[i].id].id = array[i].id;
                    current_SensorModuleDatas[array[i].id].timeStamp = array[i].timeStamp;
                    current_SensorModuleDatas[array[i].id].accelerometer = new Vector3(array[i].accelerometer.x,
                                                                                       array[i].accelerometer.y,
                                                                                       array[i].accelerometer.z);
                    current_SensorModuleDatas[array[i].id].gyroscope = new Vector3(array[i].gyroscope.x,
                                                                                   array[i].gyroscope.y,
                                                                                   array[i].gyroscope.z);
                    current_SensorModuleDatas[array[i].id].rotation = new Quaternion(array[i].rotation.x,
                                                                                     array[i].rotation.y,
                                                                                     array[i].rotation.z,
                                                                                     array[i].rotation.w);
                }
            }
        }

        /// <summary>
        /// Scans linearly and returns the first non-null entry with the given id, or null; null
        /// slots, as left by the frame packers, are skipped.
        /// </summary>
        public static SensorModuleData GetSensorModuleData(SensorModuleData[] sensorModuleDatas, uint id)
        {
            for (int i = 0; i < sensorModuleDatas.Length; i++)
            {
                if (sensorModuleDatas[i] != null && sensorModuleDatas[i].id == id)
                {
                    return sensorModuleDatas[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Dictionary form of the lookup; returns null when the id is absent.
        /// </summary>
        public static SensorModuleData GetSensorModuleData(Dictionary<uint, SensorModuleData> current_SensorModuleDatas, uint id)
        {
            if (current_SensorModuleDatas.ContainsKey(id))
            {
                return current_SensorModuleDatas[id];
            }
            return null;
        }

        /// <summary>
        /// 只是将数据格式进行格式成文件写入格式
        /// </summary>
        /// <param name="moudlePack"></param>
        /// <returns></returns>
        public static string GetWriteContent(SensorModuleAgqPack moudlePack)
        {
            // Produces one tab-separated line: frame index, sensor id, bracketed acc, gyro and
            // quat components, then energy level and magnetic value under e/m. Numbers are
            // formatted with the current culture.
            string showData = string.Format("{0}\t{1}\tacc({2},{3},{4})\tgyro({5},{6},{7})\tquat({8},{9},{10},{11})\te/m({12},{13})",
                                            moudlePack._index,
                                            moudlePack._data._id,
                                            moudlePack._data._accelerometer._x,
                                            moudlePack._data._accelerometer._y,
                                            moudlePack._data._accelerometer._z,
                                            moudlePack._data._gyroscope._x,
                                            moudlePack._data._gyroscope._y,
                                            moudlePack._data._gyroscope._z,
                                            moudlePack._data._quaternion._x,
                                            moudlePack._data._quaternion._y,
                                            moudlePack._data._quaternion._z,
                                            moudlePack._data._quaternion._w,
                                            moudlePack._data._energyLevel,
                                            moudlePack._data._magneticValue);

            return showData;
        }

        /// <summary>
        /// 骨骼长度
        /// </summary>
        /// <param name="body">身体限定的尺寸信息 cm</param>
        /// <returns></returns>
        public static BoneDimension_t GetBoneDimension(BodyInfo body)
        {
            // Converts each body measurement from centimetres to metres by dividing by 100, so an
            // upperLeg of 45 becomes 0.45.
            BoneDimension_t boneDimension = new BoneDimension_t//m
            {
                Body = body.body / 100f,
                FootLength = body.footLength / 100f,
                Forearm = body.foreArm / 100f,
                Head = body.head / 100f,
                HeelHeight = body.heelHeight / 100f,
                HipWidth = body.hipWidth / 100f,
                LowerLeg = body.lowerLeg / 100f,
                Neck = body.neck / 100f,
                Palm = body.palm / 100f,
                ShoulderWidth = body.shoulderWidth / 100f,
                UpperArm = body.upperArm / 100f,
                UpperLeg = body.upperLeg / 100f
            };

            return boneDimension;
        }
    }
}
