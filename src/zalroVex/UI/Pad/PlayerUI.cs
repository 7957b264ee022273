/*
 * Drives the full player bar and the quick-action bar for one main person and one compare person.
 * Awake wires sliders, key-point widgets and marker widgets to each People, then Messenger events
 * trigger refreshes that show, hide and enable buttons for the current page, data type and player
 * state. Button clicks go to PeopleMag, SenserManager and window-opening calls, and user-type and
 * club checks guard recording and calibration. In compare mode it pairs hit-state frames the two
 * people share and adjusts the second person's playback speed so both swings reach each pair
 * together. A freeze-avatar toggle clones the first person, swaps its shaders and leaves the copy
 * in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Torvafen.PNLibrary;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;
using Client.Skin;
using System.Collections.Generic;
using Client.TableConversion;
using Client.Utils;
using zalroVex.UI.Pad;

namespace zalroVex.UI.Pad
{
  /// <summary>
  /// Every inspector reference must be assigned before Awake runs, because Awake dereferences the
  /// compare arrays, the widgets and the marker edit button without any null checks.
  /// </summary>
  public class PlayerUI : MonoBehaviour
  {
    /// <summary>
    /// Snapshot of PeopleMag's person list, taken in Awake. Throughout the file, index 0 is treated
    /// as the main person and index 1 as the compare person, so the list needs at least two
    /// entries.
    /// </summary>
    public People[] peoples;
    private Color spriteColor_red = new Color (0.9764706F, 0.38431373F, 0.34117648F, 1.0F);
    private Color spriteColor_blue = new Color (0F, 0.31764707F, 0.6509804F, 1.0F);

    [SerializeField]
    private GameObject playerUI;
    [SerializeField]
    private GameObject quickUI;
    [SerializeField]
    public Slider progress;
    [SerializeField]
    public RectTransform progressUI;
    [SerializeField]
    private RectTransform anchor_progress;
    [SerializeField]
    private RectTransform[] anchor_CompareProgress;
    [SerializeField]
    public KeyPoint[] points;
    /// <summary>
    /// The plain key-point and marker widgets serve the single-person bar. The Compare1 and
    /// Compare2 widgets serve the two compare lanes and are matched to people 0 and 1 in Awake.
    /// </summary>
    public KeyPointUI keyPointUI;
    public KeyPointUI keyPointUI_Compare1;
    public KeyPointUI keyPointUI_Compare2;
    public MakerPointUI makerPointUI;
    public MakerPointUI makerPointUI_Compare1;
    public MakerPointUI makerPointUI_Compare2;
    [SerializeField]
    private Text timeLabel;
    [SerializeField]
    public RectTransform[] progressCompareUI;
    [SerializeField]
    private Slider[] progressCompare;
    [SerializeField]
    private KeyPoint[] pointCompare1;
    [SerializeField]
    private KeyPoint[] pointCompare2;
    [SerializeField]
    private Text[] timeLabels;

    /// <summary>
    /// SwingLogic aligns the two playbacks only while this is TimeMode. Modeltoggle switches it
    /// between TimeMode and SwingMode.
    /// </summary>
    private PlayerMode playMode = PlayerMode.TimeMode;

    /// <summary>
    /// Per-person lookups, filled once in Awake. They map peoples[0] and peoples[1] to their
    /// compare slider, time label, key points and widgets. progressKeyPeople is the reverse map
    /// that PlayInFram uses to find which person a compare slider belongs to.
    /// </summary>
    Dictionary<People, Slider> peopleKeyProgress=new Dictionary<People,Slider>();
    Dictionary<Slider, People> progressKeyPeople = new Dictionary<Slider, People>();
    Dictionary<People, KeyPoint[]> peopleKeyPoint = new Dictionary<People, KeyPoint[]>();
    Dictionary<People, Text> peopleKeyTime = new Dictionary<People, Text>();
    Dictionary<People, RectTransform> peopleKeyProgressUI = new Dictionary<People, RectTransform>();
    Dictionary<People, MakerPointUI> peopleMakerPointUI = new Dictionary<People, MakerPointUI>();
    Dictionary<People, KeyPointUI> peopleKeyPointUI = new Dictionary<People, KeyPointUI>();
    //************************************************************
    //*                    定义按钮
    //************************************************************

    public Button[] actionButtons;
    public GameObject SpeedButtonObject;
    public GameObject PlayerSaveBtn;
    public GameObject PlayerPreviousBtn;
    public GameObject PlayerNextBtn;
    public GameObject PlayerLoopBtn;
    [SerializeField]
    public Toggle loopToggle;

    public GameObject FreezeAvatarBtn;
    public Image FreezeAvatarPoint;

    public Button previousFrameBtn;
    public Button nextFrameBtn;

    //quick
    [SerializeField]
    private GameObject quickUserBtn;
    [SerializeField]
    private GameObject quickClubBtn;
    [SerializeField]
    private GameObject quickConnectBtn;
    [SerializeField]
    private GameObject quickScreenCenterBtn;
    [SerializeField]
    public Button []quickActionButtons;
    [SerializeField]
    private GameObject quickSaveBtn;
    [SerializeField]
    private GameObject quickNextScreenBtn;
    [SerializeField]
    private GameObject quickCalibrationBtn;

    [SerializeField]
    private Text playerbarUserIcon;
    [SerializeField]
    private Text playerbarClubIcon;

    [SerializeField]
    private GameObject quickTrainObj;
    public Button[] trainActionsBtn;

    /// <summary>
    /// Frame indices of the hit states both people reached, each list sorted ascending by
    /// GetSameKey. SwingLogic uses currentStateIndex to walk both lists as its next alignment
    /// target.
    /// </summary>
    private List<int> mainStateValue;
    private List<int> otherStateValue;
    /// <summary>
    /// Position in mainStateValue and otherStateValue. PlayOrResume resets it to 0 whenever a
    /// synchronized compare playback starts from the beginning.
    /// </summary>
    private int currentStateIndex = 0;

    /// <summary>
    /// Set only by SwitchPlayer. True while the full player bar is shown and false while the quick
    /// bar is shown; RefeashPlayButtonUI uses it to decide which set of buttons to drive on the
    /// Swing page.
    /// </summary>
    private bool isShowPlyerUI = false;
    /// <summary>
    /// Clone made by the freeze-avatar toggle. While it is non-null, checking the toggle again does
    /// not create a second clone.
    /// </summary>
    private GameObject thirdPerson;
    public MakerPointEidtButton makerPointEidtButton;

    /// <summary>
    /// Subscribes to each person's OnStop so looping can restart playback. It then binds the first
    /// progressCompare.Length people to the compare sliders and time labels; that loop indexes
    /// peoples and timeLabels with the same i, so both arrays need at least as many entries as
    /// progressCompare. The remaining mappings are hard-wired to people 0 and 1.
    /// </summary>
    void Awake()
    {
      peoples = Client.Utils.MonoSingleton<PeopleMag>.Instance.G_PeopleList.ToArray();
      foreach (People p in peoples)
      {
        p.OnStop += PeopleStop;
      }
      for (int i = 0; i < progressCompare.Length; i++)
      {
        peopleKeyProgress.Add(peoples[i], progressCompare[i]);
        progressKeyPeople.Add(progressCompare[i], peoples[i]);
        peopleKeyTime.Add(peoples[i], timeLabels[i]);
      }
      // The widgets start with no swing type and no state points. OnPeopleSwingDataChange re-runs
      // these Init calls with real data when a swing is loaded. Only the main marker widget gets a
      // click callback, so markers can be selected only on the single-person bar.
      makerPointEidtButton.Init(makerPointUI);
      keyPointUI.Init(this,points, progress, progressUI,OpenDataType.None);
      keyPointUI_Compare1.Init(this, pointCompare1, progressCompare[0], progressCompareUI[0], OpenDataType.None);
      keyPointUI_Compare2.Init(this, pointCompare2, progressCompare[1], progressCompareUI[1], OpenDataType.None);

      makerPointUI.Init(this,5, null,OnClickMakerPoint);
      makerPointUI_Compare1.Init(this, 5, null, null);
      makerPointUI_Compare2.Init(this, 5, null, null);

      peopleKeyPoint.Add(peoples[0], pointCompare1);
      peopleKeyPoint.Add(peoples[1], pointCompare2);

      peopleMakerPointUI.Add(peoples[0], makerPointUI_Compare1);
      peopleMakerPointUI.Add(peoples[1], makerPointUI_Compare2);

      peopleKeyPointUI.Add(peoples[0], keyPointUI_Compare1);
      peopleKeyPointUI.Add(peoples[1], keyPointUI_Compare2);

      peopleKeyProgressUI.Add(peoples[0], progressCompareUI[0]);
      peopleKeyProgressUI.Add(peoples[1], progressCompareUI[1]);

      TimeMode();

      // OnDestroy removes each listener added here, one for one. A new listener needs a matching
      // removal there, or the messenger keeps calling into a destroyed component.
      Messenger<People>.AddListener("m_evt_people_current_playindex_change", OnPeoplePlayCurrentIndexChange);
      Messenger<People>.AddListener("m_evt_people_current_playerstate_change", OnPeopleStateChange);
      Messenger.AddListener("m_evt_connection_state_changed", OnHubStateChange);
      Messenger<People>.AddListener("m_ui_evt_current_teststep_change", OnTestStepChange);
      Messenger<People>.AddListener("m_evt_people_current_swingclubdata_change", OnPeopleSwingDataChange);
      Messenger.AddListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
      Messenger<People>.AddListener("m_evt_people_current_testconfigdata_change", OnCurrentTestConfigDataChange);
      Messenger<People>.AddListener("m_evt_clear_people", OnClearPeople);
	   
      Messenger.AddListener("m_ui_evt_mainui_current_page_changed", OnPageChange);  //用于改图标状态

      // This listener and the one on the same event above both fire on each swing data change.
      Messenger<People>.AddListener("m_evt_people_current_swingclubdata_change", FreezeAvatorSwingDate);
     
    }

    void OnDestroy()
    {
      Messenger<People>.RemoveListener("m_evt_people_current_playindex_change",OnPeoplePlayCurrentIndexChange);
      Messenger<People>.RemoveListener("m_evt_people_current_playerstate_change", OnPeopleStateChange);
      Messenger.RemoveListener("m_evt_connection_state_changed", OnHubStateChange);
      Messenger<People>.RemoveListener("m_ui_evt_current_teststep_change", OnTestStepChange);
      Messenger<People>.RemoveListener("m_evt_people_current_swingclubdata_change", OnPeopleSwingDataChange);
      Messenger.RemoveListener("m_ui_evt_mainui_current_opendatatype_changed", OnOpenDataChange);
      Messenger<People>.RemoveListener("m_evt_people_current_testconfigdata_change", OnCurrentTestConfigDataChange);
      Messenger<People>.RemoveListener("m_evt_clear_people", OnClearPeople);

      Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
      Messenger<People>.RemoveListener("m_evt_people_current_swingclubdata_change", FreezeAvatorSwingDate);
    }

    /// <summary>
    /// Runs whenever any person stops. On the compare page it restarts both people together, but
    /// only when every person is ReadyToPlay and looping; if either one is still busy or has loop
    /// off, it returns and nothing restarts. On any other page, a looping person is put straight
    /// back into Play.
    /// </summary>
    public void PeopleStop(People _people)
    {
      //双平面时判断另一个平面的状态
      if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
      {
        foreach (People people in peoples)
        {
          if (people.playerState != PlayerState.ReadyToPlay || !people.IsLoop)
          {
            return;
          }
        }
        foreach (People people in peoples)
        {
          people.Play();
        }
      }
      else if (_people.IsLoop)
      {
        _people.playerState = PlayerState.Play;
      }
    }

    /// <summary>
    /// The main person clears the main bar and the first compare lane. Any other person clears only
    /// the second compare lane.
    /// </summary>
    void OnClearPeople(People people)
    {
      if (people.IsMain)
      {
        ClearPeople1();
      }
      else
      {
        ClearPeople2();
      }
    }

    /// <summary>
    /// The loop flag is set on both people at once, which is what the all-people check in
    /// PeopleStop relies on.
    /// </summary>
    public void OnClickLoopToggle(bool state)
    {
      peoples[0].IsLoop = state;
      peoples[1].IsLoop = state;
    }

    void OnPeoplePlayCurrentIndexChange(People _people)
    {
      UpdateProgress(_people);
    }

    void OnCurrentTestConfigDataChange(People _people)
    {
      RefeashPlayButtonUI();
    }

    /// <summary>
    /// Buttons follow only the main person's state. Slider interactivity is recomputed for every
    /// call, even when the argument is null.
    /// </summary>
    void OnPeopleStateChange(People _pople)
    {
      if (_pople != null && _pople.IsMain)
      {
        RefeashPlayButtonUI();
      }
      SetProgressSliderVis();
    }

		void OnHubStateChange()
		{
			RefeashPlayButtonUI();
		}

    /// <summary>
    /// In the Compare system state, the changed person's own marker and key-point widgets are
    /// rebuilt from its hit config: its state points and swing type, or null and None when no
    /// config is loaded. Outside compare, only the main person rebuilds the main widgets, and the
    /// marker click callback is re-attached. For a non-main person outside compare, only the
    /// buttons and sliders are refreshed. The 5 passed here is the same value used in Awake.
    /// </summary>
    void OnPeopleSwingDataChange(People _people)
    {
      RefeashPlayButtonUI();
      SetProgressSliderVis();
      if (PeopleMag.It.SystemState == SystemState.Compare)
      {
        // Throws if _people is not one of the two people registered in Awake.
        MakerPointUI compareMakerPointUI = peopleMakerPointUI[_people];
        StatePointsInfo info = null;
        OpenDataType type = OpenDataType.None;
        if (_people.CurrentHitConfigData != null)
        {
          info = _people.CurrentHitConfigData.statePoints;
          type = _people.CurrentHitConfigData.currentSwingType;
        }

        compareMakerPointUI.Init(this, 5, info,null);

        KeyPointUI compareKeyPointUI = peopleKeyPointUI[_people];
        compareKeyPointUI.Init(this, peopleKeyPoint[_people], peopleKeyProgress[_people], peopleKeyProgressUI[_people],type);
      }
      else if(_people.IsMain)
      {
        MakerPointUI compareMakerPointUI = makerPointUI;
        StatePointsInfo info = null;
        OpenDataType type = OpenDataType.None;
        if (_people.CurrentHitConfigData != null)
        {
          info = _people.CurrentHitConfigData.statePoints;
          type = _people.CurrentHitConfigData.currentSwingType;
        }
        compareMakerPointUI.Init(this, 5, info, OnClickMakerPoint);

        keyPointUI.Init(this, points, progress, progressUI,type);
      }
    }

    void OnTestStepChange(People _people)
    {
      RefeashPlayButtonUI();
    }

    /// <summary>
    /// Runs after the button refresh, so the Stop value written by the Train branch of
    /// RefeashPlayButtonUI is replaced by None here.
    /// </summary>
    void OnOpenDataChange()
    {
      RefeashPlayButtonUI();
      OnOpenDataTypeChangeFreezeAvatarRefresh();
      MonoSingleton<MainUIContext>.Instance.PlayerTrainState = PlayerTrainState.None;
    }

    /// <summary>
    /// Only the Review page redraws, and it always uses the first person in PeopleMag's list.
    /// </summary>
    public void RefreshUI()
    {
      if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
        UpdateProgress(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0]);
    }

	/// <summary>
	/// Dropdown index 0 to 3 calls Speed1, Speed2, Speed4 or Speed8 for every person. Any other
	/// index is ignored.
	/// </summary>
	public void OnSpeedOptionChange(int index)
	{
		if (index == 0)
			Speed1();
		else if (index == 1)
			Speed2();
		else if (index == 2)
			Speed4();
		else if (index == 3)
			Speed8();
	}




	public void OnClickPlayButton()
	{
		PlayOrResume();
	}

	
	/// <summary>
	/// Pauses through PeopleMag on every page, with no page-specific handling.
	/// </summary>
	public void OnClickPauseButton()
	{
    PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
    MonoSingleton<PeopleMag>.Instance.Pause();
	}


	/// <summary>
	/// Guards recording before handing it to PeopleMag. For Screens, Screen_Softball and Blank,
	/// Demo and Coach users are sent to user selection instead. For the Swing types, a Demo or
	/// Coach user with no real current club is sent to user selection, with a follow-up club
	/// window. Otherwise club 1 is made current, and a regular user who still has no club gets the
	/// club window. Recording starts only when none of these branches returned.
	/// </summary>
	public void OnClickRecordButton()
	{
    if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens ||
      MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball ||
      MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank
      )
    {
      if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo ||
        DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Coach)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
        return;
      }
    }
    if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing ||
      MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
      )
    {
      if (DataManager.Instance.CurrentApplyUser.bagInfo.GetRealCurrentClub() == null)
      {
        if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo ||
          DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Coach)
        {
          var win=ApplicationUI.Instance.openWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
          win.setNeedOpenClubWnd(true);
          return;
        }
      }
      // Demo or Coach users reach this line only if they already had a club. If GetRealCurrentClub
      // still returns null after club 1 is set, a regular user is asked to pick a club and
      // recording does not start.
      DataManager.Instance.CurrentApplyUser.bagInfo.setCurrentClubByClubNum(1);
      if (DataManager.Instance.CurrentApplyUser.bagInfo.GetRealCurrentClub() == null
        && DataManager.Instance.CurrentApplyUser.userBaseInfo.userType != UserType.Demo
        && DataManager.Instance.CurrentApplyUser.userBaseInfo.userType != UserType.Coach)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, SHOW_EFFECT.ZOOM, true, true);
        return;
      }
    }

    // With a test config loaded, the previous club path is cleared. Without one, the screen-type
    // selection panel is requested. Recording below still starts in both cases.
    if (PeopleMag.CurrentPeolpe.CurrentTestConfigData != null)
    {
      MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
    }
    else
    {
      MonoSingleton<WindowsPanelContext>.Instance.currentPanel = WinPanelType.ScreenTypeSelectUI_Window;
    }

    MonoSingleton<PeopleShowMag>.Instance.DisabledClub();
		MonoSingleton<PeopleMag>.Instance.Recording();

	}

	/// <summary>
	/// While recording, how recording stops depends on the data type. Swing and pitching types use
	/// StopRecording(true). Screens types mark the last sensor connection as Unconnect before
	/// calling StopTestRecord. Blank uses StopRecording(true). Any other type does nothing while
	/// recording. When not recording, the button acts as pause.
	/// </summary>
	public void OnClickStopRecordButton()
	{
    PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;

		if (PeopleMag.CurrentPeolpe.playerState == PlayerState.Recording)
		{

		  if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball

        )
      {
        MonoSingleton<PeopleMag>.Instance.StopRecording(true);
      }
      else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
      {
        MonoSingleton<SenserManager>.Instance.flag_lastConnectionStatus = EnumConnectionStatus.Unconnect;
        MonoSingleton<PeopleMag>.Instance.StopTestRecord();
      }
      else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
      {
        MonoSingleton<PeopleMag>.Instance.StopRecording(true);
      }

		}
		else
		{
			MonoSingleton<PeopleMag>.Instance.Pause();
		}
  }

  public void OnClickSelectScreenTypeButton()
  {
    ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTTESTTYPE, SHOW_EFFECT.ZOOM, true, true);
  }

  //Demo比赛开始
  public void OnClickScreenRecordButton()
  {
    if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo &&
        MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing &&
        (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens ||
         MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball))
    {
      Singleton<PromptManager>.Instance.ShowPrompt(5013, new object[] { 1, null, null, null });
      return;
    }
    if (PeopleMag.CurrentPeolpe.CurrentTestConfigData != null)
    {
      MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
      MonoSingleton<PeopleMag>.Instance.Recording();
    }
    else
    {
      MonoSingleton<WindowsPanelContext>.Instance.currentPanel = WinPanelType.ScreenTypeSelectUI_Window;
    } 
  }

  /// <summary>
  /// Advances to the next test screen, then zeroes every slider and repaints all key points through
  /// Reset, then hides the first person's club.
  /// </summary>
  public void OnClickNextScreenBotton()
  {
    MonoSingleton<PeopleMag>.Instance.NextScreen();
    Reset();
    MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
  }

  public void OnClickPreviousScreenBotton()
  {
    MonoSingleton<PeopleMag>.Instance.PreviousScreen();
    Reset();
  }

  /// <summary>
  /// Stops a running test record, or pauses otherwise. The club is hidden in both cases.
  /// </summary>
  public void OnClickScreenStopButton()
  {
    if (PeopleMag.CurrentPeolpe.playerState == PlayerState.Recording)
      MonoSingleton<PeopleMag>.Instance.StopTestRecord();
    else
      MonoSingleton<PeopleMag>.Instance.Pause();
    MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
  }

  public void OnClickSelectUserButton()
  {
    ApplicationUI.Instance.openWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
  }

  /// <summary>
  /// On the Swing page, Demo and Coach users must pick a user first, and the flag asks that window
  /// to open club selection afterwards. Everyone else, and these users on other pages, go straight
  /// to club selection.
  /// </summary>
  public void OnClickSelectClubButton()
  {
    if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo ||
        DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Coach
        )
    {
      if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
      {
        var win = ApplicationUI.Instance.openWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER,
          SHOW_EFFECT.ZOOM,
          true, true);
        win.setNeedOpenClubWnd(true);
        return;
      }
    }
    ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, SHOW_EFFECT.ZOOM, true, true);
  }

	/// <summary>
	/// In serial-port simulation mode, calibration data stored as JSON in the extension directory
	/// is loaded into the current avatar before any other step. If the file is missing, nothing is
	/// loaded.
	/// </summary>
	public void OnClickCaribrationButton()
	{

    if (ApplicationExtensionArgus.SerialPortSimu)
    {
      string path = Path.Combine(ApplicationExtensionArgus.EXTENSION_DIRECTORY,
          SensorPlayBackExtension.NetworkUploadData.networkDataZipFileNameForAll);
      if (File.Exists(path))
      {
        // FileShare.ReadWrite lets the file be opened even while another handle holds it open for
        // writing.
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          using (StreamReader sr = new StreamReader(fs))
          {
            var decipherData = sr.ReadToEnd();
            var calibrationData = CalibrationData.CalibrationDataFromJson(decipherData);
            PNLib.PNSetCalibrationData(PNLibManager.currentAvatarId, ref calibrationData);
          }
        }
      }
    }

    // Demo and Coach users are sent to user selection for the Swing, Screens, Train and Blank
    // families, and nothing happens for any other data type. All other users go through the sensor
    // check and then calibration.
    if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo ||
        DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Coach
        )
    {
      if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
      } else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
      }
      else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train ||
        MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
      }
      else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
      {
        ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
      }
    }
    else
    {
      StartCoroutine(CheckAllSensorConnection(null));
    }

	}

  /// <summary>
  /// Coroutine that finishes in its first step. If the active sensors fail the check, prompt 5043
  /// is shown with StartCalibration as its button callback; otherwise calibration starts at once.
  /// </summary>
  public IEnumerator CheckAllSensorConnection(object o)
  {
    if (!SenserController.CheckCurrentActiveSensor())
    {
      Singleton<PromptManager>.Instance.ShowPrompt(
        5043,
        new PromptManager.OnMessageBoxButtonClick(StartCalibration),
        null,
        null);
    }
    else
    {
      StartCoroutine(StartCalibration(null));
    }
    yield break;
  }

  /// <summary>
  /// Sets the new calibration mode flag on WindowsPanelContext, then opens the help tips window and
  /// switches it to calibration tips.
  /// </summary>
  public IEnumerator StartCalibration(object o)
  {
    MonoSingleton<WindowsPanelContext>.Instance.isNewCalibrateMode = true;
    var helpTipsController = ApplicationUI.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true, true);
    helpTipsController.RefreshUI(TipsTypeEnum.Calibration);
    yield break;
  }

  /// <summary>
  /// When PlayerContext's show flag at index 2 is set, connection help is shown instead of
  /// connecting. Otherwise it initialises the sensor library, clears old sensor state and starts
  /// the sensors in the current axis mode, in that order.
  /// </summary>
  public void OnclickConnectSensor()
  {
    if (MonoSingleton<PlayerContext>.Instance.ishows[2])
    {
      HelpTipsController helpTipsController = ApplicationUI.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true, true);
      helpTipsController.RefreshUI(TipsTypeEnum.Connect);
    }
    else
    {
      PNLibManager.initForSensors();
      MonoSingleton<SenserManager>.Instance.ClearSenserState();
      MonoSingleton<SenserManager>.Instance.StartSensors(MonoSingleton<SenserManager>.Instance.currentSenserAxisMode);
    }
  }
  /// <summary>
  /// Private forwarders to the public click handlers; they add no checks of their own.
  /// </summary>
  private void OnClickBtnPlayerXRecording()
  {
    OnClickRecordButton();
  }
  private void OnClickPlayXbtn()
  {
    OnClickPlayButton();
  }
  private void OnClickplayerRecordBarStopRecordBtn()
  {
    OnClickStopRecordButton();
  }
  /// <summary>
  /// Saves the hit data, then hides the club unless the data type is Swing or Swing_Softball.
  /// </summary>
  public void OnClickSaveButton()
  {
    MonoSingleton<PeopleMag>.Instance.SaveHitData();
    if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing&&
      MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
    {
      MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
    }
  }

  /// <summary>
  /// Checks a min/max pair typed in the train panel. On rejection it shows a prompt and returns
  /// false. Unparsable text, including an empty field, makes float.Parse throw and is rejected the
  /// same way. Signed mode (prompt 5049) checks only order and sign, not the limits: min 30 and max
  /// 10 fail because 30 &gt; 10 and 10 &gt; 0, and min -30 and max -10 also fail because -10 &gt;
  /// -30 and -10 &lt; 0. Unsigned mode (prompt 5048) needs min &lt;= max with both values inside
  /// the limits.
  /// </summary>
  bool PromptTrainInputOutRangeMessage(string minValue, string maxValue,bool bSign,float lowerLimit,float upperLimit)
  {
    if (bSign)
    {
      try
      {
        float fMinSection = float.Parse(minValue);
        float fMaxSection = float.Parse(maxValue);
        if (fMinSection > fMaxSection && fMaxSection > 0)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5049, null, null, null);
          return false;
        }
        if (fMaxSection > fMinSection && fMaxSection < 0)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5049, null, null, null);
          return false;
        }
      }
      catch (Exception ex)
      {
        Singleton<PromptManager>.Instance.ShowPrompt(5049, null, null, null);
        return false;
      }
    }
    else
    {
      try
      {
        float fMinSection = float.Parse(minValue);
        float fMaxSection = float.Parse(maxValue);
        if (fMinSection > fMaxSection)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5048, null, null, null);
          return false;
        }
        if (fMaxSection > upperLimit || fMinSection < lowerLimit)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5048, null, null, null);
          return false;
        }
      }
      catch (Exception ex)
      {
        Singleton<PromptManager>.Instance.ShowPrompt(5048, null, null, null);
        return false;
      }
    }
    return true;
  }
  /// <summary>
  /// Single-value form. The value must lie in the inclusive range from lowerLimit to upperLimit, in
  /// both modes; the modes differ only in the prompt shown (5049 signed, 5048 unsigned). Example:
  /// 200 checked against 0 to 180 shows the prompt and returns false.
  /// </summary>
  bool PromptTrainInputOutRangeMessage(string value, bool bSign, float lowerLimit, float upperLimit)
  {
    if (bSign)
    {
      try
      {
        float fMinSection = float.Parse(value);
        if (fMinSection < lowerLimit || fMinSection > upperLimit)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5049, null, null, null);
          return false;
        }
      }
      catch (Exception ex)
      {
        Singleton<PromptManager>.Instance.ShowPrompt(5049, null, null, null);
        return false;
      }
    }
    else
    {
      try
      {
        float fMinSection = float.Parse(value);
        if (fMinSection < lowerLimit || fMinSection > upperLimit)
        {
          Singleton<PromptManager>.Instance.ShowPrompt(5048, null, null, null);
          return false;
        }
      }
      catch (Exception ex)
      {
        Singleton<PromptManager>.Instance.ShowPrompt(5048, null, null, null);
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Starts a training run after validating the condition typed in the train panel. Demo and Coach
  /// users are redirected to user selection. The current tab is remembered, and the Graph tab is
  /// switched on if Sensors was showing. After a successful start, the Sensors tab is restored. Any
  /// failed check returns early, leaving the Graph tab selected and the train state unchanged.
  /// </summary>
  public void OnClickTrainPlayButton()
  {
    if (DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Demo ||
        DataManager.Instance.CurrentApplyUser.userBaseInfo.userType == UserType.Coach)
    {
      ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
      return;
    }

    TopSwitchMenuEnum topSwitchMenuEnum = MonoSingleton<SenserContext>.Instance.CurrenTopSwitchMenuType;
    TopSwitchMenuController topSwitchMenuController = UnityEngine.MonoBehaviour.FindObjectOfType<TopSwitchMenuController>();
    if (MonoSingleton<SenserContext>.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Sensors &&
      topSwitchMenuController != null)
    {
      topSwitchMenuController.OnClickGraphToggle(true);
    }
    if (MonoSingleton<SenserContext>.Instance.CurrenTopSwitchMenuType == TopSwitchMenuEnum.Graph)
    {
      TrainActionView trainActionView = UnityEngine.MonoBehaviour.FindObjectOfType<TrainActionView>();
      if (trainActionView == null) return;
      // Section mode stores the min and max texts and clears the greater and less values, so only
      // the active condition leaves data in TrainActionView's static fields.
      if (TrainActionView.CurrentConditionState == TrainConditionState.Section)
      {
        TrainActionView.strMinData = trainActionView.minInputField.text;
        TrainActionView.strMaxData = trainActionView.maxInputField.text;
        TrainActionView.strGreaterData = string.Empty;
        TrainActionView.strLessData = string.Empty;


        string minSign = trainActionView.minSignText.text;
        string maxSign = trainActionView.maxSignText.text;


        // For these objects the typed values are magnitudes. Each value is first checked against 0
        // to 180. A minus sign is then prepended when its sign label reads C, B or T, and the
        // signed pair is checked for order. Example: min 30 with sign C and max 20 without such a
        // sign become -30 and 20, which pass. Other objects skip the sign step and get the
        // unsigned range check from -180 to 180.
        if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Speed||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.Head ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt ||
          TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt)
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strMinData, true,0.0f,180.0f))
          {
            return;
          }
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strMaxData, true, 0.0f, 180.0f))
          {
            return;
          }
          if (minSign == "C" ||
              minSign == "B" ||
              minSign == "T")
          {
            TrainActionView.strMinData = "-" + TrainActionView.strMinData;
          }
          if (maxSign == "C" ||
              maxSign == "B" ||
              maxSign == "T")
          {
            TrainActionView.strMaxData = "-" + TrainActionView.strMaxData;
          }
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strMinData, TrainActionView.strMaxData, true, -180.0f, 180.0f))
          {
            return;
          }
        }
        else
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strMinData, TrainActionView.strMaxData, false, -180.0f, 180.0f))
          {
            return;
          }
        }
      }
      else if (TrainActionView.CurrentConditionState == TrainConditionState.GreaterThan)
      {
        TrainActionView.strMinData = string.Empty;
        TrainActionView.strMaxData = string.Empty;
        TrainActionView.strLessData = string.Empty;
        TrainActionView.strGreaterData = trainActionView.greaterLessData.text;


        string greaterSign = trainActionView.greaterLessSignText.text;

        if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Speed||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Head ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt)
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strGreaterData, true, 0.0f, 180.0f))
          {
            return;
          }
          if (greaterSign == "C" ||
          greaterSign == "B" ||
          greaterSign == "T")
          {
            TrainActionView.strGreaterData = "-" + TrainActionView.strGreaterData;
          }
        }
        else
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strGreaterData, false, -180.0f, 180.0f))
          {
            return;
          }
        }

      }
      else
      {
        TrainActionView.strMinData = string.Empty;
        TrainActionView.strMaxData = string.Empty;
        TrainActionView.strGreaterData = string.Empty;
        TrainActionView.strLessData = trainActionView.greaterLessData.text;

        string lessSign = trainActionView.greaterLessSignText.text;

        if (TrainActionView.CurrentTrainObjectState == TrainObjectState.Speed||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Thighs ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Pelvis ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Shoulders ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Ribcage ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.Head ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.ForwardTilt ||
        TrainActionView.CurrentTrainObjectState == TrainObjectState.SideTilt)
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strLessData, true, 0.0f, 180.0f))
          {
            return;
          }
          if (lessSign == "C" ||
          lessSign == "B" ||
          lessSign == "T")
          {
            TrainActionView.strLessData = "-" + TrainActionView.strLessData;
          }
        }
        else
        {
          if (!PromptTrainInputOutRangeMessage(TrainActionView.strLessData, false, -180.0f, 180.0f))
          {
            return;
          }
        }

      }
    }
    // Reached after validation passes, or directly when the current tab is not Graph after the
    // switch above (for example, when no TopSwitchMenuController was found). In that case no input
    // is checked.
    MonoSingleton<MainUIContext>.Instance.PlayerTrainState = PlayerTrainState.Play;
    SetTrainButtonVis();

    if (topSwitchMenuEnum == TopSwitchMenuEnum.Sensors &&
      topSwitchMenuController != null)
    {
      topSwitchMenuController.OnClickSensorToggle(true);
    }
  }
  /// <summary>
  /// Stop only changes the train state and swaps the two train buttons; nothing else is stopped
  /// here.
  /// </summary>
  public void OnClickTrainStopButton()
  {
    MonoSingleton<MainUIContext>.Instance.PlayerTrainState = PlayerTrainState.Stop;
    SetTrainButtonVis();
  }
  
#region 根据状态显示按钮
  /// <summary>
  /// Maps a player state to the single action button to show. ReadyToRecord shows record, Recording
  /// shows stoprecord, ReadyToPlay and Pause show Play, and Play shows pause. Any other state
  /// leaves the buttons as they were. Frame stepping is locked only while playing.
  /// </summary>
  void ShowPlayButton(PlayerState _playerState, Button[] actionButtons,bool isEnable)
  {

    if (_playerState == PlayerState.ReadyToRecord)
    {
      SetActionButtonVis(PlayerAction.record, actionButtons, isEnable);

    }
    else if (_playerState == PlayerState.Recording)
    {
      SetActionButtonVis(PlayerAction.stoprecord, actionButtons, isEnable);
    }
    else if (_playerState == PlayerState.ReadyToPlay)
    {
      SetActionButtonVis(PlayerAction.Play, actionButtons, isEnable);
    }
    else if (_playerState == PlayerState.Play)
    {
      SetActionButtonVis(PlayerAction.pause, actionButtons, isEnable);
    }
    else if (_playerState == PlayerState.Pause)
    {
      SetActionButtonVis(PlayerAction.Play, actionButtons, isEnable);
    }

    if (_playerState == PlayerState.Play)
    {
      previousFrameBtn.interactable = false;
      nextFrameBtn.interactable = false;
    }
    else
    {
      previousFrameBtn.interactable = true;
      nextFrameBtn.interactable = true;
    }

  }

  /// <summary>
  /// Central refresh for both bars, run after most events. It reads the current and last states of
  /// two people, so PeopleMag must hold at least two. The page picks the layout: Swing switches
  /// between the full bar and the quick bar, Review and Compare always show the full bar with one
  /// or two progress lanes, and any other page hides both bars. Within a page, the open data type
  /// decides which of the next, previous, save, speed and loop buttons appear and whether they are
  /// enabled.
  /// </summary>
  void RefeashPlayButtonUI()
  {
    PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
    PlayerState _playerState = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].playerState;
    PlayerState lastState = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].playerLastState;

    PlayerState _playerState2 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].playerState;
    PlayerState lastState2 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].playerLastState;

    OpenDataType openDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;

    if (currentPage == PageType.Swing)
    {
      makerPointEidtButton.Clear();

      // A finished recording (last state Recording, now ReadyToPlay) switches to the full player
      // bar. Returning to ReadyToRecord switches back to the quick bar. Any other transition keeps
      // the bar currently shown.
      if (lastState == PlayerState.Recording && _playerState == PlayerState.ReadyToPlay)
      {
        SwitchPlayer(true);
        setPlayerUIBtnState(PlayerSaveBtn,false, false);
      }
      else if (_playerState == PlayerState.ReadyToRecord)
      {
        SwitchPlayer(false);
      }
    
      if (isShowPlyerUI )
      {
        anchor_progress.gameObject.SetActive(true);
        anchor_CompareProgress[0].gameObject.SetActive(false);
        anchor_CompareProgress[1].gameObject.SetActive(false);
        ShowPlayButton(_playerState, actionButtons, true);

        SpeedButtonObject.SetActive(true);
        PlayerLoopBtn.SetActive(true);
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
              || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
        {
          PlayerPreviousBtn.SetActive(false);
          PlayerNextBtn.SetActive(false);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
          // Test steps are zero-based. With a config of 3 actions, steps 0 and 1 enable Next, and
          // step 2, the last one, shows Save instead. A missing config or table row disables Next
          // and hides Save.
          TestConfigData testConfigData = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData;
          int currentTestStep = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestStep;

          MT_Data_TestConfig currentMT_Data = null;
          if (testConfigData != null)
          {
            currentMT_Data = TableManager.Instance.TableTestConfig.GetElement(testConfigData.testID);
          }
          if (testConfigData != null && currentMT_Data != null && currentTestStep + 1 < currentMT_Data.Action.Count)
          {
            setPlayerUIBtnState(PlayerNextBtn, true, true);
          }
          else
          {
            setPlayerUIBtnState(PlayerNextBtn, false, true);
          }

          if (testConfigData != null && currentMT_Data != null && currentTestStep == currentMT_Data.Action.Count - 1)
          {
            setPlayerUIBtnState(PlayerSaveBtn, true, true);
          }
          else
          {
            setPlayerUIBtnState(PlayerSaveBtn, false, false);
          }

          setPlayerUIBtnState(PlayerPreviousBtn, false, false);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
          // In Blank, Save is shown once the first person holds swing club data.
          PlayerPreviousBtn.SetActive(false);
          PlayerNextBtn.SetActive(false);
          if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingClubData != null)
          {
            setPlayerUIBtnState(PlayerSaveBtn, true, true);
          }
          else
          {
            setPlayerUIBtnState(PlayerSaveBtn, false, false);
          }
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train
      || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
        {
          PlayerPreviousBtn.SetActive(false);
          PlayerNextBtn.SetActive(false);
          PlayerSaveBtn.SetActive(false);
        }
      }
      else
      { 
        // On the quick bar, the club and connect buttons are always hidden. Calibration stays
        // visible but is enabled only while sensors report Connect.
        setPlayerUIBtnState(quickClubBtn, false, false);
        setPlayerUIBtnState(quickConnectBtn, false, false);
        if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
        {
          setPlayerUIBtnState(quickCalibrationBtn, true, true);
        }
        else
        {
          setPlayerUIBtnState(quickCalibrationBtn, true, false);
        }

        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing ||
          MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher ||
              MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball ||
          MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
        {
          // The action buttons stay visible but are disabled without a sensor connection. Save is
          // visible in every state and enabled only in ReadyToPlay.
          if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
          {
            ShowPlayButton(_playerState, quickActionButtons, true);
          }
          else
          {
            ShowPlayButton(_playerState, quickActionButtons, false);
          }
          quickNextScreenBtn.SetActive(false);
          quickScreenCenterBtn.SetActive(false);
          setPlayerUIBtnState(quickSaveBtn, _playerState == PlayerState.ReadyToPlay,true);
          quickTrainObj.SetActive(false);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
          // The centre button is enabled before recording and disabled while recording. In other
          // states it is left untouched.
          if (_playerState == PlayerState.ReadyToRecord)
          {
            setPlayerUIBtnState(quickScreenCenterBtn, true, true);
          }
          else if (_playerState == PlayerState.Recording)
          {
            setPlayerUIBtnState(quickScreenCenterBtn, false, true);
          }


          TestConfigData testConfigData = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData;
          int currentTestStep = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestStep;

          MT_Data_TestConfig currentMT_Data = null;
          if (testConfigData != null)
          {
            currentMT_Data = TableManager.Instance.TableTestConfig.GetElement(testConfigData.testID);
          }

          // Screens types also need a loaded test config before the action buttons are enabled.
          if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect && testConfigData != null)
          {
            ShowPlayButton(_playerState, quickActionButtons, true);
          }
          else
          {
            ShowPlayButton(_playerState, quickActionButtons, false);
          }

          // Next screen needs both a following step and a finished take (ReadyToPlay). The user
          // button is enabled only at step 0 in ReadyToRecord, and is visible but disabled
          // otherwise.
          if (testConfigData != null && currentMT_Data != null && currentTestStep + 1 < currentMT_Data.Action.Count
            && MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].playerState == PlayerState.ReadyToPlay)
          {
            setPlayerUIBtnState(quickNextScreenBtn, true, true);
          }
          else
          {
            setPlayerUIBtnState(quickNextScreenBtn, false, true);
          }

          if (currentTestStep == 0 && _playerState == PlayerState.ReadyToRecord)
          {
            setPlayerUIBtnState(quickUserBtn, true, true);
          }
          else
          {
            setPlayerUIBtnState(quickUserBtn, true, false);
          }
          if (testConfigData != null && currentMT_Data != null && currentTestStep == currentMT_Data.Action.Count - 1)
          {
            if (_playerState == PlayerState.ReadyToPlay)
            {
              setPlayerUIBtnState(quickSaveBtn, true, true);
            }
            else
            {
              setPlayerUIBtnState(quickSaveBtn, false, true);
            }
          }
          else
          {
            setPlayerUIBtnState(quickSaveBtn, false, true);
          }

          quickTrainObj.SetActive(false);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
          if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
          {
            ShowPlayButton(_playerState, quickActionButtons, true);
          }
          else
          {
            ShowPlayButton(_playerState, quickActionButtons, false);
          }
          quickNextScreenBtn.SetActive(false);
          quickScreenCenterBtn.SetActive(false);
          setPlayerUIBtnState(quickSaveBtn, _playerState == PlayerState.ReadyToPlay, true);

          // Blank overrides ShowPlayButton by position: while recording, slot 0 of the quick
          // action array is hidden and slot 3 is shown, so the array order must match those
          // positions. In ReadyToPlay, Save is set enabled again, which gives the same result as
          // the line above.
          if (_playerState == PlayerState.Recording)
          {
            quickActionButtons[0].gameObject.SetActive(false);
            quickActionButtons[3].gameObject.SetActive(true);
          }
          else if (_playerState == PlayerState.ReadyToPlay)
          {
            setPlayerUIBtnState(quickSaveBtn, true, true);
          }

          quickTrainObj.SetActive(false);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Train_Softball)
        {
          //快捷训练状态栏应该为初始未点击状态
          MonoSingleton<MainUIContext>.Instance.PlayerTrainState = PlayerTrainState.Stop;
          // The train start/stop pair is shown only with a sensor connection. All quick action,
          // next, centre and save buttons are hidden in Train.
          if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
          {
            quickTrainObj.SetActive(true);
            SetTrainButtonVis();
          }
          else
          {
            quickTrainObj.SetActive(false);
          }
          for (int i = 0; i < quickActionButtons.Length; i++)
          {
            quickActionButtons[i].gameObject.SetActive(false);
          }
          quickNextScreenBtn.SetActive(false);
          quickScreenCenterBtn.SetActive(false);
          quickSaveBtn.SetActive(false);
        }
      }
    }
    else if (currentPage == PageType.Review)
    {
      makerPointEidtButton.Clear();
      // Marker editing is offered only for Swing and pitching types, and only as UnCheck when the
      // marker widget reports it is available. Every other type shows the edit button as Invalid.
      if (openDataType == OpenDataType.Swing||
        openDataType == OpenDataType.Pitcher ||
            openDataType == OpenDataType.Swing_Softball ||
        openDataType == OpenDataType.Pitching_Softball
        )
      {
        if (!makerPointUI.Available())
        {
          makerPointEidtButton.Show(MakerPointEidtState.Invalid);
        }
        else
        {
          makerPointEidtButton.Show(MakerPointEidtState.UnCheck);
        }
      }
      else { makerPointEidtButton.Show(MakerPointEidtState.Invalid); }
      SwitchPlayer(true);

      anchor_progress.gameObject.SetActive(true);
      anchor_CompareProgress[0].gameObject.SetActive(false);
      anchor_CompareProgress[1].gameObject.SetActive(false);
      ShowPlayButton(_playerState, actionButtons, true);
      
      setPlayerUIBtnState(PlayerSaveBtn,false, false);
      // For single-swing types, the speed, loop and navigation buttons are left as they are while
      // keyPointUI is editing.
      if (openDataType == OpenDataType.Swing || openDataType == OpenDataType.Pitcher
        || openDataType == OpenDataType.Swing_Softball || openDataType == OpenDataType.Pitching_Softball || openDataType == OpenDataType.Blank || openDataType == OpenDataType.None)
      {
        if (!keyPointUI.isEditing)
        {
          SpeedButtonObject.SetActive(true);
          PlayerLoopBtn.SetActive(true);
          setPlayerUIBtnState(PlayerSaveBtn, false, false);
          PlayerPreviousBtn.SetActive(false);
          PlayerNextBtn.SetActive(false);
        }
      }
      else
      {
        // Test types on Review allow moving both ways. Previous is enabled from step 1 on, and
        // Next is enabled up to the step before the last. Example: with 4 actions, step 0 enables
        // Next only, and step 3 enables Previous only.
        SpeedButtonObject.SetActive(true);
        PlayerLoopBtn.SetActive(true);
        setPlayerUIBtnState(PlayerSaveBtn, false, false);

        TestConfigData testConfigData = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData;
        int currentTestStep = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestStep;

        MT_Data_TestConfig currentMT_Data = null;
        if (testConfigData != null)
        {
          currentMT_Data = TableManager.Instance.TableTestConfig.GetElement(testConfigData.testID);
        }
        if (testConfigData != null && currentMT_Data != null && currentTestStep + 1 < currentMT_Data.Action.Count)
        {
          setPlayerUIBtnState(PlayerNextBtn, true, true);
        }
        else
        {
          setPlayerUIBtnState(PlayerNextBtn, false, true);
        }
        if (testConfigData != null && currentMT_Data != null && currentTestStep - 1 >= 0)
        {
          setPlayerUIBtnState(PlayerPreviousBtn, true, true);
        }
        else
        {
          setPlayerUIBtnState(PlayerPreviousBtn, false, true);
        }
      }

    }
    else if (currentPage == PageType.Compare)
    {
      makerPointEidtButton.Clear();
      SwitchPlayer(true);

      // Compare hides the single progress lane and shows both compare lanes. The play button
      // follows only the first person's state.
      anchor_progress.gameObject.SetActive(false);
      anchor_CompareProgress[0].gameObject.SetActive(true);
      anchor_CompareProgress[1].gameObject.SetActive(true);

      ShowPlayButton(_playerState, actionButtons, true);

      if (openDataType == OpenDataType.Swing || openDataType == OpenDataType.Pitcher
        || openDataType == OpenDataType.Swing_Softball || openDataType == OpenDataType.Pitching_Softball || openDataType == OpenDataType.Blank || openDataType == OpenDataType.None)
      {
        SpeedButtonObject.SetActive(true);
        PlayerLoopBtn.SetActive(true);
        PlayerPreviousBtn.SetActive(false);
        PlayerNextBtn.SetActive(false);
        PlayerSaveBtn.gameObject.SetActive(false);
      }
      else
      {
        SpeedButtonObject.SetActive(true);
        PlayerLoopBtn.SetActive(true);

        PlayerSaveBtn.gameObject.SetActive(false);

        TestConfigData testConfigData = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData;
        int currentTestStep = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestStep;

        MT_Data_TestConfig currentMT_Data = null;
        if (testConfigData != null)
        {
          currentMT_Data = TableManager.Instance.TableTestConfig.GetElement(testConfigData.testID);
        }
        if (testConfigData != null && currentMT_Data != null && currentTestStep + 1 < currentMT_Data.Action.Count)
        {
          setPlayerUIBtnState(PlayerNextBtn, true,true);
        }
        else
        {
          setPlayerUIBtnState(PlayerNextBtn, false,true);
        }
        if (testConfigData != null && currentMT_Data != null && currentTestStep - 1 >= 0)
        {
          setPlayerUIBtnState(PlayerPreviousBtn, true,true);
        }
        else
        {
          setPlayerUIBtnState(PlayerPreviousBtn, false,true);
        }
      }
    }
    else /* 欢迎页 比赛数据 训练数据 分析中心 关于我们 */
    {
      // Pages other than Swing, Review and Compare hide both bars without touching any button.
      playerUI.SetActive(false);
      quickUI.SetActive(false);
    }
  }

  /// <summary>
  /// trainActionsBtn[0] is shown for any train state except Play, and [1] only during Play, so None
  /// and Stop look the same.
  /// </summary>
  void SetTrainButtonVis()
  {
    if (MonoSingleton<MainUIContext>.Instance.PlayerTrainState == PlayerTrainState.Play)
    {
      trainActionsBtn[0].gameObject.SetActive(false);
      trainActionsBtn[1].gameObject.SetActive(true);
    }
    else
    {
      trainActionsBtn[0].gameObject.SetActive(true);
      trainActionsBtn[1].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Button slots are matched by position to the integer values of the PlayerAction enum. The slot
  /// whose index equals the action is shown and styled, and every other slot is hidden. The array
  /// must therefore follow the enum order and be long enough for every action passed in.
  /// </summary>
  void SetActionButtonVis(PlayerAction _action, Button[] actionButtons, bool isEnable)
  {
    for (int i = 0; i < actionButtons.Length; i++)
    {
      Button btn = actionButtons[i];
      if (i == (int)_action)
      {
        btn.gameObject.SetActive(true);
        setPlayerUIBtnState(btn.gameObject, isEnable, true);
      }
      else
      {
        btn.gameObject.SetActive(false);
      }
    }
  }
#endregion

  /// <summary>
  /// Called on each play index change. In the compare state, SwingLogic first aligns speeds, then
  /// the person's own compare lane advances; this throws for any person not registered in Awake.
  /// Outside compare, only the main person moves the main bar, and a non-main person is ignored.
  /// </summary>
  public void UpdateProgress(People people)
  {
    if (PeopleMag.It.SystemState == SystemState.Compare)
    {
      SwingLogic();
      KeyPointUI compareKeyPointUI = peopleKeyPointUI[people];
      compareKeyPointUI.UpdateProgress(people, peopleKeyProgress[people], peopleKeyPoint[people]);

      peopleKeyTime[people].text = people.GetTime();

      MakerPointUI compareMakerPointUI = peopleMakerPointUI[people];
      compareMakerPointUI.UpdateProgress(people, peopleKeyProgress[people]);
    }
    else if (people.IsMain)
    {
      // The edit button is offered only while the frame lies between the first person's Idle and
      // ClubHeightEndMax state frames, inclusive. The local currentStateIndex hides the field of
      // the same name, so SwingLogic's counter is untouched. Any exception from these lookups is
      // swallowed, and the button keeps its previous state.
      try
      {
        int currentStateIndex = people.PlayCurrentIndex;
        int startIndex = PeopleMag.It.G_PeopleList[0].HitStates[HitState.Idle];
        int endIndex = PeopleMag.It.G_PeopleList[0].HitStates[HitState.ClubHeightEndMax];
        if (currentStateIndex >= startIndex&& currentStateIndex <= endIndex)
        {
          makerPointEidtButton.Show(MakerPointEidtState.UnCheck);
        }
        else
        {
          makerPointEidtButton.Show(MakerPointEidtState.Invalid);
        }
      }
      catch
      {

      }
      
      KeyPointUI keyPointUI = this.keyPointUI;
      keyPointUI.UpdateProgress(people, progress, points);

      timeLabel.text = people.GetTime();
      // A chosen marker stays selected only while playback sits on its frame. Moving to any other
      // index clears the choice and returns the button to UnCheck.
      if (makerPointEidtButton.state == MakerPointEidtState.Check)
      {
        //当选择的标记点不是当前播放的标记点，撤销选择
        if ((makerPointEidtButton.currentChooseMakerPoint != null
          && makerPointEidtButton.currentChooseMakerPoint.index != people.PlayCurrentIndex))
        {
          makerPointEidtButton.Clear();
          makerPointEidtButton.Show(MakerPointEidtState.UnCheck);
        }
      }
      MakerPointUI makerPointUI = this.makerPointUI;
      makerPointUI.UpdateProgress(people, progress);
    }
  }

  /// <summary>
  /// In time mode, once either person passes the current shared key frame, the counter moves to the
  /// next pair. The second person's speed factor becomes its remaining frames divided by the main
  /// person's remaining frames. Example: with keys main [10, 40, 90] and other [20, 50, 80] at m1 =
  /// 11 and m2 = 15, 11 &gt; 10 moves the index to 1, and rate = |50 - 15| / |40 - 11| = 35 / 29 ≈
  /// 1.21. At the last pair, the distances run to the end of each HitDatas list instead.
  /// </summary>
  void SwingLogic()
  {
    if (playMode == PlayerMode.TimeMode)
    {
      // Alignment needs both people playable and key lists already built by GetSameKey. Once the
      // counter passes the last pair, no further rate is set.
      if(peoples[0].IsCanPlay()&& peoples[1].IsCanPlay()
        && mainStateValue!=null
        &&currentStateIndex<mainStateValue.Count)
      {
        int m1 = peoples[0].PlayCurrentIndex;
        int m2 = peoples[1].PlayCurrentIndex;
        if (m1 > mainStateValue[currentStateIndex] ||m2 > otherStateValue[currentStateIndex])
        {
          currentStateIndex += 1;
          float rate = 1.0f;
          if (currentStateIndex == mainStateValue.Count - 1)
          {
            int mainCount = Mathf.Abs(peoples[0].HitDatas.Count - m1);
            int otherCount = Mathf.Abs(peoples[1].HitDatas.Count - m2);
            rate= (float)otherCount /(float)mainCount;
          }
          else if (currentStateIndex < mainStateValue.Count)
          {
            float mainCount = Mathf.Abs(mainStateValue[currentStateIndex] - m1);
            float otherCount = Mathf.Abs(otherStateValue[currentStateIndex] - m2);
            rate = otherCount / mainCount;
          }
          peoples[1].SetPlayOffsizeSpeed(rate);
        }
      }
    }
  }

  /// <summary>
  /// Zeroes all sliders, then repaints every key point (the main bar and both compare lanes) in the
  /// idle tint: a fixed RGB value for the Normal skin, and Unity's grey otherwise.
  /// </summary>
  public void Reset()
  {
    SetState(false);
    for (int i = 0; i < points.Length; i++)
    {
      if (ClientConfig.skinType == EnumSkinSetting.Normal)
      {
        points[i].image.color = new Color(94f / 255f, 95f / 255f, 113f / 255f);
      }
      else
      {
        points[i].image.color = Color.grey;
      }
    }
    foreach (var list in peopleKeyPoint)
    {
      for (int i = 0; i < list.Value.Length; i++)
      {
        if (ClientConfig.skinType == EnumSkinSetting.Normal)
        {
          list.Value[i].image.color = new Color(94f / 255f, 95f / 255f, 113f / 255f);
        }
        else
        {
          list.Value[i].image.color = Color.grey;
        }
      }
    }
  }

  /// <summary>
  /// Zeroes the main slider and both compare sliders.
  /// </summary>
  public void SetState(bool ctrl)
  {
    SetPeople1State(ctrl);
    SetPeople2State(ctrl);
  }

  /// <summary>
  /// The first person owns both the main slider and the first compare slider, since the main bar
  /// and compare lane 1 show the same person.
  /// </summary>
  public void SetPeople1State(bool ctrl)
  {
    progress.value = 0;
    progressCompare[0].value = 0;
  }

  public void SetPeople2State(bool ctrl)
  {
    progressCompare[1].value = 0;
  }

  /// <summary>
  /// Each speed method applies to every person. It does nothing until Awake has filled peoples.
  /// </summary>
  public void Speed1()
  {
    if (peoples == null)
      return;
    for (int i = 0; i < peoples.Length; i++)
    {
      peoples[i].Speed1();
    }
  }

  public void Speed2()
  {
    if (peoples == null)
      return;
    for (int i = 0; i < peoples.Length; i++)
    {
      peoples[i].Speed2();
    }

  }

  public void Speed4()
  {
    if (peoples == null)
      return;
    for (int i = 0; i < peoples.Length; i++)
    {
      peoples[i].Speed4();
    }
  }

  public void Speed8()
  {
    if (peoples == null)
      return;
    for (int i = 0; i < peoples.Length; i++)
    {
      peoples[i].Speed8();
    }

  }

  /// <summary>
  /// Collects the frame indices of hit states both people reached: the key is present in both, and
  /// neither value is -1. Each list is then sorted ascending on its own. After sorting, entries
  /// pair by rank, so entry i is each person's i-th earliest shared state. This matches key for key
  /// only when both people reached the states in the same order.
  /// </summary>
  void GetSameKey(People p1,People p2)
  {
    mainStateValue = new List<int>();
    otherStateValue = new List<int>();

    foreach (var item in p1.HitStates)
    {
      if (p2.HitStates.ContainsKey(item.Key)&& item.Value!=-1&& p2.HitStates[item.Key]!=-1)
      {
        mainStateValue.Add(item.Value);
        otherStateValue.Add(p2.HitStates[item.Key]);
      }
    }

    ListOrder(ref mainStateValue);
    ListOrder(ref otherStateValue);
  }

  /// <summary>
  /// Replaces the caller's list with a new ascending copy. OrderBy is stable, so equal frame values
  /// keep their relative order.
  /// </summary>
  void ListOrder(ref List<int> source)
  {
    var temp = source.OrderBy(items => items);

    List<int> list= new List<int>();
    foreach (var item in temp)
    {
      list.Add(item);
    }
    source = list;
  }

  /// <summary>
  /// Shows the full player bar and zeroes the sliders. It then reveals both compare sliders in the
  /// Compare system state, or the single progress bar otherwise.
  /// </summary>
  public void BeginPlay()
  {
    playerUI.SetActive(true);
    SetState(true);
    if (PeopleMag.It.SystemState == SystemState.Compare)
    {
      for (int i = 0; i < progressCompare.Length; i++)
      {
        progressCompare[i].gameObject.SetActive(true);
      }
    }
    else
    {
      progressUI.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// True selects swing mode, which stops SwingLogic's speed alignment; false restores time mode.
  /// </summary>
  public void Modeltoggle(bool Result)
  {
    if (Result == true)
    {
      SwingMode();
    } else
    {
      TimeMode();
    } 
  }

  public void SwingMode()
  {
    playMode = PlayerMode.SwingMode;
  }

  public void TimeMode()
  {
    playMode = PlayerMode.TimeMode;
  }

  public void Clear()
  {
    ClearPeople1();
    ClearPeople2();
  }

	/// <summary>
	/// Resets what is shown for the first person: its sliders, the main and first compare key
	/// points, and both of its time labels. On the Swing page, ClostProgress also zeroes the second
	/// person's slider. The loop indexes pointCompare1 up to the length of points, so pointCompare1
	/// must be at least that long.
	/// </summary>
	public void ClearPeople1()
	{
    PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
    if (currentPage == PageType.Swing)
    {
      ClostProgress();
    }

	  SetPeople1State(false);

	  for (int i = 0; i < points.Length; i++)
	  {
		  points[i].gameObject.SetActive(false);
		  pointCompare1[i].gameObject.SetActive(false);
		  
	  }
	  timeLabel.text ="00:00/00:00s";
	  timeLabels[0].text = "00:00/00:00s";
    }

	/// <summary>
	/// Hides the second compare lane's key points, again looping to points.Length, and resets that
	/// lane's time label.
	/// </summary>
	public void ClearPeople2()
	{
		SetPeople2State(false);
    for (int i = 0; i < points.Length; i++)
    {
			pointCompare2[i].gameObject.SetActive(false);
    }
	    timeLabels[1].text ="00:00/00:00s";
	  }
  

  public void ClostProgress()
  {
    SetState(false);
  }

  /// <summary>
  /// Jumps a person to a frame chosen on a slider. In the Compare state the slider identifies the
  /// person, so it must be one of the compare sliders registered in Awake or the lookup throws.
  /// Otherwise the main person is always used.
  /// </summary>
  public void PlayInFram(int index, Slider progress)
  {
    People _people = null;
    if (PeopleMag.It.SystemState == SystemState.Compare)
    {
      _people = progressKeyPeople[progress];
    }
    else
    {
      _people = peoples[0];
    }
    _people.PlayInOneFarme(index);
  }

	public Slider Progress
	{
		get
		{
			return progress;
		}
	}
	/// <summary>
	/// Returns -1 when the slider reference is missing or destroyed (Unity's null check), and the
	/// slider's current value otherwise.
	/// </summary>
	public float getCompareSlider1Value()
	{
		if (progressCompare[0] != null)
		{
			return progressCompare[0].value;
		}
		else
		{
			return -1f;
		}
	}

  public float getCompareSlider2Value()
  {
    if (progressCompare[1] != null)
    {
      return progressCompare[1].value;
    }
    else
    {
      return -1f;
    }
  }
  #region 播放页顶部按钮响应
  //切换播放界面
  void SwitchPlayer(bool isShow)
  {
    // The full player bar and the quick bar are always shown as opposites. The flag records which
    // one RefeashPlayButtonUI should fill.
    isShowPlyerUI = isShow;
    playerUI.SetActive(isShow);
    quickUI.SetActive(!isShow);
  }

  /// <summary>
  /// isVis false just hides the object. When visible, enable sets the Button component's enabled
  /// flag (not interactable) and sets alpha to 1, or dims it to 0.3. It prefers a UISkinColor
  /// anywhere under the object and falls back to the first Image found, which may be on the object
  /// itself. Objects without a Button are only dimmed.
  /// </summary>
  public void setPlayerUIBtnState(GameObject obj, bool enable, bool isVis)
  {
    if (isVis)
    {
      obj.SetActive(true);
      if (obj.GetComponent<Button>() != null)
        obj.GetComponent<Button>().enabled = enable;

      UISkinColor uiSKinColor = obj.GetComponentInChildren<UISkinColor>();
      if (uiSKinColor != null)
      {
        uiSKinColor.SetAlpha(enable ? 1 : 0.3f);
      }
      else
      {
        Image image = obj.GetComponentInChildren<Image>();
        if (image != null)
        {
          image.color = enable ?
          new Color(image.color.r, image.color.g, image.color.b, 1) :
          new Color(image.color.r, image.color.g, image.color.b, 0.3f);
        }
      }
    }
    else
    {
      obj.SetActive(false);
    }
  }

  /// <summary>
  /// Writes to the first Text under the quick user button, and throws if there is none.
  /// </summary>
  void setQuiUserIconName(string value)
  {
    quickUserBtn.GetComponentInChildren<Text>().text = value;
  }

  void setPlayerBarClubName(string value)
  {
    quickClubBtn.GetComponentInChildren<Text>().text = value;
  }

  /// <summary>
  /// A slider is locked only when its person is ReadyToPlay with no swing data; any other state
  /// unlocks it. On the Swing page, the main slider is handled only for the Swing and Screens
  /// families. Review always handles the main slider. Compare handles compare slider 1 for the
  /// first person and compare slider 2 for the second.
  /// </summary>
  public void SetProgressSliderVis()
  {
    People p1 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
    People p2 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1];

    // The sliders are looked up again on their own GameObjects, so s1 to s3 are null only when a
    // referenced object carries no Slider.
    Slider s1 = progress.gameObject.GetComponent<Slider>();
    Slider s2 = progressCompare[0].gameObject.GetComponent<Slider>();
    Slider s3 = progressCompare[1].gameObject.GetComponent<Slider>();

    if (p1 != null)
    {
      PlayerState pState = p1.playerState;
      SwingClubData swingData = p1.CurrentSwingClubData;
      PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
      if (currentPage == PageType.Swing)
      {
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing ||
          MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
        {
          if ((pState == PlayerState.ReadyToPlay && swingData == null))
          {
            if (s1 != null)
            {
              s1.interactable = false;
            }
          }
          else
          {
            if (s1 != null)
            {
              s1.interactable = true;
            }
          }
        }
      }
      if (currentPage == PageType.Swing)
      {
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
          if ((pState == PlayerState.ReadyToPlay && swingData == null))
          {
            if (s1 != null)
            {
              s1.interactable = false;
            }
          }
          else
          {
            if (s1 != null)
            {
              s1.interactable = true;
            }
          }
        }
      }
      else if (currentPage == PageType.Review)
      {
        if ((pState == PlayerState.ReadyToPlay && swingData == null))
        {
          if (s1 != null)
          {
            s1.interactable = false;
          }
        }
        else
        {
          if (s1 != null)
          {
            s1.interactable = true;
          }
        }
      }
      else if (currentPage == PageType.Compare)
      {
        if ((pState == PlayerState.ReadyToPlay && swingData == null))
        {
          if (s2 != null)
          {
            s2.interactable = false;
          }
        }
        else
        {
          if (s2 != null)
          {
            s2.interactable = true;
          }
        }
      }
    }

    if (p2 != null)
    {
      PlayerState pState = p2.playerState;
      SwingClubData swingData = p2.CurrentSwingClubData;
      PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
      if (currentPage == PageType.Compare)
      {
        if ((pState == PlayerState.ReadyToPlay && swingData == null))
        {
          if (s3 != null)
          {
            s3.interactable = false;
          }
        }
        else
        {
          if (s3 != null)
          {
            s3.interactable = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Play entry point for all pages. On the Swing page, sensor collection and hit broadcasting stop
  /// first, and the first person plays after its hand rotation and skeleton scale are refreshed.
  /// Screens types release the club grasp and hide the club; other types keep the grasp. Review
  /// plays when the current person has more than one frame of hit data, and otherwise opens the
  /// history window for the data type. Compare starts or resumes both people.
  /// </summary>
  public void PlayOrResume()
  {
    MonoSingleton<PeopleShowMag>.Instance.DisabledClub();
    PageType currentPage = MonoSingleton<MainUIContext>.Instance.currentPage;
    if (currentPage == PageType.Swing)
    {
      if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
      || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
      {
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        peoples[0].SetGraspClubHandRotation(false);
        peoples[0].RefreshSkeletonScale();

        peoples[0].Play();
        BeginPlay();
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing &&
          MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
        {
          MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
        }
      }
      else
      {
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        peoples[0].SetGraspClubHandRotation(true);
        peoples[0].RefreshSkeletonScale();

        peoples[0].Play();
        BeginPlay();
      }
    }
    else if (currentPage == PageType.Swing || currentPage == PageType.Review)
    {
      if (PeopleMag.CurrentPeolpe.HitDatas.Count > 1)
      {
        PeopleMag.CurrentPeolpe.SetHeadTransparentCube();
        PeopleMag.CurrentPeolpe.SetBodyPlanesTransform();
        MonoSingleton<PeopleMag>.Instance.Play();
      }
      else
      {
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
        || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }
        else
        {
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW_SWING, SHOW_EFFECT.ZOOM, true, true);
        }
      }
    }
    else if (currentPage == PageType.Compare)
    {
      // When both people are at a start state (ReadyToPlay or ReadyToRecord), the counter is
      // reset, Play2 starts them together, and the shared key frames are rebuilt for SwingLogic.
      // Otherwise each paused or ready person resumes on its own, and the keys are not rebuilt.
      bool can1 = peoples[0].IsCanPlay();
      if (peoples[0].IsCanPlay()
        && peoples[1].IsCanPlay())
      {
        //判断是否两个一个平面暂停
        if ((peoples[0].playerState == PlayerState.ReadyToPlay ||
            peoples[0].playerState == PlayerState.ReadyToRecord)
            && (peoples[1].playerState == PlayerState.ReadyToPlay ||
            peoples[1].playerState == PlayerState.ReadyToRecord))
        {
          currentStateIndex = 0;
          MonoSingleton<PeopleMag>.Instance.Play2();
          GetSameKey(peoples[0], peoples[1]);
        }
        else
        {
          if (peoples[0].playerState == PlayerState.Pause || peoples[0].playerState == PlayerState.ReadyToPlay)
          {
            peoples[0].Play();
          }
          if (peoples[1].playerState == PlayerState.Pause || peoples[1].playerState == PlayerState.ReadyToPlay)
          {
            peoples[1].Play();
          }
        }
      }
      else if ((!peoples[0].IsCanPlay() || !peoples[1].IsCanPlay()))
      {
        // When either side has nothing to play, a slot is chosen before the history window opens:
        // the second slot when only the first is loaded, and the first slot when the first is
        // empty. Screens types test the test-sort object, and other types test the hit config.
        // Screens and Blank open the general history window; other types open the swing history
        // window.
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
          || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
          if (MonoSingleton<PeopleMag>.Instance.FirstPeople.testSortTempObject != null
            && MonoSingleton<PeopleMag>.Instance.SecondPeople.testSortTempObject == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople2();
          }
          else if (MonoSingleton<PeopleMag>.Instance.FirstPeople.testSortTempObject == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople1();
          }
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
          if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentHitConfigData != null
            && MonoSingleton<PeopleMag>.Instance.SecondPeople.CurrentHitConfigData == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople2();
          }
          else if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentHitConfigData == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople1();
          }
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
        }
        else
        {
          if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentHitConfigData != null
            && MonoSingleton<PeopleMag>.Instance.SecondPeople.CurrentHitConfigData == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople2();
          }
          else if (MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentHitConfigData == null)
          {
            MonoSingleton<PeopleMag>.Instance.SetPeople1();
          }
          ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW_SWING, SHOW_EFFECT.ZOOM, true, true);
        }
      }
    }
  }

  public void OnClickSaveKeyButton()
  {
    keyPointUI.OnClickSaveKeyButton();
  }

  public void OnClickCancelKeyButton()
  {
    keyPointUI.OnClickCancelKeyButton();
  }

  /// <summary>
  /// A null argument is ignored. A marker click selects that marker for editing, and UpdateProgress
  /// cancels the selection once playback leaves the marker's frame.
  /// </summary>
  public void OnClickMakerPoint(MakerPoint _makerPoint)
  {
    if (_makerPoint != null)
    {
      makerPointEidtButton.ChooseMakerPoint(_makerPoint);
    }
  }

  #endregion

  #region freezeAvator

  /// <summary>
  /// Places the freeze marker along the progress bar, treating the slider value as a fraction of
  /// the bar width. Example: a value of 0.25 on an 800-unit bar puts it at local x = 200.
  /// </summary>
  public void UpdatePosAvatarPos(bool isShow)
  {
    FreezeAvatarPoint.gameObject.SetActive(isShow);
    float width = progressUI.rect.width;
    float dis = progress.value * (width);
    FreezeAvatarPoint.transform.localPosition = new Vector3(dis, 0f, 0f);
  }

  /// <summary>
  /// Loading new swing data on Review turns the freeze toggle off and also calls
  /// UToggleSupplement.OnValueChange(false) directly.
  /// </summary>
  void FreezeAvatorSwingDate(People p)
  {
    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review && FreezeAvatarBtn.GetComponent<Toggle>().isOn)
    {
      FreezeAvatarBtn.GetComponent<Toggle>().isOn = false;
      FreezeAvatarBtn.GetComponent<UToggleSupplement>().OnValueChange(false);
    }
  }

  /// <summary>
  /// The freeze button exists only on Review. Leaving Review unchecks the toggle through both
  /// components before hiding it. Every page change also resets the train state to None.
  /// </summary>
  void OnPageChange()
  {
    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
    {
      FreezeAvatarBtn.SetActive(true);
    }
    else
    {
      FreezeAvatarBtn.GetComponent<Toggle>().isOn = false;
      FreezeAvatarBtn.GetComponent<UToggleSupplement>().OnValueChange(false);
      FreezeAvatarBtn.SetActive(false);
    }
    MonoSingleton<MainUIContext>.Instance.PlayerTrainState = PlayerTrainState.None;
  }

  /// <summary>
  /// On Review, the freeze button is turned off and hidden for Screens, Screen_Softball and Blank
  /// data, and shown for other data types. Other pages are left alone.
  /// </summary>
  void OnOpenDataTypeChangeFreezeAvatarRefresh()
  {
    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
    {
      if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
        || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball
        || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank
        )
      {
        FreezeAvatarBtn.GetComponent<Toggle>().isOn = false;
        FreezeAvatarBtn.GetComponent<UToggleSupplement>().OnValueChange(false);
        FreezeAvatarBtn.SetActive(false);
      }
      else
      {
        FreezeAvatarBtn.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Checking the toggle creates one frozen clone of the first person at its current transform. The
  /// live person's hand components, body line and People component are disabled during Instantiate,
  /// so the clone copies them disabled; only the live person gets them re-enabled. The clone's own
  /// club is hidden, a copy of the live club is parented to it, and its materials are swapped.
  /// Unchecking destroys the clone. The marker is repositioned in both cases.
  /// </summary>
  public void OnClickTogFreezeAvatar(bool isCheck)
  {
    if (isCheck)
    {
      if (thirdPerson == null)
      {
        var people = MonoSingleton<PeopleMag>.Instance.FirstPeople;
        GameObject parent = people.gameObject;

        // The club is read before the null check below, so a missing CurrentClubObj throws here.
        GameObject _club = MonoSingleton<PeopleMag>.Instance.FirstPeople.CurrentClubObj.gameObject;

        if (parent != null)
        {
          PlayerHand []grasps = people.gameObject.GetComponent<People>()._playerHandArray;
          for (int i = 0; i < grasps.Length; i++)
          {
            grasps[i].enabled = false;
          }
          //关闭关节点显示 关闭发亮球
          people.gameObject.GetComponent<People>().bodyLine.enabled = false;
          people.gameObject.GetComponent<People>().enabled = false;

          thirdPerson = GameObject.Instantiate(parent, parent.transform.position, parent.transform.rotation);
          thirdPerson.gameObject.GetComponent<People>().CurrentClubObj.gameObject.SetActive(false);
          GameObject club = GameObject.Instantiate(_club, _club.transform.position, _club.transform.rotation);
          club.transform.SetParent(thirdPerson.transform);

          ModifyPersonMaterial(thirdPerson.transform);

          for (int i = 0; i < grasps.Length; i++)
          {
            grasps[i].enabled = true;
          }
          parent.gameObject.GetComponent<People>().enabled = true;
          parent.gameObject.GetComponent<People>().bodyLine.enabled = true;
        }
      }
    }
    else
    { 
      // Destroy takes effect at the end of the frame. After that, Unity's null comparison makes
      // thirdPerson test as null, so the next check builds a new clone.
      if (thirdPerson != null)
      {
        Destroy(thirdPerson.gameObject);
      }
    }
    
    UpdatePosAvatarPos(isCheck);
  }

  public void ModifyPersonMaterial(Transform parent)

  {
    GetTransform(parent);
  }

  /// <summary>
  /// Depth-first walk over every descendant of the clone, recursing only after each child's own
  /// checks. Parts named grip, head and shaft get a fresh joint-shader material with their own
  /// _Ambient colour, and Sphere objects get the joint material. Leaf objects and hand-layer
  /// objects keep their materials, but their shaders are swapped by material name. A node can match
  /// several tests; for example, a leaf named grip gets both treatments.
  /// </summary>
  void GetTransform(Transform check)
  {
    foreach (Transform child in check)
    {
      if (child.gameObject.name == "grip")
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
        }
        catch (Exception e)
        { }
        if (childMeshRenderer != null)
        {
          childMeshRenderer.material = new Material(Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_joint"));
          childMeshRenderer.material.SetColor("_Ambient", new Color(0f, 0f, 0f, 1));
        }
      }
      else if (child.gameObject.name == "head")
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
        }
        catch (Exception e)
        { }
        if (childMeshRenderer != null)
        {
          childMeshRenderer.material = new Material(Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_joint"));
          childMeshRenderer.material.SetColor("_Ambient", new Color(1f, 1f, 1f, 1));
        }
      }
      else if (child.gameObject.name == "shaft")
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponentInChildren<MeshRenderer>();
        }
        catch (Exception e)
        { }
        if (childMeshRenderer != null)
        {
          childMeshRenderer.material = new Material(Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_joint"));
          childMeshRenderer.material.SetColor("_Ambient", new Color(0f, 0f, 0f, 0.9f));
        }
      }
      if (child.gameObject.name == "Sphere")
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponent<MeshRenderer>();
        }
        catch (Exception e)
        {
        }
        if (childMeshRenderer != null)
        {
          childMeshRenderer.material = new Material(Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_joint"));
        }
      }
      if (child.childCount == 0)
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponent<MeshRenderer>();
        }
        catch (Exception e)
        {
        }
        if (childMeshRenderer != null)
        {
          // Renderer.materials returns per-renderer instances whose names end in " (Instance)",
          // which is why the names are compared with that suffix.
          Material[] materials = childMeshRenderer.materials;
          for (int i = 0; i < materials.Length; i++)
          {
            if (materials[i].name == "phong2 (Instance)" || materials[i].name == "phong1 (Instance)")
            {
              materials[i].shader = Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_OuterSkin");
            }
            else if (materials[i].name == "blinn5 (Instance)")
            {
              materials[i].shader = Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_InnerSkeleton");
            }
            else if (materials[i].name == "pasted__pasted__pasted__blinn1 (Instance)")
            {
              materials[i].shader = Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_joint");
            }
          }
        }
      }
      // Hand parts are found by layer rather than by name. Their materials are matched by name
      // prefix, so the instance suffix does not affect the match.
      if (child.gameObject.layer == LayerMask.NameToLayer("people1_hand_top1")
        || child.gameObject.layer == LayerMask.NameToLayer("people1_hand_top2")
        || child.gameObject.layer == LayerMask.NameToLayer("people1_hand_top3")
        || child.gameObject.layer == LayerMask.NameToLayer("people1_hand"))
      {
        MeshRenderer childMeshRenderer = null;
        try
        {
          childMeshRenderer = child.gameObject.GetComponent<MeshRenderer>();
        }
        catch (Exception e)
        {
        }
        if (childMeshRenderer != null)
        {
          Material[] materials = childMeshRenderer.materials;
          for (int i = 0; i < materials.Length; i++)
          {
            if (materials[i].name.StartsWith("shou_4_shou_4_blinn1")
            )
            {
              materials[i].shader = Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_OuterSkin");
            }
            else if (materials[i].name.StartsWith("shou_4_shou_4_blinn2"))
            {
              materials[i].shader = Resources.Load<Shader>("Pad/FreezeAavatar/FreezeAvatar_InnerSkeleton");
            }
          }
        }
      }


      GetTransform(child);
    }
  }
  #endregion
}
}
