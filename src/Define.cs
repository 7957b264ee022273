using System;

/// <summary>
/// コールバック（引き数なし・戻り値なし）デリゲート
/// </summary>
public delegate void Callback();
/// <summary>
/// コールバック（引き数１コ・戻り値なし）デリゲート
/// </summary>
public delegate void Callback<T>(T arg1);
/// <summary>
/// コールバック（引き数２コ・戻り値なし）デリゲート
/// </summary>
public delegate void Callback<T, U>(T arg1, U arg2);
/// <summary>
/// コールバック（引き数３コ・戻り値なし）デリゲート
/// </summary>
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);



/// <summary>
/// 体の各節を表すEnum
/// （全20節）
/// </summary>
/// <remarks>
/// 体の部位割りで使用（不必要にBodyForRegionPart()を生成しないように）、
/// スワイングゲーム内でのKinematicsクラスで使用。
/// 本数が多く、すべて必要ではないのでIsValid関数で制限をかけている
/// </remarks>
/// <seealso cref="T:SkeletonType"/>
public enum SkeletonType
{
    /// <summary>
    /// Names and order appear to be meant to match SkeletonTypeUI up to Spine2 at 18. At 17 this
    /// enum has Neck1 where the UI enum has Spine3, so the same number names a different bone in
    /// each.
    /// </summary>
    Hips,           //腰    0
    RightUpLeg,     //右足上 1
    RightLeg,       //右足下 2
    RightFoot,      //右	3
    LeftUpLeg,      //左足上 4
    LeftLeg,        //左足下 5
    LeftFoot,       //左	6
    RightShoulder,  //右肩 7
    RightArm,       //右腕 8
    RightForeArm,   //右腕下 9
    RightHand,      //右手 10
    LeftShoulder,   //左肩 11
    LeftArm,        //左腕 12
    LeftForeArm,    //左腕下 13
    LeftHand,       //左手	14
    Head,           //頭	15
    Neck,           //首	16
    Neck1,          //17
    Spine2,         //腰	18
    Spine1,         //腰	19
    Spine,          //腰 20
    /// <summary>
    /// Club (21) follows Spine (20). Inserting a member before it shifts the value of every member
    /// after it.
    /// </summary>
    Club,           //クラブ 21

    // Other names for the same 22 joints (aliases keep the indexes). ToString of a value with an
    // alias may give either name (SkeletonTypeName.Get gives the original), and
    // Enum.GetValues lists aliases too, so the joint count is (int)Club + 1.
    Waist = Hips,
    HipR = RightUpLeg,
    KneesR = RightLeg,
    AnklesR = RightFoot,
    HipL = LeftUpLeg,
    KneesL = LeftLeg,
    AnklesL = LeftFoot,
    ShoulderR = RightShoulder,
    ArmR = RightArm,
    RArm = RightArm,
    ForeArmR = RightForeArm,
    HandR = RightHand,
    Right_Palm = RightHand,
    ShoulderL = LeftShoulder,
    ArmL = LeftArm,
    LArm = LeftArm,
    ForeArmL = LeftForeArm,
    HandL = LeftHand,
    LeftHandJoint = LeftHand,
    Spine3 = Neck1,
    TorsoBox = Neck,
    UnderTorso = Spine1,
    HipBox = Spine,
    ULClubHead = Club,
    ClubHand = Club,
}

/// <summary>
/// The joint's own name: with the aliases above, ToString may give an alias instead.
/// </summary>
public static class SkeletonTypeName
{
    static readonly string[] names =
    {
        nameof(SkeletonType.Hips), nameof(SkeletonType.RightUpLeg), nameof(SkeletonType.RightLeg), nameof(SkeletonType.RightFoot),
        nameof(SkeletonType.LeftUpLeg), nameof(SkeletonType.LeftLeg), nameof(SkeletonType.LeftFoot),
        nameof(SkeletonType.RightShoulder), nameof(SkeletonType.RightArm), nameof(SkeletonType.RightForeArm), nameof(SkeletonType.RightHand),
        nameof(SkeletonType.LeftShoulder), nameof(SkeletonType.LeftArm), nameof(SkeletonType.LeftForeArm), nameof(SkeletonType.LeftHand),
        nameof(SkeletonType.Head), nameof(SkeletonType.Neck), nameof(SkeletonType.Neck1), nameof(SkeletonType.Spine2),
        nameof(SkeletonType.Spine1), nameof(SkeletonType.Spine), nameof(SkeletonType.Club),
    };

    public static string Get(SkeletonType type)
    {
        int i = (int)type;
        return i >= 0 && i < names.Length ? names[i] : type.ToString();
    }
}

