namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Value 0 (None) means no unit, so a graph axis left unset shows no unit label.
    /// </summary>
    public enum GraphUnitEnum
    {
        None,
        AngularVelocity,        //角速度 -> °/s
        Angle,               //角度 -> °
        MMLength,            //长度 -> mm
        // Converted like a length (mm to in. or cm) by the curve graphs.
        ANGLE = MMLength,
    }

    public enum WinPanelType
    {
        None,
        BodySetting,
        Caribration,
        HistoryList,
        ClubWindow,
        SnapShot,
        SimpleCommentUI,
        LoadingUILogo,
        SelectUser_Window,
        GolfRadar_Window,
        FilightScopdetails_Windows,
        HelpTips_Windows,
        TestDataList_Window,
        TestDataSave_Window,
        ScreenTypeSelectUI_Window,

    }
    /// <summary>
    /// 页面类型
    /// </summary>
    public enum PageType
    {
        None,
        Users,
        Swing, //挥杆播放 练习
        Review,//休闲观看
        Compare,//比较页面
        Test,// 挥杆测试
        Tutorial//教学视频页
    }
    //测试状态
    public enum TestType
    {
        /// <summary>
        /// The value is pinned to 1, so no member equals the default 0; an unset TestType field
        /// holds a value outside the named list.
        /// </summary>
        ZalroVex = 1, //主程序
    }
    /// <summary>
    /// 官方推荐ui画面版式
    /// </summary>
    public enum GraphGridType
    {
        None,
        SimpleVec,   //单列显示
        SimpleHorizontal,   //单横显示
        CompareVec,//双列显示
        CompareVecBig,//双列大显示
        SimpleBig,// 单页大范围
        SimpleFull,//单户大全屏
    }

    /// <summary>
    /// None (0) is the default for an unset field and is kept apart from NoEdit, which marks an
    /// explicit choice not to act.
    /// </summary>
    public enum UserEditEnum
    {
        None,
        NoEdit,//不操作
        Add,//新建
        Del,//删除
        Edit,//编辑
        Save,// 保存
        Apply//载入
    }
}
