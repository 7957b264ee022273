namespace Client.Utils {
    /// <summary>
    /// 保存データのフォーマット形式を区別する為のフォーマット. <br />
    /// FormatNameと同様に定義する. <br />
    /// literalからstringに変更
    /// </summary>
    public enum EnumJsonFileWriterStatus : int {
        /// <summary>
        /// The writer parses first and then writes. The reader below uses the reverse order, so 0
        /// and 1 mean different steps in the two enums.
        /// </summary>
        JsonParsing     = 0,
        FileWriting     = 1,
        /// <summary>
        /// In both status enums, Finished is 2 and Failed is 3, so the end states can be compared
        /// by number across the two.
        /// </summary>
        Finished        = 2,
        Failed          = 3,

    }

    /// <summary>
    /// 保存データのフォーマット形式を区別する為のフォーマット. <br />
    /// FormatNameと同様に定義する. <br />
    /// literalからstringに変更
    /// </summary>
    public enum EnumJsonFileReaderStatus : int {
        /// <summary>
        /// Reading comes before parsing here, which swaps 0 and 1 compared with the writer enum.
        /// </summary>
        FileReading = 0,
        JsonParsing = 1,
        Finished = 2,
        Failed = 3,
    }



    /// <summary>
    /// 保存データのフォーマット形式を区別する為のフォーマット. <br />
    /// FormatNameと同様に定義する. <br />
    /// literalからstringに変更
    /// </summary>
    public enum EnumModelType : int {
        /// <summary>
        /// Values come from declaration order: FullBody 0, UpperBody 1, KinematicSequence 2.
        /// </summary>
        FullBody = 0,
        UpperBody,
        KinematicSequence,
        Kinematic = KinematicSequence,
        Model3 = FullBody,
        None = FullBody,
        NULL = None,
    }

    /// <summary>
    /// クライアントの動作を判定する為のデータフォーマットを制御する
    /// </summary>
    public enum EnumClientType {
        /// <summary>
        /// Explicit values leave 0 for NONE, which is what an unset field of this type holds.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Windows Exe PC専用版
        /// </summary>
        PC = 1,
        /// <summary>
        /// Web版
        /// </summary>
        WEB = 2,
        /// <summary>
        /// Windows Exe Pad専用版
        /// </summary>
        WINPAD = 3,
        /// <summary>
        /// Android Exe Pad専用版
        /// </summary>
        ANDROID_PAD = 4,
    }

    /// <summary>
    /// ファイルデータを扱うタイプ.
    /// </summary>
    /// <remarks>
    /// ファイルデータを扱う為のchar type.
    /// </remarks>
    public enum FileDataType {
        /// <summary>
        /// Implicit values run from 0 to 6, so the position of each kind decides its number.
        /// </summary>
        DataByteStream = 0,
        DataString,
        DataJsonObject,
        DataZipString,
        DataZipJsonObject,
        DataEncryptZipString,
        DataEncryptZipJsonObject,

    }

    /// <summary>
    /// ファイルアクションを制御する.
    /// </summary>
    /// <remarks>
    /// ファイルデータを扱う為のchar type.
    /// </remarks>
    public enum FileTaskType {
        /// <summary>
        /// Read is 0, so a default-initialised task type means Read.
        /// </summary>
        Read = 0,
        Write,
        Append,
    }

    /// <summary>
    /// ファイルアクション作業状態の制御.
    /// </summary>
    /// <remarks>
    /// ファイルデータを扱う為のchar type.
    /// </remarks>
    public enum FileTaskStatus {
        /// <summary>
        /// Waiting is 0, so a new status is Waiting until it is set. Success and Failed are the two
        /// end states.
        /// </summary>
        Waiting = 0,
        Progressing,
        Success,
        Failed,
    }

    /// <summary>
    /// ReadTaskTypeの処理状況を返却する為のイベントハンドラ.
    /// </summary>
    public delegate void FileReadTaskEventHandler(string filename, FileDataType dtype, FileTaskStatus status, object data);
    /// <summary>
    /// WriteTaskTypeの処理状況を返却する為のイベントハンドラ.
    /// </summary>
    public delegate void FileWriteTaskEventHandler(string filename, FileDataType dtype, FileTaskStatus status);

    #region Layout Define (LAYOUT)
    /// <summary>
    /// UI Return自律Style. <br />
    /// UI Layoutの自動化(UI Resourceなど)を行うもの.
    /// </summary>
    public enum RESOURCE_ENUM {
        // 画面構造体の試案.
        None = 0,
        // ObjectLoadMap.cs
        //------------------------------------------.
        PC_SETTINGSENSERITEM,
        /// <summary>
        /// Members take values from declaration order after None at 0, so inserting or reordering
        /// entries changes the number of every entry after them.
        /// </summary>
        PC_USERITEM,
        PC_BODYLENGHTITEM,
        PC_ADDRESSITEM,

        //Section: No.10 inside.
        PC_HITLIST,
        PC_HITLISTITEM,

        PC_TESTHISLISTITEM,

        //Section:No.11
        //Section:No.110
        //Section:No.111
        PC_TESTITEM,
        PC_TESTACTIONITEM,
        PC_TESTGAUGEITEM,

        PC_TESTHISDATAITEM,
        PC_TESTHISACTIONITEM,
        PC_TESTHISGAUGEITEM,

        //Section:No.11
        //Section:No.112
        PC_TESTDATALIST,            //Reset the list info.
        PC_TESTDATALISTITEM,        //header item.

        //Section:No.12
        //Section:No.20
        PC_GRAPHUIITEM,
        PC_CHARTSHOTITEM,
        PC_GRAPHTITLE,               //グラフタイトルの表記. 
        PC_GRAPHUICLOLORTILE,        //12色カラータイルを表示して
        PC_GRAPHYLINE,               //グラフのラインを控える.

        //Section:No.12
        //Section:No.20
        //Section:No.210
        //Section:ACTIVE STYLE - e.g COUNT-DOWN..
        PC_COUNTDOWN,

        //Section:No.12
        //Section:No.20
        //Section:No.211
        PC_CURVEGRAPH3D,            //3D Curve Graph.
        PC_HISOGRAMGRAPH3D,         //3D Histogram Graph.
        PC_THREEAXIS2D,             //2D XYZ Using MeshFilter.

        //Section:No.12
        //Section:No.20
        //Section:No.212
        PC_HISOGRAMCUBE,            //3D Histogram cube used width parameter.

        //Section:No.12
        //Section:No.20
        //Section:No.213
        PC_CURVEGRAPH2DITEMUI,       //2D線を引くテンプレ.
        PC_GRAPHXAXISLABEL,          //parent(x-axis).
        PC_GRAPHYAXISLABEL,          //parent(y-axis).
        PC_GraphColorTitle,          //check color and title.

        PC_SCROLLVERTICELCURVEGRAPHITEM,    
        PC_SCROLLHORIZONTALCURVEGRAPHITEM,

        //Section:No.12
        //Section:No.20
        //Section:No.214
        PC_COMPARESCROLLVERTICELCURVEGRAPHITEM,

        //Section:12
        //Section:No.20
        //Section:No.215
        PC_BODYLINE,                 //Body Line.
        PC_BODYLINE2,                 //Body Line.

        PC_ARROWLINE,                //Arrow Line.
        PC_BODYLINEUI,

        PC_BODYSHADOWTRANGLE,        //RedTraiangle.
        PC_SURFACE,
        PC_HAND_ARRAY,

        PC_BODYVERTICALLINE,

        //Section:No.12
        //Section:No.20
        //Section:No.216
        //Section:No.217
        PC_ThreeRangeGauge_Slider,
        PC_ThreeRangePositiveGauge_Slider,
        PC_TwoDirectionsGauge_Slider,

        PC_ThreeRangeGauge_Slider_Compare,
        PC_ThreeRangePositiveGauge_Slider_Compare,
        PC_TwoDirectionsGauge_Slider_Compare,

        //Section:No.13
        //Section: no.130
        PC_ExportExcelPathWin,               //excelの出力窓.
        PC_ExportReportPathWin,              //Nimble Report出力窓.

        //Section:No.13
        //Section: no.131
        PROGRESSWINDOW,                      //OKウィンドウをオープンするウィンドウ.
        PROGRESSWINDOW_START,                //スタートを通知するウィンドウ.
        COUNTDOWN,                           //残り時間を表示させるウィンドウ.
        MESSAGEBOX1BUTTON,                   //OKボタンだけの通知.
        MESSAGEBOX2BUTTON,                   //OK-Cancelボタン付きのMessageBox.
        MESSAGEBOXCHECKBOX,                  //CheckBoxのついているMessageBox.

        //Section:No.14
        //Section: no.140
        IP_MAINROOTUI,                //mainRootが必要なUIはすべてこれを使う.
        IP_MAINUI,
        IP_TOPMENU,                   //トップメニュー切替ボタンUI.
        IP_LEFT,                      //トップメニュー左メニューui.

        IP_MAINCENTERUI,              //メイウィンドウのセンターUI(no.141).
        IP_PLAYERUI,                  //No.141 プレイヤー.
        IP_TOPSWITCHMMENUUI,          //No.141 トップスイッチ．
        IP_GRAPH,                     //No.141 グラフ.
        IP_ScrollVerticelGraphItem,   //No.141 グラフ垂直線はUI.
        IP_SENSORSTATUSUI,            //No.141 センサ接続ステータスUI.
        IP_SETTINGSENSERITEM,         //No.141 センサListTemp.
        IP_CENTERSNAPSHOT,            //No.141 snapShot 画像リストUI.
        
        IP_SCREENDATAUI,             //No.141 通常データ画面Full エキスパート.
        IP_SCREENDATAUI_SIMPLE,      //No.141 通常データ画面初級者用.
        IP_SCREENDATAUI_REVIEW,      //No.141 analyze UI.
        IP_SCREENDATAUI_COMPARE,     //No.141 comparing UI.

        IP_TESTGAUGEITEM,            //No.141 ゲージリストTemp.
        IP_TESTDATAHISTORYITEM,      //No.141 テストアクションリストTemp.
        IP_TESTHISTORYACTIONITEM,    //No.141 テストヒストーリーアクションTemp.
        IP_TESTHISTORYGAUGEITEM,     //DataHistoryゲージリストTemp.

        //REVIEW.
        IP_ThreeRangeGauge_Slider_review,
        IP_ThreeRangePositiveGauge_Slider_review,
        IP_TwoDirectionsGauge_Slider_review,

        //Compare
        IP_ThreeRangeGauge_Slider_compare,
        IP_ThreeRangePositiveGauge_Slider_compare,
        IP_TwoDirectionsGauge_Slider_compare,

        ////Section:No.14
        ////Section: no.142
        IP_TRAINDATAUI,               //Train Data オンモードエキスパート 
        IP_TRAINDATAUI_SIMPLE,        //Train Data オンモード初心者用.

        //Section:No.14
        //Section: no.143
        IP_SELECTTESTITEM,            //Selectテストアイテム.
        IP_USERUI,                    //Select User UI.
        IP_HELPUI,                    //! mark UI.(Help UI).
        IP_PEOPLEMASK,                //人型イメージ.
        IP_BODYLINE,                  //色の変わる直線.
        IP_BODYLINE2,                  //色の変わる直線.
        IP_ARROWLINE,                 //CirclArrow Line.
        IP_BODYLINEUI,                //Body Linear Lineを円形配置したもの.
        IP_StrideLine,                //足幅定規を追加.
        IP_BODYSHADOWTRANGLE,         //影を表示する用の赤い三角定規.
        IP_SURFACE,                   //人が入るメッシュのフィールド.
        IP_BODYVERTICALLINE,          //人型垂直定規.
        IP_HAND_ARRAY,                //性格の定規.
        IP_SETTINGSWINDOW,
        IP_SIMPLECOMMENT,
        IP_TESTDADACOMMENT,

        //Section:No.14
        //Section: no.145
        IP_SELECTRADARTYPE,
        IP_KEYBOARD,

        //Section:No.14
        //Section: no.146
        IP_SHADOW,
        IP_ACTIVEWND,                 //全画面を覆うOpen／Close ウィンドウ.

        //20150423 Update.
        IP_SWINGMISSED,
        IP_UPDATESOFTWARE,

        //Section:No.14
        //Section: no.147
        HISTORYLIST,                  //Dropboxリスト or Swingデータリストを構成するための基礎UI.
        HISTORYLIST_SWING,            //DropBox : Swingデータリスト.
        TESTHISLISTITEM,              //Swingデータリストの構成員となるUI.
        HITLISTITEM,

        //Section:No.15
        //Section: no.150
        IP_CALIBRATATION,            //キャリブレーションチェック画面.
        IP_HELPTIPS,                 //ヘルプ画面用UI.

        //Section:No.15
        //Section: no.151
        IP_SELECTUSER,               //ユーザー選択窓.
        IP_SELECTCLUB,
        IP_SELECTTESTTYPE,

        //Section: no.160
        //SensorConfigurationMid.cs
        IP_CONFIGSENSOR,
        IP_BACKUP_SENSOR_PASSWD,
        IP_BACKUP_SENSOR_STEPS,
        IP_FIRMWARE_UPDATE,

        IP_SENSOR_STTEADY_CALI,
        IP_SENSOR_ROTATION_CALI,

        // @2015.07.15  Windows System Style-This style is independent windows. 
        PC_AboutWindow,
        PC_HitterHandHintWindow,
        PC_PictherHandHintWindow,
        PC_KeyPointEditMaskWindow,
        IP_FOLDER_TESTIMAGE,

        // Path ids of ResourceDefine: each is the caller id its prefab path belongs to.
        RES_CommonUIProgressbarUI_Window = PROGRESSWINDOW,
        RES_CommonUIProgressbarUI_WindowStart = PROGRESSWINDOW_START,
        RES_CommonUICountdown = COUNTDOWN,
        RES_CommonUIMessageBoxIP_MessageBox1Button = MESSAGEBOX1BUTTON,
        RES_CommonUIMessageBoxIP_MessageBox2Button = MESSAGEBOX2BUTTON,
        RES_CommonUIMessageBoxIP_MessageBoxCheckBox = MESSAGEBOXCHECKBOX,
        RES_UIMainRootUI = IP_MAINROOTUI,
        RES_UIPad_MainUI = IP_MAINUI,
        RES_UITopMenuTopMenuUI = IP_TOPMENU,
        RES_UILeftActionLeftActionUI = IP_LEFT,
        RES_UIPlayerPlayerUI = IP_PLAYERUI,
        RES_UICenterUICameraAreaUI = IP_MAINCENTERUI,
        RES_UIRightUITopSwitchMenuUI = IP_TOPSWITCHMMENUUI,
        RES_UIUsersUserPageUI = IP_USERUI,
        RES_UITutorailpageHelp = IP_HELPUI,
        RES_UICenterUIAnchorsnapshot = IP_CENTERSNAPSHOT,
        RES_UIRightUISettingsSenserStatus = IP_SETTINGSENSERITEM,
        RES_UIRightUISenserStatusUI = IP_SENSORSTATUSUI,
        RES_UIRightUIGraphUI = IP_GRAPH,
        RES_UISwingGraphCurveGraph = PC_CURVEGRAPH3D,
        RES_UISwingGraph3Axis2DGraph = PC_THREEAXIS2D,
        RES_UISwingGraphHisogramGraph = PC_HISOGRAMGRAPH3D,
        RES_UISwingGraphHisogramCube = PC_HISOGRAMCUBE,
        RES_UISwingGraphCurveGraphItem = PC_CURVEGRAPH2DITEMUI,
        RES_UISwingGraphAxis_x = PC_GRAPHXAXISLABEL,
        RES_UISwingGraphAxis_y = PC_GRAPHYAXISLABEL,
        RES_UIRightUIScrollVerticelGraphItem = IP_ScrollVerticelGraphItem,
        RES_UIScreenDataUIScreenUI = IP_SCREENDATAUI,
        RES_UIScreenDataUIScreenSimple = IP_SCREENDATAUI_SIMPLE,
        RES_UIScreenDataUIScreenReview = IP_SCREENDATAUI_REVIEW,
        RES_UIScreenDataUIScreenCompare = IP_SCREENDATAUI_COMPARE,
        RES_UIScreenDataUITestGaugeItem = IP_TESTGAUGEITEM,
        RES_UIScreenDataUITestDataHistoryItem = IP_TESTDATAHISTORYITEM,
        RES_UIScreenDataUITestHistoryActionItem = IP_TESTHISTORYACTIONITEM,
        RES_UIScreenDataUITestHistoryGaugeItem = IP_TESTHISTORYGAUGEITEM,
        RES_UIScreenDataUIReviewThreeRangeGauge_Slider = IP_ThreeRangeGauge_Slider_review,
        RES_UIScreenDataUIReviewThreeRangePositiveGauge_Slider = IP_ThreeRangePositiveGauge_Slider_review,
        RES_UIScreenDataUIReviewTwoDirectionsGauge_Slider = IP_TwoDirectionsGauge_Slider_review,
        RES_UIScreenDataUICompareThreeRangeGauge_Slider = IP_ThreeRangeGauge_Slider_compare,
        RES_UIScreenDataUICompareThreeRangePositiveGauge_Slider = IP_ThreeRangePositiveGauge_Slider_compare,
        RES_UIScreenDataUICompareTwoDirectionsGauge_Slider = IP_TwoDirectionsGauge_Slider_compare,
        RES_UIScreenDataUIselecttypeSelectTestItem = IP_SELECTTESTITEM,
        RES_UITrainDataUITrainUI = IP_TRAINDATAUI,
        RES_UITrainDataUITrainSimple = IP_TRAINDATAUI_SIMPLE,
        RES_UISwingGraphColorTitle = PC_GraphColorTitle,
        RES_UISwingGraphScrollHorizontalCurveGraphItem = PC_SCROLLHORIZONTALCURVEGRAPHITEM,
        RES_UISwingGraphCompareScrollVerticelCurveGraphItem = PC_COMPARESCROLLVERTICELCURVEGRAPHITEM,
        RES_BodyBody_Line = IP_BODYLINE,
        RES_BodyStepLine = IP_StrideLine,
        RES_BodyHandArrayLine = IP_HAND_ARRAY,
        RES_BodyBodyYellow = IP_BODYLINE2,
        RES_imgArrow = IP_ARROWLINE,
        RES_BodylinelabelUGUI = IP_BODYLINEUI,
        RES_BodyBodyVertical = IP_BODYVERTICALLINE,
        RES_LineTriangle = IP_BODYSHADOWTRANGLE,
        RES_LineSurface = IP_SURFACE,
        RES_SoftwareUpdate = IP_UPDATESOFTWARE,
        RES_ActiveWindow = IP_ACTIVEWND,
        RES_SwingMissedWindow = IP_SWINGMISSED,
        RES_ShadowWindow = IP_SHADOW,
        RES_KeyBoardWindow = IP_KEYBOARD,
        RES_GolfRadarWindow = IP_SELECTRADARTYPE,
        RES_SaveTestDataWindow = IP_TESTDADACOMMENT,
        RES_PadSimpleCommentWindow = IP_SIMPLECOMMENT,
        RES_PadSettingsWindow = IP_SETTINGSWINDOW,
        RES_PadHistoryListWindow = HISTORYLIST,
        RES_PadHistoryListWindowSwing = HISTORYLIST_SWING,
        RES_PadHistoryItem = HITLISTITEM,
        RES_CalibrateWindow = IP_CALIBRATATION,
        RES_PlayerPlayerHelpTip = IP_HELPTIPS,
        RES_PeopleMask = IP_PEOPLEMASK,
        RES_PlayerSelectWindow = IP_SELECTUSER,
        RES_ClubWindow = IP_SELECTCLUB,
        RES_ScreenTypeSelect = IP_SELECTTESTTYPE,
        RES_KeySensorConfigWindow = IP_CONFIGSENSOR,
        RES_BackupSensorPasswd = IP_BACKUP_SENSOR_PASSWD,
        RES_BackupSensorSteps = IP_BACKUP_SENSOR_STEPS,
        RES_UpdateFirmware = IP_FIRMWARE_UPDATE,
        RES_SteadyCalibrateSensor = IP_SENSOR_STTEADY_CALI,
        RES_RotationCalibrateSensor = IP_SENSOR_ROTATION_CALI,
        RES_AboutWindow = PC_AboutWindow,
        RES_KeyPointEditMaskWindow = PC_KeyPointEditMaskWindow,
        RES_HitterHandHintWindow = PC_HitterHandHintWindow,
        RES_PitcherHandHintWindow = PC_PictherHandHintWindow,
        RES_ExportExcelPathWin = PC_ExportExcelPathWin,
        RES_ExportReportPathWin = PC_ExportReportPathWin,
        RES_TestReport = IP_FOLDER_TESTIMAGE,
    }
    #endregion


    #region CONST DEFINE(Layout-UI-ANIMATION)
    /// <summary>
    /// UI State動作制御列挙型エレメント.<br />
    /// 2015.03.26 .at role-description normal-channel development studio.
    /// </summary>
    public enum UI_STATE {
        /// <summary>
        /// SHOWING is 0, so a default-initialised field of this type holds SHOWING rather than
        /// HIDE.
        /// </summary>
        SHOWING = 0,
        SHOW,
        LEFTHIDE,
        RIGHTHIDE,
        LEFTMOSTHIDE,
        RIGHMOSTFHIDE,
        HIDE,
        HIDING,
        NONE,
    }

    /// <summary>
    /// UIの作動エフェクト動作を制御する為の列挙型エレメント.<br />
    /// UI Member-AnimationBehavior Control Elements.<br />
    /// </summary>
    public enum SHOW_EFFECT {
        NONE = 0,
        LEFTMOVESHOW,
        RIGHTMOVESHOW,
        MOSTLEFTMOVESHOW,
        MOSTRIGHTMOVESHOW,
        LEFTMOVEHIDE,
        RIGHTMOVEHIDE,
        MOSTLEFTMOVEHIDE,
        MOSTRIGHTMOVEHIDE,
        FADE,
        ZOOM,
        MIDASHIDDEN,
        /// <summary>
        /// COUNT sits last at 12 and equals the number of effects from NONE to MIDASHIDDEN, so new effects
        /// must go before it.
        /// </summary>
        COUNT
    }

    /// <summary>
    /// UIか成功する為のLoad条件列挙型エレメント.<br />
    /// Loading Window Condition-Elements.
    /// </summary>
    public enum UILOAD_MODE {
        /// <summary>
        /// NONE is 0 and means nothing is loaded.
        /// </summary>
        NONE = 0,   // 無し.
        WINDOW,   // ウィンドウとして読み込み　work space at the window.
        PART,     // ウィンドウのパートとして読み込み　work space at the position.
    }
    #endregion


    #region  TIMER SYSTEM.
    /// <summary>
    /// GAME is 0 and REAL is 1.
    /// </summary>
    public enum TIME_TYPE {
        GAME = 0,
        REAL = 1,
    }
    public enum UPDATE_SPACE {
        /// <summary>
        /// Values rise with the length of the interval, from NONE at 0 to MINUTE at 4, so a larger
        /// value means a longer interval.
        /// </summary>
        NONE = 0,
        TENTH = 1,
        HALF_SECOND = 2,
        SECOND = 3,
        MINUTE = 4,
    }


    public interface UpdateComponent {
        /// <summary>
        /// Called with three time steps, the frame delta, the fixed-step delta and the real-time
        /// delta, so an implementer can pick which clock to follow.
        /// </summary>
        void update(float deltaTime, float fixedDeltaTime,float realDeltaTime);
    }
    #endregion
}