/// <summary>
/// 体の各節を表すEnum(UI用)
/// （全23節）
/// </summary>
public enum SkeletonTypeUI
{
    Hips,           //腰    0
    RightUpLeg,     //右足上 1
    RightLeg,       //右足下 2
    RightFoot,      //右 3
    LeftUpLeg,      //左足上 4
    LeftLeg,        //左足下 5
    LeftFoot,       //左 6
    RightShoulder,  //右肩 7
    RightArm,       //右腕 8
    RightForeArm,   //右腕下 9
    RightHand,      //右手 10
    LeftShoulder,   //左肩 11
    LeftArm,        //左腕 12
    LeftForeArm,    //左腕下 13
    LeftHand,       //左手 14
    Head,           //頭	15
    Neck,           //首 16
    Spine3,         //腰 17
    Spine2,         //腰 18
    Spine1,         //腰 19
    Spine,          //腰 20
    Club,           //クラブ 21
    /// <summary>
    /// HeelHeight (22) exists only in the UI enum, so a SkeletonTypeUI value cannot always be cast
    /// to SkeletonType.
    /// </summary>
    HeelHeight,     //かかと 22
    Pelvis = Hips,
}

/// <summary>
/// 制限方向を表す列挙子
/// </summary>
/// <remarks>
/// 制限方向を調べるとき、提供先、逆先の制限を区別するとき使用
/// </remarks>
public enum BodyType
{
    Head,
    Body,
    Leg,
}

/// <summary>
/// 提供先、逆先の制限を判定し、戻り値として返す列挙子
/// </summary>
/// <remarks>
/// BodySpaceLoader.cs, BodySpaceWriter.cs だけで使用。
/// ファイル読込み、保存時にしか用いられない
/// </remarks>
public enum HeightType
{
    //上
    max = 0,
    //下
    min
}

public enum ShowBodyEnum
{
    None,
    Hand,
    AllBody,
}

public enum PlayerState
{
    Null,
    Play,
    Pause,
    Recording,
    ReadyToPlay,
    ReadyToRecord,
}

public enum HandEnum
{
    None,
    LeftHand,
    RightHand,
}

public enum HandMode
{
	None,
	Init,
	Grip,
    Test,
}

/// <summary>
/// 数字の推移で表す
/// </summary>
public enum PlayTimePoint
{
    /// <summary>
    /// Values rise in the order the steps happen, from 0 for None to 6 for PlayEnd. Comparisons
    /// such as "at or past PlayStart" rely on this order.
    /// </summary>
    None,
    /// <summary>
    /// No.1.録画開始
    /// </summary>
    StartRecord,
    /// <summary>
    /// No.1.録画失敗
    /// </summary>
    RecordFail,
    /// <summary>
    /// No.2.録画成功
    /// </summary>
    RecordSuccess,
    /// <summary>
    /// No.3.プレイデータ読み込み成功
    /// </summary>
    LoadDataSuccess,
    /// <summary>
    /// No.4.再生開始
    /// </summary>
    PlayStart,
    /// <summary>
    /// No.5.再生終了
    /// </summary>
    PlayEnd,
    /// <summary>
    /// Loaded data was let go (RadarMonitor clears the radar list on it).
    /// </summary>
    EndLoadData,
}

public enum PlayerMode {
    SwingMode,
    TimeMode,
}

public enum SOUND
{
	READY,
	COLLECT,
}

//色々な方向に常時回転するかを識別
public enum RotateType
{
	Horizontal,
	Vertical,
}

public enum SystemState
{
    Recording,
    History,
    Compare,
    Test,
    Settings,
    Students,
}


//Nimble球計算方向用
public enum SkeleMoveType
{
	Sway,
	Thrust,
	Lift,
	Keep = Sway,
}

/// <summary>
/// プレイデータを読み込むときの方法を表す.
/// 保存先ファイルからの場合と、Socketを通して直接取得する場合。
/// </summary>
public enum DataSourceType
{
	NetWork,
	File,
}

/// <summary>
/// Hit時に再生用のグラフを作りたいアイテムをEナムに記録します
/// </summary>
public enum HitDataCounterType
{
    //Nomal human move
    HeadSway = 1,
    HeadThrust,
    HeadLift,
    HipSway,
    HipThrust,
    HipLift,
    Spine3Sway,
    Spine3Thrust,
    Spine3Lift,
    COMSway,
    COMThrust,
    COMLift,
    //Nomal human turn
    Spine3TurnAngle=21,
    HipTurnAngle,
    HeadTurnAngle,
    ClubShaftAngle,
    LeftHandRotationX,
    LeftHandRotationY,
    LeftHandRotationZ,
    RightHandRotationX,
    RightHandRotationY,
    RightHandRotationZ,
    LeadHandRotationX,
    LeadHandRotationY,
    LeadHandRotationZ,
    /// <summary>
    /// Set to 35 explicitly, which leaves 34 unused after LeadHandRotationZ (33).
    /// </summary>
    TrailHandRotationY=35,
    TrailHandRotationZ,
    //Nomal human line
    ShoulderLineAngle = 41,
    ThighLineAngle,
    KneeLineAngle,
    ArmLineAngle,
    ArmForeLineAngle,
    //Nomal human angle speed
    Spine3AngleSpeed = 51,
    ShoulderAngleSpeed,
    LeadarmAngleSpeed,
    HipAngleSpeed,
    ClubAngleSpeed,
    HandTwistAngleSpeed,
    TrailArmAngleSpeed,

