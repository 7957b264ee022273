/*
 * Moves per-avatar calibration data between a native motion-capture library and a flat JSON
 * dictionary, and holds per-bone sensor state for an avatar. CalibrationData is laid out to match
 * the native struct, so PNGetCalibrationData can fill it and PNSetCalibrationData can send it
 * back. The two JSON methods write and read one key per scalar and per vector component, so their
 * key names must stay in step. PNBoneData keeps the latest sensor readings for one bone and
 * derives the speeds at the bone's two ends. PNLib adds native entry points to the importer's
 * PNLib.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Client.MiniJson.Extension;

namespace Com.Torvafen.PNLibrary
{
    /// <summary>
    /// Sequential ANSI layout so the field order and sizes here match the native struct byte for
    /// byte; reordering or retyping a field breaks every native call that takes this struct by ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CalibrationData
    {
        public int AvatarIndex;

        /// <summary>
        /// The marshaller copies this into a fixed 64-byte buffer, so at most 63 characters plus
        /// the terminator fit and longer names are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string AvatarName;

        public PNLibCSharpImporter.BoneDimension_t BoneDim;

        public PNLibCSharpImporter.Vector3_t BodyDirection;

        public PNLibCSharpImporter.Vector3_t LeftDirection;

        /// <summary>
        /// All three arrays must hold exactly FULL_BODY_BONE_COUNT entries to fill their fixed
        /// inline slots in the native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PNLibManager.FULL_BODY_BONE_COUNT)]
        public PNLibCSharpImporter.Vector3_t[] BoneDirections;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PNLibManager.FULL_BODY_BONE_COUNT)]
        public PNLibCSharpImporter.Vector3_t[] BoneLeft;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PNLibManager.FULL_BODY_BONE_COUNT)]
        public PNLibCSharpImporter.Vector3_t[] AccData;

        /// <summary>
        /// Each array must be non-null, since its Length is read directly; a default-constructed
        /// struct has null arrays.
        /// </summary>
        public static Dictionary<string, object> CalibrationDataToJson(CalibrationData _data)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            json.SetInteger("AvatarIndex", _data.AvatarIndex);
            json.SetString("AvatarName", _data.AvatarName);

            json.SetFloat("Head", _data.BoneDim.Head);
            json.SetFloat("Neck", _data.BoneDim.Neck);
            json.SetFloat("Body", _data.BoneDim.Body);
            json.SetFloat("ShoulderWidth", _data.BoneDim.ShoulderWidth);
            json.SetFloat("UpperArm", _data.BoneDim.UpperArm);
            json.SetFloat("Forearm", _data.BoneDim.Forearm);
            json.SetFloat("Palm", _data.BoneDim.Palm);
            json.SetFloat("HipWidth", _data.BoneDim.HipWidth);
            json.SetFloat("UpperLeg", _data.BoneDim.UpperLeg);
            json.SetFloat("LowerLeg", _data.BoneDim.LowerLeg);
            json.SetFloat("HeelHeight", _data.BoneDim.HeelHeight);
            json.SetFloat("FootLength", _data.BoneDim.FootLength);

            json.SetFloat("BodyDirection_X", _data.BodyDirection.x);
            json.SetFloat("BodyDirection_Y", _data.BodyDirection.y);
            json.SetFloat("BodyDirection_Z", _data.BodyDirection.z);

            json.SetFloat("LeftDirection_X", _data.LeftDirection.x);
            json.SetFloat("LeftDirection_Y", _data.LeftDirection.y);
            json.SetFloat("LeftDirection_Z", _data.LeftDirection.z);

            // Array entries get the bone index appended to the key, so bone 3's x component is
            // stored under "BoneDirections_X3"; the loop runs over the array's actual length.
            for (int i = 0; i < _data.BoneDirections.Length; ++i)
            {
                json.SetFloat("BoneDirections_X" + i, _data.BoneDirections[i].x);
                json.SetFloat("BoneDirections_Y" + i, _data.BoneDirections[i].y);
                json.SetFloat("BoneDirections_Z" + i, _data.BoneDirections[i].z);
            }

            for (int i = 0; i < _data.BoneLeft.Length; ++i)
            {
                json.SetFloat("BoneLeft_X" + i, _data.BoneLeft[i].x);
                json.SetFloat("BoneLeft_Y" + i, _data.BoneLeft[i].y);
                json.SetFloat("BoneLeft_Z" + i, _data.BoneLeft[i].z);
            }

            for (int i = 0; i < _data.AccData.Length; ++i)
            {
                json.SetFloat("AccData_X" + i, _data.AccData[i].x);
                json.SetFloat("AccData_Y" + i, _data.AccData[i].y);
                json.SetFloat("AccData_Z" + i, _data.AccData[i].z);
            }

            return json;
        }

        /// <summary>
        /// Reads back exactly the keys CalibrationDataToJson writes; a key renamed on one side and
        /// not the other leaves that field to whatever GetFloat returns for an absent key.
        /// </summary>
        public static CalibrationData CalibrationDataFromJson(string str)
        {
            CalibrationData data = new CalibrationData();

            // The "as" cast yields null when the text does not parse to a JSON object.
            var json = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;

            data.AvatarIndex = json.GetInteger("AvatarIndex");
            data.AvatarName = json.GetString("AvatarName");

            data.BoneDim.Head = json.GetFloat("Head");
            data.BoneDim.Neck = json.GetFloat("Neck");
            data.BoneDim.Body = json.GetFloat("Body");
            data.BoneDim.ShoulderWidth = json.GetFloat("ShoulderWidth");
            data.BoneDim.UpperArm = json.GetFloat("UpperArm");
            data.BoneDim.Forearm = json.GetFloat("Forearm");
            data.BoneDim.Palm = json.GetFloat("Palm");
            data.BoneDim.HipWidth = json.GetFloat("HipWidth");
            data.BoneDim.UpperLeg = json.GetFloat("UpperLeg");
            data.BoneDim.LowerLeg = json.GetFloat("LowerLeg");
            data.BoneDim.HeelHeight = json.GetFloat("HeelHeight");
            data.BoneDim.FootLength = json.GetFloat("FootLength");

            data.BodyDirection.x = json.GetFloat("BodyDirection_X");
            data.BodyDirection.y = json.GetFloat("BodyDirection_Y");
            data.BodyDirection.z = json.GetFloat("BodyDirection_Z");

            data.LeftDirection.x = json.GetFloat("LeftDirection_X");
            data.LeftDirection.y = json.GetFloat("LeftDirection_Y");
            data.LeftDirection.z = json.GetFloat("LeftDirection_Z");

            // Arrays are always allocated at the full bone count, whatever the JSON holds, so the
            // result can be passed straight to PNSetCalibrationData.
            data.BoneDirections = new PNLibCSharpImporter.Vector3_t[PNLibManager.FULL_BODY_BONE_COUNT];
            for (int i = 0; i < data.BoneDirections.Length; ++i)
            {
                data.BoneDirections[i].x = json.GetFloat("BoneDirections_X" + i);
                data.BoneDirections[i].y = json.GetFloat("BoneDirections_Y" + i);
                data.BoneDirections[i].z = json.GetFloat("BoneDirections_Z" + i);
            }

            data.BoneLeft = new PNLibCSharpImporter.Vector3_t[PNLibManager.FULL_BODY_BONE_COUNT];
            // The bound comes from BoneDirections, which has the same length as BoneLeft because
            // both were allocated with the same count.
            for (int i = 0; i < data.BoneDirections.Length; ++i)
            {
                data.BoneLeft[i].x = json.GetFloat("BoneLeft_X" + i);
                data.BoneLeft[i].y = json.GetFloat("BoneLeft_Y" + i);
                data.BoneLeft[i].z = json.GetFloat("BoneLeft_Z" + i);
            }

            data.AccData = new PNLibCSharpImporter.Vector3_t[PNLibManager.FULL_BODY_BONE_COUNT];
            for (int i = 0; i < data.AccData.Length; ++i)
            {
                data.AccData[i].x = json.GetFloat("AccData_X" + i);
                data.AccData[i].y = json.GetFloat("AccData_Y" + i);
                data.AccData[i].z = json.GetFloat("AccData_Z" + i);
            }

            return data;
        }
    }


    /// <summary>
    /// Holds one bone's latest sensor readings and derived values; type, id and length identify the
    /// bone and stay put when ClearData resets the readings.
    /// </summary>
    public class PNBoneData
    {
        public SkeletonType boneType;
        public int boneId;
        /// <summary>
        /// Starts at zero and is not reset by ClearData, so boneEndSpeed only differs from
        /// boneStartSpeed once this is set.
        /// </summary>
        public float boneLength;

        //sensor value
        public UnityEngine.Vector3 sensorPosition; //sensor global position
        public Vector3 sensorSpeed; //sensor global speed
        public Quaternion sensorQuaternion; //sensor rotation
        public Vector3 sensorAccSpeed; //sensor acc speed
        public Vector3 sensorAngSpeed; //sensor angular speed

        //bone value
        public Vector3 boneRotation; //bone rotation
        public Vector3 bonePosition; // bone global position

        public PNBoneData(SkeletonType type, int boneid)
        {
            boneType = type;
            boneId = boneid;
            boneLength = 0f;
            ClearData();
        }

        /// <summary>
        /// Sensor linear speed plus Cross(bone position minus sensor position, angular speed); with
        /// zero sensor speed, offset (1,0,0) and angular speed (0,0,1) this gives (0,-1,0).
        /// </summary>
        public Vector3 boneStartSpeed
        {
            get { return sensorSpeed + Vector3.Cross(bonePosition - sensorPosition, sensorAngSpeed); }
        }

        /// <summary>
        /// Adds Cross(unit vector from bone toward sensor times boneLength, angular speed) to the
        /// start speed; continuing the example with boneLength 2, the vector is (-2,0,0), the cross
        /// is (0,2,0) and the result is (0,1,0).
        /// </summary>
        public Vector3 boneEndSpeed
        {
            get
            {
                return boneStartSpeed +
                       Vector3.Cross((sensorPosition - bonePosition).normalized*boneLength,
                           sensorAngSpeed);
            }
        }

        public void ClearData()
        {
            sensorPosition = Vector3.zero;
            sensorSpeed = Vector3.zero;
            // The parameterless constructor gives all-zero components, not Quaternion.identity, so
            // this is not a usable rotation until a reading is written.
            sensorQuaternion = new Quaternion();
            sensorAccSpeed = Vector3.zero;
            sensorAngSpeed = Vector3.zero;
            boneRotation = Vector3.zero;
            bonePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Inherits the importer's bindings and adds entry points; every one uses the cdecl convention
    /// and ANSI strings from the library named "PNLib".
    /// </summary>
    public class PNLib : PNLibCSharpImporter.PNLib
    {
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern PNLibCSharpImporter.Vector3_t PNGetInitiationDirection(int avatarIndex);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNEnableBodyCenterMassDataBoardcast(bool enable);

        /// <summary>
        /// The struct goes by reference so the native side can fill it in place; the marshaller
        /// builds the returned arrays and name from the native buffer.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNGetCalibrationData(int avatarIndex, ref CalibrationData data);
        /// <summary>
        /// Before this call, fixed-size arrays must already be at full length, as
        /// CalibrationDataFromJson makes them.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNSetCalibrationData(int avatarIndex, ref CalibrationData data);
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNIsUseNewCalibrationPose(bool isUseNew);
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern PNLibCSharpImporter.Vector3_t PNGetCalibratedBodyDirection(int avatarIndex);

        /// <summary>
        /// The delegate is handed to native code, so the caller must keep a managed reference to it
        /// for as long as it stays registered, or the garbage collector may collect it.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNRegisterBufferedSensorDataCallbackHandle(System.IntPtr customObject,
            PNEventBufferedSensorDataCallback handle);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNRegisterTriggeredSensorDataCallbackHandle(System.IntPtr customObject,
            PNEventTriggeredSensorDataCallback handle);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNSetSensorAcceleratorType(int avatarIndex, int boneId, SensorAcceleratorTypes type);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern float PNGetBoneLength(int avatarIndex, int boneIndex);

        /// <summary>
        /// The caller allocates the int array; native code writes status values into it in place.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNGetBoneDataLostStatus(int avatarIndex, int[] dataLostStatus);
    }
}
