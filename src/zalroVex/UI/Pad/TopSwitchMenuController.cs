/*
 * Chooses which of four lazily loaded panels (graph, senser, screen and train) appears under the
 * top switch of a right-hand UI, and slides and re-anchors the container that holds them. Start
 * subscribes to Messenger events for data-type, view-type, player-state, club-data and layout
 * changes, and Destory removes the same six subscriptions when the object is destroyed.
 * OnOpenDataChange and RefreshSwingMenuUI read the page and open data type from MainUIContext and
 * the chosen tab from SenserContext. They then show or hide panels, set RightUIContext's layout,
 * and call SetAnchor and Extend. Extend tweens the container sideways, wrapped in MOVING and END
 * broadcasts, and uses isMove to refuse a new move until the last one ends.
 */
using Client.Skin;
using Client.Utils;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class TopSwitchMenuController : MonoBehaviour
    {
        /// <summary>
        /// Container that SetAnchor re-anchors and resizes and that Extend slides along local X.
        /// </summary>
        public RectTransform offset;
        /// <summary>
        /// The click handlers keep one of these two toggles on and make the selected one
        /// non-interactable, so it cannot be clicked off; only the other toggle can switch away.
        /// </summary>
        public Toggle sensorsToggle;
        public Toggle graphToggle;
        /// <summary>
        /// Parent transforms passed to LoadUI when each panel is first created; andchor_screen and
        /// andchor_train serve the screen and train panels.
        /// </summary>
        public RectTransform anchor_sensor;
        public RectTransform anchor_graph;
        public RectTransform andchor_screen;
        public RectTransform andchor_train;
        /// <summary>
        /// Disabled when Review or Compare switch to Blank data, and re-enabled by any non-blank
        /// data type or by a page refresh.
        /// </summary>
        public Button ExtendButton;

        private GraphController _graphUI;
        /// <summary>
        /// Loads the graph panel under anchor_graph on first read. Unity's overloaded null check
        /// also treats a destroyed object as null, so a read after destruction loads it again. Much
        /// of the class tests _graphUI first so that merely checking the panel does not force a
        /// load.
        /// </summary>
        public GraphController graphUI
        {
            get
            {
                if (_graphUI == null)
                {
                    _graphUI = ApplicationUI.Instance.LoadUI<GraphController>(WINDOWOBJECT_TYPE.IP_GRAPH, anchor_graph);
                }
                return _graphUI;
            }
            set { _graphUI = value; }
        }

        /// <summary>
        /// Same lazy pattern as graphUI, loading the senser panel under anchor_sensor.
        /// </summary>
        private SenserController _senserUI;
        public SenserController senserUI
        {
            get
            {
                if (_senserUI == null)
                {
                    _senserUI = ApplicationUI.Instance.LoadUI<SenserController>(WINDOWOBJECT_TYPE.IP_SENSORSTATUSUI, anchor_sensor);
                }
                return _senserUI;
            }
            set { _senserUI = value; }
        }

        /// <summary>
        /// Same lazy pattern, loading the screen panel under andchor_screen.
        /// </summary>
        private ScreenDataUI _screenUI;
        public ScreenDataUI screenUI
        {
            get
            {
                if (_screenUI == null)
                {
                    _screenUI = ApplicationUI.Instance.LoadUI<ScreenDataUI>(WINDOWOBJECT_TYPE.IP_SCREENDATAUI, andchor_screen);
                }
                return _screenUI;
            }
            set { _screenUI = value; }
        }

        /// <summary>
        /// Same lazy pattern, loading the train panel under andchor_train.
        /// </summary>
        private TrainDataUI _trainUI;
        public TrainDataUI trainUI
        {
            get
            {
                if (_trainUI == null)
                {
                    _trainUI = ApplicationUI.Instance.LoadUI<TrainDataUI>(WINDOWOBJECT_TYPE.IP_TRAINDATAUI, andchor_train);
                }
                return _trainUI;
            }
            set { _trainUI = value; }
        }

        /// <summary>
        /// Data type seen at the end of the previous OnOpenDataChange. When it is Blank, the next
        /// non-blank change restores the saved show mode. Both fields read the context singletons
        /// when the component is constructed.
        /// </summary>
        private OpenDataType prevDataType = MainUIContext.Instance.CurrentOpenDataType;
        /// <summary>
        /// Show mode saved when Review or Compare switch to Blank data, and broadcast again when
        /// real data opens.
        /// </summary>
        private RIGHTSHOWMODE rightshowmode = RightUIContext.Instance.currentShowMode;



        /// <summary>
        /// Registers six handlers; Destory removes each one again using the same event name and
        /// method.
        /// </summary>
        void Start()
        {
            Messenger.AddListener("m_evt_simpleshowtype_change", OnSimpleGraphViewChange);
            Messenger.AddListener("m_evt_compare_showtype_change", OnCompareGraphViewChange);
            Messenger.AddListener(Event_DefineAllEnum.m_ui_evt_mainui_current_opendatatype_changed.ToString(), OnOpenDataChange);
            Messenger<People>.AddListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
            Messenger<People>.AddListener("m_evt_people_current_swingclubdata_change", OnCurrentSwingClubDataChange);

            Messenger.AddListener(Event_DefineAllEnum.m_ui_evt_current_rightlayout_changed.ToString(), OnLayoutChange);
        }

        void OnDestroy()
        {
            Destory();
        }

        /// <summary>
        /// Unity only calls a method named OnDestroy, which forwards to this method.
        /// </summary>
        void Destory()
        {
            Messenger.RemoveListener("m_evt_simpleshowtype_change", OnSimpleGraphViewChange);
            Messenger.RemoveListener("m_evt_compare_showtype_change", OnCompareGraphViewChange);
            Messenger<People>.RemoveListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
            Messenger<People>.RemoveListener("m_evt_people_current_swingclubdata_change", OnCurrentSwingClubDataChange);
            Messenger.RemoveListener(Event_DefineAllEnum.m_ui_evt_current_rightlayout_changed.ToString(), OnLayoutChange);
            Messenger.RemoveListener(Event_DefineAllEnum.m_ui_evt_mainui_current_opendatatype_changed.ToString(), OnOpenDataChange);
        }

        /// <summary>
        /// Rotates the arrow to 0 degrees when the mode is EXTEND and to 180 when it is MINI; any
        /// other mode leaves the arrow as it is.
        /// </summary>
        private void OnLayoutChange()
        {
            if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
            {
                extendJiantouImage.eulerAngles = new Vector3(0, 0, 0);
            }
            else if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.MINI)
            {
                extendJiantouImage.eulerAngles = new Vector3(0, 0, 180);
            }
        }

        /// <summary>
        /// Forwards the club data only when this object is active and the graph panel already
        /// exists, is enabled and is active, so this event never triggers a load.
        /// </summary>
        void OnCurrentSwingClubDataChange(People people)
        {
            if (gameObject.activeSelf)
            {
                if (_graphUI != null && _graphUI.enabled && _graphUI.gameObject.activeSelf)
                {
                    graphUI.OnCurrentSwingClubDataChange(people);
                }
            }
        }

        /// <summary>
        /// Refreshes the menu only when the main person enters ReadyToRecord on the Swing page with
        /// Swing or Swing_Softball data open. Other people, states, pages and data types are
        /// ignored.
        /// </summary>
        void OnPlayerStateChange(People _people)
        {
            PageType currentPage = MainUIContext.Instance.currentPage;
            OpenDataType currentSelectDataType = MainUIContext.Instance.CurrentOpenDataType;
            if (_people.IsMain)
            {
                if (_people.playerState == PlayerState.ReadyToRecord && currentPage == PageType.Swing)
                {
                    if (currentSelectDataType == OpenDataType.Swing || currentSelectDataType == OpenDataType.Swing_Softball)
                    {
                        StartCoroutine(RefreshSwingMenuUI());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the panels for the newly opened data type. The three non-blank groups follow
        /// one pattern: re-enable the extend button and graph toggle, restore the saved show mode
        /// if the data was Blank before, force layout 1 on Swing or Review while extended, then
        /// show the panel that matches the selected tab.
        /// </summary>
        private void OnOpenDataChange()
        {
            OpenDataType currentSelectDataType = MainUIContext.Instance.CurrentOpenDataType;
            PageType currentPage = MainUIContext.Instance.currentPage;
            if (currentSelectDataType == OpenDataType.Swing || currentSelectDataType == OpenDataType.Pitcher || currentSelectDataType == OpenDataType.Swing_Softball || currentSelectDataType == OpenDataType.Pitching_Softball)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                if (!graphToggle.gameObject.activeSelf)
                {
                    graphToggle.gameObject.SetActive(true);
                }

                // This runs only when leaving Blank: it broadcasts the remembered mode and, if
                // that mode was EXTEND, slides the container back open, with Review also reset to
                // LAYOUT_1.
                if (prevDataType == OpenDataType.Blank)
                {
                    RightUIContext.Instance.BroadCastCurrentShowMode(rightshowmode, RIGHTUIMOVESTATE.START);
                    if (rightshowmode == RIGHTSHOWMODE.EXTEND)
                    {
                        if (currentPage == PageType.Review)
                        {
                            RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                        }
                        Extend(true);
                    }
                }

                // While extended on Swing or Review, the container goes back to the 360-wide
                // anchor and LAYOUT_1 whatever the layout was before. A later Extend(false)
                // therefore slides it by 360.
                if (currentPage == PageType.Swing || currentPage == PageType.Review)
                {
                    if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
                    {
                        SetAnchor(1);
                        RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                    }
                }
                // On the Graph tab the graph panel is shown and refreshed. On the other tab the
                // graph is cleared and hidden and the senser panel refreshed, but the senser panel
                // is not re-activated here.
                if (SenserContext.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Graph)
                {
                    graphUI.gameObject.SetActive(true);
                    graphUI.RefreshUI();
                    if (_screenUI != null && _screenUI.enabled)
                    {
                        screenUI.gameObject.SetActive(false);
                    }
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (_graphUI != null && _graphUI.enabled)
                    {
                        graphUI.Clear();
                        graphUI.gameObject.SetActive(false);
                    }
                    if (_screenUI != null && _screenUI.enabled)
                    {
                        screenUI.gameObject.SetActive(false);
                    }
                    senserUI.RefreshUI();
                }
                // Reading screenUI here loads the screen panel if it does not exist yet. For every
                // data type in this group it is then hidden and its leftover screen data cleared.
                screenUI.gameObject.SetActive(false);
                screenUI.ClearRemainScreenData();

                if (_trainUI != null && _trainUI.enabled)
                {
                    trainUI.gameObject.SetActive(false);
                }
            }
            else if (currentSelectDataType == OpenDataType.Screens || currentSelectDataType == OpenDataType.Screen_Softball)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                if (!graphToggle.gameObject.activeSelf)
                {
                    graphToggle.gameObject.SetActive(true);
                }

                if (prevDataType == OpenDataType.Blank)
                {
                    RightUIContext.Instance.BroadCastCurrentShowMode(rightshowmode, RIGHTUIMOVESTATE.START);
                    if (rightshowmode == RIGHTSHOWMODE.EXTEND)
                    {
                        if (currentPage == PageType.Review)
                        {
                            RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                        }
                        Extend(true);
                    }
                }

                if (currentPage == PageType.Swing || currentPage == PageType.Review)
                {
                    if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
                    {
                        SetAnchor(1);
                        RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                    }
                }

                // Screens data never uses the graph panel, so the graph is cleared and hidden
                // before the tab choice.
                if (_graphUI != null && _graphUI.enabled)
                {
                    graphUI.Clear();
                    graphUI.gameObject.SetActive(false);
                }
                if (_trainUI != null && _trainUI.enabled)
                {
                    trainUI.gameObject.SetActive(false);
                }

                // In this group, the tab that is not Sensors shows the screen panel instead of the
                // graph.
                if (SenserContext.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Sensors)
                {
                    senserUI.gameObject.SetActive(true);
                    senserUI.RefreshUI();
                    screenUI.gameObject.SetActive(false);
                }
                else
                {
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    screenUI.gameObject.SetActive(true);
                    screenUI.RefreshUI();
                }
            }
            else if (currentSelectDataType == OpenDataType.Blank)
            {
                // On Swing the graph tab is hidden and the sensors toggle forced on. Its handler
                // is then called directly, so the senser panel shows even if the toggle was
                // already on.
                if (currentPage == PageType.Swing)
                {
                    graphToggle.gameObject.SetActive(false);
                    graphToggle.isOn = false;
                    sensorsToggle.isOn = true;
                    OnClickSensorToggle(true);
                }
                else if (currentPage == PageType.Review || currentPage == PageType.Compare)
                {
                    // Review and Compare save the current mode in rightshowmode, collapse to MINI
                    // and lock the extend button until real data opens. Other pages do nothing for
                    // Blank.
                    rightshowmode = RightUIContext.Instance.currentShowMode;
                    RightUIContext.Instance.BroadCastCurrentShowMode(RIGHTSHOWMODE.MINI, RIGHTUIMOVESTATE.START);
                    Extend(false);
                    if (ExtendButton.interactable)
                    {
                        ExtendButton.interactable = false;
                    }
                }
            }
            else if (currentSelectDataType == OpenDataType.Train || currentSelectDataType == OpenDataType.Train_Softball)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                if (!graphToggle.gameObject.activeSelf)
                {
                    graphToggle.gameObject.SetActive(true);
                }

                if (prevDataType == OpenDataType.Blank)
                {
                    RightUIContext.Instance.BroadCastCurrentShowMode(rightshowmode, RIGHTUIMOVESTATE.START);
                    if (rightshowmode == RIGHTSHOWMODE.EXTEND)
                    {
                        if (currentPage == PageType.Review)
                        {
                            RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                        }
                        Extend(true);
                    }
                }

                if (currentPage == PageType.Swing || currentPage == PageType.Review)
                {
                    if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
                    {
                        SetAnchor(1);
                        RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                    }
                }
                if (_graphUI != null && _graphUI.enabled)
                {
                    graphUI.Clear();
                    graphUI.gameObject.SetActive(false);
                }
                // Uses the screenUI property, so the screen panel is loaded here if it does not
                // exist before it is hidden.
                if (screenUI != null && screenUI.enabled)
                {
                    screenUI.gameObject.SetActive(false);
                }
                // In this group, the tab that is not Sensors shows the train panel.
                if (SenserContext.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Sensors)
                {
                    senserUI.gameObject.SetActive(true);
                    senserUI.RefreshUI();
                    trainUI.gameObject.SetActive(false);
                }
                else
                {
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    trainUI.gameObject.SetActive(true);
                    trainUI.RefreshUI();
                }
            }

            // Recorded last, so the Blank checks above compare against the type that was open
            // before this change.
            prevDataType = MainUIContext.Instance.CurrentOpenDataType;
        }

        /// <summary>
        /// Maps the simple graph view to a container size: Verticel gives anchor 1 and LAYOUT_1,
        /// BigAndHorizontal gives anchor 2 and LAYOUT_2, FullScreen gives anchor 3 and LAYOUT_3.
        /// The sensors toggle appears only for Verticel on the Swing page. The arrow rotation is
        /// then matched to the current show mode.
        /// </summary>
        private void OnSimpleGraphViewChange()
        {
            SimpleShowType simpleShowType = GraphContext.Instance.CurrentSimpleShowType;
            if (simpleShowType == SimpleShowType.Verticel)
            {
                SetAnchor(1);
                if (MainUIContext.Instance.currentPage == PageType.Swing)
                {
                    sensorsToggle.gameObject.SetActive(true);
                    graphToggle.gameObject.SetActive(true);
                }
                else
                {
                    sensorsToggle.gameObject.SetActive(false);
                    graphToggle.gameObject.SetActive(true);
                }
                SetToggleVis(graphToggle);
                SetToggleVis(sensorsToggle);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
            }
            else if (simpleShowType == SimpleShowType.BigAndHorizontal)
            {
                sensorsToggle.gameObject.SetActive(false);
                graphToggle.gameObject.SetActive(true);
                SetToggleVis(graphToggle);
                SetAnchor(2);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_2;
            }
            else if (simpleShowType == SimpleShowType.FullScreen)
            {
                sensorsToggle.gameObject.SetActive(false);
                graphToggle.gameObject.SetActive(true);
                SetToggleVis(sensorsToggle);
                SetAnchor(3);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_3;
            }
            if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
            {
                extendJiantouImage.eulerAngles = new Vector3(0, 0, 0);
            }
            else if (RightUIContext.Instance.currentShowMode == RIGHTSHOWMODE.MINI)
            {
                extendJiantouImage.eulerAngles = new Vector3(0, 0, 180);
            }
        }

        /// <summary>
        /// Compare views use only the wider anchors: Verticel maps to 2 and Big to 3. Any other
        /// value leaves the anchor and layout unchanged.
        /// </summary>
        private void OnCompareGraphViewChange()
        {
            CompareShowType compareShowType = GraphContext.Instance.CurrentCompareShowType;
            if (compareShowType == CompareShowType.Verticel)
            {
                SetAnchor(2);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_2;
            }
            else if (compareShowType == CompareShowType.Big)
            {
                SetAnchor(3);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_3;
            }
        }

        /// <summary>
        /// Selecting sensors records the Sensors tab, hides whichever of the graph, screen and
        /// train panels exist, and shows the senser panel, loading it if needed. It then locks the
        /// sensors toggle. A false value only recolours the toggle text.
        /// </summary>
        public void OnClickSensorToggle(bool isOn)
        {
            Debug.LogError("OnClickSensorChange :" + isOn);
            if (isOn)
            {
                SenserContext.Instance.CurrenTopSwitchMenuType = TopSwitchMenuEnum.Sensors;
                if (_graphUI != null && _graphUI.enabled)
                {
                    graphUI.gameObject.SetActive(false);
                }
                if (_screenUI != null && _screenUI.enabled)
                {
                    screenUI.gameObject.SetActive(false);
                }
                if (_trainUI != null && _trainUI.enabled)
                {
                    trainUI.gameObject.SetActive(false);
                }
                senserUI.gameObject.SetActive(true);
                senserUI.RefreshUI();
                graphToggle.interactable = true;
                // In Unity UI, assigning isOn raises onValueChanged when the value actually
                // changes, so any handler wired to these toggles runs as well.
                graphToggle.isOn = false;
                sensorsToggle.interactable = false;
                sensorsToggle.isOn = true;
            }
            SetToggleVis(sensorsToggle);
        }

        /// <summary>
        /// Selecting graph records the Graph tab and shows the panel that fills that tab for the
        /// open data type: the graph for Swing and Pitcher types, the screen panel for Screens
        /// types and the train panel for Train types. For any other data type no panel changes, but
        /// the toggles still flip.
        /// </summary>
        public void OnClickGraphToggle(bool state)
        {
            Debug.LogError("OnClickGraphToggle :" + state);
            if (state)
            {
                SenserContext.Instance.CurrenTopSwitchMenuType = TopSwitchMenuEnum.Graph;
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                {
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    graphUI.gameObject.SetActive(true);
                    graphUI.RefreshUI();
                }
                else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    screenUI.gameObject.SetActive(true);
                    screenUI.RefreshUI();

                }
                else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
                {
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    trainUI.gameObject.SetActive(true);
                    trainUI.RefreshUI();
                }
                graphToggle.interactable = false;
                graphToggle.isOn = true;
                sensorsToggle.interactable = true;
                sensorsToggle.isOn = false;

            }
            SetToggleVis(graphToggle);
        }

        /// <summary>
        /// Only sets GraphContext's menu type; nothing on this controller changes.
        /// </summary>
        public void OnClickScreenDataButton()
        {
            GraphContext.Instance.CurrentGraphMenuType = GraphMenuType.Screens3DBox;
        }

        /// <summary>
        /// Switches between MINI and EXTEND. The new mode is broadcast with START before Extend
        /// slides the container. Any other mode does nothing.
        /// </summary>
        public void OnClickExtendButton()
        {
            RIGHTSHOWMODE currentRIGHTSHOWMODE = RightUIContext.Instance.currentShowMode;
            if (currentRIGHTSHOWMODE == RIGHTSHOWMODE.MINI)
            {
                RightUIContext.Instance.BroadCastCurrentShowMode(RIGHTSHOWMODE.EXTEND, RIGHTUIMOVESTATE.START);
                Extend(true);
            }
            else if (currentRIGHTSHOWMODE == RIGHTSHOWMODE.EXTEND)
            {
                RightUIContext.Instance.BroadCastCurrentShowMode(RIGHTSHOWMODE.MINI, RIGHTUIMOVESTATE.START);
                Extend(false);
            }
        }

        /// <summary>
        /// StartCoroutine runs RefreshSwingMenuUI at once up to its first yield, and the coroutine
        /// yields only at its end, so the whole refresh finishes within this call.
        /// </summary>
        public void RefreshUI()
        {
            StartCoroutine(RefreshSwingMenuUI());
        }

        /// <summary>
        /// Resets the menu for the current page. The show mode is forced to EXTEND, and the layout
        /// and anchor are picked per page: 1 for Swing and Review, 2 for Compare. Swing works with
        /// the sensors toggle and Review and Compare with the graph toggle. Any other page changes
        /// nothing.
        /// </summary>
        private IEnumerator RefreshSwingMenuUI()
        {
            PageType currentPage = MainUIContext.Instance.currentPage;
            if (currentPage == PageType.Swing)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                RightUIContext.Instance.SetCurrentShowMode(RIGHTSHOWMODE.EXTEND);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                sensorsToggle.gameObject.SetActive(true);
                graphToggle.gameObject.SetActive(true);
                graphToggle.interactable = true;
                sensorsToggle.interactable = false;
                // If the sensors toggle is already on, the senser panel is shown here, the graph
                // panel is destroyed and hidden, and the screen and train panels are hidden.
                if (sensorsToggle.isOn)
                {
                    SenserContext.Instance.CurrenTopSwitchMenuType = TopSwitchMenuEnum.Sensors;
                    if (_graphUI != null && _graphUI.enabled)
                    {
                        graphUI.Destroy();
                        graphUI.gameObject.SetActive(false);
                    }
                    senserUI.gameObject.SetActive(true);
                    senserUI.RefreshUI();

                    if (_screenUI != null && _screenUI.enabled)
                    {
                        screenUI.gameObject.SetActive(false);
                    }
                    if (_trainUI != null && _trainUI.enabled)
                    {
                        trainUI.gameObject.SetActive(false);
                    }
                    graphToggle.isOn = false;
                    SetToggleVis(graphToggle);
                    SetToggleVis(sensorsToggle);
                }
                else
                {
                    // Only the toggle state changes here. No panel is shown or hidden in this
                    // branch unless a listener on the toggle reacts.
                    sensorsToggle.isOn = true;
                }
                SetAnchor(1);
            }
            else if (currentPage == PageType.Review)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                RightUIContext.Instance.SetCurrentShowMode(RIGHTSHOWMODE.EXTEND);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_1;
                // Review shows only the graph toggle, and neither toggle can be clicked.
                sensorsToggle.gameObject.SetActive(false);
                graphToggle.gameObject.SetActive(true);
                graphToggle.interactable = false;
                sensorsToggle.interactable = false;

                if (graphToggle.isOn)
                {
                    SenserContext.Instance.CurrenTopSwitchMenuType = TopSwitchMenuEnum.Graph;
                    graphUI.gameObject.SetActive(true);
                    graphUI.RefreshUI();
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    if (_screenUI != null && _screenUI.enabled)
                    {
                        screenUI.gameObject.SetActive(false);
                    }
                    if (_trainUI != null && _trainUI.enabled)
                    {
                        trainUI.gameObject.SetActive(false);
                    }
                    SetToggleVis(graphToggle);
                    SetToggleVis(sensorsToggle);
                }
                else
                {
                    graphToggle.isOn = true;
                }
                SetAnchor(1);
            }
            else if (currentPage == PageType.Compare)
            {
                if (!ExtendButton.interactable)
                {
                    ExtendButton.interactable = true;
                }
                RightUIContext.Instance.SetCurrentShowMode(RIGHTSHOWMODE.EXTEND);
                // Compare uses LAYOUT_2 and anchor 2, the container 540 units wide.
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_2;
                sensorsToggle.gameObject.SetActive(false);
                graphToggle.gameObject.SetActive(true);
                graphToggle.interactable = false;
                sensorsToggle.interactable = true;

                if (graphToggle.isOn)
                {
                    SenserContext.Instance.CurrenTopSwitchMenuType = TopSwitchMenuEnum.Graph;
                    graphUI.gameObject.SetActive(true);
                    graphUI.RefreshUI();
                    if (_senserUI != null && _senserUI.enabled)
                    {
                        senserUI.gameObject.SetActive(false);
                    }
                    if (_screenUI != null && _screenUI.enabled)
                    {
                        screenUI.gameObject.SetActive(false);
                    }
                    if (_trainUI != null && _trainUI.enabled)
                    {
                        trainUI.gameObject.SetActive(false);
                    }
                }
                else
                {
                    graphToggle.isOn = true;
                }
                SetAnchor(2);
            }
            yield break;
        }

        /// <summary>
        /// Clears the graph only on the Users or Tutorial page and only if the graph already
        /// exists; it reads _graphUI, so no load is triggered.
        /// </summary>
        public void Clear()
        {
            PageType currentPage = MainUIContext.Instance.currentPage;
            if (currentPage == PageType.Users || currentPage == PageType.Tutorial)
            {
                if (_graphUI != null && _graphUI.enabled)
                {
                    _graphUI.Clear();
                }
            }
        }

        /// <summary>
        /// Same guard as Clear, but calls the graph's Destroy instead.
        /// </summary>
        public void Destroy()
        {
            PageType currentPage = MainUIContext.Instance.currentPage;
            if (currentPage == PageType.Users || currentPage == PageType.Tutorial)
            {
                if (_graphUI != null && _graphUI.enabled)
                {
                    _graphUI.Destroy();
                }
            }
        }

        /// <summary>
        /// Colours the Text found under the toggle's graphic with the skin colour
        /// RightUI.TopToggle_Text. A toggle with no graphic, or a graphic with no Text beneath it,
        /// is left unchanged.
        /// </summary>
        private void SetToggleVis(Toggle toggle)
        {
            Graphic _graphic = toggle.graphic;
            if (_graphic != null)
            {
                Text _grapicText = _graphic.GetComponentInChildren<Text>();
                if (_grapicText != null)
                {
                    if (toggle.isOn)
                    {
                        _grapicText.color = SkinCommon.GetColor("RightUI.TopToggle_Text");
                    }
                    else
                    {
                        _grapicText.color = SkinCommon.GetColor("RightUI.TopToggle_Text");
                    }
                }
            }
        }

        /// <summary>
        /// Arrow image: rotated to 0 when extended and 180 when mini by OnLayoutChange,
        /// OnSimpleGraphViewChange and the tween callbacks in Extend.
        /// </summary>
        public RectTransform extendJiantouImage;

        /// <summary>
        /// True while a slide tween runs. It is set before the tween starts and cleared in
        /// OnShowPositionFinished, so Extend ignores calls during the 0.2 second move.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Slides the container along local X over 0.2 seconds: opening moves it to 0, closing
        /// moves it by the width SetAnchor gave the current layout. Extend does not change the show
        /// mode itself; callers broadcast the new mode before calling it.
        /// </summary>
        public void Extend(bool state)
        {
            if (isMove)
            {
                return;
            }
            float offsetX;
            if (state)
            {
                offsetX = 0;
                isMove = true;
                RightUIContext.Instance.BroadCastCurrentShowMode(RightUIContext.Instance.currentShowMode, RIGHTUIMOVESTATE.MOVING);
                // The arrow turns only when the tween completes, at the same point where
                // OnShowPositionFinished broadcasts END.
                offset.DOLocalMoveX(offsetX, 0.2f).SetEase(Ease.Unset).OnComplete(()=>
                {
                    Common.StartCoroutine(OnShowPositionFinished());
                    extendJiantouImage.eulerAngles = new Vector3(0, 0, 0);
                });
            }
            else
            {
                // Closing offset per layout: LAYOUT_1 gives 360 and LAYOUT_2 gives 540, the widths
                // set by SetAnchor(1) and SetAnchor(2). LAYOUT_3 and any other layout stay at 0,
                // so closing from full screen tweens to 0.
                offsetX = 0;
                if (RightUIContext.Instance.currentLayout == RIGHTLAYOUTENUM.LAYOUT_1)
                {
                    offsetX += 360;
                }
                else if (RightUIContext.Instance.currentLayout == RIGHTLAYOUTENUM.LAYOUT_2)
                {
                    offsetX += 540;
                }

                isMove = true;
                RightUIContext.Instance.BroadCastCurrentShowMode(RightUIContext.Instance.currentShowMode, RIGHTUIMOVESTATE.MOVING);
                offset.DOLocalMoveX(offsetX, 0.2f).SetEase(Ease.Unset).OnComplete(() =>
                {
                    Common.StartCoroutine(OnShowPositionFinished());
                    extendJiantouImage.eulerAngles = new Vector3(0, 0, 180);
                });
            }
        }

        /// <summary>
        /// Clears isMove and broadcasts END for the current mode, all in the coroutine's first
        /// step.
        /// </summary>
        IEnumerator OnShowPositionFinished()
        {
            isMove = false;
            RightUIContext.Instance.BroadCastCurrentShowMode(RightUIContext.Instance.currentShowMode, RIGHTUIMOVESTATE.END);
            yield break;
        }

        /// <summary>
        /// Index 1 and 2 pin the container to the parent's right edge and stretch it vertically,
        /// leaving 50 units at the top and 76 at the bottom; only the width differs, 360 or 540.
        /// Index 3 stretches it over the whole parent with a 76-unit bottom inset. For example, in
        /// a parent 1080 tall, index 1 gives a 360 by 954 rect (1080 - 50 - 76). Any other index
        /// leaves the rect unchanged.
        /// </summary>
        private void SetAnchor(int index)
        {
            if (index == 1)
            {
                offset.anchorMin = new Vector2(1, 0);
                offset.anchorMax = new Vector2(1, 1);
                offset.pivot = new Vector2(1, 0.5F);
                offset.offsetMax = new Vector2(0, -50);
                offset.offsetMin = new Vector2(-360, 76);
            }
            else if (index == 2)
            {
                offset.anchorMin = new Vector2(1, 0);
                offset.anchorMax = new Vector2(1, 1);
                offset.pivot = new Vector2(1, 0.5F);
                offset.offsetMax = new Vector2(0, -50);
                offset.offsetMin = new Vector2(-540, 76);
            }
            else if (index == 3)
            {
                offset.anchorMin = new Vector2(0, 0);
                offset.anchorMax = new Vector2(1, 1);
                offset.pivot = new Vector2(0.5f, 0.5F);
                offset.offsetMax = new Vector2(0, 0);
                offset.offsetMin = new Vector2(0, 76);
            }
        }
    }
}