    Spine3SideBendAngle = 61,
    Spine3ForwardBendAngle,
    HipSideBendAngle,
    HipForwardBendAngle,
    HeadSideBendAngle,
    HeadForwardBendAngle,

    HipSideTiltAngle = 67,
    Spine3SideTiltAngle,
    HipForwardTiltAngle,
    Spine3ForwardTiltAngle,
    SpineForwardTiltAngle,
    SpineSideTiltAngle,
    ShoulderTiltAngle,
    HeadForwardTiltAngle,

    /// <summary>
    /// The block runs on implicitly: XFactor 76, LeadArmAdduction 77, LeadWristSetAngle 78, then
    /// LeadElbow 79 through TrailKnee 82.
    /// </summary>
    XFactor = 76,
    LeadArmAdduction,
    LeadWristSetAngle,

    LeadElbow,
    TrailElbow,
    LeadKnee,
    TrailKnee,

    //生データ
    ClubHeadSpeed = 86,  
    
 
    TestHeadTurnAngle = 101,
    TestSpine3TurnAngle,
    TestHipTurnAngle,
    TestKneeLineAngle,

    //angleSpeedToPeak.
    TrailThigh_TorsionAngularSpeed = 120,
    Shoulders_TorsionAngularSpeed,
    ShoulderTilt_AngleSpeed,
    SpineSideTilt_AngleSpeed,

    //Table 20150219
    HipShoulderAngle = 130,
    LeadElbowFlexAndExt,
    TrailElbowFlexAndExt,
    LeadShoulderExtInterRot,
    TrailShoulderExtInterRot,
    LeadShoulderHorizontalAbductionAdduction,
    TrailShoulderHorizontalAbductionAdduction,
    LeadKneeFlexAndExt,
    TrailKneeFlexAndExt,
    LeadWristFlexAndExt,
    TrailWristFlesAndExt,
    LeadAnkleFlexAndExt,
    TrailAnkleFlexAndExt,
    LeadHandPronAndSup,
    TrailHandPronAndSup,
}

public enum HandleType
{
    /// <summary>
    /// Numbering is 1-based. ClubHeadVelocity ends the first block at 18, and HipZPos restarts at
    /// 21.
    /// </summary>
    ShoulderLineAngle = 1,
    KneeAngle,
    ThoraxSideBendAngle,
    ThoraxForwardBendAngle,
    HipTwistAngle,
    Spine3TwistAngle,
    HipAngleSpeed,
    ClubAngleSpeed,
    LeadarmAngleSpeed,
    Spine3AngleSpeed,
    HandTwistAngleSpeed,
    XFactor,
    HipXPos,
    HipYRot,
    PelvisSideBendAngle,
    PelvisForwardBendAngle,
    ClubShaftAngle,
    ClubHeadVelocity,

    HipZPos = 21,
    HipYPos,
    Spine3XPos,
    Spine3ZPos,
    Spine3YPos,
    HandTwistAngle,
    HeadSway,
    HeadThrust,
    HeadLift,
    SpineAxisForwardBendAngle,
    SpineAxisSideBendAngle,
    HeadForwardBendAngle,
    HeadSideBendAngle,
    HeadTwistAngle,
    HeadPosition,
    LeftHandXRot,
    LeftHandYRot,
    LeftHandZRot,
    RightHandXRot,
    RightHandYRot,
    RightHandZRot,
    LeadHandXRotation,
    LeadHandYRotation,
    LeadHandZRotation,
    LeadArmAdduction,
    LeadWristSetAngle,
    ShoulderAngleSpeed,

    /// <summary>
    /// The test and extra entries start at 51, above ShoulderAngleSpeed, which is the last of the
    /// block from 21 (47).
    /// </summary>
    LeftHandZRotTest = 51,
    RightHandZRotTest,
    BodyYRotateTrest,
    COMXPos,
    COMYPos,
    COMZPos,
    TrailarmAngleSpeed,
}


public enum HitState
{
    /// <summary>
    /// None is -1, so Idle is 0, and the numbering counts on from there. Impact is 11 and
    /// TrailHandRelease is 12.
    /// </summary>
    None = -1,
    Idle,
    ClubPlan,
    LForeArmPlan,
    ClubHeightMax,
    LForeArmPlanBack,
    ClubPlanBack,
    ClubVertical,
    ClubPlanOver,
    RForeArmPlan,
    ClubHeightEndMax,
    End,

