/*
 * Wraps a native motion-capture solver library, exposed through the nested Nclib P/Invoke class,
 * behind static C# methods that take managed arrays, lists and Unity vectors. Avatar ids returned
 * by the native create call are kept in a shared set, so Release can remove every tracked avatar.
 * Frame input for the offline, contact, calibration and pose runs is copied into unmanaged row
 * tables of pointers. Each table is passed to the native call and then freed with FreeRowTable.
 * Result getters copy native buffers into static arrays that all callers share, so each returned
 * array is overwritten by the next call to the same getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace PnMobile
{
    /// <summary>
    /// Holds only static state, so every caller in the process shares the avatar set and the result
    /// buffers. No member takes a lock.
    /// </summary>
    public static class NclibAdapter
    {
        /// <summary>
        /// Ids the adapter believes are live in the native library. NCCreateAvatar fills it,
        /// NCRemoveAvatar trims it, and AvatarExist and Release read it. It reflects only calls
        /// made through this class.
        /// </summary>
        private static HashSet<int> avatarSet = new HashSet<int>();
        #region 兼容25关节动作与1.1.0动作

        /// <summary>
        /// Reused output buffer for NCGetBoneQuat, with four floats per bone. It is sized from
        /// NcLibDef.FULL_BODY_BONE_COUNT and each copy fills the whole buffer, so the native frame
        /// must hold at least that many quaternions.
        /// </summary>
        private static float[] getBoneQArr = new float[NcLibDef.FULL_BODY_BONE_COUNT * 4];
        /// <summary>
        /// One byte per bone for NCGetBoneContacts. It is returned by reference and refilled on
        /// every successful call.
        /// </summary>
        private static byte[] getBoneContactArr = new byte[NcLibDef.FULL_BODY_BONE_COUNT];
        /// <summary>
        /// Three floats per bone for NCGetJointPosi. Each successful call fills the whole buffer.
        /// </summary>
        private static float[] getBonePArr = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];
        /// <summary>
        /// Three floats per bone for NCGetJointVelo. Unlike the other getters, a null native
        /// pointer leaves it untouched without logging, so the caller receives whatever it held
        /// before.
        /// </summary>
        private static float[] getBoneVArr = new float[NcLibDef.FULL_BODY_BONE_COUNT * 3];

        #endregion

        #region 自定义手套、IMU传感器数据

        /// <summary>
        /// Scratch buffer of four floats shared by the sensor getters. NCGetSensorQuatInBone fills
        /// all four slots, while the drift getters fill only the first three, so the fourth slot
        /// can still hold a component from an earlier quaternion read.
        /// </summary>
        private static float[] getSensorQAccArray = new float[4];

        #endregion

        #region 自定义数据源输入(目前支持：ATS、WPose、offline)

        /// <summary>
        /// One float per bone, filled by nc_get_yaw_modify from the native yaw buffer and returned
        /// by reference.
        /// </summary>
        private static float[] get_yaw_modify_array = new float[NcLibDef.FULL_BODY_BONE_COUNT];

        #endregion

        /// <summary>
        /// Checks only the managed set, not the native library, so an id created or removed outside
        /// this class is not reflected.
        /// </summary>
        public static bool AvatarExist(int avatarId)
        {
            return avatarSet.Contains(avatarId);
        }

        /// <summary>
        /// Copies the ids into a second set before removing them, because NCRemoveAvatar deletes
        /// from avatarSet and changing a HashSet while a foreach walks it throws
        /// InvalidOperationException. Each id is removed from the set whatever the native call
        /// returns, so the set ends up empty.
        /// </summary>
        public static void Release()
        {
            HashSet<int> list = new HashSet<int>();
            foreach (var item in avatarSet)
            {
                list.Add(item);
            }
            foreach (var item in list)
            {
                NCRemoveAvatar(item);
            }
        }

        #region 核心接口
        /// <summary>
        /// 建立模型调整对象
        /// </summary>
        /// <returns></returns>

        public static int NCCreateAvatar()
        {
            // The returned value is used as the new avatar id, and -1 is treated as failure below.
            int ret = Nclib.NCCreateAvatar();
            // Adds every id from 0 up to and including the returned one, not only the new id. For
            // example, a return of 2 puts 0, 1 and 2 in the set, including any of those removed
            // earlier. With -1 the loop body never runs, so a failed create leaves the set
            // unchanged.
            for (int i = 0; i <= ret; i++)
            {
                if (!avatarSet.Contains(i))
                {
                    avatarSet.Add(i);
                }
            }
            // Every successfully created avatar starts with contact sensitivity 0.8. This goes
            // through the same public wrapper callers use, so a later NCSetContactSensitivity call
            // replaces it.
            if (ret != -1)
            {
                NCSetContactSensitivity(ret, 0.8f);
            }
            // Logged for failures too, in which case the printed id is -1.
            Debug.Log("create nc avatar id: " + ret);
            return ret;
        }
        /// <summary>
        /// 移除模型
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>

        public static int NCRemoveAvatar(int index)
        {
            // The native result is returned unchanged. The managed set is trimmed regardless of
            // that result, even when the index was never tracked.
            int ret = Nclib.NCRemoveAvatar(index);
            // The set is updated with the removed index, and the native return value is logged as a
            // count.
            avatarSet.Remove(index);
            Debug.Log("remove nc avatar count: " + ret);
            return ret;
        }

        /// <summary>
        /// 设置骨骼类型：1.0骨骼，还是兼容0.5骨骼
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <returns></returns>

        public static int NCSetSkeletonType(int index, NcLibAvatarType type)
        {
            // Sends the underlying integer of NcLibAvatarType, so changing that enum's numeric
            // values changes what the native side receives.
            return Nclib.NCSetSkeletonType(index, (int)type);
        }

        public static NcLibAvatarType NCGetSkeletonType(int index)
        {
            // The native integer is cast straight back with no range check, so an unknown value
            // yields an NcLibAvatarType with no named member.
            return (NcLibAvatarType)Nclib.NCGetSkeletonType(index);
        }

        /// <summary>
        /// 获取指定骨骼的末端位置
        /// </summary>
        /// <param name="index"></param>
        /// <param name="boneid"></param>
        /// <returns></returns>

        public static Vector3 NCGetEndPosiInBone(int index, int boneid)
        {
            // The pointer refers to native memory holding three floats. It is read immediately, is
            // not freed here, and is not checked for null before the copy.
            IntPtr ptr = Nclib.NCGetEndPosiInBone(index, boneid);

            // A fresh array per call, so unlike the bulk getters this result is not shared between
            // calls.
            float[] arr = new float[3];
            Marshal.Copy(ptr, arr, 0, 3);

            // The floats are taken as x, y, z in native order, with no axis conversion to Unity's
            // coordinate system.
            return new Vector3(arr[0], arr[1], arr[2]);
        }

        /// <summary>
        /// 设置人体大小
        /// </summary>
        /// <param name="index"></param> 真人玩家的对象id
        /// <returns></returns>
        public static int NCSetHumanSize(int index, float[] dim)
        {
            // The import marks the array [In, Out], so the native side may write values back into
            // the caller's dim array.
            return Nclib.NCSetHumanSize(index, dim);
        }

        public static float NCGetHumanSize(int index, int no)
        {
            return Nclib.NCGetHumanSize(index, no);
        }

        public static int NCSetHipContact(int avatar_id, bool judgement, float height)
        {
            // The judgement flag uses default P/Invoke bool marshaling as a four-byte BOOL. The
            // meaning of height is described on the import.
            return Nclib.NCSetHipContact(avatar_id, judgement, height);
        }


        /// <summary>
        /// 设置套装类型
        /// </summary>
        /// <param name="index"></param> 真人玩家的对象id
        /// <returns></returns>
        public static int NCSetSuitType(int index, NcSourceDeviceType type)
        {
            // Sends the underlying integer of NcSourceDeviceType, so the enum's numeric values
            // must match what the native library expects.
            return Nclib.NCSetSuitType(index, (int)type);
        }
        public static NcSourceDeviceType NCGetSuitType(int index)
        {
            // As with the skeleton type, the cast back to the enum is unchecked.
            return (NcSourceDeviceType)Nclib.NCGetSuitType(index);
        }

        public static int NCSetHubFrequency(int avatar_id, int hub_frequency)
        {
            // Forwarded unchanged, with no validation of the frequency on the managed side.
            return Nclib.NCSetHubFrequency(avatar_id, hub_frequency);
        }


        /// <summary>
        /// 设置衣服类型
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="dress_type">衣服类型，(0缩紧,1常规,2宽松)</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCSetDressType(int avatar_id, int dress_type = 2)
        {
            // The default of 2 applies only when callers omit the argument. The value is forwarded
            // as is.
            return Nclib.NCSetDressType(avatar_id, dress_type);
        }

        /// <summary>
        /// ***绑定传感器***
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="bone_id">（骨骼ID --传感器对应的骨骼）</param>
        /// <param name="sensor_id">（传感器ID --黑盒子对应的数据）</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCBindSensor(int avatar_id, int bone_id, int sensor_id)
        {
            // Like the other pass-through wrappers, this does not consult avatarSet, so an id
            // missing from the set still reaches the native library.
            return Nclib.NCBindSensor(avatar_id, bone_id, sensor_id);
        }

        /// <summary>
        /// 获取传感器绑定骨骼ID
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="bone_id">骨骼ID</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCGetBindSensorID(int avatar_id, int bone_id)
        {
            return Nclib.NCGetBindSensorID(avatar_id, bone_id);
        }

        /// <summary>
        /// 实时动捕接口
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="quat">（四元数 -- 大小 = 骨骼总数 * 4）</param>
        /// <param name="acce">（加速度 -- 大小 = 骨骼总数 * 3）</param>
        /// <param name="gyro">（角加速度 -- 大小 = 骨骼总数 * 3）</param>
        /// <param name="lost">（是否受到干扰 -- 大小 = 骨骼总数）</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCRunRealtimeBase(int avatar_id, float[] quat, float[] acce, float[] gyro, bool[] lost)
        {
            // The four arrays go straight to the import, which marshals them [In, Out]. Their
            // lengths are not checked on this side.
            return Nclib.NCRunRealtimeBase(avatar_id, quat, acce, gyro, lost);
        }

        /// <summary>
        /// 实时动捕接口
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="quat">（四元数 -- 大小 = 骨骼总数 * 4）</param>
        /// <param name="acce">（加速度 -- 大小 = 骨骼总数 * 3）</param>
        /// <param name="gyro">（角加速度 -- 大小 = 骨骼总数 * 3）</param>
        /// <param name="lost">（是否受到干扰 -- 大小 = 骨骼总数）</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCRunRealtimeBase(int avatar_id, float[,] quat, float[,] acce, float[,] gyro, bool[,] lost, int frameOffset)
        {
            // Only an offset at or past the row count of quat is rejected with -1. A negative
            // offset is not caught here and raises IndexOutOfRangeException on the first row copy.
            // acce, gyro and lost are assumed to have at least as many rows as quat.
            if (frameOffset >= quat.GetLength(0))
                return -1;

            // Each row is copied into a new flat array because the import takes one-dimensional
            // arrays. For example, quat of shape [100, 4 * bones] with frameOffset 5 yields row 5
            // as an array of 4 * bones floats. Each array's column count is read separately.
            var quatl = new float[quat.GetLength(1)];
            var accel = new float[acce.GetLength(1)];
            var gyrol = new float[gyro.GetLength(1)];
            var lostl = new bool[lost.GetLength(1)];
            for (var i = 0; i < quatl.Length; i++)
                quatl[i] = quat[frameOffset, i];
            for (var i = 0; i < accel.Length; i++)
                accel[i] = acce[frameOffset, i];
            for (var i = 0; i < gyrol.Length; i++)
                gyrol[i] = gyro[frameOffset, i];
            for (var i = 0; i < lostl.Length; i++)
                lostl[i] = lost[frameOffset, i];
            // Only one frame is processed per call. Stepping through a clip means calling again
            // with increasing offsets.
            return Nclib.NCRunRealtimeBase(avatar_id, quatl, accel, gyrol, lostl);
        }

        // 离线动捕,四元数,加速度，角加速度，是否受干扰都是二维数组，每一行都是对应bone的数据
        public static int NCRunOfflineBase(int avatar_id, int count, List<float[]> quat, List<float[]> acce, List<float[]> gyro, List<byte[]> lost)
        {

            // Each list becomes an unmanaged table holding one pointer per row. These
            // List<float[]> overloads read row 0 for the width, so an empty list throws
            // ArgumentOutOfRangeException before any native call is made.
            IntPtr quat_ptr = Floa2ArrayToIntPtr(quat);

            IntPtr acce_ptr = Floa2ArrayToIntPtr(acce);

            IntPtr gyro_ptr = Floa2ArrayToIntPtr(gyro);

            IntPtr lost_ptr = Bool2ArrayToIntPtr(lost);

            int ret = -1;
            // The List<float[]> and List<byte[]> converters either return an allocation or throw,
            // because AllocHGlobal throws instead of returning zero. This check therefore passes
            // whenever all four conversions complete.
            if (quat_ptr != IntPtr.Zero && acce_ptr != IntPtr.Zero && gyro_ptr != IntPtr.Zero && lost_ptr != IntPtr.Zero)
            {
                // count is forwarded as given and is not compared with the list sizes.
                ret = Nclib.NCRunOfflineBase(avatar_id, count, quat_ptr, acce_ptr, gyro_ptr, lost_ptr);
            }
            // Each table is freed using its own list's row count. The rows and then the pointer
            // table are released, so the native library must not hold these pointers after the
            // call returns.
            FreeRowTable(quat_ptr, quat.Count);
            FreeRowTable(acce_ptr, acce.Count);
            FreeRowTable(gyro_ptr, gyro.Count);
            FreeRowTable(lost_ptr, lost.Count);
            // The result is -1 only when a table pointer was zero. Otherwise it is the native
            // result.
            return ret;
        }

        /// <summary>
        /// 离线动捕接口
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="quat">（四元数 -- 大小 = 骨骼总数 * 数据总帧数）</param>
        /// <param name="acce">（加速度 -- 大小 = 骨骼总数 * 数据总帧数）</param>
        /// <param name="gyro">（角加速度 -- 大小 = 骨骼总数 * 数据总帧数）</param>
        /// <param name="lost">（是否受到干扰 -- 大小 = 骨骼总数 * 数据总帧数）</param>
        /// <returns>（无用ret_nc_success = 0;）</returns>
        public static int NCRunOfflineBase(int avatar_id, [In, Out] float[] init_posi, [In, Out] float[] init_velo, int count, List<float[]> quat, List<float[]> acce, List<float[]> gyro, List<byte[]> lost)
        {

            // Builds the same four tables as the shorter overload. The differences are the initial
            // root arrays and the wider native entry.
            IntPtr quat_ptr = Floa2ArrayToIntPtr(quat);

            IntPtr acce_ptr = Floa2ArrayToIntPtr(acce);

            IntPtr gyro_ptr = Floa2ArrayToIntPtr(gyro);

            IntPtr lost_ptr = Bool2ArrayToIntPtr(lost);

            int ret = -1;
            if (quat_ptr != IntPtr.Zero && acce_ptr != IntPtr.Zero && gyro_ptr != IntPtr.Zero && lost_ptr != IntPtr.Zero)
            {
                // Uses the wider native overload with the edit, contact, contact_count, bone_quat
                // and joint_posi slots all set to IntPtr.Zero, so only sensor data and the initial
                // root position and velocity are supplied. init_posi and init_velo are [In, Out],
                // so the native call may overwrite the caller's arrays.
                ret = Nclib.NCRunOfflineBase(avatar_id, init_posi, init_velo, count, quat_ptr, acce_ptr, gyro_ptr, lost_ptr, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            FreeRowTable(quat_ptr, quat.Count);
            FreeRowTable(acce_ptr, acce.Count);
            FreeRowTable(gyro_ptr, gyro.Count);
            FreeRowTable(lost_ptr, lost.Count);
            return ret;
        }

        public static int NCRunContactBase(int avatar_id, int count, List<float[]> quat, List<float[]> acce, List<float[]> gyro, List<byte[]> lost)
        {

            // Same table building as the offline run, with the same rule that no list may be
            // empty.
            IntPtr quat_ptr = Floa2ArrayToIntPtr(quat);

            IntPtr acce_ptr = Floa2ArrayToIntPtr(acce);

            IntPtr gyro_ptr = Floa2ArrayToIntPtr(gyro);

            IntPtr lost_ptr = Bool2ArrayToIntPtr(lost);

            if (quat_ptr != IntPtr.Zero && acce_ptr != IntPtr.Zero && gyro_ptr != IntPtr.Zero && lost_ptr != IntPtr.Zero)
            {
                // The edit and contact inputs are sent as null pointers with a contact count of
                // zero.
                IntPtr edit_ptr = IntPtr.Zero;
                IntPtr contact_ptr = IntPtr.Zero;
                int contact_count = 0;
                IntPtr bone_quat_ptr = IntPtr.Zero; //促动句柄才有值，数据接入用不到
                IntPtr joint_posi_ptr = IntPtr.Zero; //促动句柄才有值，数据接入用不到
                // The result is captured before freeing, because the tables must stay allocated
                // until the native call has returned.
                int ret = Nclib.NCRunContactBase(avatar_id, count, quat_ptr, acce_ptr, gyro_ptr, lost_ptr, edit_ptr, contact_ptr, contact_count, bone_quat_ptr, joint_posi_ptr);
                FreeRowTable(quat_ptr, quat.Count);
                FreeRowTable(acce_ptr, acce.Count);
                FreeRowTable(gyro_ptr, gyro.Count);
                FreeRowTable(lost_ptr, lost.Count);
                return ret;
            }
            // Frees whatever tables were built. FreeRowTable returns early for a zero pointer, so
            // tables that were never allocated are skipped.
            FreeRowTable(quat_ptr, quat.Count);
            FreeRowTable(acce_ptr, acce.Count);
            FreeRowTable(gyro_ptr, gyro.Count);
            FreeRowTable(lost_ptr, lost.Count);
            return -1;
        }

        /// <summary>
        /// 获取骨骼四元数
        /// </summary>
        /// <param name="avatar_id">驱动对象id</param>
        /// <param name="frameId">帧序号</param>
        /// <returns></returns>
        public static float[] NCGetBoneQuat(int avatar_id, int frameId = 0)
        {
            // On a null pointer the error is logged and the buffer is returned unchanged, still
            // holding the previous frame's quaternions. Callers therefore cannot tell a failure
            // from the returned array alone.
            IntPtr ptr = Nclib.NCGetBoneQuat(avatar_id, frameId);
            if (ptr != IntPtr.Zero)
            {
                // Copies the full buffer length, FULL_BODY_BONE_COUNT * 4 floats, from native
                // memory that the adapter does not free.
                Marshal.Copy(ptr, getBoneQArr, 0, getBoneQArr.Length);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("NCGetBoneQuat return null, frameindex={0}", frameId);
            }
            // The same array instance is returned on every call, so callers that keep a frame must
            // copy it before the next call.
            return getBoneQArr;
        }

        //接触标志信息为0或者1，0表示没接触，1表示接触
        public static byte[] NCGetBoneContacts(int avatar_id, int frameID = 0)
        {
            // Reads through the native NCGetContact entry. Failure handling matches NCGetBoneQuat:
            // the error is logged and the previous contents are returned.
            IntPtr ptr = Nclib.NCGetContact(avatar_id, frameID);
            if (ptr != IntPtr.Zero)
            {
                Marshal.Copy(ptr, getBoneContactArr, 0, getBoneContactArr.Length);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("NCGetBoneContacts return null, frameindex={0}", frameID);
            }
            return getBoneContactArr;
        }

        public static float[] NCGetJointPosi(int avatar_id, int frameId = 0)
        {
            IntPtr ptr = Nclib.NCGetJointPosi(avatar_id, frameId);
            if (ptr != IntPtr.Zero)
            {
                // Copies three floats per bone. The same instance is returned each time, with a
                // logged error and unchanged contents when the pointer is null.
                Marshal.Copy(ptr, getBonePArr, 0, getBonePArr.Length);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("NCGetJointPosi return null, frameindex={0}", frameId);
            }
            return getBonePArr;
        }

        //关节速度
        public static float[] NCGetJointVelo(int avatar_id, int frame_no = 0)
        {
            // frame_no is forwarded unchanged, and the result lands in the shared velocity buffer.
            IntPtr ptr = Nclib.NCGetJointVelo(avatar_id, frame_no);
            if (ptr != IntPtr.Zero)
            {
                Marshal.Copy(ptr, getBoneVArr, 0, getBoneVArr.Length);
            }

            // A null pointer skips the copy silently, so this returns whatever the previous call
            // left in the buffer.
            return getBoneVArr;
        }

        /// <summary>
        /// sensor_acce_type is forwarded as a plain integer, with no mapping on this side.
        /// </summary>
        public static int NCSetSensorAcceType(int avatar_id, int bone_id, int sensor_acce_type)
        {
            return Nclib.NCSetSensorAcceType(avatar_id, bone_id, sensor_acce_type);
        }

        public static int NCGetSensorAcceType(int avatar_id, int bone_id)
        {
            return Nclib.NCGetSensorAcceType(avatar_id, bone_id);
        }
        #endregion

        /// <summary>
        /// 设置漂移，注释意义错误，应该是IMU的坐标系
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="bone_id"></param>
        /// <param name="sensor_acce_drift_in_imu"></param>
        /// <returns></returns>
        public static int NCSetSensorAcceDriftInIMU(int avatar_id, int bone_id, Vector3 sensor_acce_drift_in_imu)
        {
            // Packs the vector as x, y, z and sends it through the native NCSetSensorAcceDrift
            // entry, the same one the next method uses, so the two wrappers behave identically.
            // The separate NCSetSensorAcceDriftInIMU import is not reached from here.
            float[] para = new float[] { sensor_acce_drift_in_imu.x, sensor_acce_drift_in_imu.y, sensor_acce_drift_in_imu.z };
            return Nclib.NCSetSensorAcceDrift(avatar_id, bone_id, para);
        }
        /// <summary>
        /// 设置手套标定漂移
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="bone_id"></param>
        /// <param name="sensor_acce_drift_in_imu"></param>
        /// <returns></returns>
        public static int NCSetSensorAcceDrift(int avatar_id, int bone_id, Vector3 sensor_acce_drift_in_imu)
        {
            // Same x, y, z packing into a new three-float array per call.
            float[] para = new float[] { sensor_acce_drift_in_imu.x, sensor_acce_drift_in_imu.y, sensor_acce_drift_in_imu.z };
            return Nclib.NCSetSensorAcceDrift(avatar_id, bone_id, para);
        }

        /// <summary>
        /// 设置传感器安装偏差
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="bone_id"></param>
        /// <param name="sensor_quat_in_bone"></param>
        /// <returns></returns>
        public static int NCSetSensorQuatInBone(int avatar_id, int bone_id, Quaternion sensor_quat_in_bone)
        {
            // Packs the quaternion in x, y, z, w order. NCGetSensorQuatInBone reads it back in the
            // same order.
            float[] para = new float[] { sensor_quat_in_bone.x, sensor_quat_in_bone.y, sensor_quat_in_bone.z, sensor_quat_in_bone.w };
            return Nclib.NCSetSensorQuatInBone(avatar_id, bone_id, para);
        }

        /// <summary>
        /// 获取传感器安装偏差
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="bone_id"></param>
        /// <returns></returns>
        public static Quaternion NCGetSensorQuatInBone(int avatar_id, int bone_id)
        {
            // The returned native pointer is copied without a null check and is not freed.
            IntPtr p = Nclib.NCGetSensorQuatInBone(avatar_id, bone_id);
            // Fills the shared scratch buffer and then builds a Quaternion struct, so the returned
            // value does not change with later calls.
            Marshal.Copy(p, getSensorQAccArray, 0, 4);
            return new Quaternion(getSensorQAccArray[0], getSensorQAccArray[1], getSensorQAccArray[2], getSensorQAccArray[3]);
        }


        public static Vector3 NCGetSensorAcceDriftInIMU(int avatar_id, int bone_id)
        {
            // Both drift getters read through the same native NCGetSensorAcceDrift entry, so they
            // return the same values.
            IntPtr p = Nclib.NCGetSensorAcceDrift(avatar_id, bone_id);
            // Only three floats are copied, and the fourth slot of the shared buffer keeps its
            // earlier value.
            Marshal.Copy(p, getSensorQAccArray, 0, 3);
            return new Vector3(getSensorQAccArray[0], getSensorQAccArray[1], getSensorQAccArray[2]);
        }
        public static Vector3 NCGetSensorAcceDrift(int avatar_id, int bone_id)
        {
            IntPtr p = Nclib.NCGetSensorAcceDrift(avatar_id, bone_id);
            Marshal.Copy(p, getSensorQAccArray, 0, 3);
            return new Vector3(getSensorQAccArray[0], getSensorQAccArray[1], getSensorQAccArray[2]);
        }

        /// <summary>
        /// 复位
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <returns></returns>

        public static int NCRunRealtimeReset(int avatar_id)
        {
            // Forwards the reset only. The avatar stays in avatarSet.
            return Nclib.NCRunRealtimeReset(avatar_id);
        }
        /// <summary>
        /// 关节角度限制，0.0表示不做限制
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="percent"></param>
        /// <returns></returns>

        public static int NCSetStepConstraint(int avatar_id, float percent)
        {
            // Forwarded with no clamping on the managed side.
            return Nclib.NCSetStepConstraint(avatar_id, percent);
        }
        /// <summary>
        ///  接触检测灵敏度
        /// </summary>
        /// <param name="avatar_id"></param>
        /// <param name="percent"></param>
        /// <returns></returns>

        public static int NCSetContactSensitivity(int avatar_id, float percent)
        {
            // NCCreateAvatar also calls this with 0.8 for each new avatar.
            return Nclib.NCSetContactSensitivity(avatar_id, percent);
        }

        public static int NCSetContactConstraintTolerance(int avatar_id, float percent)
        {
            // Forwarded unchanged, with no range check here.
            return Nclib.NCSetContactConstraintTolerance(avatar_id, percent);
        }
        public static int NCSetJointConstraintTolerance(int avatar_id, float percent)
        {
            return Nclib.NCSetJointConstraintTolerance(avatar_id, percent);
        }

        public static int NCSetChairHeightMin(int avatar_id, float percent)
        {
            // The wrapper names its parameter percent while the import names it height. The value
            // passes through unchanged.
            return Nclib.NCSetChairHeightMin(avatar_id, percent);
        }

        public static void NcEnableFootContact(int avatar_id, bool enable)
        {
            // The native int result is discarded, so callers cannot see whether the call
            // succeeded.
            Nclib.NCSetFootContact(avatar_id, enable);
        }

        #region ATS姿态
        public static int NCRunATSVPoseBase(int avatar_id, List<List<float>> apose_quat, List<List<float>> apose_acce, List<List<byte>> apose_lost,
            List<List<float>> tpose_quat, List<List<float>> tpose_acce, List<List<byte>> tpose_lost,
            List<List<float>> spose_quat, List<List<byte>> spose_lost)
        {
            // Row counts come from the quat lists. The acce and lost tables are freed with those
            // same counts, so each group's three lists must have equal row counts.
            int apose_cnt = apose_quat.Count;
            // The List<List<float>> converter returns IntPtr.Zero for a null or empty list. An
            // empty apose or tpose group therefore reaches the native call as a zero count with
            // null tables.
            IntPtr apose_quat_ptr = Floa2ArrayToIntPtr(apose_quat);
            IntPtr apose_acce_ptr = Floa2ArrayToIntPtr(apose_acce);
            IntPtr apose_lost_ptr = Bool2ArrayToIntPtr(apose_lost);

            int tpose_cnt = tpose_quat.Count;
            IntPtr tpose_quat_ptr = Floa2ArrayToIntPtr(tpose_quat);
            IntPtr tpose_acce_ptr = Floa2ArrayToIntPtr(tpose_acce);
            IntPtr tpose_lost_ptr = Bool2ArrayToIntPtr(tpose_lost);

            List<List<float>> withoutspose = new List<List<float>>();// 传入一格空参数，防止dll内部报错
            List<List<byte>> withoutsposelost = new List<List<byte>>();

            // The spose group goes out as count 0 with IntPtr.Zero tables, because both converters
            // return zero for an empty list.
            int spose_cnt = withoutspose.Count;
            IntPtr spose_quat_ptr = Floa2ArrayToIntPtr(withoutspose);
            IntPtr spose_lost_ptr = Bool2ArrayToIntPtr(withoutsposelost);

            int result = Nclib.NCRunATSPoseBase(avatar_id, apose_cnt, apose_quat_ptr, apose_acce_ptr, apose_lost_ptr, tpose_cnt, tpose_quat_ptr, tpose_acce_ptr, tpose_lost_ptr, spose_cnt, spose_quat_ptr, spose_lost_ptr);
            // The result is logged at error level on every call, including success.
            Debug.LogError("NCRunATSVPoseBase 1  :" + result);
            FreeRowTable(apose_quat_ptr, apose_cnt);
            FreeRowTable(apose_acce_ptr, apose_cnt);
            FreeRowTable(apose_lost_ptr, apose_cnt);
            FreeRowTable(tpose_quat_ptr, tpose_cnt);
            FreeRowTable(tpose_acce_ptr, tpose_cnt);
            FreeRowTable(tpose_lost_ptr, tpose_cnt);
            // These two calls return immediately because the spose pointers are zero.
            FreeRowTable(spose_quat_ptr, spose_cnt);
            FreeRowTable(spose_lost_ptr, spose_cnt);
            return result;
        }

        public static int nc_set_input_imu(int avatar_id, int falg, List<List<float>> pose_quat, List<List<float>> pose_acce, List<List<float>> pose_gyro, List<List<byte>> pose_lost)
        {
            // The row count comes from pose_quat and is used to free all four tables, so the lost,
            // acce and gyro lists must have the same number of rows.
            int apose_cnt = pose_quat.Count;

            IntPtr apose_lost_ptr = Bool2ArrayToIntPtr(pose_lost);
            IntPtr pose_quat_ptr = Floa2ArrayToIntPtr(pose_quat);
            IntPtr pose_acce_ptr = Floa2ArrayToIntPtr(pose_acce);
            IntPtr pose_gyro_ptr = Floa2ArrayToIntPtr(pose_gyro);
            // The native argument order puts lost before quat, acce and gyro, and the falg
            // parameter is passed as the native flag.
            int result = Nclib.nc_set_input_imu(avatar_id, falg, apose_cnt, apose_lost_ptr, pose_quat_ptr, pose_acce_ptr, pose_gyro_ptr);
            // Logged at error level with the flag value on every call.
            Debug.LogError("nc_set_input_imu 1  :" + result + " flag:" + falg);

            FreeRowTable(apose_lost_ptr, apose_cnt);
            FreeRowTable(pose_quat_ptr, apose_cnt);
            FreeRowTable(pose_acce_ptr, apose_cnt);
            FreeRowTable(pose_gyro_ptr, apose_cnt);
            return result;
        }

        public static int nc_run_cali(int avatar_id)
        {
            return Nclib.nc_run_cali(avatar_id);
        }

        public static int nc_set_yaw_modify_ats_cali(int avatar_id, bool enable)
        {
            return Nclib.nc_set_yaw_modify_ats_cali(avatar_id, enable);
        }

        public static int nc_set_test_par1(int avatar_id, int value)
        {
            // The int value converts implicitly to the float the import declares.
            return Nclib.nc_set_test_par1(avatar_id, value);
        }

        public static float[] nc_get_yaw_modify(int avatar_id)
        {
            // Copies one float per bone into the shared buffer without a null check, and returns
            // the same array on every call.
            IntPtr ptr = Nclib.nc_get_yaw_modify(avatar_id);
            Marshal.Copy(ptr, get_yaw_modify_array, 0, get_yaw_modify_array.Length);
            return get_yaw_modify_array;
        }
        #endregion

        #region WPose姿态


        public static int NCRunATSPoseBase2(int avatar_id, List<float[]> apose_quat, List<float[]> apose_acce, List<byte[]> apose_lost,
            List<float[]> tpose_quat, List<float[]> tpose_acce, List<byte[]> tpose_lost,
            List<float[]> spose_quat, List<byte[]> spose_lost)
        {
            // These List<float[]> and List<byte[]> converters read row 0 without an empty check.
            // Every apose, tpose and spose list therefore needs at least one row, unlike
            // NCRunATSVPoseBase, where empty lists become null tables.
            int apose_cnt = apose_quat.Count;
            IntPtr apose_quat_ptr = Floa2ArrayToIntPtr(apose_quat);
            IntPtr apose_acce_ptr = Floa2ArrayToIntPtr(apose_acce);
            IntPtr apose_lost_ptr = Bool2ArrayToIntPtr(apose_lost);

            int tpose_cnt = tpose_quat.Count;
            IntPtr tpose_quat_ptr = Floa2ArrayToIntPtr(tpose_quat);
            IntPtr tpose_acce_ptr = Floa2ArrayToIntPtr(tpose_acce);
            IntPtr tpose_lost_ptr = Bool2ArrayToIntPtr(tpose_lost);

            // Unlike the list-of-lists variant, the caller's spose rows are converted and sent
            // with their real count.
            int spose_cnt = spose_quat.Count;
            IntPtr spose_quat_ptr = Floa2ArrayToIntPtr(spose_quat);
            IntPtr spose_lost_ptr = Bool2ArrayToIntPtr(spose_lost);

            // Both ATS wrappers reach the same native NCRunATSPoseBase entry. Only the input
            // containers and the spose handling differ.
            int result = Nclib.NCRunATSPoseBase(avatar_id, apose_cnt, apose_quat_ptr, apose_acce_ptr, apose_lost_ptr, tpose_cnt, tpose_quat_ptr, tpose_acce_ptr, tpose_lost_ptr, spose_cnt, spose_quat_ptr, spose_lost_ptr);
            FreeRowTable(apose_quat_ptr, apose_cnt);
            FreeRowTable(apose_acce_ptr, apose_cnt);
            FreeRowTable(apose_lost_ptr, apose_cnt);
            FreeRowTable(tpose_quat_ptr, tpose_cnt);
            FreeRowTable(tpose_acce_ptr, tpose_cnt);
            FreeRowTable(tpose_lost_ptr, tpose_cnt);
            FreeRowTable(spose_quat_ptr, spose_cnt);
            FreeRowTable(spose_lost_ptr, spose_cnt);
            return result;
        }

        public static int NCSetOfflineInit(int avatar_id, [In, Out] float[] quat, [In, Out] float[] posi, [In, Out] float[] velo)
        {
            // All three arrays are [In, Out], so the native side may write back into the caller's
            // arrays.
            return Nclib.NCSetOfflineInit(avatar_id, quat, posi, velo);
        }

        #endregion

        #region 数据转换
        /// <summary>
        /// Reads count pointer slots at IntPtr.Size steps, frees each row, then frees the table
        /// itself. count must equal the number of rows allocated; for 3 rows in a 64-bit process it
        /// reads offsets 0, 8 and 16. A zero table is skipped, which covers the empty-list case.
        /// </summary>
        private static void FreeRowTable(IntPtr table, int count)
        {
            if (table == IntPtr.Zero)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                Marshal.FreeHGlobal(Marshal.ReadIntPtr(table, i * IntPtr.Size));
            }
            Marshal.FreeHGlobal(table);
        }

        /// <summary>
        /// Builds a rectangular float[,] whose width comes from row 0. A shorter later row throws
        /// ArgumentOutOfRangeException, a longer one is truncated, and an empty list throws at
        /// farray[0].
        /// </summary>
        private static float[,] Floa2ArrayToIntPtr2(List<List<float>> farray)
        {
            float[,] result = new float[farray.Count, farray[0].Count];
            for (int i = 0; i < farray.Count; i++)
            {
                for (int j = 0; j < farray[0].Count; j++)
                {
                    result[i, j] = farray[i][j];
                }
            }
            return result;
        }
        /// <summary>
        /// Same shape rules as the float version. A byte maps to true only when it equals 1, so 2
        /// or 255 become false. The result has the bool[row, column] shape that the two-dimensional
        /// NCRunRealtimeBase overload takes.
        /// </summary>
        private static bool[,] Bool2ArrayToIntPtr2(List<List<byte>> farray)
        {
            bool[,] result = new bool[farray.Count, farray[0].Count];
            for (int i = 0; i < farray.Count; i++)
            {
                for (int j = 0; j < farray[0].Count; j++)
                {
                    result[i, j] = 1 == farray[i][j];
                }
            }
            return result;
        }

        private static IntPtr Floa2ArrayToIntPtr(List<List<float>> farray)
        {
            // Null or empty input yields IntPtr.Zero instead of throwing. Callers pass that on as
            // a null table with a zero count.
            if (farray == null || farray.Count == 0)
            {
                return IntPtr.Zero;
            }
            int count = farray.Count;//暂定为167
            // The width is taken from row 0 and applied to every row.
            int count2 = farray[0].Count;
            IntPtr[] ptr = new IntPtr[count];
            for (int i = 0; i < count; i++)
            {
                // Each row gets count2 * 4 bytes, four per float. For 3 rows of 4 floats that is
                // three 16-byte blocks, plus the pointer table.
                ptr[i] = Marshal.AllocHGlobal(count2 * 4); // 4byte
                // The List<float> row is copied into an array because Marshal.Copy needs an array
                // source. A row shorter than row 0 throws here.
                float[] arr = new float[count2];
                for (int cnt = 0; cnt < count2; cnt++)
                {
                    arr[cnt] = farray[i][cnt];
                }
                Marshal.Copy(arr, 0, ptr[i], count2);
            }
            // The pointer table holds one native-sized pointer per row. The caller owns both the
            // table and the rows and must release them with FreeRowTable using the same row count.
            IntPtr result = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(IntPtr)));
            Marshal.Copy(ptr, 0, result, count);
            return result;
        }
        /// <summary>
        /// No null or empty check here. An empty list throws at farray[0] and a null list throws
        /// NullReferenceException, so this never returns IntPtr.Zero.
        /// </summary>
        public static IntPtr Floa2ArrayToIntPtr(List<float[]> farray)
        {
            int count = farray.Count;//暂定为167
            int count2 = farray[0].Length;
            IntPtr[] ptr = new IntPtr[count];
            for (int i = 0; i < count; i++)
            {
                ptr[i] = Marshal.AllocHGlobal(count2 * 4); // 4byte
                // Copies count2 floats from each row. A row shorter than row 0 makes Marshal.Copy
                // throw.
                Marshal.Copy(farray[i], 0, ptr[i], count2);
            }
            IntPtr result = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(IntPtr)));
            Marshal.Copy(ptr, 0, result, count);
            return result;
        }
        /// <summary>
        /// Byte rows, one byte per element. Null or empty input returns IntPtr.Zero.
        /// </summary>
        public static IntPtr Bool2ArrayToIntPtr(List<List<byte>> barray)
        {
            if (barray == null || barray.Count == 0)
            {
                return IntPtr.Zero;
            }
            int count = barray.Count;
            int count2 = barray[0].Count;
            IntPtr[] ptr = new IntPtr[count];
            for (int i = 0; i < count; i++)
            {
                ptr[i] = Marshal.AllocHGlobal(count2); // byte
                // ToArray makes a temporary copy of the row for Marshal.Copy. A row shorter than
                // row 0 throws.
                Marshal.Copy(barray[i].ToArray(), 0, ptr[i], count2);

            }

            IntPtr result = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(IntPtr)));
            Marshal.Copy(ptr, 0, result, count);
            return result;
        }

        /// <summary>
        /// Same layout as the list-of-lists byte version but without the null or empty guard, so an
        /// empty list throws at barray[0].
        /// </summary>
        public static IntPtr Bool2ArrayToIntPtr(List<byte[]> barray)
        {
            int count = barray.Count;
            int count2 = barray[0].Length;
            IntPtr[] ptr = new IntPtr[count];
            for (int i = 0; i < count; i++)
            {
                ptr[i] = Marshal.AllocHGlobal(count2); // byte
                Marshal.Copy(barray[i], 0, ptr[i], count2);
            }
            IntPtr result = Marshal.AllocHGlobal(count * Marshal.SizeOf(typeof(IntPtr)));
            Marshal.Copy(ptr, 0, result, count);
            return result;
        }
        #endregion

        #region Nclib导出函数 c++
        /// <summary>
        /// A nested type with no access modifier is private, so only NclibAdapter can call these
        /// declarations. Most bind to the library named by ReaderImportor using the Cdecl
        /// convention.
        /// </summary>
        static class Nclib
        {
            /// <summary>
            /// Library name used by most imports. The runtime maps it to the platform's file name
            /// when it loads the library.
            /// </summary>
            private const string ReaderImportor = "nclib";

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetBoneVelo(int avatar_id, int frame_no);

            /// <summary>
            /// [In, Out] on arrays marshals data both ways, so native writes show up in the managed
            /// arrays after the call.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetInitAll(int avatar_id, [In, Out] float[] quat, [In, Out] float[] posi, [In, Out] float[] velo);

            #region api接口(应对关节数为25的驱动包)

            /// <summary>
            /// Returns the version parts through int arrays that the native side writes into.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetVersion([In, Out] int[] major_num, [In, Out] int[] minor_num, [In, Out] int[] patch_num, [In, Out] int[] build_num);

            /// <summary>
            /// The wrapper treats the returned int as an avatar id, with -1 as failure.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCCreateAvatar();

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRemoveAvatar(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSkeletonType(int avatar_id, int skeleton_type);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetSkeletonType(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetHumanSize(int avatar_id, [In, Out] float[] human_size);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetShoeSize(int avatar_id, float shoe_front_height, float shoe_back_height, float shoe_length);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetHumanSize(int avatar_id, int no);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetBoneParentID(int avatar_id, int bone_id, int parent_bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetBoneParentID(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetBoneChildCount(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetBoneChildID(int avatar_id, int bone_id, int child);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetJointAndEndPosiInBone(int avatar_id, int bone_id, [In, Out] float[] joint_posi_in_bone, [In, Out] float[] end_posi_in_bone);

            /// <summary>
            /// Getters that return IntPtr hand back native memory. A wrapper must copy the values
            /// out, as NCGetEndPosiInBone does.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetJointPosiInBone(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetEndPosiInBone(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetContactPosiInBone(int avatar_id, int bone_id, int no);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSuitType(int avatar_id, int suit_type);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetSuitType(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetHubFrequency(int avatar_id, int hub_frequency);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetHubFrequency(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSensorAcceType(int avatar_id, int bone_id, int sensor_acce_type);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetSensorAcceType(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetDressType(int avatar_id, int dress_type);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetDressType(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCBindSensor(int avatar_id, int bone_id, int sensor_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetSensorID(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetBindSensorID(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSensorAcceDriftInIMU(int avatar_id, int bone_id, [In, Out] float[] sensor_acce_drift_in_imu);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetSensorAcceDriftInIMU(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSensorAcceDrift(int avatar_id, int bone_id, [In, Out] float[] sensor_acce_drift_in_imu);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetSensorAcceDrift(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetSensorQuatInBone(int avatar_id, int bone_id, [In, Out] float[] sensor_quat_in_bone);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetSensorQuatInBone(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetLightCoorSYSQuat(int avatar_id, [In, Out] float[] quat);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetLightCoorSysQuat(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetMarkerPosiInBone(int avatar_id, int bone_id, [In, Out] float[] marker_posi_in_bone);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetMarkerPosiInBone(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetRigidQuatInBone(int avatar_id, int bone_id, [In, Out] float[] rigid_quat_in_bone);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetRigidQuatInBone(int avatar_id, int bone_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetJointConstraintTolerance(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetJointStiffness(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetJointStiffness(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetStepConstraint(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetStepConstraint(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetContactConstraintTolerance(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetStepStiffness(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetStepStiffness(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetMagneticImmune(int avatar_id, int type);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetMagneticImmune(int avatar_id);

            /// <summary>
            /// Scalar bool parameters and returns use default P/Invoke marshaling as a four-byte
            /// BOOL.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetClimbContact(int avatar_id, bool enable);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool NCGetClimbContact(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetEliminateOscillationSpan(int avatar_id, int span);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCGetEliminateOscillationSpan(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetAutoDetectClimbHeight(int avatar_id, float height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetAutoDetectClimbHeight(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetAcceptedFeetContactHeightDiff(int avatar_id, float height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetAcceptedFeetContactHeightDiff(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetGroundHeight(int avatar_id, float height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetGroundHeight(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetPrdDamping(int avatar_id, float prd_damping);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetPrdDamping(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetGyroErr(int avatar_id, float gyro_err);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetGyroErr(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetAcceErr(int avatar_id, float acce_err);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetAcceErr(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetDistErr(int avatar_id, float dist_err);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetDistErr(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetGravityErr(int avatar_id, float gravity_err);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetGravityErr(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetVeloAcceDamping(int avatar_id, float velo_damping, float acce_damping);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetVeloDamping(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetAcceDamping(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetKgDamping(int avatar_id, float kg_damping);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetKgDamping(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetGravity(int avatar_id, float gravity);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetGravity(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetPrdInitValue(int avatar_id, float prd_init_value);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetPrdInitValue(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetFootContact(int avatar_id, bool judgement);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool NCGetFootContact(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetFootContactHeight1(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetFootContactHeight2(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetFootContactHeight3(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetFootContactAcce(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetFootContactVelo(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetContactModifyPara(int avatar_id, float body, float body_velo, float foot, float foot_velo, float foot_height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetContactSensitivity(int avatar_id, float percent);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetChairHeightMin(int avatar_id, float height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactModifyBody(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactModifyBodyVelo(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactModifyFoot(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactModifyFootVelo(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactModifyFootHeight(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetHandContact(int avatar_id, bool judgement);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool NCGetHandContact(int avatar_id);

            /// <summary>
            /// 设置简易或者高级标定算法模式
            /// </summary>
            /// <param name="avatar_id"></param>
            /// <param name="judgement">1回零点步主导_eNcHipJudgementType_ZeroOn，0根据受力输出_eNcHipJudgementType_PoseProc</param>
            /// <param name="height">_eNcHipJudgementType_ZeroOn时，兼容上下床位高度，_eNcHipJudgementType_PoseProc时，无用</param>
            /// <returns></returns>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetHipContact(int avatar_id, bool judgement, float height);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool NCGetHipContact(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetHipContactHeight(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetContactJudgementMassCenter(int avatar_id, bool judgement, float value);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool NCGetContactJudgementMassCenter(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern float NCGetContactJudgementMassCenterPara(int avatar_id);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetFingerAbductionFixed(int index, bool enable);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunRealtimeReset(int avatar_id);

            /// <summary>
            /// The lost flags are a Boolean array marshaled [In, Out]. The wrappers pass the
            /// caller's array without conversion.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunRealtimeBase(int avatar_id, [In, Out] float[] quat, [In, Out] float[] acce, [In, Out] float[] gyro, [In, Out] Boolean[] lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunRealtime(int avatar_id, [In, Out] float[] quat, [In, Out] float[] acce, [In, Out] float[] gyro, [In, Out] Boolean[] lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunRealtimeOpti(int avatar_id, [In, Out] float[] quat, [In, Out] float[] acce, [In, Out] float[] gyro, [In, Out] Single[] lost, [In, Out] float[] coor, [In, Out] float[] rigid, [In, Out] Single[] opti_lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCSetOfflineInit(int avatar_id, [In, Out] float[] quat, [In, Out] float[] posi, [In, Out] float[] velo);

            /// <summary>
            /// Tables built by the converters are passed as plain IntPtr values. The native side
            /// reads the pointer table and the rows behind it.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunOfflineBase(int avatar_id, int count, IntPtr quat, IntPtr acce, IntPtr gyro, IntPtr lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunOfflineBase(int avatar_id, [In, Out] float[] init_root_posi, [In, Out] float[] init_root_velo, int count, IntPtr quat, IntPtr acce, IntPtr gyro, IntPtr lost, IntPtr edit, IntPtr contact, IntPtr contact_count, IntPtr bone_quat, IntPtr joint_posi);

            /// <summary>
            /// Declared with ref IntPtr, so the native side receives the address of each pointer
            /// variable rather than the pointer value.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunOfflineOpti(int avatar_id, int count, ref IntPtr quat, ref IntPtr acce, ref IntPtr gyro, ref IntPtr lost, ref IntPtr coor, ref IntPtr rigid, ref IntPtr opti_lost);

            /// <summary>
            /// Matches the argument order that the NCRunContactBase wrapper uses, with
            /// contact_count passed by value.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunContactBase(int avatar_id, int count, IntPtr quat, IntPtr acce, IntPtr gyro, IntPtr lost, IntPtr edit, IntPtr contact, int contact_count, IntPtr bone_quat, IntPtr joint_posi);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunContactOpti(int avatar_id, int count, ref IntPtr quat, ref IntPtr acce, ref IntPtr gyro, ref IntPtr lost, ref IntPtr coor, ref IntPtr rigid, ref IntPtr opti_lost, ref IntPtr edit, ref IntPtr contact, int contact_count, ref IntPtr bone_quat, ref IntPtr joint_posi);

            /// <summary>
            /// Used by both ATS wrappers. Each count comes before its quat, acce and lost tables,
            /// and the spose group carries no acce table.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunATSPoseBase(int avatar_id, int apose_count, IntPtr apose_quat, IntPtr apose_acce, IntPtr apose_lost, int tpose_count, IntPtr tpose_quat, IntPtr tpose_acce, IntPtr tpose_lost, int spose_count, IntPtr spose_quat, IntPtr spose_lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunGloveVPose(int avatar_id, int vpose_count, IntPtr vpose_quat, IntPtr vpose_lost);

            /// <summary>
            /// These two entries load from a different native library than the rest. DllImport
            /// resolves a library on first call, so it needs to be present only when one of them is
            /// called.
            /// </summary>
            [DllImport("Dll3", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int AtsTest(int avatar_id, int apose_count, IntPtr apose_quat, IntPtr apose_acce, IntPtr apose_lost, int tpose_count, IntPtr tpose_quat, IntPtr tpose_acce, IntPtr tpose_lost, int spose_count, IntPtr spose_quat, IntPtr spose_lost);

            [DllImport("Dll3", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int Addd(int a, int b);

            /// <summary>
            /// The library name is written out here rather than using ReaderImportor, so both must
            /// change together if the library is renamed.
            /// </summary>
            [DllImport("nclib", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunWPoseBase(int avatar_id, int apose_count, ref IntPtr apose_quat, ref IntPtr apose_acce, ref IntPtr apose_lost, int tpose_count, ref IntPtr tpose_quat, ref IntPtr tpose_acce, ref IntPtr tpose_lost, int spose_count, ref IntPtr spose_quat, ref IntPtr spose_lost, int wpose_count, ref IntPtr wpose_quat, ref IntPtr wpose_acce, ref IntPtr wpose_gyro, ref IntPtr wpose_lost);

            [DllImport("nclib", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int NCRunGlovePPose(int avatar_id, int count, ref IntPtr quat, ref IntPtr lost);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern System.IntPtr NCGetBoneQuat(int avatar_id, int frame_no);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetJointPosi(int avatar_id, int frame_no);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetJointVelo(int avatar_id, int frame_no);

            /// <summary>
            /// The native name is NCGetContact. The adapter exposes it as NCGetBoneContacts.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetContact(int avatar_id, int frame_no);

            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr NCGetMassPosition(int avatar_id, int frame_no);
            //以imu格式输入 【目前wpose使用】
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int nc_set_input_imu(int avatar_id, int flag, int num, IntPtr lost, IntPtr quat, IntPtr acce, IntPtr gyro);
            //开始计算offset
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int nc_run_cali(int avatar_id);
            //暂不使用 0-8
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int nc_set_test_par1(int avatar_id, float value);
            /// <summary>
            /// 得到1个yaw偏差
            /// </summary>
            /// <param name="avatar_id"></param>
            /// <returns></returns>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr nc_get_yaw_modify(int avatar_id);

            /// <summary>
            /// The enable flag is marshaled as a four-byte BOOL by default.
            /// </summary>
            [DllImport(ReaderImportor, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int nc_set_yaw_modify_ats_cali(int avatar_id, bool enable);

            #endregion
        }
        #endregion
    }
}
