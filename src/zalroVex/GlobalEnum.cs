/*
 * Shared enums for domain settings and states, spread over several namespaces. Several members
 * alias others by value, so the two names compare equal and cannot both appear as case labels in
 * one switch. ToString on an aliased value may return either name.
 */
namespace zalroVex
{
    public enum AddressType
    {
        First = 0,
        Second = 1,
        Thirth = 2,
    }

    /// <summary>
    /// LocalSwing and ProtoSwing both equal Bat, value 2, so CalcMode.LocalSwing == CalcMode.Bat is
    /// true.
    /// </summary>
    public enum CalcMode
    {
        None = 0,
        SwingClub = 1,
        Bat = 2,
        Pitching = 3,
        LocalSwing = Bat,
        ProtoSwing = Bat,
    }

    public enum ChartShowMode
    {
        None = 0,
        Body = 1,
        Hand = 2,
        Test = 3,
        Pitcher = 4,
    }

    public enum CommentObjectSize
    {
        ONE = 0,
        TWO = 1,
        THREE = 2,
    }

    public enum CommentType
    {
        NONE = 0,
        BALL = 1,
        CUBE = 2,
        PILLAR = 3,
    }

    public enum CurveItemUIViewMode
    {
        SimpleVerticelGrid = 0,
        SimpleHorizontalGrid = 1,
        SimpleBig = 2,
        SimpleFullScreen = 3,
        CompareVerticelGrid = 4,
        CompareBig = 5,
    }

    public enum CurveViewMode
    {
        None = 0,
        P1 = 1,
        P7 = 2,
        All = 3,
    }

    /// <summary>
    /// Driver and _1_Wood alias Wood at 0, so a default EnumClub reads as Wood and all three names
    /// compare equal.
    /// </summary>
    public enum EnumClub
    {
        Wood = 0,
        Iron = 1,
        PW = 2,
        UW = 3,
        SW = 4,
        LW = 5,
        Hybrid = 6,
        Wedge = 7,
        Driver = Wood,
        _1_Wood = Wood,
    }

    public enum EnumFlex
    {
        Stiff = 0,
        ExtraStiff = 1,
        Senior = 2,
        Regular = 3,
        Ladies = 4,
        Japanclubs = 5,
    }

    public enum EnumLanguage
    {
        English = 0,
        Japanese = 1,
        Chinese = 2,
    }

    public enum EnumShaft
    {
        Graphite = 0,
        STEEL = 1,
    }

    /// <summary>
    /// Black aliases Sunshine at 2 and has no value of its own.
    /// </summary>
    public enum EnumSkinSetting
    {
        None = 0,
        Normal = 1,
        Sunshine = 2,
        Black = Sunshine,
    }

    /// <summary>
    /// The values skip 2: TwoDirections is 1 and ThreeRange is 3, so casting 2 gives a value that
    /// Enum.IsDefined rejects.
    /// </summary>
    public enum GaugeChangeType
    {
        None = 0,
        TwoDirections = 1,
        ThreeRange = 3,
        ThreeRangePosi = 4,
    }

    public enum GenderEnum
    {
        Male = 0,
        Female = 1,
    }

    public enum GraphMenuType
    {
        None = 0,
        Curve = 1,
        ThreeD = 2,
        Key = 3,
        Aixs = 4,
        Screens3DBox = 5,
    }

    public enum GraphState
    {
        None = 0,
        Hide = 1,
        UnUsed = 2,
        Destroy = 3,
        Show = 4,
    }

    public enum GraphType
    {
        None = 0,
        Curve = 1,
        Histogram = 2,
        Pie = 3,
        ThreeAxis = 4,
    }

    public enum GripShaftStatus
    {
        None = 0,
        Grip = 1,
        Release = 2,
    }

    public enum HisogramCubeType
    {
        None = 0,
        XAxis = 1,
        YAxis = 2,
    }

    public enum POSEnum
    {
        None = 0,
        T = 1,
        A = 2,
        S = 3,
    }

    /// <summary>
    /// none and None are both 0, differing only in case, so either spelling yields the same value.
    /// </summary>
    public enum RadarType
    {
        none = 0,
        FilghtScope = 1,
        TrackMan = 2,
        Calculate = 3,
        None = none,
    }

    /// <summary>
    /// All equals None, both 0, so once stored the two cannot be told apart and a test for All also
    /// matches None.
    /// </summary>
    public enum ScreenConfigType
    {
        None = 0,
        zalroVex = 1,
        ZendeVelDynamics = 2,
        All = None,
    }

