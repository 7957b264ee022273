/*
 * Drives the side menu of five mode toggles (swing, pitcher, 3D screen, blank, train) plus the
 * Setting and Comments buttons. The toggle handlers refuse a switch while, on the Swing page, the
 * first person is recording or training is playing. The swing, pitcher and 3D handlers also refuse
 * it during key-point editing. On a newly chosen mode a handler clears PeopleMag, sets
 * MainUIContext.CurrentOpenDataType by user type and calls SetButtonVis to swap icons and lock
 * toggles. RefreashUI reacts to page changes, using prePageType to shift the two buttons by one
 * toggle row. The open-type-changed message re-runs the handedness and icon updates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Client.Utils;
using static Base;
using System.Collections.Generic;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// <para>SwingButtonUI</para> 
    /// <para>挥杆棒/投手/3D/空白/训练菜单管理器</para> 
    /// </summary>
    public class SwingButtonUI : MonoBehaviour
    {
        public GameObject offset;

        public GridLayoutGroup grid;

        //菜单Toggle
        public Toggle SwingToggle, PitcherToggle, ScreenToggle, BlankToggle, TrainToggle;

        //挥杆设置按钮
        public Button SettingButton;

        /// <summary>
        /// Visibility is set per page by RefreashUI and the mode handlers; clicking it adds a
        /// comment tag chosen by the open data type.
        /// </summary>
        public Button CommentsButton;

        /// <summary>
        /// 挥杆棒按钮图标
        /// </summary>
        public Image swingButtonImage;

        /// <summary>
        /// 投手按钮图标
        /// </summary>
        public Image pitcherButtonImage;

        /// <summary>
        /// 3D按钮图标
        /// </summary>
        public Image screenButtonImage;

        /// <summary>
        /// 空白按钮图标
        /// </summary>
        public Image blankButtonImage;

        /// <summary>
        /// 训练按钮图标
        /// </summary>
        public Image trainButtonImage;

        /// <summary>
        /// Marks shown over the 3D, blank and train toggles when SetButtonVis locks them; no code
        /// here changes the swing and pitcher marks.
        /// </summary>
        public Image swingMark, pitcherMark, screenMark, blankMark, trainMark;

        /// <summary>
        /// Page seen on the previous RefreashUI call; the button moves are relative, so this
        /// decides whether they shift down on entering Swing or back up on leaving it.
        /// </summary>
        private PageType prePageType;

        //灰色
        private UnityEngine.Color colorGray = new UnityEngine.Color(0.23529412f, 0.47058824f, 0.5019608f);

        //亮蓝色
        private UnityEngine.Color colorHighLight = new UnityEngine.Color(0.12156863f, 0.70980394f, 0.6745098f);

        //3D屏状态
        public bool _screenOpen = true;

        void Start()
        {
            // Subscribes OnOpenTypeChange to the open-data-type-changed message for the life of
            // this component.
            Messenger.AddListener(EVENT_TYPE.EVT_UI_MAINUI_CURRENT_OPENDATATYPE_CHANGED, OnOpenTypeChange);
        }

        void OnDestroy()
        {
            // Must mirror the AddListener in Start with the same event and method so the
            // subscription is released when the object is destroyed.
            Messenger.RemoveListener(EVENT_TYPE.EVT_UI_MAINUI_CURRENT_OPENDATATYPE_CHANGED, OnOpenTypeChange);
        }

        //高度 toggle高度44.5
        const float toggleHeight = 44.5f;

        //刷新菜单选项
        public void RefreashUI()
        {
            // Only the Swing, Review and Compare pages change this menu; for any other page the
            // method just records the page in prePageType.
            PageType pageType = MainUIContext.Instance.currentPage;

            if (pageType == PageType.Swing || pageType == PageType.Review || pageType == PageType.Compare)
            {
                //训练只在挥杆页显示
                if (pageType == PageType.Swing)
                {
                    //训练只在挥杆页显示
                    this.TrainToggle.gameObject.SetActive(true);

                    //从其他页面进入
                    if (this.prePageType != PageType.Swing)
                    {
                        //按钮下移一行
                        if (this.SettingButton.GetComponent<RectTransform>() != null)
                        {
                            RectTransform settingRecTran = this.SettingButton.GetComponent<RectTransform>();
                            // Entering Swing shows the Train toggle, so both buttons drop by
                            // toggleHeight to sit below it, e.g. a Setting button at local y = 0
                            // moves to y = -44.5.
                            settingRecTran.localPosition -= new Vector3(0, toggleHeight, 0);
                        }

                        if (this.CommentsButton.GetComponent<RectTransform>() != null)
                        {
                            RectTransform commentsRecTran = this.CommentsButton.GetComponent<RectTransform>();
                            commentsRecTran.localPosition -= new Vector3(0, toggleHeight, 0);
                        }
                    }
                }
                else
                {
                    // Leaving Swing for Review or Compare undoes that shift with the same 44.5
                    // offset, e.g. y = -44.5 returns to y = 0, before the Train toggle is hidden.
                    if (this.prePageType == PageType.Swing)
                    {
                        //按钮上移一行
                        if (this.SettingButton.GetComponent<RectTransform>() != null)
                        {
                            RectTransform settingRecTran = this.SettingButton.GetComponent<RectTransform>();
                            settingRecTran.localPosition += new Vector3(0, toggleHeight, 0);
                        }

                        if (this.CommentsButton.GetComponent<RectTransform>() != null)
                        {
                            RectTransform commentsRecTran = this.CommentsButton.GetComponent<RectTransform>();
                            commentsRecTran.localPosition += new Vector3(0, toggleHeight, 0);
                        }
                    }
                    this.TrainToggle.gameObject.SetActive(false);
                }
                // Icons and toggle locks follow the currently open data type, which a page switch
                // alone does not change.
                this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);

                // The Comments button is shown only on Review; Swing and Compare hide it.
                if (MainUIContext.Instance.currentPage == PageType.Review)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(false);
                    }
                }
            }
            // Recorded for every page, including pages outside the three handled above.
            this.prePageType = pageType;
        }

        /// <summary>
        /// 修改当前显示数据类型
        /// </summary>
        void OnOpenTypeChange()
        {
            //设置显示挥杆棒还是体型
            SetCalcGraspClubeStyle();

            // Handedness is updated first on any page, since that method checks the page itself;
            // the icons are refreshed only on the three pages that show this menu.
            if (MainUIContext.Instance.currentPage == PageType.Swing
                || MainUIContext.Instance.currentPage == PageType.Review
                || MainUIContext.Instance.currentPage == PageType.Compare)
            {
                this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
            }
        }

        /// <summary>
        /// UI适配Toggle的Button
        /// </summary>
        public void SetButtonVis(bool state)
        {
            // True shows the swing icon and hides the 3D icon, false does the reverse; the
            // pitcher, blank and train icons are left as they are.
            this.swingButtonImage.gameObject.SetActive(state);
            this.screenButtonImage.gameObject.SetActive(!state);

            //锁机模式下挥杆棒页面不可切换
            if (ClientConfig.modelType != ModelType.Normal)
            {
                // Outside Normal model type the 3D Toggle component itself is disabled on the
                // Swing page only; this overload uses enabled, while the other overload uses
                // interactable.
                if (MainUIContext.Instance.currentPage == PageType.Swing)
                {
                    this.ScreenToggle.enabled = false;
                }
                else
                {
                    this.ScreenToggle.enabled = true;
                }
            }
            else
            {
                this.ScreenToggle.enabled = true;
            }
        }

        /// <summary>
        /// UI适配Toggle的Button
        /// </summary>
        /// <param name="openDataType"></param>
        public void SetButtonVis(OpenDataType openDataType)
        {
            switch (openDataType)
            {
                // Baseball and softball variants of a mode share one icon, and each listed case
                // shows exactly one of the five icons; a value not listed leaves icons and the
                // Setting button untouched.
                case OpenDataType.Swing:
                case OpenDataType.Swing_Softball:
                    this.swingButtonImage.gameObject.SetActive(true);
                    this.pitcherButtonImage.gameObject.SetActive(false);
                    this.screenButtonImage.gameObject.SetActive(false);
                    this.blankButtonImage.gameObject.SetActive(false);
                    this.trainButtonImage.gameObject.SetActive(false);
                    this.SettingButton.gameObject.SetActive(true);
                    break;
                case OpenDataType.Pitcher:
                case OpenDataType.Pitching_Softball:
                    this.swingButtonImage.gameObject.SetActive(false);
                    this.pitcherButtonImage.gameObject.SetActive(true);
                    this.screenButtonImage.gameObject.SetActive(false);
                    this.blankButtonImage.gameObject.SetActive(false);
                    this.trainButtonImage.gameObject.SetActive(false);
                    this.SettingButton.gameObject.SetActive(true);
                    break;
                case OpenDataType.Screens:
                case OpenDataType.Screen_Softball:
                    this.swingButtonImage.gameObject.SetActive(false);
                    this.pitcherButtonImage.gameObject.SetActive(false);
                    this.screenButtonImage.gameObject.SetActive(true);
                    this.blankButtonImage.gameObject.SetActive(false);
                    this.trainButtonImage.gameObject.SetActive(false);
                    this.SettingButton.gameObject.SetActive(true);
                    break;
                // Blank has a single data type with no softball variant.
                case OpenDataType.Blank:
                    this.swingButtonImage.gameObject.SetActive(false);
                    this.pitcherButtonImage.gameObject.SetActive(false);
                    this.screenButtonImage.gameObject.SetActive(false);
                    this.blankButtonImage.gameObject.SetActive(true);
                    this.trainButtonImage.gameObject.SetActive(false);
                    this.SettingButton.gameObject.SetActive(true);
                    break;
                case OpenDataType.Train:
                case OpenDataType.Train_Softball:
                    this.swingButtonImage.gameObject.SetActive(false);
                    this.pitcherButtonImage.gameObject.SetActive(false);
                    this.screenButtonImage.gameObject.SetActive(false);
                    this.blankButtonImage.gameObject.SetActive(false);
                    this.trainButtonImage.gameObject.SetActive(true);
                    // Train is the only mode that hides the Setting button.
                    this.SettingButton.gameObject.SetActive(false);
                    break;
            }

            // Outside Normal model type on the Swing page, the 3D, blank and train toggles become
            // non-interactable and their marks appear; swing and pitcher toggles are not touched,
            // so those two stay switchable.
            if (ClientConfig.modelType != ModelType.Normal)
            {
                if(MainUIContext.Instance.currentPage == PageType.Swing)
                {
                    this.ScreenToggle.interactable = false;
                    this.BlankToggle.interactable = false;
                    this.TrainToggle.interactable = false;

                    this.screenMark.gameObject.SetActive(true);
                    this.blankMark.gameObject.SetActive(true);
                    this.trainMark.gameObject.SetActive(true);
                }
                else
                {
                    this.ScreenToggle.interactable = true;
                    this.BlankToggle.interactable = true;
                    this.TrainToggle.interactable = true;

                    this.screenMark.gameObject.SetActive(false);
                    this.blankMark.gameObject.SetActive(false);
                    this.trainMark.gameObject.SetActive(false);
                }
            }
            else
            {
                // In Normal model type the three toggles are always unlocked and their marks
                // hidden, whatever the page.
                this.ScreenToggle.interactable = true;
                this.BlankToggle.interactable = true;
                this.TrainToggle.interactable = true;

                this.screenMark.gameObject.SetActive(false);
                this.blankMark.gameObject.SetActive(false);
                this.trainMark.gameObject.SetActive(false);
            }

            //目前空白界面没有功能,先隐藏
            if (this.BlankToggle != null)
            {
                // The Blank toggle is hidden on every call, after its interactable state was
                // already set above.
                this.BlankToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 设置显示挥杆棒还是体型
        /// </summary>
        void SetCalcGraspClubeStyle()
        {
            // Writes grasp_ClubeStyle only on the Swing page and only when a current user exists;
            // otherwise nothing changes.
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                //根据显示类别设置长短棒
                OpenDataType currentDataType = MainUIContext.Instance.CurrentOpenDataType;
                if (DataManager.Instance.CurrentApplyUser != null)
                {
                    // Pitcher data types take pitcher_Handedness; every other type, including
                    // Screens, Blank and Train, takes hitter_Handedness.
                    if(currentDataType == OpenDataType.Pitcher
                        || currentDataType == OpenDataType.Pitching_Softball)
                    {
                        DataManager.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle
                          = DataManager.Instance.CurrentApplyUser.userBaseInfo.pitcher_Handedness;
                    }
                    else
                    {
                        DataManager.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle
                          = DataManager.Instance.CurrentApplyUser.userBaseInfo.hitter_Handedness;
                    }
                }
            }
        }

        /// <summary>
        /// 点击挥杆菜单按钮
        /// </summary>
        /// <param name="state"></param>
        public void OnClickSwingMenuButton(bool state)
        {
            // Clicks are ignored while key points are being edited in the main UI's center area.
            bool isInKeyPointEditMode = ApplicationUI.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).centerUI.keyPointEditUI.CheckKeyPointEditState();
            if (isInKeyPointEditMode)
            {
                return;
            }

            //挥杆录制中和训练中禁止切换
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                // On the Swing page the switch is refused while the first G_PeopleList entry is
                // recording or while training is playing.
                if (PeopleMag.Instance.G_PeopleList[0] != null
                    && PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
                {
                    return;
                }

                if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    return;
                }
            }

            // A Toggle also calls this with false when switched off, which does nothing past the
            // guards. The handedness call below runs before CurrentOpenDataType is reassigned, so
            // it sees the previous type; OnOpenTypeChange calls it again when the message arrives.
            if (state)
            {
                //设置显示挥杆棒还是体型
                SetCalcGraspClubeStyle();

                //设置主界面显示状态
                if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing
                    && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
                {
                    // PeopleMag is cleared only when the mode actually changes, so clicking the
                    // already selected swing toggle keeps the current people.
                    PeopleMag.Instance.Clear();
                    // Student selects the baseball type and Student_Softball the softball type;
                    // any other user type leaves CurrentOpenDataType unchanged, while the graph
                    // menu and icons are still reset.
                    if (It.ConfigData.userType == UserType.Student)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Swing;
                    }
                    else if (It.ConfigData.userType == UserType.Student_Softball)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Swing_Softball;
                    }
                    GraphContext.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
                    this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
                }

                //刷新显示棒状图（如果体型设置页开着则按已勾选选项刷新）
                ShowBodySettingController showBodySettingControler = ApplicationUI.Instance.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
                // With no settings window object, clubs are shown for both people; otherwise the
                // stored flag at index 17 of displayValuesToggles1 decides for both.
                if (showBodySettingControler == null)
                {
                    PeopleMag.Instance.FirstPeople.ShowClub(true);
                    PeopleMag.Instance.SecondPeople.ShowClub(true);
                }
                else
                {
                    bool showClubStyle = SettingControlProcess.Instance.displayValuesToggles1[17];
                    PeopleMag.Instance.FirstPeople.ShowClub(showClubStyle);
                    PeopleMag.Instance.SecondPeople.ShowClub(showClubStyle);
                }

                // Shown on Review, hidden on every other page.
                if (MainUIContext.Instance.currentPage == PageType.Review)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(false);
                    }
                }
                // The body-line canvas is toggled on every accepted click, whether or not the data
                // type changed.
                StartCoroutine(refreshBodyLineText());
            }
        }

        /// <summary>
        /// 刷新体型线条文本显示所在的Canvas
        /// </summary>
        /// <returns></returns>
        IEnumerator refreshBodyLineText()
        {
            // Looks up the first Canvas under CameraArea_01 of the main UI; with none found the
            // coroutine ends at once.
            MainUI _mainUI = ApplicationUI.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI);
            Canvas _canvas = _mainUI.centerUI.CameraArea_01.GetComponentInChildren<Canvas>();
            if (_canvas != null)
            {
                _canvas.enabled = false;
                // Unity treats a yielded int as a one-frame wait, so the canvas is off for a
                // single frame before being re-enabled.
                yield return 10;
                _canvas.enabled = true;
            }
        }

        /// <summary>
        /// 点击投手菜单按钮
        /// </summary>
        /// <param name="state"></param>
        public void OnClickPitcherMenuButton(bool state)
        {
            bool isInKeyPointEditMode = ApplicationUI.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).centerUI.keyPointEditUI.CheckKeyPointEditState();
            if (isInKeyPointEditMode)
            {
                return;
            }

            //挥杆录制中和训练中禁止切换
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (PeopleMag.Instance.G_PeopleList[0] != null
                    && PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
                {
                    return;
                }

                if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    return;
                }
            }

            // Same flow as the swing handler, but for Pitcher and Pitching_Softball, with clubs
            // always hidden.
            if (state)
            {
                //设置显示挥杆棒还是体型
                SetCalcGraspClubeStyle();

                //设置界面状态
                if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Pitcher
                    && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Pitching_Softball)
                {
                    // Cleared only on a real change of mode; Student maps to Pitcher and
                    // Student_Softball to Pitching_Softball.
                    PeopleMag.Instance.Clear();
                    if (It.ConfigData.userType == UserType.Student)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Pitcher;
                    }
                    else if (It.ConfigData.userType == UserType.Student_Softball)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Pitching_Softball;
                    }
                    GraphContext.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
                    this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
                }

                //关闭显示棒状图
                PeopleMag.Instance.FirstPeople.ShowClub(false);
                // Clubs are hidden for both people regardless of the settings window.
                PeopleMag.Instance.SecondPeople.ShowClub(false);

                if (MainUIContext.Instance.currentPage == PageType.Review)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(false);
                    }
                }
                StartCoroutine(refreshBodyLineText());
            }
        }

        /// <summary>
        /// 点击3D菜单按钮
        /// </summary>
        /// <param name="state"></param>
        public void OnClickScreenMenuButton(bool state)
        {
            bool isInKeyPointEditMode = ApplicationUI.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).centerUI.keyPointEditUI.CheckKeyPointEditState();
            if (isInKeyPointEditMode)
            {
                return;
            }

            //挥杆录制中禁止切换
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (PeopleMag.Instance.G_PeopleList[0] != null
                    && PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
                {
                    return;
                }

                if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    return;
                }
            }

            if (state)
            {
                //设置显示挥杆棒还是体型
                SetCalcGraspClubeStyle();

                //设置界面状态
                if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Screens
                    && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Screen_Softball)
                {
                    // Student and Student_Softball pick Screens and Screen_Softball respectively;
                    // other user types keep the current type.
                    PeopleMag.Instance.Clear();
                    if (It.ConfigData.userType == UserType.Student)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Screens;
                    }
                    else if (It.ConfigData.userType == UserType.Student_Softball)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Screen_Softball;
                    }
                    // The 3D mode is the only one that selects Screens3DBox; the swing, pitcher
                    // and blank handlers choose Curve.
                    GraphContext.Instance.CurrentGraphMenuType = GraphMenuType.Screens3DBox;
                    this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
                }

                //关闭显示棒状图
                PeopleMag.Instance.FirstPeople.ShowClub(false);
                PeopleMag.Instance.SecondPeople.ShowClub(false);

                // Hides Comments on Swing and Compare and shows it on Review; on any other page
                // its visibility stays as it was.
                if (MainUIContext.Instance.currentPage == PageType.Swing
                    || MainUIContext.Instance.currentPage == PageType.Compare)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(false);
                    }
                }
                else if(MainUIContext.Instance.currentPage == PageType.Review)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(true);
                    }
                }
                StartCoroutine(refreshBodyLineText());
            }
        }

        /// <summary>
        /// 点击训练菜单按钮
        /// </summary>
        /// <param name="state"></param>
        public void OnClickTrainMenuButton(bool state)
        {
            //挥杆录制中禁止切换
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                // Unlike the swing, pitcher and 3D handlers, this one has no key-point edit check
                // before switching.
                if (PeopleMag.Instance.G_PeopleList[0] != null
                    && PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
                {
                    return;
                }

                if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    return;
                }
            }

            if (state)
            {
                //设置显示挥杆棒还是体型
                SetCalcGraspClubeStyle();

                //设置界面状态
                if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Train
                    && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Train_Softball)
                {
                    PeopleMag.Instance.Clear();
                    if (It.ConfigData.userType == UserType.Student)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Train;
                    }
                    else if (It.ConfigData.userType == UserType.Student_Softball)
                    {
                        MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Train_Softball;
                    }
                    // The graph menu type is left as it was, and the body-line canvas is not
                    // refreshed in this handler.
                    this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
                }

                //关闭显示棒状图
                PeopleMag.Instance.FirstPeople.ShowClub(false);
                PeopleMag.Instance.SecondPeople.ShowClub(false);

                // Comments is hidden on every page once training mode is chosen.
                if (CommentsButton != null)
                {
                    CommentsButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 点击空白菜单按钮
        /// </summary>
        /// <param name="state"></param>
        public void OnClickBlankMenuButton(bool state)
        {
            //挥杆录制中禁止切换
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (PeopleMag.Instance.G_PeopleList[0] != null
                    && PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
                {
                    return;
                }

                if (MainUIContext.Instance.PlayerTrainState == PlayerTrainState.Play)
                {
                    return;
                }
            }

            if (state)
            {
                //设置显示挥杆棒还是体型
                SetCalcGraspClubeStyle();

                //设置界面状态
                if (MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Blank)
                {
                    // Blank ignores the user type and always sets OpenDataType.Blank with the
                    // Curve graph menu.
                    PeopleMag.Instance.Clear();
                    MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Blank;
                    GraphContext.Instance.CurrentGraphMenuType = GraphMenuType.Curve;
                    this.SetButtonVis(MainUIContext.Instance.CurrentOpenDataType);
                }

                //关闭显示棒状图
                PeopleMag.Instance.FirstPeople.ShowClub(false);
                PeopleMag.Instance.SecondPeople.ShowClub(false);

                // Same page rule as the 3D handler: hidden on Swing and Compare, shown on Review,
                // unchanged elsewhere.
                if (MainUIContext.Instance.currentPage == PageType.Swing
                    || MainUIContext.Instance.currentPage == PageType.Compare)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(false);
                    }
                }
                else if (MainUIContext.Instance.currentPage == PageType.Review)
                {
                    if (CommentsButton != null)
                    {
                        CommentsButton.gameObject.SetActive(true);
                    }
                }
                StartCoroutine(refreshBodyLineText());
            }
        }

        /// <summary>
        /// 点击设置菜单按钮
        /// </summary>
        public void OnClickSettingButton()
        {
            //挥杆打点
            if(CameraMag.Instance.ShowBodyType == ShowBodyEnum.Hand)
            {
                // While ShowBodyType is Hand a prompt is shown instead, and the settings window
                // stays closed.
                PromptManager.Instance.ShowPrompt(5031, null, null, null, new object[0]);
                return;
            }

            // Opens the settings window with the ZOOM show effect.
            ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.ZOOM, true, false);
        }

        /// <summary>
        /// 点击评论按钮
        /// </summary>
        public void OnClickCommentsButton()
        {
            //挥杆数据
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
            {
                // Swing, Blank and Pitcher types set the edit type to Normal before adding a new
                // tag; Train types match neither branch, so the click does nothing.
                CommentTagMag.Instance.commentEditType = CommentEditType.Normal;
                CommentTagMag.Instance.AddNewTag();
            }
            //3D数据
            else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
            {
                // 3D data adds a test tag and leaves commentEditType as it was.
                CommentTagMag.Instance.AddTestTag();
            }
        }
    }
}
