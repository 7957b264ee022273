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
        /// Each field is a single Vec3 (or Quat) marshalled as a plain struct; a ByValArray size on
        /// a struct field is refused by .NET's marshaller.
        /// </summary>
        public Vec3 _accelerometer;
        public Vec3 _gyroscope;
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
