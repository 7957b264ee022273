using System.Runtime.InteropServices;

namespace PNLibCSharpImporter
{
    /// <summary>
    /// Body segment sizes in metres, in the native library's order (same 12 floats as
    /// PnMobile.HumanSizeNode).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BoneDimension_t
    {
        public float Head;
        public float Neck;
        public float Body;
        public float ShoulderWidth;
        public float UpperArm;
        public float Forearm;
        public float Palm;
        public float HipWidth;
        public float UpperLeg;
        public float LowerLeg;
        public float HeelHeight;
        public float FootLength;
    }
}
