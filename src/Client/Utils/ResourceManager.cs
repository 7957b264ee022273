/*
 * Maps resource ids to asset paths and loads those assets, either through Resources or, when
 * ClientConfig.dynamicLoad is set, from .unity3d AssetBundle files read from persistent storage.
 * ResourceDefine builds its id-to-path table once, on the first lookup, choosing one of two path
 * sets by ClientConfig.clientType. ResourceManager resolves ids through it and then loads by path:
 * its coroutine methods hand the result back through a CoroutineParam the caller owns, while the
 * synchronous methods return it directly. Loaded bundles are cached by full file path in separate
 * dictionaries so that repeat loads reuse them, and Clear and Destroy unload them in two tiers.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Static path table: RESOURCE_ENUM values, stored as int keys, map to the asset paths that
    /// ResourceManager passes to Resources.Load or turns into bundle file names. The constructor
    /// holds nothing; every member used here is static.
    /// </summary>
    public class ResourceDefine
    {
        /// <summary>
        /// Written only by initialize. Dictionary.Add throws on a duplicate key, so an id may
        /// appear at most once within a branch; listing it twice would make the first lookup throw.
        /// </summary>
        private static Dictionary<int, string> _ResourceNames = new Dictionary<int, string>();
        /// <summary>
        /// Set once the table is built and never reset. It is also set when the client type matches
        /// neither branch, which leaves the table empty for the rest of the run.
        /// </summary>
        private static bool bInitialize = false;
        public ResourceDefine()
        {
            
        }
        /// <summary>
        /// Runs at the start of every lookup; after the first call the flag makes it return at
        /// once. ClientConfig.clientType is read only on that first call, so changing it later does
        /// not rebuild the table.
        /// </summary>
        static private void initialize()
        {
            if (!bInitialize)
            {
                // pc
                if(ClientConfig.clientType == EnumClientType.ANDROID_PAD || ClientConfig.clientType == EnumClientType.PC || ClientConfig.clientType == EnumClientType.WINPAD)
                {       
                    // ANDROID_PAD, PC and WINPAD share this full set: most UI prefabs sit under
                    // Pad/, while body and line prefabs sit under PC/, with RES_BodylinelabelUGUI
                    // as the one body entry under Pad/.
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIProgressbarUI_Window, "Pad/UI/CommonUI/ProgressbarUI_Window");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIProgressbarUI_WindowStart, "Pad/UI/CommonUI/ProgressbarUI_WindowStart");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUICountdown, "Pad/UI/CommonUI/Countdown");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBox1Button, "Pad/UI/CommonUI/MessageBox/IP_MessageBox1Button");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBox2Button, "Pad/UI/CommonUI/MessageBox/IP_MessageBox2Button");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBoxCheckBox, "Pad/UI/CommonUI/MessageBox/IP_MessageBoxCheckBox");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIMainRootUI, "Pad/UI/MainRootUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIPad_MainUI, "Pad/UI/Pad_MainUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITopMenuTopMenuUI, "Pad/UI/TopMenu/TopMenuUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UILeftActionLeftActionUI, "Pad/UI/LeftAction/LeftActionUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIPlayerPlayerUI, "Pad/UI/Player/PlayerUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UICenterUICameraAreaUI, "Pad/UI/CenterUI/CameraAreaUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUITopSwitchMenuUI, "Pad/UI/RightUI/TopSwitchMenuUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIUsersUserPageUI, "Pad/UI/Users/UserPageUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITutorailpageHelp, "Pad/UI/Tutorail/pageHelp");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UICenterUIAnchorsnapshot, "Pad/UI/CenterUI/Anchor_SnapShot");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUISettingsSenserStatus, "Pad/UI/RightUI/SettingsSenserStatusItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUISenserStatusUI, "Pad/UI/RightUI/SenserStatusUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUIGraphUI, "Pad/UI/RightUI/GraphUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCurveGraph, "Pad/3D/SwingGraph/CurveGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraph3Axis2DGraph, "Pad/3D/SwingGraph/3Axis2DGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphHisogramGraph, "Pad/3D/SwingGraph/HisogramGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphHisogramCube, "Pad/3D/SwingGraph/HisogramCube");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCurveGraphItem, "Pad/UI/SwingGraph/CurveGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphAxis_x, "Pad/UI/SwingGraph/Axis_x");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphAxis_y, "Pad/UI/SwingGraph/Axis_y");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUIScrollVerticelGraphItem, "Pad/UI/RightUI/ScrollVerticelGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenUI, "Pad/UI/ScreenDataUI/ScreenUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenSimple, "Pad/UI/ScreenDataUI/ScreenSimple");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenReview, "Pad/UI/ScreenDataUI/ScreenReview");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenCompare, "Pad/UI/ScreenDataUI/ScreenCompare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestGaugeItem, "Pad/UI/ScreenDataUI/TestGaugeItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestDataHistoryItem, "Pad/UI/ScreenDataUI/TestDataHistoryItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestHistoryActionItem, "Pad/UI/ScreenDataUI/TestHistoryActionItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestHistoryGaugeItem, "Pad/UI/ScreenDataUI/TestHistoryGaugeItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewThreeRangeGauge_Slider, "Pad/UI/ScreenDataUI/review/ThreeRangeGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewThreeRangePositiveGauge_Slider, "Pad/UI/ScreenDataUI/review/ThreeRangePositiveGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewTwoDirectionsGauge_Slider, "Pad/UI/ScreenDataUI/review/TwoDirectionsGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareThreeRangeGauge_Slider, "Pad/UI/ScreenDataUI/compare/ThreeRangeGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareThreeRangePositiveGauge_Slider, "Pad/UI/ScreenDataUI/compare/ThreeRangePositiveGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareTwoDirectionsGauge_Slider, "Pad/UI/ScreenDataUI/compare/TwoDirectionsGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIselecttypeSelectTestItem, "Pad/UI/ScreenDataUI/selecttype/SelectTestItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITrainDataUITrainUI, "Pad/UI/TrainDataUI/TrainUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITrainDataUITrainSimple, "Pad/UI/TrainDataUI/TrainSimple");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphColorTitle, "Pad/UI/SwingGraph/ColorTitle");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphScrollHorizontalCurveGraphItem, "Pad/UI/SwingGraph/ScrollHorizontalCurveGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCompareScrollVerticelCurveGraphItem, "Pad/UI/SwingGraph/CompareScrollVerticelCurveGraphItem");
                    // Body overlay paths; the web branch lists the same ids with the same paths.
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBody_Line, "PC/Body/body_line");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyStepLine, "PC/Body/StrideLine");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyHandArrayLine, "PC/Body/HandArray_line");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBodyYellow, "PC/Body/body_line_yellow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_imgArrow, "PC/Body/ArrowLine");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodylinelabelUGUI,"Pad/Body/BodylineLabelUGUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBodyVertical, "PC/Body/body_vertical_line");

                    //Vectrosity line
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_LineTriangle, "PC/Line/Triangle");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_LineSurface, "PC/Line/Surface");

                    // windows
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SoftwareUpdate, "Pad/UI/Window/SoftwareUpdate");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ActiveWindow, "Pad/UI/Window/ActiveWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SwingMissedWindow, "Pad/UI/Window/SwingMissedWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ShadowWindow, "Pad/UI/Window/Shadow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_KeyBoardWindow, "Pad/UI/Window/KeyBoard");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_GolfRadarWindow, "Pad/UI/Window/GlofRadarWindowUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SaveTestDataWindow, "Pad/UI/Window/SaveTestDataWindowUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadSimpleCommentWindow, "Pad/UI/Window/SimpleCommentUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadSettingsWindow, "Pad/UI/Window/SettingsWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadHistoryListWindow, "Pad/UI/HistoryList/HistoryListWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadHistoryListWindowSwing, "Pad/UI/HistoryList/HistoryListWindowSwing");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadHistoryItem, "Pad/UI/HistoryList/HisDataItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CalibrateWindow, "Pad/UI/Window/CalibrateWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PlayerPlayerHelpTip, "Pad/UI/Player/IP_HelpTips");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PeopleMask, "Pad/UI/Window/PeopleMask");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PlayerSelectWindow, "Pad/UI/Window/PlayerSelect");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ClubWindow, "Pad/UI/Window/ClubWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ScreenTypeSelect, "Pad/UI/Window/ScreenTypeSelectUI_Window");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_KeySensorConfigWindow, "Pad/UI/Window/ConfigSensor");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BackupSensorPasswd, "Pad/UI/BackupSensor/BackupSensorPasswd");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BackupSensorSteps, "Pad/UI/BackupSensor/BackupSensorSteps");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UpdateFirmware, "Pad/UI/UpdateFirmware/UpdateFirmware");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SteadyCalibrateSensor, "Pad/UI/CalibrateSensor/SteadyCalibrateSensor");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_RotationCalibrateSensor, "Pad/UI/CalibrateSensor/RotationCalibrateSensor");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_AboutWindow, "Pad/UI/Window/AboutWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_KeyPointEditMaskWindow, "Pad/UI/Window/KeyPointEditMaskWindow");
       
                    // 帮助提示
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_HitterHandHintWindow, "Pad/UI/Window/HitterHandHintWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PitcherHandHintWindow, "Pad/UI/Window/PitcherHandHintWindow");

                    //文件对话框
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ExportExcelPathWin, "Pad/UI/HistoryList/ExportExcelPathWin");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ExportReportPathWin, "Pad/UI/HistoryList/ExportReportPathWin");

                    // test data image
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_TestReport, "Pad/UI/ScreenDataUI/TestImage");
                }
                // web
                else if (ClientConfig.clientType == EnumClientType.WEB)
                {
                    // The web set is a subset of the one above. Ids left out here, for example
                    // RES_AboutWindow, RES_UpdateFirmware, RES_UITrainDataUITrainUI or
                    // RES_PadHistoryListWindowSwing, have no entry on a web client, so
                    // GetResourceName returns string.Empty for them.
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIProgressbarUI_Window, "Pad/UI/CommonUI/ProgressbarUI_Window");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIProgressbarUI_WindowStart, "Pad/UI/CommonUI/ProgressbarUI_WindowStart");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUICountdown, "Pad/UI/CommonUI/Countdown");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBox1Button, "Pad/UI/CommonUI/MessageBox/IP_MessageBox1Button");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBox2Button, "Pad/UI/CommonUI/MessageBox/IP_MessageBox2Button");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CommonUIMessageBoxIP_MessageBoxCheckBox, "Pad/UI/CommonUI/MessageBox/IP_MessageBoxCheckBox");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIMainRootUI, "Pad/UI/MainRootUI");
                    // Web overrides: this id and RES_UILeftActionLeftActionUI,
                    // RES_UICenterUICameraAreaUI and RES_UIRightUITopSwitchMenuUI point to Web/
                    // prefabs; every other shared id keeps its Pad/ or PC/ path.
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIPad_MainUI, "Web/UI/Web_MainUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITopMenuTopMenuUI, "Pad/UI/TopMenu/TopMenuUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UILeftActionLeftActionUI, "Web/UI/LeftAction/LeftActionUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIPlayerPlayerUI, "Pad/UI/Player/PlayerUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UICenterUICameraAreaUI, "Web/UI/CenterUI/CameraAreaUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUITopSwitchMenuUI, "Web/UI/RightUI/TopSwitchMenuUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIUsersUserPageUI, "Pad/UI/Users/UserPageUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UITutorailpageHelp, "Pad/UI/Tutorail/pageHelp");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUISettingsSenserStatus, "Pad/UI/RightUI/SettingsSenserStatusItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUISenserStatusUI, "Pad/UI/RightUI/SenserStatusUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUIGraphUI, "Pad/UI/RightUI/GraphUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCurveGraph, "Pad/3D/SwingGraph/CurveGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraph3Axis2DGraph, "Pad/3D/SwingGraph/3Axis2DGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphHisogramGraph, "Pad/3D/SwingGraph/HisogramGraph");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphHisogramCube, "Pad/3D/SwingGraph/HisogramCube");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCurveGraphItem, "Pad/UI/SwingGraph/CurveGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphAxis_x, "Pad/UI/SwingGraph/Axis_x");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphAxis_y, "Pad/UI/SwingGraph/Axis_y");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIRightUIScrollVerticelGraphItem, "Pad/UI/RightUI/ScrollVerticelGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenUI, "Pad/UI/ScreenDataUI/ScreenUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenSimple, "Pad/UI/ScreenDataUI/ScreenSimple");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenReview, "Pad/UI/ScreenDataUI/ScreenReview");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIScreenCompare, "Pad/UI/ScreenDataUI/ScreenCompare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestGaugeItem, "Pad/UI/ScreenDataUI/TestGaugeItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestDataHistoryItem, "Pad/UI/ScreenDataUI/TestDataHistoryItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestHistoryActionItem, "Pad/UI/ScreenDataUI/TestHistoryActionItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUITestHistoryGaugeItem, "Pad/UI/ScreenDataUI/TestHistoryGaugeItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewThreeRangeGauge_Slider, "Pad/UI/ScreenDataUI/review/ThreeRangeGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewThreeRangePositiveGauge_Slider, "Pad/UI/ScreenDataUI/review/ThreeRangePositiveGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIReviewTwoDirectionsGauge_Slider, "Pad/UI/ScreenDataUI/review/TwoDirectionsGauge_Slider");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareThreeRangeGauge_Slider, "Pad/UI/ScreenDataUI/compare/ThreeRangeGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareThreeRangePositiveGauge_Slider, "Pad/UI/ScreenDataUI/compare/ThreeRangePositiveGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUICompareTwoDirectionsGauge_Slider, "Pad/UI/ScreenDataUI/compare/TwoDirectionsGauge_Slider_Compare");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UIScreenDataUIselecttypeSelectTestItem, "Pad/UI/ScreenDataUI/selecttype/SelectTestItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphColorTitle, "Pad/UI/SwingGraph/ColorTitle");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphScrollHorizontalCurveGraphItem, "Pad/UI/SwingGraph/ScrollHorizontalCurveGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_UISwingGraphCompareScrollVerticelCurveGraphItem, "Pad/UI/SwingGraph/CompareScrollVerticelCurveGraphItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBody_Line, "PC/Body/body_line");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyStepLine, "PC/Body/StrideLine");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyHandArrayLine, "PC/Body/HandArray_line");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBodyYellow, "PC/Body/body_line_yellow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_imgArrow, "PC/Body/ArrowLine");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodylinelabelUGUI, "Pad/Body/BodylineLabelUGUI");

                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_BodyBodyVertical, "PC/Body/body_vertical_line");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_LineTriangle, "PC/Line/Triangle");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_LineSurface, "PC/Line/Surface");

                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SoftwareUpdate, "Pad/UI/Window/SoftwareUpdate");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ActiveWindow, "Pad/UI/Window/ActiveWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SwingMissedWindow, "Pad/UI/Window/SwingMissedWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ShadowWindow, "Pad/UI/Window/Shadow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_KeyBoardWindow, "Pad/UI/Window/KeyBoard");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_GolfRadarWindow, "Pad/UI/Window/GlofRadarWindowUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_SaveTestDataWindow, "Pad/UI/Window/SaveTestDataWindowUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadSimpleCommentWindow, "Pad/UI/Window/SimpleCommentUI");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadSettingsWindow, "Pad/UI/Window/SettingsWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadHistoryListWindow, "Pad/UI/HistoryList/HistoryListWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PadHistoryItem, "Pad/UI/HistoryList/HisDataItem");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_CalibrateWindow, "Pad/UI/Window/CalibrateWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PlayerPlayerHelpTip, "Pad/UI/Player/IP_HelpTips");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PeopleMask, "Pad/UI/Window/PeopleMask");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_PlayerSelectWindow, "Pad/UI/Window/PlayerSelect");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ClubWindow, "Pad/UI/Window/ClubWindow");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_ScreenTypeSelect, "Pad/UI/Window/ScreenTypeSelectUI_Window");
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_KeySensorConfigWindow, "Pad/UI/Window/ConfigSensor");

                    // test data image
                    _ResourceNames.Add((int)RESOURCE_ENUM.RES_TestReport, "Pad/UI/ScreenDataUI/TestImage");
                }
                // Reached after either branch or after neither; in the second case every later
                // lookup returns string.Empty.
                bInitialize = true;
            }
        }

        /// <summary>
        /// Casts the enum to its int key and delegates, so both overloads go through the same lazy
        /// initialization.
        /// </summary>
        public static string GetResourceName(RESOURCE_ENUM resourceId)
        {
            return GetResourceName((int)resourceId);
        }
        
        /// <summary>
        /// Builds the table if needed, then looks the id up. Example: on a web client
        /// RES_UIPad_MainUI resolves to Web/UI/Web_MainUI, while RES_AboutWindow has no entry and
        /// resolves to string.Empty. The result is never null, so callers that load by it pass an
        /// empty name on rather than failing here.
        /// </summary>
        public static string GetResourceName(int resourceId)
        {
            initialize();
            if (_ResourceNames.ContainsKey(resourceId))
            {
                return _ResourceNames[resourceId];
            }

            return string.Empty;
        }
    }
    
    /// <summary>
    /// Result holder for the coroutine loaders, since an IEnumerator cannot return a value: the
    /// caller creates it, yields the returned Coroutine, then reads param. The loaders write param
    /// only on success, so it keeps whatever it held before when a load fails.
    /// </summary>
    public class CoroutineParam
    {
        public object param;
    }

    /// <summary>
    /// Load all the resources
    /// </summary>
    public class ResourceManager : MonoSingleton<ResourceManager>
    {
        
        /// <summary>
        /// 场景AssetBundle资源
        /// </summary>
        private AssetBundle sceneAssetBundle = null;

        /// <summary>
        /// 资源(jpg png,font)
        /// </summary>
        private Dictionary<string, AssetBundle> initializeList = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Clear unloads and empties this dictionary together with resourceList, while
        /// initializeList survives Clear and is released only by Destroy. All three are keyed by
        /// the full bundle file path (persistent path, resource name, .unity3d), not by the bare
        /// resource name.
        /// </summary>
        private Dictionary<string, AssetBundle> fullAtlasFontsList = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// 加载完的资源
        /// </summary>
        private Dictionary<string, AssetBundle> resourceList = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// 正在加载AssetBundle
        /// </summary>
        private List<string> loadingAssetBundle = new List<string>();

        /// <summary>
        /// Holds no setup; instances come from the MonoSingleton Instance getter, which adds this
        /// component to a GameObject.
        /// </summary>
        public ResourceManager()
        {
        }

        /// <summary>
        /// Only on a call where no instance is cached yet, a DontDestroyer is added to the
        /// GameObject that Instance finds or creates. The base getter also attaches one when it
        /// creates a new ResourceManager, so a newly created object gets this component twice,
        /// while one found in the scene gets only this one. Later calls just return Instance.
        /// </summary>
        public static ResourceManager GetInstance()
        {
            if (_instance == null)
            {
                Common.AddComponent<DontDestroyer>(ResourceManager.Instance.gameObject);
            }

            return ResourceManager.Instance;
        }

        /// <summary>
        /// Full release: Clear drops the per-load bundles first, then the initialize bundles that
        /// Clear keeps are unloaded with Unload(true), which also destroys the assets already taken
        /// from them. Every cached path must be read from disk again afterwards.
        /// </summary>
        public void Destroy()
        {
            Clear();

            foreach (KeyValuePair<string, AssetBundle> kvp in initializeList)
            {
                kvp.Value.Unload(true);
            }
            initializeList.Clear();

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Unloads the bundles loaded by LoadResource_impl and those in fullAtlasFontsList. Passing
        /// true also unloads assets already loaded from them, so instances created from those
        /// assets lose their meshes, textures or materials. initializeList is left intact.
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<string, AssetBundle> kvp in resourceList)
            {
                kvp.Value.Unload(true);
            }
            resourceList.Clear();


            foreach (KeyValuePair<string, AssetBundle> kvp in fullAtlasFontsList)
            {
                kvp.Value.Unload(true);
            }
            fullAtlasFontsList.Clear();


            // Returns an AsyncOperation that is discarded, so the unload runs on without this
            // method waiting for it.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// initialize AssetBundle resource (Dont destory)
        /// </summary>
        /// <param name="file"></param>
        /// <param name="obj"></param>
        public void AddInitializeResource(string file, AssetBundle obj)
        {
            // The first registration of a path wins: a duplicate is logged and ignored, and the
            // new bundle is neither stored nor unloaded here, so the caller still owns it. The key
            // must be built the same way LoadResource_impl builds it, or lookups will miss the
            // entry.
            if (initializeList.ContainsKey(file))
            {
                LogManager.GetInstance().error("resource is exist : {0}", file);
                return;
            }
            else
                initializeList.Add(file, obj);
        }

        /// <summary>
        /// 加载场景资源
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public IEnumerator LoadSceneResource(string resourceName)
        {
            // With dynamic loading, the previous scene bundle is unloaded first, so at most one
            // scene bundle is held at a time. The new one is read from PersistentSceneDatapath
            // plus the name plus .unity3d and must finish loading before the level is requested by
            // name. Without dynamic loading the level is loaded from the build directly.
            if (ClientConfig.dynamicLoad)
            {
                if (sceneAssetBundle != null)
                {
                    sceneAssetBundle.Unload(true);
                }

                string sceneAssetBundleFullPath = string.Format("{0}{1}.unity3d", CommonVariable.PersistentSceneDatapath, resourceName);
                byte[] buffer = FileHelper.GetNormalBuffer(sceneAssetBundleFullPath);
                // The whole file is read into memory synchronously; only the bundle creation is
                // asynchronous, and yielding the request waits for it.
                AssetBundleCreateRequest assetRequest = AssetBundle.LoadFromMemoryAsync(buffer);
                yield return assetRequest;

                // Null when the bundle could not be created; the level load below is still
                // attempted.
                sceneAssetBundle = assetRequest.assetBundle;
                yield return Application.LoadLevelAsync(resourceName);
            }
            else
            {
                yield return Application.LoadLevelAsync(resourceName);
            }
        }

        /// <summary>
        /// 预加载资源
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public Coroutine LoadResource(RESOURCE_ENUM resourceId, CoroutineParam param)
        {
            // Starts the load through Common.StartCoroutine. The caller yields the returned
            // Coroutine and then reads param.param, which stays unset if loading fails.
            return Common.StartCoroutine(LoadResource_impl(ResourceDefine.GetResourceName(resourceId), param));
        }

        /// <summary>
        /// 预加载资源
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public Coroutine LoadResource(string resourceName, CoroutineParam param)
        {
            return Common.StartCoroutine(LoadResource_impl(resourceName, param));
        }

        public Coroutine LoadResource(string resourceName, CoroutineParam param, MonoBehaviour monoBehaviour)
        {
            return Common.StartCoroutine(LoadResource_impl(resourceName, param), monoBehaviour);
        }


        /// <summary>
        /// Dynamic-loading lookup order: bundles registered through AddInitializeResource, then
        /// bundles this method already loaded, then a wait if the same file is mid-load, and only
        /// then a fresh read from disk. Each hit writes the bundle's mainAsset into param and ends
        /// at once.
        /// </summary>
        private IEnumerator LoadResource_impl(string resourceName, CoroutineParam param)
        {
            if (ClientConfig.dynamicLoad)
            {
                // Example: RES_UIMainRootUI maps to Pad/UI/MainRootUI, so the key is
                // PersistentResourcePath followed by Pad/UI/MainRootUI.unity3d.
                string file = string.Format("{0}{1}.unity3d", CommonVariable.PersistentResourcePath, resourceName);
                if (initializeList.ContainsKey(file))
                {
                    // Checked before resourceList, so a file registered as an initialize bundle is
                    // never loaded a second time into resourceList.
                    param.param = initializeList[file].mainAsset;
                    yield break;
                }
                else if (resourceList.ContainsKey(file))
                {
                    param.param = resourceList[file].mainAsset;
                    yield break;
                }
                else if (loadingAssetBundle.Contains(file))
                {
                    // Another coroutine is loading this file: wait 0.2 s, then start a fresh load
                    // for the same name and wait for it. That load finds the finished bundle in
                    // resourceList, waits again if it is still loading, or reads from disk if the
                    // earlier attempt failed. Each round nests one more coroutine.
                    LogManager.GetInstance().warning("此资源正在加载...  {0}", resourceName);
                    yield return new WaitForSeconds(0.2f);
                    yield return LoadResource(resourceName, param);
                    yield break;
                }
    
                // The path is rebuilt with the same format as file. The read itself is
                // synchronous; only the bundle creation yields.
                byte[] buffer = FileHelper.GetNormalBuffer(string.Format("{0}{1}.unity3d", CommonVariable.PersistentResourcePath, resourceName));
                
                AssetBundleCreateRequest assetRequest = AssetBundle.LoadFromMemoryAsync(buffer);
                // No yield lies between the cache checks above and this marker, so two coroutines
                // cannot both pass the checks for the same file and reach the Add below twice.
                loadingAssetBundle.Add(file);
                yield return assetRequest;
                loadingAssetBundle.Remove(file);
                // A failed creation caches nothing and leaves param untouched, so a later call
                // retries from disk.
                if (assetRequest.assetBundle == null)
                {
                    yield break;
                }

                resourceList.Add(file, assetRequest.assetBundle);
                // mainAsset is the asset handed to callers; InstantiateGameObjectFromResource_impl
                // expects it to be a prefab.
                param.param = assetRequest.assetBundle.mainAsset;
            }
            else
            {
                // The synchronous LoadResource does the work, so this coroutine ends without
                // yielding.
                param.param = LoadResource(resourceName);
            }
        }


        /// <summary>
        /// 预加载并且实例化，会自动设置为不可见状态
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public Coroutine InstantiateGameObjectFromResource(RESOURCE_ENUM resourceId, CoroutineParam param)
        {
            return Common.StartCoroutine(InstantiateGameObjectFromResource_impl(ResourceDefine.GetResourceName(resourceId), param));
        }

        public Coroutine InstantiateGameObjectFromResource(string resourceName, CoroutineParam param)
        {
            return Common.StartCoroutine(InstantiateGameObjectFromResource_impl(resourceName, param));
        }

        public Coroutine InstantiateGameObjectFromResource(string resourceName, CoroutineParam param, MonoBehaviour monoBehaviour)
        {
            return Common.StartCoroutine(InstantiateGameObjectFromResource_impl(resourceName, param), monoBehaviour);
        }

        /// <summary>
        /// Loads the asset, instantiates it, and moves the instance to (-5000, -5000, -5000); the
        /// object stays active and is hidden only by that position, so the caller must move it into
        /// place. param.param receives the GameObject and is left unchanged when loading fails.
        /// </summary>
        private IEnumerator InstantiateGameObjectFromResource_impl(string resourceName, CoroutineParam param)
        {
            if (ClientConfig.dynamicLoad)
            {
                CoroutineParam resParam = new CoroutineParam();
                // Yielding the nested Coroutine waits until LoadResource_impl has filled resParam.
                yield return LoadResource(resourceName, resParam);
                if (resParam.param != null)
                {
                    // The main asset must be a GameObject prefab: for any other asset type the
                    // cast gives null and the position write on the next line throws a
                    // NullReferenceException.
                    GameObject gameObject = UnityEngine.Object.Instantiate((UnityEngine.Object)resParam.param) as GameObject;
                    gameObject.transform.position = new Vector3(-5000, -5000, -5000);
                    param.param = gameObject;
                }
            }
            else
            {
                // Synchronous path: the load and instantiation finish before the coroutine's first
                // step returns.
                GameObject gameObject = InstantiateGameObjectFromResource(resourceName);
                if (gameObject != null)
                {
                    gameObject.transform.position = new Vector3(-5000, -5000, -5000);
                    param.param = gameObject;
                }
            }
        }

        /// <summary>
        /// Synchronous load. With dynamic loading it serves only bundles registered through
        /// AddInitializeResource; any other path is logged as an error and yields null. Otherwise
        /// it loads by path from Resources, logging and returning null when nothing is found.
        /// </summary>
        private UnityEngine.Object LoadResource(string resourceName)
        {
            if (ClientConfig.dynamicLoad)
            {
                string file = string.Format("{0}{1}.unity3d", CommonVariable.PersistentResourcePath, resourceName);
                
                if (initializeList.ContainsKey(file))
                {
                    return initializeList[file].mainAsset;
                }
                else
                {
                    LogManager.GetInstance().error("当前资源不支持此种加载模式 : {0}",file);
                }

                return null;
            }
            else
            {
                UnityEngine.Object resource = UnityEngine.Resources.Load(resourceName);
                if (resource == null)
                {
                    LogManager.GetInstance().error("Resource not found." + resourceName);
                    return null;
                }
                return resource;
            }
        }

        /// <summary>
        /// An id without a mapping passes string.Empty on to the string overload.
        /// </summary>
        private UnityEngine.Object LoadResource(RESOURCE_ENUM resourceId)
        {
            return LoadResource(ResourceDefine.GetResourceName(resourceId));
        }

        /// <summary>
        /// 同步接口，主要用于一些和界面无关的对象
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public GameObject InstantiateGameObjectFromResource(string resourceName)
        {
            // Unlike the coroutine form, no offset is applied, so the instance keeps the prefab's
            // own position. Returns null when the load fails or the asset is not a GameObject.
            UnityEngine.Object resource = LoadResource(resourceName);
            GameObject gameObject = (resource == null) ? null : GameObject.Instantiate(resource) as GameObject;
            return gameObject;
        }

        /// <summary>
        /// Resolves the id through ResourceDefine and delegates to the string overload.
        /// </summary>
        public GameObject InstantiateGameObjectFromResource(RESOURCE_ENUM resourceId)
        {
            return InstantiateGameObjectFromResource(ResourceDefine.GetResourceName(resourceId));
        }

        /// <summary>
        /// 同步接口，用于加载界面
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public T InstantiateGameObjectFromResource<T>(string resourceName) where T:Component
        {
            // Returns null both when no GameObject could be created and when it lacks a T
            // component; in the second case the instantiated object still exists in the scene.
            GameObject gameObject = InstantiateGameObjectFromResource(resourceName);
            return (gameObject == null) ? null : gameObject.GetComponent<T>();
        }

        public T InstantiateGameObjectFromResource<T>(RESOURCE_ENUM resourceId) where T : Component
        {
            return this.InstantiateGameObjectFromResource<T>(ResourceDefine.GetResourceName(resourceId));
        }

        /// <summary>
        /// Always uses Resources.LoadAll, whatever dynamicLoad says, and treats the mapped path as
        /// a folder of sprites.
        /// </summary>
        public Sprite[] LoadAllSpriteFromFolder(RESOURCE_ENUM resourceId)
        {
            return Resources.LoadAll<Sprite>(ResourceDefine.GetResourceName(resourceId));
        }

        /// <summary>
        /// Starts unloading assets no longer referenced, then forces a full managed garbage
        /// collection; the unload is not awaited, so the collection does not wait for it to finish.
        /// </summary>
        public void dealloc()
        {
            UnityEngine.Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
