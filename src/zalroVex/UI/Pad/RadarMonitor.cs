/*
 * Bridges golf launch-monitor radars and the swing screens: it opens and closes a radar session
 * through RadarDataManager, parses each XML message the radar sends, and shows the resulting shot
 * numbers in two RadarDataShow panels. Parsed shots and stored shots are both turned into
 * RadarRealData objects and pushed onto the front of one of two linked lists, and Update takes one
 * item per frame from the back of each list and hands it to the main (ReviewList) or second-player
 * (CompareList) panel. UI events received through Messenger decide which panels are active and how
 * many columns they use (3, 4 or 6). Radar type, IP and port arrive as one comma-separated string,
 * are saved to PlayerPrefs, and are used to start the next session. The shared fields
 * radarRealData, isGetRealData and RadarRawDataStr carry the latest shot from parsing to
 * StopFlightScope and SaveAsFlightScopeData.
 */
using Client.Skin;
using Client.Utils;
using DG.Tweening;
using zalroVex.Data;
using zalroVex.Utls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Scene singleton that owns the radar connection state and both radar data panels; every
    /// public entry point reads page and layout state from the MainUIContext, RightUIContext,
    /// GraphContext and SenserContext singletons at call time instead of caching it.
    /// </summary>
    public class RadarMonitor : MonoSingleton<RadarMonitor>
    {
        /// <summary>
        /// Tags for the root element names a FlightScope radar sends; XMLtoObject compares root
        /// names as strings and does not read this enum.
        /// </summary>
        public enum FlightScopeDataType
        {
            None,
            FlightScopeExtendedStatus,
            FlightScopeStatus,
            FlightScopeTiltRoll,
            FlightScopeAPIInfo,
            FlightScopeRealtimeResult,
            FlightScopeResult
        }

        /// <summary>
        /// Panel for the main player's radar values; it is used on every page, and on Compare it
        /// shows the first player.
        /// </summary>
        public GameObject ReviewList;

        /// <summary>
        /// Panel for the second player's values; it is shown only on the Compare page.
        /// </summary>
        public GameObject CompareList;

        /// <summary>
        /// Connection indicator whose colour TestConnected1 sets; it is shown only when the radar
        /// type is FlightScope or TrackMan.
        /// </summary>
        public Image TestIndexSignal;

        public Button testRadar;

        /// <summary>
        /// Last raw XML message that produced a queued shot; SaveAsFlightScopeData writes it next
        /// to the parsed values, and it is not cleared afterwards.
        /// </summary>
        private string RadarRawDataStr = string.Empty;

        /// <summary>
        /// Becomes true when a real shot is queued by XMLtoObject or getFSDataFromSensor; reset by
        /// startConnentRadar and SaveAsFlightScopeData; read by StopFlightScope,
        /// SaveAsFlightScopeData and aheadCloseRadar to decide whether a placeholder shot is
        /// needed.
        /// </summary>
        private bool isGetRealData;

        /// <summary>
        /// Radar brand chosen by the user; it selects both the parser branch in XMLtoObject and the
        /// task started in startConnentRadar.
        /// </summary>
        public RadarType radarType;

        public string unitStr = "0.0";

        private FlightScopeDataType flightScopeDataType;

        public float ratioSpeed = 1f;

        public string RadarSpeedUnit = "mph";

        public float msPerKph = 3.6f;

        public float yardPerM = 0.914f;

        public string CarryUnit = "m";

        private byte[] buf = new byte[1048576];

        public LinkedList<MemoryStream> listStream = new LinkedList<MemoryStream>();

        private int byteNum;

        /// <summary>
        /// Address used for the next connection; OnRadarTypeChange overwrites it and the port from
        /// the settings string.
        /// </summary>
        public string ip = "192.168.6.246";

        public int port = 52950;

        public string FlightScopeIp = string.Empty;

        public string FlightScopePort = string.Empty;

        public string TrackManIp = string.Empty;

        public string TrackManPort = string.Empty;

        /// <summary>
        /// The four *Str fields are PlayerPrefs keys, not values; Start reads the saved IPs and
        /// ports under these keys and OnRadarTypeChange writes them.
        /// </summary>
        public string FlightScopeIpStr = "FlightScopeIpStr";

        public string FlightScopePortStr = "FlightScopePortStr";

        public string TrackManIpStr = "TrackManIpStr";

        public string TrackManPortStr = "TrackManPortStr";

        private People currentPeople;

        public MemoryStream Currentstream;

        private FlightScopeResultData currentFlightScopeData = new FlightScopeResultData();

        private FlightScopeResultData currentFlightScopeDataP2 = new FlightScopeResultData();

        /// <summary>
        /// Queue of shots for the main panel: writers call AddFirst and Update takes Last, so shots
        /// appear oldest first, one per frame. Writers and Update lock the list object itself.
        /// </summary>
        public LinkedList<RadarRealData> listFlightData = new LinkedList<RadarRealData>();

        /// <summary>
        /// Same queue scheme as listFlightData, but for the second player; RefreshRadarData fills
        /// it only while the Compare page is open.
        /// </summary>
        public LinkedList<RadarRealData> listFlightDataP2 = new LinkedList<RadarRealData>();

        /// <summary>
        /// Most recent shot. saveFlightData fills this same instance in place whenever it is not
        /// null, so entries queued by successive calls can point to one shared object.
        /// </summary>
        public RadarRealData radarRealData = new RadarRealData();

        /// <summary>
        /// These constants equal the literal event names passed to Messenger in Awake and
        /// OnDestroy, so a change must be made in both places.
        /// </summary>
        public const string M_UI_EVT_START_FLIGHTSCOPE = "UIevent_start_flightScope";

        public const string M_UI_EVT_STOP_FLIGHTSCOPE = "UIevent_stop_flightScope";

        public const string M_UI_EVT_UPDATE_FLIGHTSCOPEEXTENDDATA = "UIevent_update_flightExtendData";

        public ConnnectRadarDevice connectRadarDevice;

        /// <summary>
        /// Last connection state applied to the indicator, so TestConnected1 recolours only when
        /// the state flips.
        /// </summary>
        private bool isTempShow;

        //for test
        private int trackManParsedCount = 0;
        private int trackManQueuedCount = 0;

        private int trackManReceivedCount = 0;
        private int trackManStrokeCount = 0;
        private int trackManStrokeStartedCount = 0;

        private int shownShotCount = 0;



        private float ClubSpeedP7Test = 0;
        private float ClubAngleSpeedTest = 0;

        private static Dictionary<string, int> mg;

 

        /// <summary>
        /// Maps a trajectory label, ignoring case, to a display label; hook variants map to draw
        /// labels and slice variants to fade labels. For example "Push Hook" becomes "push hook"
        /// and then "Push Draw", and "pull hook" becomes "Hook". Any other text gives "Unknown",
        /// and a null argument throws on ToLower.
        /// </summary>
        static public string GetTrajectText(string oldStr)
        {
            string newStr = "";
            switch (oldStr.ToLower())
            {
                case "straight":
                    newStr = "Straight";
                    break;
                case "draw":
                case "hook":
                    newStr = "Draw";
                    break;
                case "fade":
                case "slice":
                    newStr = "Fade";
                    break;
                case "push":
                    newStr = "Push";
                    break;
                case "push draw":
                case "push hook":
                    newStr = "Push Draw";
                    break;
                case "push fade":
                case "push slice":
                    newStr = "Push Slice";
                    break;
                case "pull":
                    newStr = "Pull";
                    break;
                case "pull draw":
                case "pull hook":
                    newStr = "Hook";
                    break;
                case "pull fade":
                case "pull slice":
                    newStr = "Pull Fade";
                    break;
                default:
                    newStr = "Unknown";
                    break;
            }
            return newStr;
        }


        /// <summary>
        /// Subscribes ten handlers by event name; OnDestroy must remove the same ten with the same
        /// names and signatures, or a destroyed instance would still receive callbacks.
        /// </summary>
        private void Awake()
        {
            Messenger.AddListener("m_ui_evt_mainui_current_page_changed", this.OnPageChange);
            Messenger<string>.AddListener("m_ui_evt_current_radartype_changed", new Callback<string>(this.OnRadarTypeChange));
            Messenger.AddListener("UIevent_start_flightScope", new Callback(this.startConnentRadar));
            Messenger.AddListener("UIevent_stop_flightScope", new Callback(this.disConnectRadar));
            Messenger.AddListener("m_ui_evt_senserui_state_changed", new Callback(this.OnSenserUIShowStateChange));
            Messenger.AddListener("m_ui_evt_senser_ui_active_changed", new Callback(this.OnSenserUIActiveStateChange));
            Messenger.AddListener("m_ui_evt_mainui_current_opendatatype_changed", new Callback(this.OnOpenDataTypeChange));
            Messenger<People, PlayTimePoint>.AddListener("m_evt_current_ActionResultType_change", new Callback<People, PlayTimePoint>(this.OnClickPlayBtn));
            Messenger.AddListener("m_ui_evt_current_rightlayout_changed", new Callback(this.OnLayoutChange));
            Messenger<RIGHTUIMOVESTATE>.AddListener("m_ui_evt_current_rightshowmode_changed", new Callback<RIGHTUIMOVESTATE>(this.OnShowModeChange));
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", new Callback(this.OnPageChange));
            Messenger<string>.RemoveListener("m_ui_evt_current_radartype_changed", new Callback<string>(this.OnRadarTypeChange));
            Messenger.RemoveListener("UIevent_start_flightScope", new Callback(this.startConnentRadar));
            Messenger.RemoveListener("UIevent_stop_flightScope", new Callback(this.disConnectRadar));
            Messenger.RemoveListener("m_ui_evt_senserui_state_changed", new Callback(this.OnSenserUIShowStateChange));
            Messenger.RemoveListener("m_ui_evt_senser_ui_active_changed", new Callback(this.OnSenserUIActiveStateChange));
            Messenger.RemoveListener("m_ui_evt_mainui_current_opendatatype_changed", new Callback(this.OnOpenDataTypeChange));
            Messenger<People, PlayTimePoint>.RemoveListener("m_evt_current_ActionResultType_change", new Callback<People, PlayTimePoint>(this.OnClickPlayBtn));
            Messenger.RemoveListener("m_ui_evt_current_rightlayout_changed", new Callback(this.OnLayoutChange));
            Messenger<RIGHTUIMOVESTATE>.RemoveListener("m_ui_evt_current_rightshowmode_changed", new Callback<RIGHTUIMOVESTATE>(this.OnShowModeChange));
        }

        /// <summary>
        /// Shows at most one shot per queue per frame, so a burst of queued results drains over
        /// several frames. The Last value is read and removed inside the same lock to keep a writer
        /// from changing the list in between.
        /// </summary>
        private void Update()
        {
            if (listFlightData.Count > 0)
            {
                lock (listFlightData)
                {
                    setFlightData(listFlightData.Last.Value, true);
                    listFlightData.RemoveLast();
                    shownShotCount++;
                }
            }

            if (listFlightDataP2.Count > 0)
            {
                lock (listFlightDataP2)
                {
                    setFlightData(listFlightDataP2.Last.Value, false);
                    listFlightDataP2.RemoveLast();
                }
            }

            // Polled every frame; TestConnected1 returns early unless the connection state changed
            // since the last call.
            TestConnected1(MonoSingleton<RadarDataManager>.Instance.isConnected);
        }

        /// <summary>
        /// Ends any radar task whenever this component is disabled, not only when it is destroyed.
        /// </summary>
        private void OnDisable()
        {
            disConnectRadar();
        }

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string for a missing key, so on first run all
        /// four saved values are empty.
        /// </summary>
        private void Start()
        {
            FlightScopeIp = PlayerPrefs.GetString(FlightScopeIpStr);
            FlightScopePort = PlayerPrefs.GetString(FlightScopePortStr);
            TrackManIp = PlayerPrefs.GetString(TrackManIpStr);
            TrackManPort = PlayerPrefs.GetString(TrackManPortStr);
        }

        public void OnRadarTypeChange(string str)
        {
            string[] strList = str.Split(',');
            int type = -1;
            try
            {
                type = int.Parse(strList[0]);
            }
            catch (Exception ex)
            {
                Debug.Log("雷达类型选择错误，抛出异常：" + ex.ToString());
                type = 0;
            }

            // The integer is cast without a range check, so any parsed number becomes a RadarType
            // value.
            radarType = (RadarType)type;
            RefreshByFoldSpread();
            // The icon is refreshed before ip and port are updated; only radarType is used here.
            ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarType);
            ip = strList[1];
            try
            {
                port = int.Parse(strList[2]);
            }
            catch (Exception ex)
            {
                port = 1248;
                Debug.Log("输入IP有误，抛出异常：" + ex.ToString());
            }
            // Only the two network radars have their address saved and the indicator shown; for
            // any other type the ip and port are still used by startConnentRadar but are not
            // persisted.
            if (radarType == RadarType.FilghtScope)
            {
                FlightScopeIp = ip;
                FlightScopePort = port.ToString();
                PlayerPrefs.SetString(FlightScopeIpStr, FlightScopeIp);
                PlayerPrefs.SetString(FlightScopePortStr, FlightScopePort);
                TestIndexSignal.gameObject.SetActive(true);
            }
            else if (radarType == RadarType.TrackMan)
            {
                TrackManIp = ip;
                TrackManPort = port.ToString();
                PlayerPrefs.SetString(TrackManIpStr, TrackManIp);
                PlayerPrefs.SetString(TrackManPortStr, TrackManPort);
                TestIndexSignal.gameObject.SetActive(true);
            }
            else
            {
                TestIndexSignal.gameObject.SetActive(false);
            }

            startConnentRadar();
        }

        /// <summary>
        /// Chooses the column count for the panels from the page and player state. On Swing, a
        /// recording state gives 4 columns when the sensor UI is visible and 6 when it is hidden;
        /// otherwise BigAndHorizontal gives 3 and everything else gives 4. Pass isRecord to force 4
        /// columns.
        /// </summary>
        public void ResetRadarSliderUI(bool isRecord = false)
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
            {
                if (isRecord)
                {
                    this.ReviewList.SetActive(true);
                    this.ReviewListMode(4);
                }
                else
                {
                    SenserShowState senserShow = MonoSingleton<SenserContext>.Instance.SenserUIState;
                    SimpleShowType simpleShow = MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType;
                    // Reads the first entry of G_PeopleList, so the list must hold at least one
                    // person when this runs on the Swing page.
                    People cp = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
                    if (cp.playerState == PlayerState.ReadyToRecord
                        || cp.playerState == PlayerState.Recording
                        || cp.playerLastState == PlayerState.Recording && cp.playerState == PlayerState.ReadyToPlay) {
                        if (senserShow != SenserShowState.Hide)
                        {
                            this.ReviewList.SetActive(true);
                            this.ReviewListMode(4);
                        }
                        else
                        {
                            this.ReviewList.SetActive(true);
                            this.ReviewListMode(6);
                        }
                    }
                    else if (simpleShow == SimpleShowType.BigAndHorizontal)
                    {
                        this.ReviewList.SetActive(true);
                        this.ReviewListMode(3);
                    }
                    else
                    {
                        this.ReviewList.SetActive(true);
                        this.ReviewListMode(4);
                    }
                }
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                if (MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.Verticel)
                {
                    this.ReviewList.SetActive(true);
                    this.ReviewListMode(4);
                }
                else if (MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.BigAndHorizontal)
                {
                    this.ReviewList.SetActive(true);
                    this.ReviewListMode(3);
                }
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                this.ReviewList.SetActive(true);
                // 32 is a distinct mode code that ReviewListMode maps to the same 3-by-3 layout as
                // 3.
                this.ReviewListMode(32);
                this.CompareList.SetActive(true);
                this.CompareListMode(4);
            }
        }

        /// <summary>
        /// Hides the test button and the indicator first, then turns back on only what the new page
        /// needs, so nothing stays on from the previous page.
        /// </summary>
        public void OnPageChange()
        {
            var page = MonoSingleton<MainUIContext>.Instance.currentPage;
            testRadar.gameObject.SetActive(false);

            if (TestIndexSignal)
            {
                TestIndexSignal.gameObject.SetActive(false);
            }
            this.RefreshByFoldSpread();

            if (page == PageType.Review)
            {
                this.ReviewList.SetActive(true);
                this.CompareList.SetActive(false);
                // Review shows the last shot only if the main person has swing data and that shot
                // came from a real radar message; otherwise it clears the panel.
                if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData != null && radarRealData.isRealGetData)
                {
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarRealData.radarType, radarRealData, false);
                }
                else
                {
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none, null, false);
                }
            }
            else if (page == PageType.Swing)
            {
                if (TestIndexSignal)
                {
                    if (radarType == RadarType.FilghtScope || radarType == RadarType.TrackMan)
                    {
                        TestIndexSignal.gameObject.SetActive(true);
                    }
                }
                if (Base.It.ConfigData.isShowTestRadarBtn)
                {
                    testRadar.gameObject.SetActive(true);
                }
                this.ReviewList.SetActive(true);
                this.CompareList.SetActive(false);
                ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarType, null, false);
            }
            else if (page == PageType.Compare)
            {
                this.ReviewList.SetActive(true);
                this.CompareList.SetActive(true);
                ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none, null, false);
                CompareList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none, null, false);
            }
            else
            {
                this.ReviewList.SetActive(false);
                this.CompareList.SetActive(false);
            }

            // Drops a pending delayed radar close scheduled by aheadCloseRadar, so leaving the
            // page does not close a session opened for the next page.
            CancelInvoke("delayCloseFlightScope");
        }

        private void OnShowModeChange(RIGHTUIMOVESTATE state)
        {
            StartCoroutine(changeShowMode(state));
        }

        /// <summary>
        /// Coroutine. For EXTEND it uses 4 columns on LAYOUT_1 and 3 on LAYOUT_2, with the compare
        /// panel matching on Compare. For MINI it uses 6 columns and hides the compare panel when
        /// the open data type is Blank. Before applying a layout it yields in 0.1-second steps
        /// while the state passed in differs from END (EXTEND) or START (MINI).
        /// </summary>
        public IEnumerator changeShowMode(RIGHTUIMOVESTATE state)
        {
            RIGHTSHOWMODE _rightShowMode = MonoSingleton<RightUIContext>.Instance.currentShowMode;
            RIGHTLAYOUTENUM _rightLayoutEnum = MonoSingleton<RightUIContext>.Instance.currentLayout;
            switch (_rightShowMode)
            {
                case RIGHTSHOWMODE.EXTEND:
                    {
                        if (_rightLayoutEnum == RIGHTLAYOUTENUM.LAYOUT_1)
                        {
                            while (state != RIGHTUIMOVESTATE.END)
                            {
                                yield return new WaitForSeconds(0.1f);
                            }
                            this.ReviewListMode(4);
                        }
                        else if (_rightLayoutEnum == RIGHTLAYOUTENUM.LAYOUT_2)
                        {
                            while (state != RIGHTUIMOVESTATE.END)
                            {
                                yield return new WaitForSeconds(0.1f);
                            }
                            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                            {
                                this.CompareListMode(3);
                            }
                            this.ReviewListMode(3);
                        }

                        break;
                    }
                case RIGHTSHOWMODE.MINI:
                    {
                        while (state != RIGHTUIMOVESTATE.START)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        this.ReviewListMode(6);
                        if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                        {
                            this.CompareListMode(6);
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
                            {
                                this.CompareList.SetActive(false);
                            }
                        }
                        break;
                    }
            }

            yield break;
        }

        /// <summary>
        /// On Swing and Review, LAYOUT_2 always gives 3 columns and LAYOUT_1 gives 4, whichever way
        /// the swing-data check inside each branch goes; other pages are left unchanged.
        /// </summary>
        private void OnLayoutChange()
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                if (MonoSingleton<RightUIContext>.Instance.currentLayout == RIGHTLAYOUTENUM.LAYOUT_2)
                {
                    if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData != null)
                    {
                        this.ReviewListMode(3);
                    }
                    else
                    {
                        this.ReviewListMode(3);
                    }
                }
                else if (MonoSingleton<RightUIContext>.Instance.currentLayout == RIGHTLAYOUTENUM.LAYOUT_1)
                {
                    if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentSwingClubData != null && radarRealData.isRealGetData)
                    {
                        this.ReviewListMode(4);
                    }
                    else
                    {
                        this.ReviewListMode(4);
                    }
                }
            }
        }

        /// <summary>
        /// Used when the sensor UI becomes inactive: Verticel or None gives 4 columns and
        /// BigAndHorizontal gives 3; the Compare page is left unchanged.
        /// </summary>
        private void OnSimpleShowTypeChange()
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                SimpleShowType simpleShowType = MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType;
                if (simpleShowType == SimpleShowType.Verticel || simpleShowType == SimpleShowType.None)
                {
                    this.ReviewListMode(4);
                }
                else if (simpleShowType == SimpleShowType.BigAndHorizontal)
                {
                    this.ReviewListMode(3);
                }
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
            }
        }

        /// <summary>
        /// When the person has no swing data, the matching panel is cleared, and on Swing it shows
        /// the configured radar type instead. When data exists, stored radar values are reloaded
        /// only on Review or Compare and only once the person is ReadyToPlay.
        /// </summary>
        private void OnCurrentSwingDataChage(People p)
        {
            RefreshByFoldSpread();
            if (p.CurrentSwingClubData == null)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                {
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarType);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
                {
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    if (p.IsMain)
                    {
                        ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                    }
                    if (!p.IsMain)
                    {
                        CompareList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                    }
                }
            }
            else if (p.CurrentSwingClubData != null)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
                {
                    if (p.playerState == PlayerState.ReadyToPlay)
                    {
                        RefreshRadarData(p, false);
                    }
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    if (p.playerState == PlayerState.ReadyToPlay)
                    {
                        RefreshRadarData(p, false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the column count for the right-hand panel's fold state: MINI gives 6 columns,
        /// and EXTEND gives 4 on Review and 3 plus 3 on Compare. Other pages under EXTEND are left
        /// unchanged.
        /// </summary>
        public void RefreshByFoldSpread()
        {
            if (MonoSingleton<RightUIContext>.Instance.currentShowMode == RIGHTSHOWMODE.MINI)
            {
                this.ReviewListMode(6);
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    this.CompareListMode(6);
                }
            }
            else if (MonoSingleton<RightUIContext>.Instance.currentShowMode == RIGHTSHOWMODE.EXTEND)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
                {
                    this.ReviewListMode(4);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    this.ReviewListMode(3);
                    this.CompareListMode(3);
                }
            }
        }

        /// <summary>
        /// Routes to the sensor-state layout when the sensor UI is active, and otherwise to the
        /// simple-show layout, so the two handlers never both run for one event.
        /// </summary>
        private void OnSenserUIActiveStateChange()
        {
            if (MonoSingleton<SenserContext>.Instance.SenserActive)
            {
                OnSenserUIShowStateChange();
            }
            else
            {
                OnSimpleShowTypeChange();
            }
        }

        /// <summary>
        /// Reacts to play-time events. StartRecord on the Swing page cancels a pending delayed
        /// close; LoadDataSuccess queues the current person's radar data, using the live shot on
        /// Swing and the stored one on Review or Compare; EndLoadData clears the panel of the main
        /// or the second person.
        /// </summary>
        public void OnClickPlayBtn(People p, PlayTimePoint type)
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                {
                    if (type == PlayTimePoint.StartRecord)
                    {
                        CancelInvoke("delayCloseFlightScope");
                    }
                    else if (type == PlayTimePoint.RecordSuccess)
                    {

                    }
                    else if (type == PlayTimePoint.RecordFail)
                    {
                    }
                }
            }
            if (type == PlayTimePoint.LoadDataSuccess)
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                {
                    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                    {
                        // isRecord true keeps the live radarRealData instead of reading the stored
                        // copy from the hit config.
                        RefreshRadarData(PeopleMag.CurrentPeolpe, true);
                    }
                    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                    {
                        RefreshRadarData(PeopleMag.CurrentPeolpe, false);
                    }
                }
            }
            if (type == PlayTimePoint.EndLoadData)
            {
                if (p.IsMain)
                {
                    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                    {
                        ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarType, null, false);
                    }
                    else
                    {
                        ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none, null, false);
                    }
                }
                else
                {
                    CompareList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none, null, false);
                }
            }
        }

        /// <summary>
        /// Shows and clears the radar panels for swing data types and hides them for the screen,
        /// blank and training types; any other data type leaves the panels unchanged.
        /// </summary>
        public void OnOpenDataTypeChange()
        {
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
                || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
                {
                    this.ReviewList.SetActive(true);
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                {
                    this.ReviewList.SetActive(true);
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(radarType, null, true);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    this.CompareList.SetActive(true);
                    this.ReviewList.SetActive(true);
                    ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                    CompareList.GetComponent<RadarDataShow>().RefreshRadarIcon(RadarType.none);
                }
            }
            else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
            {
                if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review || MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                {
                    this.ReviewList.SetActive(false);
                }
                else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                {
                    this.CompareList.SetActive(false);
                    this.ReviewList.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Invoked by name through Invoke in aheadCloseRadar, so renaming it requires changing
        /// every Invoke and CancelInvoke string too.
        /// </summary>
        public void delayCloseFlightScope()
        {
            CancelInvoke("delayCloseFlightScope");
            StopFlightScope(PeopleMag.CurrentPeolpe.CurrentSwingClubData);
        }

        /// <summary>
        /// Layout for the sensor panel on Swing only: 6 columns while the sensor UI is hidden and 4
        /// while it is shown; the transitional Move state is ignored until the movement settles.
        /// </summary>
        private void OnSenserUIShowStateChange()
        {
            SenserShowState senserShow = MonoSingleton<SenserContext>.Instance.SenserUIState;
            PageType pageType = MonoSingleton<MainUIContext>.Instance.currentPage;
            if (senserShow != SenserShowState.Move)
            {
                if (pageType == PageType.Swing)
                {
                    if (senserShow == SenserShowState.Hide)
                    {
                        this.ReviewList.SetActive(true);
                        this.ReviewListMode(6);
                    }
                    else if (senserShow == SenserShowState.Show)
                    {
                        this.ReviewList.SetActive(true);
                        this.ReviewListMode(4);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a mode code to rows and columns of the main panel: 3 and 32 give 3 by 3, 4 gives 4
        /// by 4, 6 gives 6 by 6, and other codes do nothing. Unlike CompareListMode it does not
        /// activate the panel.
        /// </summary>
        private void ReviewListMode(int num)
        {
            if (num == 32)
            {
                this.ReviewList.gameObject.GetComponent<RadarDataShow>().RestDataList(3, 3);
            }
            else if (num == 3)
            {
                this.ReviewList.gameObject.GetComponent<RadarDataShow>().RestDataList(3, 3);
            }
            else if (num == 4)
            {
                this.ReviewList.gameObject.GetComponent<RadarDataShow>().RestDataList(4, 4);
            }
            else if (num == 6)
            {
                this.ReviewList.gameObject.GetComponent<RadarDataShow>().RestDataList(6, 6);
            }
        }

        /// <summary>
        /// Activates the compare panel and resets it to 3 by 3 or 6 by 6; codes other than 3 and 6
        /// leave it untouched and possibly inactive.
        /// </summary>
        private void CompareListMode(int num)
        {
            if (num == 3)
            {
                this.CompareList.SetActive(true);
                this.CompareList.gameObject.GetComponent<RadarDataShow>().RestDataList(3, 3);
            }
            else if (num == 6)
            {
                this.CompareList.SetActive(true);
                this.CompareList.gameObject.GetComponent<RadarDataShow>().RestDataList(6, 6);
            }
        }

        /// <summary>
        /// Queues a person's radar values for display. Without isRecord it first replaces
        /// radarRealData with the copy stored for the person's hit config, leaving the previous
        /// value when the config is null. A null result is replaced with a zeroed Reset shot so the
        /// panel is cleared instead of left stale. Main-person data always goes to listFlightData;
        /// second-person data is queued only while the Compare page is open.
        /// </summary>
        public void RefreshRadarData(People p, bool isRecord = false)
        {
            if (!isRecord)
            {
                if (p.CurrentHitConfigData != null)
                    radarRealData = Singleton<zalroVex.Data.DataManager>.Instance.ReadFlightScopeData(p.CurrentHitConfigData);
            }
            if (p.IsMain)
            {
                if (radarRealData == null)
                {
                    currentFlightScopeData.Reset("0.0");
                    currentFlightScopeData.flightScopeDataStateType = FlightScopeDataStateType.Reset;
                    radarRealData = new RadarRealData(currentFlightScopeData);
                    radarRealData.getData(currentFlightScopeData);
                }
                lock (listFlightData)
                {
                    listFlightData.AddFirst(radarRealData);
                }
            }
            else
            {
                if (radarRealData == null)
                {
                    currentFlightScopeDataP2.Reset("0.0");
                    currentFlightScopeDataP2.flightScopeDataStateType = FlightScopeDataStateType.Reset;
                    radarRealData = new RadarRealData(currentFlightScopeData);
                    radarRealData.getData(currentFlightScopeData);
                }
                lock (listFlightDataP2)
                {
                    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
                    {
                        listFlightDataP2.AddFirst(radarRealData);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the main thread from Update, so the panels are touched only there even when
        /// shots were queued from the radar callback.
        /// </summary>
        public void setFlightData(RadarRealData info, bool isMain = true)
        {
            if (isMain)
            {
                ReviewList.GetComponent<RadarDataShow>().RefreshRadarIcon(info.radarType, info);
            }
            else
            {
                CompareList.GetComponent<RadarDataShow>().RefreshRadarIcon(info.radarType, info);
            }
        }

        /// <summary>
        /// Ends a radar session; both branches disconnect. If no real shot arrived, it first queues
        /// a zeroed placeholder: with no swing data the placeholder is Reset and keeps the
        /// configured radarType for the icon, and with swing data it is Calculate and has type
        /// none.
        /// </summary>
        public void StopFlightScope(SwingClubData data)
        {
            if (data == null)
            {
                Debug.Log("雷达关闭---SwingData为空" + Time.time + "  是否得到雷达数据：" + isGetRealData);
                if (!isGetRealData)
                {
                    if (currentFlightScopeData == null)
                    {
                        currentFlightScopeData = new FlightScopeResultData();
                    }
                    currentFlightScopeData.Reset("0.0");
                    currentFlightScopeData.flightScopeDataStateType = FlightScopeDataStateType.Reset;
                    radarRealData = saveFlightData(currentFlightScopeData);
                    // saveFlightData forces type none for a Reset shot, so the configured type is
                    // set afterwards to keep the panel icon.
                    radarRealData.radarType = radarType;
                    listFlightData.AddFirst(radarRealData);
                }
                disConnectRadar();
            }
            else
            {
                Debug.Log("雷达关闭---SwingData不为空" + Time.time + "  是否得到雷达数据：" + isGetRealData);
                if (!isGetRealData)
                {
                    if (currentFlightScopeData == null)
                    {
                        currentFlightScopeData = new FlightScopeResultData();
                    }
                    currentFlightScopeData.Reset("0.0");
                    currentFlightScopeData.flightScopeDataStateType = FlightScopeDataStateType.Calculate;
                    radarRealData = saveFlightData(currentFlightScopeData);
                    radarRealData.radarType = RadarType.none;
                    listFlightData.AddFirst(radarRealData);
                }
                disConnectRadar();
            }

        }

        private Quaternion Quat_Mult(Quaternion a, Quaternion b)
        {
            Quaternion r = Quaternion.identity;
            return r;
        }

        /// <summary>
        /// Builds a quaternion from v with w left at 1, multiplies q on the left and qc on the
        /// right, where qc holds every component of q negated, and returns the x, y and z of the
        /// product.
        /// </summary>
        Vector3 q_v_qc(Quaternion q, Vector3 v)
        {

            Vector3 retCSV = Vector3.zero;

            Quaternion qv1 = new Quaternion(0, 0, 0, 1);
            Quaternion qv2 = new Quaternion(0, 0, 0, 1);
            Quaternion qv3 = new Quaternion(0, 0, 0, 1);
            Quaternion qc = new Quaternion(0, 0, 0, 1);
            qv1.x = v.x;
            qv1.y = v.y;
            qv1.z = v.z;
            qc.x = -q.x;
            qc.y = -q.y;
            qc.z = -q.z;
            qc.w = -q.w;
            qv2 = q * qv1;
            qv3 = qv2 * qc;
            retCSV.x = qv3.x;
            retCSV.y = qv3.y;
            retCSV.z = qv3.z;
            return retCSV;
        }
        int Sign_Angle_XY_Prj(Vector3 pVa, Vector3 pVb)
        {
            Vector3 Va = Vector3.zero;
            Vector3 Vb = Vector3.zero;
            Vector3 Vn = Vector3.zero;
            float TRAce;
            Quaternion qTrans2 = new Quaternion(0f, 0f, 0f, 1f);

            Va = pVa;
            Va.z = 0f;
            TRAce = 1 / Va.magnitude;
            Va.x *= TRAce;
            Va.y *= TRAce;

            Vb = pVb;
            Vb.z = 0f;
            TRAce = 1 / Vb.magnitude;
            Vb.x *= TRAce;
            Vb.y *= TRAce;

            if (Va.magnitude <= 0.000001 || Vb.magnitude <= 0.000001)
                return 0;

            TRAce = Mathf.Acos(Vector3.Dot(Va, Vb));

            qTrans2.w = Mathf.Acos(TRAce * 0.5f);
            qTrans2.x = 0f;
            qTrans2.y = 0f;
            qTrans2.z = Mathf.Sin(TRAce * 0.5f);
            TRAce = 1 / Vn.magnitude;
            Vn.x *= TRAce;
            Vn.y *= TRAce;
            Vn.z *= TRAce;

            Vn.x -= Vb.x;
            Vn.y -= Vb.y;
            Vn.z -= Vb.z;

            if (Vn.magnitude > 0.00001)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Derives a club speed from the swing samples instead of a radar. The handedness flag
        /// picks left or right as the club-face axis, the head yaw angles are signed by the y of a
        /// cross product, and ClubSpeed is set from the speed and angular speed of skeleton node 21
        /// at the ClubVertical peak index.
        /// </summary>
        private void getRadarDataByZalroVex(RadarRealData RealData, SwingClubData data, Quaternion StaQuat, Quaternion EndQuat, Vector3 End_V)
        {
            Dictionary<HitState, int> peakData = data.peakData;
            int startHitIndex = peakData[HitState.Idle];
            int midHitIndex = peakData[HitState.ClubVertical];
            bool tempGrasp = data.userInfo.userBaseInfo.grasp_ClubeStyle;
            float ClubHeadPathOut, ClubHeadPathIn;
            Vector3 ClubHeadLandingVector = new Vector3();
            if (tempGrasp)
            {
                ClubHeadLandingVector = Vector3.left;
            }
            else
            {
                ClubHeadLandingVector = Vector3.right;
            }

            //get stance_org
            Vector3 v1 = data.hitData[startHitIndex + 5].skeletonsData[21].speed.normalized;
            Vector3 Stance_org = new Vector3(-v1.x, 0, -v1.z);
            Stance_org = ClubHeadLandingVector;

            //get HeadYawOut
            ClubInfo tmpClubData = data.userInfo.bagInfo.GetCurrentClub();
            // Averages normals over a window that ends at the ClubVertical peak, with its start
            // clamped at index 0 for early peaks.
            int maxHit = midHitIndex - Base.It.ConfigData.adjustImpactHandDataCount;
            if (maxHit < 0)
            {
                maxHit = 0;
            }
            Vector3 normalV1 = data.GetAverageNormalDirection(maxHit, midHitIndex);
            Vector3 Head_org = (Quaternion.Euler(data.hitData[midHitIndex].skeletonsData[21].rotation) * Vector3.down).normalized;
            Vector3 HeadCross = Vector3.Cross(Head_org, normalV1);
            Vector3 HeadPlane = new Vector3(HeadCross.x, 0, HeadCross.z);
            float HeadyawOut = Vector3.Angle(HeadPlane, Stance_org);
            // Vector3.Angle is unsigned (0 to 180 degrees), so the sign comes from the vertical
            // part of the cross product: positive y keeps the angle and negative y negates it.
            HeadyawOut = Vector3.Cross(Stance_org, HeadPlane).y > 0 ? HeadyawOut : -HeadyawOut;
            ClubHeadPathOut = HeadyawOut;

            //get HeadYawIn
            Vector3 lv1 = Quaternion.Euler(data.hitData[midHitIndex].skeletonsData[21].rotation) * (Quaternion.AngleAxis(tmpClubData.lieAngle, ClubHeadLandingVector) * (Quaternion.AngleAxis(-tmpClubData.loftAngle, Vector3.forward) * ClubHeadLandingVector));
            Vector3 HeadAddress = new Vector3(lv1.x, 0, lv1.z);
            float HeadyawIn = Vector3.Angle(HeadPlane, HeadAddress);
            HeadyawIn = Vector3.Cross(HeadPlane, HeadAddress).y > 0 ? HeadyawIn : -HeadyawIn;
            ClubHeadPathIn = HeadyawIn;


            //get ClubSpeed
            float v_fs = 0;
            float v_my = 0;

            {
                List<HitData> HitSet = data.hitData;
                v_fs = HitSet[midHitIndex].skeletonsData[21].speed.magnitude;
                v_my = HitSet[midHitIndex].skeletonsData[21].angleSpeed.magnitude;
            }
            float r_fs_fs = 0.3f;
            // ClubSpeed = (r + offset) / r * v_fs with r = v_fs / v_my, which simplifies to v_fs +
            // offset * v_my. With offset 0.59535, v_fs 30 and v_my 50: r = 0.6, (0.6 + 0.59535) /
            // 0.6 * 30 = 59.7675, the same as 30 + 0.59535 * 50.
            float speedRatio = v_fs / v_my;
            float speedOffset = 0.89535f - r_fs_fs;

            RealData.ClubSpeed.title = "ClubSpeed";
            RealData.ClubSpeed.value = (speedRatio + speedOffset) / speedRatio * v_fs;
            RealData.ClubSpeed.radarDataValueType = RadarDataValueType.Speed;
        }

        /// <summary>
        /// 开始雷达
        /// </summary>
        public void startConnentRadar()
        {
            if (string.IsNullOrEmpty(ip))
            {
                return;
            }
            if (radarType == RadarType.TrackMan)
            {
                try
                {
                    MonoSingleton<RadarDataManager>.Instance.StartTask_TrackMan(ip, port, XMLtoObject);
                }
                catch (Exception ex)
                {
                    Debug.Log("打开TrackMan雷达出现异常：" + ex.ToString());
                }
            }
            else if (radarType == RadarType.FilghtScope)
            {
                try
                {
                    MonoSingleton<RadarDataManager>.Instance.StartTask_FilghtScope(ip, port, XMLtoObject);
                    Debug.Log("打开FlightScope雷达-----：" + Time.time);
                }
                catch (Exception ex)
                {
                    Debug.Log("打开FlightScope雷达出现异常：" + ex.ToString());
                }
            }
            else if (radarType == RadarType.none)
            {
            }
            isGetRealData = false;
        }

        /// <summary>
        /// 关闭雷达
        /// </summary>
        public void disConnectRadar()
        {
            MonoSingleton<RadarDataManager>.Instance.EndTask();
        }

        /// <summary>
        /// Per-message callback for the radar task; every path returns true. Messages are dropped
        /// unless the Swing page is open with a non-screen data type. For FlightScope, only a
        /// FlightScopeResult root is deserialized and queued; for TrackMan, only a StrokeData root
        /// is. Unparsable XML is logged and skipped, so a bad message does not end the session.
        /// </summary>
        public bool XMLtoObject(string stream)
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
            {
                return true;
            }
            else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                     || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
            {
                return true;
            }
            else
            {
                bool flag = false;
                XmlDocument xmldoc = new XmlDocument();


                if (radarType == RadarType.FilghtScope)
                {
                    try
                    {
                        xmldoc.LoadXml(stream);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("当前流出现错误，被丢弃:" + ex.ToString() + " Content:" + stream);
                        xmldoc = null;
                        return true;
                    }
                    // The other FlightScope roots, such as status, tilt and realtime messages, are
                    // only logged or ignored; they do not change the panels.
                    if (xmldoc.DocumentElement.Name.Equals("FlightScopeAPIInfo"))
                    {
                        Debug.Log("获得FlightScopeAPIInfo-------" + Time.time);
                    }
                    else if (xmldoc.DocumentElement.Name.Equals("FlightScopeTiltRoll"))
                    {
                    }
                    else if (xmldoc.DocumentElement.Name.Equals("FlightScopeRealtimeResult"))
                    {
                        Debug.Log("获得FlightScopeRealtimeResult-------" + Time.time);
                    }
                    else if (xmldoc.DocumentElement.Name.Equals("FlightScopeExtendedStatus"))
                    {
                        Debug.Log("获得FlightScopeExtendedStatus-------" + Time.time);
                    }
                    else if (xmldoc.DocumentElement.Name.Equals("FlightScopeResult"))
                    {
                        Debug.Log("FlightScopeResult-------" + Time.time);
                        StringReader sr2 = new StringReader(stream);
                        XmlSerializer xs2 = new XmlSerializer(typeof(FlightScopeResultData));
                        FlightScopeResultData info2 = (FlightScopeResultData)xs2.Deserialize(sr2);
                        info2.flightScopeDataStateType = FlightScopeDataStateType.RealTime;
                        // Filling the shared radarRealData and queueing it happen under the queue
                        // lock, so Update cannot read the list while this entry is being added.
                        lock (listFlightData)
                        {
                            info2.refresh();
                            radarRealData = saveFlightData(info2);
                            radarRealData.radarType = RadarType.FilghtScope;
                            radarRealData.isRealGetData = true;
                            listFlightData.AddFirst(radarRealData);
                            RadarRawDataStr = stream;
                            isGetRealData = true;
                            Debug.Log("获得一次FlightScope真实数据-------" + Time.time);

                        }
                    }

                    flag = true;
                    return flag;
                }
                else if (radarType == RadarType.TrackMan)
                {
                    // The trackMan* counters record how far each message got (received, stroke
                    // root, queued, parsed) and are not read by any logic.
                    trackManReceivedCount++;
                    try
                    {
                        xmldoc.LoadXml(stream);
                    }
                    catch (Exception ex)
                    {
                        xmldoc = null;
                        Debug.Log("trackMan实时数据解析错误" + Time.time);
                        return true;
                    }
                    if (xmldoc.DocumentElement.Name.Equals("StrokeData"))
                    {
                        trackManStrokeCount++;

                        #region get right data
                        TrackManData Data = new TrackManData(xmldoc);
                        lock (listFlightData)
                        {
                            trackManStrokeStartedCount++;
                            Data.refresh();
                            radarRealData = saveFlightData(Data);
                            radarRealData.radarType = RadarType.TrackMan;
                            radarRealData.isRealGetData = true;
                            listFlightData.AddFirst(radarRealData);
                            isGetRealData = true;
                            RadarRawDataStr = stream;
                            trackManQueuedCount++;
                        }
                        #endregion
                    }
                    trackManParsedCount++;
                    return true;
                }
                else if (radarType == RadarType.none)
                {
                    return true;
                }
                else
                {
                    return true;
                }
            }

        }

        /// <summary>
        /// Queues a shot produced elsewhere as a real FlightScope result, under the same lock and
        /// with the same flags as one parsed from XML.
        /// </summary>
        public void getFSDataFromSensor(RadarRealData data)
        {
            lock (listFlightData)
            {
                data.radarType = RadarType.FilghtScope;
                data.isRealGetData = true;
                listFlightData.AddFirst(data);
                isGetRealData = true;
                Debug.Log("获得一次FlightScope真实数据-------" + Time.time);

            }
        }

        /// <summary>
        /// 提前关闭雷达
        /// </summary>
        private void aheadCloseRadar()
        {
            if (!isGetRealData) return;
            if (!MonoSingleton<RadarDataManager>.Instance.isRunning) return;
            Invoke("delayCloseFlightScope", 2f);
        }


        /// <summary>
        /// Copies a FlightScope result into the shared radarRealData, creating it only when null,
        /// and marks Reset results as type none; a null input returns null and leaves radarRealData
        /// unchanged.
        /// </summary>
        public RadarRealData saveFlightData(FlightScopeResultData info)
        {
            if (info == null) return null;
            if (radarRealData == null)
            {
                radarRealData = new RadarRealData();
            }
            radarRealData.getData(info);
            if (info.flightScopeDataStateType == FlightScopeDataStateType.Reset)
            {
                radarRealData.radarType = RadarType.none;
            }
            return radarRealData;
        }

        /// <summary>
        /// TrackMan counterpart of the overload above, with no Reset handling; callers set
        /// radarType and isRealGetData themselves.
        /// </summary>
        public RadarRealData saveFlightData(TrackManData info)
        {
            if (info == null) return null;
            if (radarRealData == null)
            {
                radarRealData = new RadarRealData();
            }
            radarRealData.getData(info);
            return radarRealData;
        }

        /// <summary>
        /// Persists the latest shot with the first person's current hit config. Without a real shot
        /// it saves an empty FlightScope result of type none instead. The raw XML string written
        /// here is the last one received and may belong to an earlier shot. The config's radar
        /// fields are updated by SwitchRadar before the swing mapping is written, and isGetRealData
        /// is cleared last, so the next save needs a new shot.
        /// </summary>
        public void SaveAsFlightScopeData()
        {
            if (radarRealData != null && MonoSingleton<PeopleMag>.Instance.FirstPeople != null)
            {
                HitConfigData config = MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentHitConfigData;
                if (!isGetRealData)
                {
                    radarRealData = saveFlightData(new FlightScopeResultData());
                    radarRealData.radarType = RadarType.none;
                }
                Singleton<zalroVex.Data.DataManager>.Instance.WriteFlightScopeData(radarRealData, config);
                Singleton<zalroVex.Data.DataManager>.Instance.WriteRadarRawData(RadarRawDataStr, config);
                config.radarType = radarRealData.radarType;
                zalroVex.Utls.Utils.SwitchRadar(config, ref config.RadarClubSpeed, ref config.RadarClubSpeedRegion, ref config.RadarTrajectory);
                Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping(config);
                Debug.Log("雷达数据保存成功-------------------------------------------" + Time.time);
                isGetRealData = false;
            }
        }

        //Destroy all children
        void DestroyAllChild(Transform T)
        {
            if (T.childCount == 0) return;
            foreach (Transform child in T)
                Destroy(child.gameObject);
        }


        /// <summary>
        /// 雷达提前结束
        /// </summary>
        public void OnClicStopRadarData()
        {
            disConnectRadar();
        }

        /// <summary>
        /// Recolours the indicator only when the connection state flips: cyan when connected, and
        /// dark teal or grey when disconnected, depending on the skin. Other skins keep the current
        /// colour, and the state is recorded even when the indicator is missing.
        /// </summary>
        public void TestConnected1(bool isTrue)
        {
            if (isTrue == isTempShow) return;
            isTempShow = isTrue;
            if (isTrue)
            {
                if (TestIndexSignal)
                    TestIndexSignal.color = new Color32(0, 203, 255, 255);
            }
            else
            {
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    if (TestIndexSignal)
                        TestIndexSignal.color = new Color32(36, 73, 81, 255);
                }
                else if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Sunshine)
                {
                    if (TestIndexSignal)
                        TestIndexSignal.color = Color.grey;
                }
            }
        }
    }
}
