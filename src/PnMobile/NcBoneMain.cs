namespace PnMobile
{
    /// <summary>
    /// The solver's 21 main bones in its output order (NcAvatar builds the same ids: Spine3 17 is
    /// the child of Spine2 and parent of Neck 16, which carries Head 15).
    /// </summary>
    public enum NcBoneMain
    {
        Hips = 0,
        RightUpLeg = 1,
        RightLeg = 2,
        RightFoot = 3,
        LeftUpLeg = 4,
        LeftLeg = 5,
        LeftFoot = 6,
        RightShoulder = 7,
        RightArm = 8,
        RightForeArm = 9,
        RightHand = 10,
        LeftShoulder = 11,
        LeftArm = 12,
        LeftForeArm = 13,
        LeftHand = 14,
        Head = 15,
        Neck = 16,
        Spine3 = 17,
        Spine2 = 18,
        Spine1 = 19,
        Spine = 20,
        /// <summary>
        /// Bone the club sensor is bound to; its yaw correction is the club's (the offline
        /// manager reads the same slot 26).
        /// </summary>
        ArmL_IK2 = 26,
    }

    public enum SBoneMainExtend
    {
        /// <summary>
        /// Last of the main bones.
        /// </summary>
        PocketRig = NcBoneMain.Spine,
    }

    /// <summary>
    /// Index into the solver's human size table read by the demos for the bone masses.
    /// </summary>
    public enum HumanInfo
    {
        RightFootToePosi2 = 20,
    }

    /// <summary>
    /// HitData joint slots the demos build the club from: the club slot and the gripping hand.
    /// </summary>
    public enum HumanBone
    {
        RIGHT_HAND_JOINT = 10,
        LEFT_HAND_JOINT = 14,
        LEFT_HAND_CLUB = 21,
        RIGHT_HAND_CLUB = 21,
    }
}
