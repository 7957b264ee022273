using System;

namespace zalroVex.UI.Pad
{
    #region 配置游戏显示资源的内容
    //引导ui类型
    public enum TipsTypeEnum
    {
        None,
        /// <summary>
        /// 球杆
        /// </summary>
        Club,
        /// <summary>
        /// 传感器校准
        /// </summary>
        Calibration,
        /// <summary>
        /// 连接设备
        /// </summary>
        Connect,
        /// <summary>
        /// 学员选择
        /// </summary>
        UserSelect,
    }
    /// <summary>
    /// 传感器显示状态
    /// </summary>
    public enum SenserShowState
    {
        None,
        Show,
        Move,
        Hide
    }
    /// <summary>
    /// 简单模式下的布局方式
    /// </summary>
    public enum SimpleShowType
    {
        None,
        Verticel,  //竖排排列
        BigAndHorizontal,//一大一小，横排排列
        FullScreen,//全屏显示
    }

    /// <summary>
    /// 右上角功能菜单选择类型
    /// </summary>
    public enum TopSwitchMenuEnum
    {
        None,
        Sensors,
        Graph,
        Swing = Sensors,
    }

    /// <summary>
    /// 2种雷达连接方式
    /// </summary>
    public enum ConnnectRadarDevice
    {
        None,
        FlightScope,
        TrackMan,
    }
    #endregion


    #region 播放器按钮事件
    /// <summary>
    /// None (0) is the default; an unassigned button event reads as None, not Play.
    /// </summary>
    public enum PlayBtnEventType
    {
        None,
        Play,
        StopPlay,
        Record,
        StopRecord,
        Clear1,
        Clear2,
    }
    /// <summary>
    /// NONE (0) is the default, so an unset layout reads as none rather than LAYOUT_1.
    /// </summary>
    public enum RIGHTLAYOUTENUM
    {
        NONE,
        LAYOUT_1,
        LAYOUT_2,
        LAYOUT_3,
    }
    public enum RIGHTUIMOVESTATE
    {
        NONE,
        START,
        MOVING,
        END,
    }
    public enum RIGHTSHOWMODE
    {
        NONE,
        EXTEND,
        MINI,
    }
    /// <summary>
    /// 播放方式
    /// </summary>
    public enum PlayerTrainState
    {
        None,
        Play,
        Stop,
        Idle = None,
    }
    /// <summary>
    /// 播放器行为
    /// </summary>
    public enum PlayerAction
    {
        Play,
        pause,
        record,
        stoprecord,
    }

    public enum SwingHistoryModel
    {
        normal,
        delete,
        SelectType = normal,
    }
    #endregion

    #region TrainEnum
    /// <summary>
    /// The values are fixed at 0 to 2; if they are kept as numbers, renumbering changes what
    /// earlier stored data means.
    /// </summary>
    public enum UserInfoEditState
    {
        NewStudent = 0,
        Student = 1,
        Coach = 2
    }
    /// <summary>
    /// Greater and Less are 0 and 1; Section is 2, so a default-valued condition reads as Greater.
    /// </summary>
    public enum TrainConditionState
    {
        Greater = 0,
        Less = 1,
        Section = 2,
        GreaterThan = Greater,
    }
    //动作旋转等类型
    public enum TrainClassState : int
    {
        Rotation = 0,
        Tilt = 1,
        Angle = 2,
        Com = 3,
    }
    //动作
    public enum TrainObjectState : int
    {
        //动作
        Knees = 0,      // 膝盖
        Thighs = 1,      // 大腿
        Pelvis = 2,      // 骨盆

        Shoulders = 3,   // 肩膀
        Ribcage = 4,     // 肋骨
        Head = 5,      // 头

        ForwardTilt = 6,    // 向前倾角度
        ForwardPelvis = 7,       // 前侧骨盆
        ForwardRibcage = 8,      // 前侧肋骨

        SideTilt = 9,       // 向侧面的倾斜角度
        SidePelvis = 10,         // 侧骨盆
        SideRibcage = 11,        // 侧肋骨

        ShoulderTilt = 12,   // 肩膀倾斜

        LeadWrist = 13,    // 主力手腕
        LeadArmAdduction = 14,    // 主力手臂内收
        LeadElbow = 15,    // 主力侧肘

        TrailElbow = 16,     // 后侧肘
        LeadKnee = 17,     // 主力侧膝
        TrailKnee = 18,     // 后侧膝盖

        // Older names of the knee rotation target, used in lists of the rotation targets.
        None = Knees,
        Hip = Knees,
        Speed = Knees,
    }

    #endregion

    public enum CommentEditType
    {
        None,
        HistList,
        Normal,
        Recording
    }
    /// <summary>
    /// The softball kinds start at 10 and leave 6 to 9 unused; None is 0 and marks an unset kind.
    /// </summary>
    public enum OpenDataType
    {
        None,
        Swing = 1,
        Screens = 2,
        Blank = 3,
        Train = 4,
        Pitcher = 5,
        Swing_Softball = 10,
        Pitching_Softball = 11,
        Screen_Softball = 12,
        Train_Softball = 13,
    }

    public enum TestPageType
    {
        None,
        Select,
        Action,
        Review,
        Compare
    }
    /// <summary>
    /// The names skip data2 and data4, so the declared order gives 1 to 4 and does not match the
    /// number in each name.
    /// </summary>
    public enum SwingLooToggleData
    {
        None,
        data1,
        data3,
        data5,
        data6
    }
    public enum CompareShowType
    {
        None,
        Verticel,  //竖排排列
        Big,//大图
        Half = None,
    }


    //编辑状态
    public enum MakerPointEidtState
    {
        None,
        UnCheck,
        Check,
        Invalid
    }

    /// <summary>
    /// Model modes named by older screens; both mean the full-body model.
    /// </summary>
    public static class ModelType
    {
        public const Client.Utils.EnumModelType Normal = Client.Utils.EnumModelType.FullBody;
    }

    public static class EnmModelType
    {
        public const Client.Utils.EnumModelType Default = Client.Utils.EnumModelType.FullBody;
    }

    public static class EVENT_TYPE
    {
        public const string EVT_UI_MAINUI_CURRENT_OPENDATATYPE_CHANGED = MainUIContext.M_UI_EVT_MAINUI_CURRENT_OPENDATATYPE_CHANGED;
    }

    /// <summary>
    /// Event names as enum members; ToString() gives the name to listen on.
    /// </summary>
    public enum Event_DefineAllEnum
    {
        m_ui_evt_mainui_current_opendatatype_changed,
        m_ui_evt_current_rightlayout_changed,
    }


}