    Impact,

    TrailHandRelease,

    //BatSwingham 
    Bat_NegativeMove,
    Bat_HeelStrike,
    Bat_Contact,

    //-------------------
    //Pitcher

    //BasePitching
    BasePitching_KneeUp,
    BasePitching_FootContact,
    BasePitching_MaxExternalRotation,
    BasePitching_Release,
    BasePitching_MaxInternalRotation,

    //SoftPitching
    SoftPitching_Launch,
    SoftPitching_FootContact,
    SoftPitching_MaxExternalRotation,
    SoftPitching_Release,
    Address = Idle,

    /// <summary>
    /// Max is set to 13 explicitly rather than counted on from SoftPitching_Release.
    /// </summary>
    Max = 13,
}

public enum PNHitDataEnqueueResult
{
    /// <summary>
    /// Normal is 0 and End is 6. The P entries take the values 1 to 5 by order, not the numbers in
    /// their names.
    /// </summary>
    Normal,
    P1,
    P2,
    P4,
    P7,
    P10,
    End,
    P0 = Normal,
}


public enum KeyCalcuTurn
{
    Shoulder,
    Spine,
    Pelvis,
    Shoulders = Shoulder,
}
public enum KeyCalcuTilt
{
    SpineForward,
    SpineSide,
}

public enum ClubModeEnum
{
    None,
    Wood,
    Iron,
    Wedge,
    HyBrid,
}

public enum  SyncState
{
    None,
    Uping,
    Uped,
    UpFail,
    Downing,
    Downed,
    /// <summary>
    /// Up states (1 to 3) and down states (4 to 6) sit in two contiguous runs after None at 0.
    /// </summary>
    DonwFail,
}

public enum SyncDataType
{
    SwingData,
    ScreenData,
}

public enum CameraMode
{
    OverHead,
    DownLine,
    FaceOn
}


public enum TableType
{
    /// <summary>
    /// Implicit values run from None at 0 to Ribcage_Rotation_and_Tilts at 16. The test kinds are
    /// pinned at 50 and 51, so they do not move when kinds are added above them.
    /// </summary>
    None,
    Kinematic_Sequence,
    Pelvis_and_Ribcage_Kinematic_Sequence,
    Ribcage_and_Lead_Arm_Kinematic_Sequence,
    Lead_Arm_and_Shaft_Kinematic_Sequence,
    Lead_Wrist_Set_Angle,
    Handle_Twist_Velocity,
    Spine_Turn,
    Lead_Arm_Adduction,
    /// <summary>
    /// Shoulder_vs_Ribcage = Shoulders_Torso in WT table.6 sheet.
    /// </summary>
    Shoulder_vs_Ribcage,
    /// <summary>
    /// Pelvis_Sway_Trust_Lift = Lower_Body in WT table.6 sheet.
    /// </summary>
    Pelvis_Sway_Trust_Lift,
    /// <summary>
    /// Shoulder_vs_Ribcage_Turn = Body_Turn in WT table.6 sheet.
    /// </summary>
    Shoulder_vs_Ribcage_Turn,

    Hand_X,
    Hand_Y,
    Hand_Z,

    Pelvis_Rotation_and_Tilts, 
    Ribcage_Rotation_and_Tilts,

    Test_Body_Y_Rotate = 50,
    Test_Hand_Z_Rotate = 51
}



public enum CommandType
{
    Bone,
    Swing,
    Direction,
}

public enum PeakValueType
{
    PeakNull,
    PeakMin,
    PeakMax,
}

public enum AxisType
{
    X,
    Y,
    Z,
}
public enum EnumSenserChannel
{
    /// <summary>
    /// Channel names are used as they stand. None is 0, and the channels take 1 to 5 in the order
    /// listed.
    /// </summary>
    None, C_2482, C_2402, C_2448, C_2475, C_2470,
    none = None,
}
public enum EnumConnectionStatus
{
    None, Unconnect, Connect
}
public enum EnumUrl
{
    /// <summary>
    /// Values are explicit and sparse, so they stay fixed when new entries are added.
    /// </summary>
    BASEURL = 1,
    Login = 10,
    Logout = 11,
    UserDataCheck = 12,

    UpLoadFileCheck = 15,
    UpLoadSwingData = 16,
    UpLoadComment   = 20,
    UpLoadSnapShot = 25,
}

public enum ReturnDataType {
    None ,
    Bytes,
    String
}
public enum EnmSenserAxisMode
{
    Six,
    Nine,
}
/// <summary>
/// Null is last (2), unlike ShowBodyEnum and PlayerState, where the empty member is 0.
/// </summary>
public enum GraphUIDiriction {
    Horizontal,
    Vertical,
    Null
}
