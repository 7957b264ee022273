namespace Client.Utils
{
    /// <summary>
    /// Joint slots of People.Recursion, on the same indexes as the global SkeletonType, so a
    /// 22-entry skeleton array is indexed alike. Each joint's parent follows from the order: Head up
    /// to Spine1 hang on the next index, the arm chains on the previous one.
    /// </summary>
    public enum SkeletonType
    {
        Waist = (int)global::SkeletonType.Hips,
        HipR = (int)global::SkeletonType.RightUpLeg,
        HipL = (int)global::SkeletonType.LeftUpLeg,
        ShoulderR = (int)global::SkeletonType.RightShoulder,
        HandR = (int)global::SkeletonType.RightHand,
        ShoulderL = (int)global::SkeletonType.LeftShoulder,
        HandL = (int)global::SkeletonType.LeftHand,
        Head = (int)global::SkeletonType.Head,
        Spine1 = (int)global::SkeletonType.Spine1,
        Spine = (int)global::SkeletonType.Spine,
        Club = (int)global::SkeletonType.Club,
    }
}