    /// <summary>
    /// Only 0, 7 and 8 are defined, so casting any of 1 to 6 gives an undefined member.
    /// </summary>
    public enum ScreenType
    {
        None = 0,
        BackSwing = 7,
        HipSpeed = 8,
    }

    /// <summary>
    /// None is -1 so that Baseball can sit at 0; a default SportType is therefore Baseball, not
    /// None.
    /// </summary>
    public enum SportType
    {
        None = -1,
        Baseball = 0,
        Softball = 1,
    }

    /// <summary>
    /// The single member has value 2, which matches no SportType member, so casting between the two
    /// enums does not map Baseball to Baseball.
    /// </summary>
    public enum SportMode
    {
        Baseball = 2,
    }

    /// <summary>
    /// The values are banded by activity: golf 0 to 11, bat 30 to 45, baseball pitching 60 to 64
    /// and softball pitching 80 to 83. A value's band therefore shows its sport, and Maker stands
    /// apart at 100.
    /// </summary>
    public enum StatePointEnum
    {
        None = 0,
        Golf_Idle = 1,
        Golf_ClubPlan = 2,
        Golf_LForeArmPlan = 3,
        Golf_ClubHeightMax = 4,
        Golf_LForeArmPlanBack = 5,
        Golf_ClubPlanBack = 6,
        Golf_ClubVertical = 7,
        Golf_ClubPlanOver = 8,
        Golf_RForeArmPlan = 9,
        Golf_ClubHeightEndMax = 10,
        Golf_End = 11,

        Bat_Idle = 30,
        Bat_ClubPlan = 31,
        Bat_LForeArmPlan = 32,
        Bat_ClubHeightMax = 33,
        Bat_LForeArmPlanBack = 34,
        Bat_ClubPlanBack = 35,
        Bat_ClubVertical = 36,
        Bat_ClubPlanOver = 37,
        Bat_RForeArmPlan = 38,
        Bat_ClubHeightEndMax = 39,
        Bat_End = 40,
        /// <summary>
        /// Bat_Impact and the members after it go past Bat_End at 40, so Bat_End is not the highest
        /// bat value.
        /// </summary>
        Bat_Impact = 41,
        Bat_ReleaseHand = 42,
        Bat_NegativeMove = 43,
        Bat_HeelStrike = 44,
        Bat_Contact = 45,

        BasePitching_KneeUp = 60,
        BasePitching_FootContact = 61,
        BasePitching_MaxExternalRotation = 62,
        BasePitching_Release = 63,
        BasePitching_MaxInternalRotation = 64,

        SoftPitching_Launch = 80,
        SoftPitching_FootContact = 81,
        SoftPitching_MaxExternalRotation = 82,
        SoftPitching_Release = 83,

        Maker = 100,
    }

    public enum SyncDataProcesState
    {
        NONE = 0,
        ADD = 1,
        EDIT = 2,
        DELETE = 3,
        DOWN = 4,
        SYNC = 5,
    }

    /// <summary>
    /// The values fall into gapped groups by starting number (1 to 4, 21, 31 to 33, 51 to 53 and so
    /// on). TESTGAUGETYPE_MAXHIPANGLESPEED aliases HipSpeed at 110.
    /// </summary>
    public enum TestGaugeType
    {
        None = 0,
        HeadTurn = 1,
        SpineTurn = 2,
        PelvisTurn = 3,
        KneesTurn = 4,
        PelvicTilt = 21,
        ShoulderSideBend = 31,
        SpineSideBend = 32,
        PelvisSideBend = 33,
        RightLegVerticalAngle = 51,
        LeftLegVerticalAngle = 52,
        SpineTilt = 53,
        RightShoulder9090Rotate = 71,
        LeftShoulder9090Rotate = 72,
        RightLegTurn = 91,
        LeftLegTurn = 92,
        HipRotation = 93,
        ForeArmBackSwing = 100,
        HipSpeed = 110,
        PelvisSway = 120,
        TESTGAUGETYPE_MAXHIPANGLESPEED = HipSpeed,
    }

    public enum TestState
    {
        Start = 0,
        Testing = 1,
        End = 2,
    }

    /// <summary>
    /// Each of the seven-member user group enums maps its names 1 to 7 onto values 0 to 6.
    /// </summary>
    public enum UserAgeGroup
    {
        AgeGroup1 = 0,
        AgeGroup2 = 1,
        AgeGroup3 = 2,
        AgeGroup4 = 3,
        AgeGroup5 = 4,
        AgeGroup6 = 5,
        AgeGroup7 = 6,
    }

    public enum UserHDCPGroup
    {
        HDCPGroup1 = 0,
        HDCPGroup2 = 1,
        HDCPGroup3 = 2,
        HDCPGroup4 = 3,
        HDCPGroup5 = 4,
        HDCPGroup6 = 5,
        HDCPGroup7 = 6,
    }

