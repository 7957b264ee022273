namespace zalroVex.NCLib
{
    /// <summary>
    /// Body segment sizes in metres (DeviceDataUtils.GetBoneDimension turns BodyInfo's cm into
    /// these), in the solver's human size order.
    /// </summary>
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
