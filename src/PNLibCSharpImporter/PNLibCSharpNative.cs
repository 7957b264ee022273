/*
 * Defines the managed side of a native motion-capture interface: delegate signatures for
 * callbacks, enums that cross as integers, and structs whose layouts must match native memory.
 * Every delegate starts with a pointer-sized argument. Per-avatar data then arrives in one of
 * three forms: a struct passed by ref, a marshalled string, or a raw pointer and length that the
 * handler decodes itself. Sequential layouts depend on field order, so reordering or adding fields
 * breaks the exchange. Further namespaces add buffered and triggered sensor records that wrap
 * PropData, serial port callbacks and status, and a delayed-action pair.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Com.Torvafen.PNLib;

namespace PNLibCSharpImporter
{
    public delegate void PNEventPropDataCallback(IntPtr customObject, int avatarIndex, ref PropData propData);
    public delegate void PNEventTriggeredSensorDataCallback(IntPtr customObject, int avatarIndex, ref PropData data);
    public delegate void PNEventContactDataCallback(IntPtr customObject, int avatarIndex, ref FrameContactData statusData);
    /// <summary>
    /// SizeConst sets how many floats the marshaller reads for each array: four for q and three
    /// each for w and a.
    /// </summary>
    public delegate void PNEventRawSensorDatCallback(IntPtr customObject, int moduleId, [MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] float[] q, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] float[] w, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] float[] a);
    /// <summary>
    /// The payload comes as a raw pointer plus packLen rather than as a marshalled struct, so the
    /// handler must decode the bytes itself.
    /// </summary>
    public delegate void PNCalculatedDataCallback(IntPtr customObject, int avatarIndex, IntPtr pack, int packLen);
    public delegate void PNCalibrationCallback(IntPtr customObject, CalibrationTypes type, int avatarIndex, float percent);
    public delegate void PNRecognizedEvent(IntPtr customObject, int avatarIndex, int boneId, int eventCode, int level);
    /// <summary>
    /// LPStr marshals the native text as a null-terminated ANSI string into a managed string; the
    /// two body vector callbacks that follow use the same convention.
    /// </summary>
    public delegate void PNEventActionRecognitionDataCallback(IntPtr customObject, int avatarIndex, [MarshalAs(UnmanagedType.LPStr)]string data);
    public delegate void PNBodyMassVectorCallback(IntPtr customObject, int avatarIndex, [MarshalAs(UnmanagedType.LPStr)]string data);
    public delegate void PNBodySwingVectorCallback(IntPtr customObject, int avatarIndex, [MarshalAs(UnmanagedType.LPStr)]string data);
    public delegate void PNEventBVHDataBoardcastCallback(IntPtr customObject, int avatarID, IntPtr pack, int packLen);
    public delegate void PNEventRawFileLoadingProgressCallback(IntPtr customObject, int currentFrame, int totalFrames);
    public delegate void PNEventPlayProgressCallback(IntPtr customObject, int currentFrame, int totalFrames);

    /// <summary>
    /// Each member crosses the native boundary as its integer value, so the explicit numbers must
    /// match the native side.
    /// </summary>
    public enum CalibrationTypes
    {
        Cali_TPose = 0,
        Cali_APose = 1,
        Cali_SPose = 2,
        Cali_NPose = 3,
        Cali_VHandPose = 4,
        Cali_LNPose = 5,
        Cali_LSPose = 6,
        Cali_SevenPose = 7,
        Cali_Unknown = 8,

        /// <summary>
        /// Cali_WPose takes 9, after Cali_Unknown at 8, so Cali_Unknown is not the last value and
        /// any range check has to include 9.
        /// </summary>
        Cali_WPose = 9,
    }

    /// <summary>
    /// The numbering does not follow axis order: XZY is 0 and ZYX is 5. Values must therefore be
    /// mapped by name, not derived from the letters.
    /// </summary>
    public enum RotateOrders
    {
        XZY = 0,
        YXZ = 1,
        XYZ = 2,
        YZX = 3,
        ZXY = 4,
        ZYX = 5
    }

	/// <summary>
	/// Each Output enum ends with an Unknown member after its real choices. Here it is 3; the
	/// acceleration and gyro enums have one more source option, so theirs is 4.
	/// </summary>
	public enum OutputQuaternionTypes
	{
		QT_GlobalSensorQuat = 0,
		QT_GlobalBoneQuat = 1,
		QT_LocalBoneQuat = 2,
		QT_Unknown = 3
	}

	public enum OutputAccelerationTypes
	{
		AT_SensorRawData = 0,
		AT_GlobalSensorData = 1,
		AT_GlobalBoneData = 2,
		AT_LocalBoneData = 3,
		AT_Unknown = 4
	}

	public enum OutputGyroType
	{
		GY_SensorRawData = 0,
		GY_GlobalSensorData = 1,
		GY_GlobalBoneData = 2,
		GY_LocalBoneData = 3,
		GY_Unknown = 4
	}

    public enum NetDataOutputServiceTypes
    {
        TCP = 0,
        UDP = 1
    }

    public enum RunningMode
    {
        RM_Realtime = 0,
        RM_RawPlaying = 1,
        RM_Unknown = 2
    }

    /// <summary>
    /// Five generic prop slots, 0 to 4, come before two shoulder extras at 5 and 6, so PI_Unknown
    /// at 7 is one past the last real identity.
    /// </summary>
    public enum PropIdentity
    {
        PI_Prop0 = 0,
        PI_Prop1 = 1,
        PI_Prop2 = 2,
        PI_Prop3 = 3,
        PI_Prop4 = 4,
        PI_RightShoulderExtra = 5,
        PI_LeftShoulderExtra = 6,
        PI_Unknown = 7
    }

    public enum SensorCombinationModes
    {
        SC_ArmOnly = 0,
        SC_UpperBody = 1,
        SC_FullBody = 2,
        SC_LowerBody = 3,
        SC_Unknown = 4
    }

    public enum MagneticImmunityLevel
    {
        DisableMI = 0,
        WeakMI = 1,
        StrongMI = 2
    }

    public enum SensorSuitTypes
    {
        SS_LegacyNodes = 0,
        SS_NeuronNodes = 1,
    }

    /// <summary>
    /// The values are spaced rather than consecutive (0, 3, 6, 10, 14), so they cannot index a
    /// five-element array directly.
    /// </summary>
    public enum ConstraintPoint
    {
        Hip = 0,
        FR = 3, // Foot Right
        FL = 6, // Foot Left
        HR = 10, // Hand Right
        HL = 14 // Hand Left
    }


    /// <summary>
    /// A frame index is followed by five ContactStatus records in the fixed order hip, right foot,
    /// left foot, right hand, left hand.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FrameContactData
    {
        public int frameIndex;
        public ContactStatus Hip;
        public ContactStatus RightFoot;
        public ContactStatus LeftFoot;
        public ContactStatus RightHand;
        public ContactStatus LeftHand;
    }

    /// <summary>
    /// By default each bool here marshals as a four-byte BOOL, so one ContactStatus spans twelve
    /// bytes, not six.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ContactStatus
    {
        public int PointId;
        public bool IsEdited;
        public bool IsContact;
    }

    /// <summary>
    /// The explicit offsets put each field on a four-byte boundary: Point at 0, IsEdit at 4,
    /// IsContact at 8 and IsUseDefault at 12. That gives a sixteen-byte record, since the enum's
    /// underlying type is int.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct EditingPoint
    {
        [FieldOffset(0)]
        public ConstraintPoint Point;

        [FieldOffset(4)]
        public bool IsEdit;

        [FieldOffset(8)]
        public bool IsContact;

        [FieldOffset(12)]
        public bool IsUseDefault;

    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PropInstallationPosition
    {
        public Vector3_t Joint;
        public Vector3_t StartPoint;
        public Vector3_t EndPoint;
        public Vector3_t SensorPoint;
    }

    /// <summary>
    /// The marshalled layout is an int, an inline 32-character string buffer, a four-byte BOOL,
    /// then two ints. A longer Name is cut to fit the buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PropInformation
    {
        public int BoneId;              //骨骼节点Id        

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;             //骨骼节点名称

        [MarshalAs(UnmanagedType.Bool)]
        public bool IsEnable;           //是否启用

        public int SensorId;            //对应Sensor

        public int ParentBoneId;        //（骨骼模式下）父亲节点Id
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BoneInfo
    {
        public int Index;
        /// <summary>
        /// With the default ANSI character set for sequential structs, Name takes 60 bytes.
        /// BoneInfo is then 4 + 60 + 4 = 68 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        public string Name;
        public float Length;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SmoothFactors
    {
        public int GlobalDisplacement;
        public int GlobalRotation;
        public int HipDisplacement;
        public int FeetDisplacement;
        public int HipRotation;
        public int FeetRotation;
    }

    /// <summary>
    /// A four-byte BOOL followed by a float gives an eight-byte record with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FootContactData
    {
        public bool IsContact;
        public float FootHeight;
    }

    /// <summary>
    /// Four unsigned 16-bit parts make an eight-byte record, with fields running from most to least
    /// significant.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DylibVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Revision;
        public ushort Build;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3_t
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>
    /// The fields are private, so code outside this struct cannot read them. PNLibrary declares a
    /// separate BufferedSensorData with public fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BufferedSensorData
    {
        private int FrameIndex;
        private int OffsetCount;
        private int BoneId;
        private int SensorId;
        private Quaternion4_t Rotation;
        private Vector3_t Acc;
        private Vector3_t Gyro;
    }

    /// <summary>
    /// PropData is passed by ref to several callbacks and embedded whole in the buffered and
    /// triggered records, so any field change alters every one of those layouts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PropData
    {
        public int FrameIndex;              //数据对应帧号

        public int BoneId;                  //骨骼节点Id

        public int SensorId;                //动捕光标节点Id

        public Quaternion4_t Rotation;		// 旋转	，骨骼为局部数据；当为光标时，光标已经施加骨骼矫正为全局数据；包括：begin
        public Vector3_t Acc;				// 加速度，如果为骨骼，求骨骼两端点运动加速度；若为光标，光标自己的加速度，应用骨骼矫正为全局位置计量；
        public Vector3_t Gyro;				// 角速度，如果为骨骼，求骨骼两端点运动角速度；若为光标，光标自己的加速度，应用骨骼矫正为全局位置计量；
        public Vector3_t BoneStart;			// 起点 	，默认将节点起点作为XYZ原点最初始位置
        public Vector3_t BoneEnd;			// 终点
        // 关于库内部坐标系：定义如下：局部数据只存在于骨骼节点
        //   1. 左手坐标系
        //   2. Y朝上，X朝左，Z朝头的方向为正Z轴
        public Vector3_t BoneDisp;			// 骨骼位置整体偏移量，无论传感器设置如何，这个数值不随传感器设置改变
        public Vector3_t BoneAngle;			// 欧拉角(单位：度)，与节点姿态意义相同
        public Vector3_t SensorPosition;	// 光标位置，当为骨骼节点时，与起点坐标相同，当为光标时，为全局数据；
        public Vector3_t SensorVelocity;	// 光标速度，当为骨骼节点时，为0；当为光标时，为全局数据；
    }  // end: CSharp data structure for PNLib full body motion data

}

namespace Com.Torvafen.PNLibrary
{
    /// <summary>
    /// These delegates live in PNLibrary, so BufferedSensorData here resolves to this namespace's
    /// struct, not the private-field one in PNLibCSharpImporter.
    /// </summary>
    public delegate void PNEventBufferedSensorDataCallback(IntPtr customObject, int avatarIndex, ref BufferedSensorData data);
    /// <summary>
    /// This shares its name with the importer's triggered delegate but takes TriggeredSensorData
    /// instead of PropData. Importing both namespaces with using makes the bare name ambiguous.
    /// </summary>
    public delegate void PNEventTriggeredSensorDataCallback(IntPtr customObject, int avatarIndex, ref TriggeredSensorData data);

    [StructLayout(LayoutKind.Sequential)]
    public struct BufferedSensorData
    {
        public int FrameOffset;
        public PNLibCSharpImporter.PropData BufferedData;
    }
    /// <summary>
    /// isDirty and isImpact each marshal as four-byte BOOLs, so the flags take eight bytes between
    /// FrameOffset and BufferedData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TriggeredSensorData
    {
        public int FrameOffset;
        public bool isDirty;
        public bool isImpact;
        public PNLibCSharpImporter.PropData BufferedData;
    }

    /// <summary>
    /// The leading Int16 is padded to four bytes before DataVersion, and both bools marshal as
    /// four-byte BOOLs. With the ANSI name buffer, the header rounds to 68 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BvhDataHeader
    {
        public Int16 BvhHeaderToken1;
        public Int32 DataVersion;                   //数据版本，用于校验
        public Int32 DataCount;                     //骨骼节点数
        public bool WithDisp;                       //是否有原始偏移量，用于精确复原
        public bool WithReference;                  //是否有参考旋转量，用于细化复原
        public Int32 AvatarIndex;                   //人物索引
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string AvatarName;                   //人物名称
        public Int32 FrameIndex;                    //帧索引
        public Int32 Reserved1;
        public Int16 BvhHeaderToken2;
    }

    /// <summary>
    /// This is the same shape without the two flags but with three reserved ints: 4 + 4 + 4 + 4 +
    /// 32 + 16 + 2 = 66 bytes, padded to 68.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CalculationDataHeader
    {
        public Int16 HeaderToken1;
        public Int32 DataVersion;
        public Int32 DataCount;
        public Int32 AvatarIndex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string AvatarName;
        public Int32 FrameIndex;
        public Int32 Reserved2;
        public Int32 Reserved3;
        public Int32 Reserved4;
        public Int16 HeaderToken2;
    }

    /// <summary>
    /// The implicit values run 0 to 3, so SA_Unknown is 3, one past the last real range.
    /// </summary>
    public enum SensorAcceleratorTypes
    {
        SA_Range8G = 0,
        SA_Range16G,
        SA_Range24G,
        SA_Unknown
    }
}

namespace Com.Torvafen.PNSerialPort
{
    /// <summary>
    /// The port arrives as a UIntPtr and the data as a raw pointer holding len bytes, which the
    /// handler reads itself.
    /// </summary>
    public delegate void PNSerialPortReceivedDataCallback(System.UIntPtr port, System.IntPtr data, int len);
    public delegate void PNSerialPortStatusChangedCallback(System.UIntPtr port, SerialPortStatus status, string message);

    /// <summary>
    /// PortClosed is 0, so a default SerialPortStatus reads as closed.
    /// </summary>
    public enum SerialPortStatus
    {
        PortClosed = 0,
        PortOpened = 1,
        PortError = 2,
        PortInvalid = 3
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SensorPowerInfo
    {
        public int sensorId;
        public int powerLevel;
    }
}


namespace Com.Torvafen.Utils
{
	/// <summary>
	/// default(DelayedAction) has a null action, so a caller must check it before invoking.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DelayedAction
	{
		public float time;
		public System.Action action;
	}
}