    public enum UserHeightGroup
    {
        HeightGroup1 = 0,
        HeightGroup2 = 1,
        HeightGroup3 = 2,
        HeightGroup4 = 3,
        HeightGroup5 = 4,
        HeightGroup6 = 5,
        HeightGroup7 = 6,
    }

    /// <summary>
    /// Baseball aliases Student at 2 and Golfer aliases Student_Softball at 4, so UserType.Golfer
    /// == UserType.Student_Softball holds.
    /// </summary>
    public enum UserType
    {
        None = 0,
        Coach = 1,
        Student = 2,
        Demo = 3,
        Student_Softball = 4,
        Baseball = Student,
        Golfer = Student_Softball,
    }

    public enum UserWeightGroup
    {
        WeightGroup1 = 0,
        WeightGroup2 = 1,
        WeightGroup3 = 2,
        WeightGroup4 = 3,
        WeightGroup5 = 4,
        WeightGroup6 = 5,
        WeightGroup7 = 6,
    }
}

namespace zalroVex.Data
{
    /// <summary>
    /// The member read is lowercase among capitalised names, so Enum.Parse without ignoreCase needs
    /// that exact spelling.
    /// </summary>
    public enum FlightScopeDataStateType
    {
        None = 0,
        Reset = 1,
        RealTime = 2,
        read = 3,
        Temp = 4,
        Calculate = 5,
    }

    public enum RadarDataValueType
    {
        None = 0,
        Angle = 1,
        Length = 2,
        Speed = 3,
        Text = 4,
        Ratio = 5,
        Others = 6,
    }

    /// <summary>
    /// Numbering starts at 1, so a default ShotClassification is 0, which is not a defined member
    /// and not Unknown.
    /// </summary>
    public enum ShotClassification
    {
        Unknown = 1,
        Hook = 2,
        Pull_Hook = 3,
        Pull_Draw = 4,
        Pull = 5,
        Pull_Fade = 6,
        Pull_Slice = 7,
        Draw = 8,
        Straight = 9,
        Fade = 10,
        Push_Hook = 11,
        Push_Draw = 12,
        Push = 13,
        Push_Fade = 14,
        Push_Slice = 15,
        Slice = 16,
    }

    public enum ViewType
    {
        topView = 0,
        FrontView = 1,
        DTLView = 2,
    }
}

namespace zalroVex.UI
{
    public enum SortType
    {
        Name = 0,
        Time = 1,
        Club = 2,
        Title = 3,
    }

    /// <summary>
    /// None is 0, so an unset unit type is neither Metric nor Imperial.
    /// </summary>
    public enum UnitType
    {
        None = 0,
        Metric = 1,
        Imperial = 2,
    }

    public enum UserInfoState
    {
        review = 0,
        editBaseInfo = 1,
        editBodyInfo = 2,
        editClubInfo = 3,
        editPreferenceInfo = 4,
        addUser = 5,
    }
}

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// The values run consecutively from None at 0 to StrideLine at 27.
    /// </summary>
    public enum BodyLineType
    {
        None = 0,
        Head = 1,
        Forearms = 2,
        Shoulders = 3,
        Ribcage = 4,
        Pelvis = 5,
        Knee = 6,
        ForwardTilt = 7,
        Thighs = 8,
        SideTilt = 9,
        LeadWrist = 10,
        LeadArmAdduction = 11,
        Arms = 12,
        ArmsFore = 13,
        ShouldersTilt = 14,
        HipSideTilt = 15,
        RibcageSideTilt = 16,
        LeadEblowAngle = 17,
        TrailElbowAngle = 18,
        LeadKneeAngle = 19,
        TrailKneeAngle = 20,
        RibcageForwardTilt = 21,
        HipForwardTilt = 22,
        HeadForwardTilt = 23,
        HeadSideTilt = 24,
        TrailWrist = 25,
        TrailArmAdduction = 26,
        StrideLine = 27,
    }

    public enum BodyLineUIEnum
    {
        People1 = 0,
        People2 = 1,
    }

    /// <summary>
    /// CalibrationState runs through pose stages to Calibrated at 5, while CalibrationStatus has
    /// its own Calibrated at 3; the two numberings are unrelated.
    /// </summary>
    public enum CalibrationState
    {
        None = 0,
        Spos = 1,
        Tpos = 2,
        Lpos = 3,
        LLpos = 4,
        Calibrated = 5,
    }

    public enum CalibrationStatus
    {
        None = 0,
        Ready = 1,
        Calibrating = 2,
        Calibrated = 3,
    }
}
