using System;
namespace Com.Torvafen.WR.Device
{
    // C# Original Utility lib implementaion
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct Quat
    {
        public double _x;
        public double _y;
        public double _z;
        public double _w;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct Vec3
    {
        public Single _x;
        public Single _y;
        public Single _z;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct SensorModuleAgqData
    {
        public UInt32 _id;
        /// <summary>
        /// The ByValArray size is applied to a struct field rather than an array, so the field
        /// occupies a single Vec3.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
        public Vec3 _accelerometer;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
        public Vec3 _gyroscope;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public Quat _quaternion;
        public System.Int32 _energyLevel;
        public System.Int32 _magneticValue;
    }

    /// <summary>
    /// The timestamp and index come first, followed by one sensor's data.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct SensorModuleAgqPack
    {
        public UInt32 _timeStamp;
        public UInt32 _index;
        public SensorModuleAgqData _data;
    }


}
