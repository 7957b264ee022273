/*
 * Runs a step-by-step guide that gives one connected sensor a new ID. Start starts the sensors,
 * and once the hub is connected StartGuide shows the panel and polls CheckStatus every second. On
 * the first screen the OK button reconnects the hub and then sweeps the hub through every channel
 * in channels, stopping the sensors on each one; SenserManager events drive the sweep forward.
 * After that the user picks a channel, the controller waits until exactly one sensor reports data,
 * the user picks a target segment and confirms, and ChangeSensorID waits for the new ID to appear
 * before showing Finish or Restart. Shared flags link the event handlers, and Invoke timers are
 * cancelled through a queue that Update drains.
 */
using Client;
using Client.Language;
using Client.Skin;
using Client.Utils;
using Com.Torvafen.PNSerialPort;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;
using System;
using System.Collections.Generic;

public class BackupSensorStepsController : MonoSingleton<BackupSensorStepsController>
{
    /// <summary>
    /// Indices into prompts: ShowPrompt turns on only the entry at the given index.
    /// </summary>
    private static readonly int PromptNoSensor = 1;
    private static readonly int PromptChangeSensorID = 2;
    public GameObject Panel;
    public Button OkButton;
    public Text OkButtonLabel;
    /// <summary>
    /// Steps[i] is shown when the CurrentStep value minus one equals i, so Start uses Steps[0] and
    /// Restart uses Steps[4].
    /// </summary>
    public GameObject[] Steps; // index from 0
    /// <summary>
    /// Every channel button, so each can be greyed or lit as ChannelUsed changes.
    /// </summary>
    public ChannelStatusButton[] channelGroups;
    public ToggleGroup SelectSegmantToggles;
    public Text SelectSegmantMessage;
    public Text SelectSegmantName;

    public GameObject PromptLayer;
    public GameObject[] prompts;
    /// <summary>
    /// Used when more than one sensor is active on the chosen channel.
    /// </summary>
    private static readonly int PromptMoreSensor = 0;
    public Text promptSegmentMessage;
    public Text promptSegmentName;

    public LoadingPanel loadingPanel;

    /// <summary>
    /// Order of the close sweep; closeChannelIndex points into this array, and the sweep ends once
    /// the index passes its last entry.
    /// </summary>
    private readonly EnumSenserChannel[] channels = new EnumSenserChannel[] { EnumSenserChannel.C_2482, EnumSenserChannel.C_2402, EnumSenserChannel.C_2448, EnumSenserChannel.C_2475, EnumSenserChannel.C_2470 };

    /// <summary>
    /// Seconds that Update counts after the hub reaches the chosen channel before it judges the
    /// sensor state.
    /// </summary>
    private readonly float hubChangedCheckSensorDelay = 8.0F;

    /// <summary>
    /// Invoke delays for the channel-check and ID-change timeouts.
    /// </summary>
    private readonly float CheckHubChannelTimeoutDur = 10F;
    private readonly float ChangeSensorIDTimeOutDur = 10F;

    private enum BackupSensorSteps
    {
        None = 0,
        Start = 1,
        ChooseChannel = 2,
        ChooseSegment = 3,
        Finish = 4,
        Restart = 5
    }

    [SerializeField]
    private BackupSensorSteps CurrentStep = BackupSensorSteps.None;

    private BackupSensorSteps LastStep = BackupSensorSteps.None;

    /// <summary>
    /// Blocks repeated OK presses until SetStep, ClosePrompt or a failed connect clears it.
    /// </summary>
    private bool okButtonClicked = false;

    /// <summary>
    /// Channel the hub is being moved to, either by the close sweep or by the user's choice; both
    /// OnSenerChannelChange checks compare against it.
    /// </summary>
    private EnumSenserChannel ChannelUsed = EnumSenserChannel.C_2402;

    /// <summary>
    /// -1 means no ID is known yet; ChangeSensorID acts only when both IDs are set.
    /// </summary>
    private int oldSensorId = -1;
    private int newSensorId = -1;

    /// <summary>
    /// State of the close sweep: closeingAllSensor is true while it runs, and stoppingSensors is
    /// true once StopSensors has been requested for the current channel.
    /// </summary>
    private bool closeingAllSensor = false;
    private bool stoppingSensors = false;
    private int closeChannelIndex = 0;

    /// <summary>
    /// Read by CheckStatus: the first watches the hub connection, the second requires that the
    /// single active sensor keeps oldSensorId.
    /// </summary>
    private bool checkHubStatus = false;
    private bool checkSensorStatus = false;

    /// <summary>
    /// checkHubChannel is set once a channel has been picked; hubChannelChanged starts the
    /// countdown in Update.
    /// </summary>
    private bool checkHubChannel = false;
    private bool hubChannelChanged = false;

    private float hubChangedCheckSensorDur = 0f;

    /// <summary>
    /// Names of Invoke targets to cancel. Both pleaseCancel and Update lock the list, so an add
    /// cannot interleave with the drain.
    /// </summary>
    private List<string> cancelInvokedQueue = new List<string>();
    
    /// <summary>
    /// Label of the chosen segment, shown in the confirm prompt and in the finish message.
    /// </summary>
    private string replaceSegmentName = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Hide every step screen until SetStep selects one.
        for ( int i = 0; i < Steps.Length; i++ ) {
            Steps[i].SetActive( false );
        }

        // When not yet connected, the panel stays hidden; PNSerialPortOpenResult calls StartGuide
        // when the port result arrives, because startConnectHub is false at that point.
        if ( MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect ) {
            ShowLoading();
            Panel.SetActive( false );
            MonoSingleton<SenserManager>.Instance.StartSensors( EnmSenserAxisMode.Nine );
        } else {
            hubConnectionStatus = EnumConnectionStatus.Connect;
            MonoSingleton<SenserManager>.Instance.StartSensors( EnmSenserAxisMode.Nine );
            StartGuide();
        }
    }

    private void StartGuide()
    {
        // StartGuide runs only from None, so later port results do not restart the guide or add a
        // second CheckStatus repeat.
        if ( CurrentStep == BackupSensorSteps.None ) {
            Panel.SetActive( true );

            this.InvokeRepeating( "CheckStatus", 1f, 1f );

            SetStep( BackupSensorSteps.Start );
        }
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled controller receives no sensor or
        // port events.
        MonoSingleton<PNSerialPortSocket>.Instance.OnPNSerialPortOpenResult += PNSerialPortOpenResult;
        Messenger.AddListener( "m_evt_senser_state_changed", OnSenserStateChange );
        Messenger.AddListener( "m_evt_senser_channel_changed", OnSenerChannelChange );
    }

    void OnDisable()
    {
        MonoSingleton<PNSerialPortSocket>.Instance.OnPNSerialPortOpenResult -= PNSerialPortOpenResult;
        Messenger.RemoveListener( "m_evt_senser_state_changed", OnSenserStateChange );
        Messenger.RemoveListener( "m_evt_senser_channel_changed", OnSenerChannelChange );
    }

    private void pleaseCancel( string method )
    {
        lock ( cancelInvokedQueue ) {
            cancelInvokedQueue.Add( method );
        }
    }

    void Update()
    {
        // CancelInvoke runs here, on the update loop, for every name queued since the last frame.
        lock ( cancelInvokedQueue ) {
            if ( cancelInvokedQueue.Count > 0 ) {
                for ( int i = 0; i < cancelInvokedQueue.Count; i++ ) {
                    CancelInvoke( cancelInvokedQueue[i] );
                }
                cancelInvokedQueue.Clear();
            }
        }

        // Countdown after the hub reaches the chosen channel: deltaTime adds up to 8 seconds,
        // which is about 480 frames at 60 fps, and then the channel result is judged once.
        if ( hubChannelChanged ) {
            if ( hubChangedCheckSensorDur < hubChangedCheckSensorDelay ) {
                hubChangedCheckSensorDur += Time.deltaTime;
            } else {
                hubChangedCheckSensorDur = 0f;
                hubChannelChanged = false;

                HideLoading();
                CheckStepChooseChannelOK();
            }
        }
    }

    #region UpdateOnGUI

    /// <summary>
    /// While checkHubStatus is set, each tick asks the hub again. A lost connection on the Start
    /// screen resets all flags and shows the not-detected prompt; on any other screen it moves to
    /// Restart. While checkSensorStatus is set, the single active sensor must still be the old one.
    /// </summary>
    private void CheckStatus()
    {
        if ( checkHubStatus ) {
            if ( MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect ) {
                MonoSingleton<PNSerialPortSocket>.Instance.StartHubConnection(); // 尝试查询Hub的通道
            }
            if ( MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect ) {
                if ( CurrentStep == BackupSensorSteps.Start ) {
                    okButtonClicked = false;
                    changingNewSensorID = false;
                    checkHubStatus = false;
                    checkSensorStatus = false;

                    checkHubChannel = false;
                    hubChannelChanged = false;
                    hubChangedCheckSensorDur = 0f;
                    Panel.SetActive( true );
                    ClosePrompt();
                    HideLoading();
                    pleaseCancel( "CheckHubChannelTimeout" );

                    closeingAllSensor = false;
                    stoppingSensors = false;
                    closeChannelIndex = 0;
                    Singleton<PromptManager>.Instance.ShowPrompt( 5021 ); // The Artisp detector is not detected. Please check it.
                } else {
                    SetStep( BackupSensorSteps.Restart );
                }
            }
        }
        if ( checkSensorStatus ) {
            int correctID = GetTheOnlyConnectSensorId();
            // Example: oldSensorId is 3, and a second sensor starts sending data, so the result is
            // -1 and the guide goes to Restart.
            if ( correctID == -1 || correctID != oldSensorId ) {
                SetStep( BackupSensorSteps.Restart );
            }
        }
    }

    /// <summary>
    /// Drives the close sweep and the ID-change wait from sensor state events, using the current
    /// count of opened sensors.
    /// </summary>
    public void OnSenserStateChange()
    {
        int openedSensorCount = MonoSingleton<SenserManager>.Instance.GetOpenedSensorCount();
        if ( closeingAllSensor ) {
            // Sensors on the current channel have all stopped, so StartCloseSensor moves on to the
            // next channel.
            if ( stoppingSensors && openedSensorCount == 0 ) {
                Debug.LogFormat( "Begin CloseSensor 3 freq: {0}", ChannelUsed );
                StartCloseSensor();
            } else if ( !stoppingSensors ) {
                if ( MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect ) {
                    checkHubStatus = true;
                    CheckStatus();
                } else if ( MonoSingleton<SenserManager>.Instance.currentSenserChannel == EnumSenserChannel.None ) {
                    closeingAllSensor = false;
                    StartCloseSensor();
                }
            }
        }

        if ( changingNewSensorID ) {
            int curSensorCount = CheckChangeSensorIdResult( newSensorId );
            Debug.LogFormat( "Change CloseSensor {0} -> {1}: {2} - {3}", oldSensorId, newSensorId, curSensorCount, openedSensorCount );
            // Success as soon as a sensor with the new ID reaches the data-ratio threshold; the
            // pending timeout is cancelled so it cannot later force Restart.
            if ( curSensorCount == newSensorId ) {
                HideLoading();
                pleaseCancel( "ChangeSensorIDTimeOutCheck" );
                SetStep( BackupSensorSteps.Finish );
            }
        }
    }

    /// <summary>
    /// Method name that SendMessage calls on this GameObject once the hub connection is confirmed.
    /// </summary>
    private string hubConnectNextStep = "";
    private void doActionAfterHubConnect()
    {
        gameObject.SendMessage( hubConnectNextStep );
    }

    /// <summary>
    /// True from the reconnect request until the port result arrives, so a second call cannot start
    /// the sensors again.
    /// </summary>
    private bool startConnectHub = false;

    /// <summary>
    /// When connected and not forced, nextStep runs at once. Otherwise the status is reset to None,
    /// SenserManager is told to ignore the next connect event, and the sensors restart;
    /// PNSerialPortOpenResult runs nextStep 3 seconds after the port opens. A call made while a
    /// reconnect is pending only replaces nextStep.
    /// </summary>
    public void checkHubConnection( string nextStep, bool force )
    {
        hubConnectNextStep = nextStep;
        if ( force || MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect ) {
            if ( !startConnectHub ) {
                startConnectHub = true;
                ShowLoading();
                hubConnectionStatus = MonoSingleton<SenserManager>.Instance.currentConnectionStatus;
                MonoSingleton<SenserManager>.Instance.currentConnectionStatus = EnumConnectionStatus.None;
                MonoSingleton<SenserManager>.Instance.IgnoreNextConnectEventChange( true );
                MonoSingleton<SenserManager>.Instance.StartSensors( EnmSenserAxisMode.Nine );
            }
        } else {
            doActionAfterHubConnect();
        }
    }

    /// <summary>
    /// Last port status, used so the found prompt appears only when the status changes to Connect.
    /// </summary>
    private EnumConnectionStatus hubConnectionStatus = EnumConnectionStatus.Unconnect;
    public void PNSerialPortOpenResult( object sender, SerialPortStatus data )
    {
        EnumConnectionStatus status = EnumConnectionStatus.Unconnect;
        // Every result except PortOpened counts as Unconnect.
        if ( data == SerialPortStatus.PortOpened ) {
            status = EnumConnectionStatus.Connect;
        }

        if ( status == EnumConnectionStatus.Connect ) {
            if ( startConnectHub ) {
                if ( CurrentStep == BackupSensorSteps.Start && hubConnectionStatus != status ) {
                    Singleton<PromptManager>.Instance.ShowPrompt( 5022 ); //The detector is found.
                }
                startConnectHub = false;
                // The delay can be cancelled by SetStep, which queues doActionAfterHubConnect for
                // cancellation.
                Invoke( "doActionAfterHubConnect", 3f );
            } else {
                StartGuide();
            }
            // Any successful open turns on hub polling in CheckStatus.
            checkHubStatus = true;
            hubConnectionStatus = status;
        } else {
            HideLoading();
            if ( startConnectHub ) {
                startConnectHub = false;
                okButtonClicked = false;
                if ( CurrentStep == BackupSensorSteps.Start ) {
                    Singleton<PromptManager>.Instance.ShowPrompt( 5021 );// The Artisp detector is not detected. Please check it.
                } else {
                    SetStep( BackupSensorSteps.Restart );
                }
            } else {
                StartGuide();
            }
        }
    }
    /// <summary>
    /// Acts only when the hub reports ChannelUsed: during the sweep it stops the sensors on that
    /// channel, and during the channel check it starts the countdown in Update.
    /// </summary>
    private void OnSenerChannelChange()
    {
        if ( closeingAllSensor && ChannelUsed == MonoSingleton<SenserManager>.Instance.currentSenserChannel ) {
            Debug.LogFormat( "Begin CloseSensor 2 freq: {0}", ChannelUsed );

            stoppingSensors = true;
            MonoSingleton<SenserManager>.Instance.StopSensors( true );
        }

        if ( checkHubChannel && ChannelUsed == MonoSingleton<SenserManager>.Instance.currentSenserChannel ) {
            Debug.Log( "OnSenerChannelChange" );
            hubChannelChanged = true;
        }
    }
    #endregion

    /// <summary>
    /// The first call starts the sweep at index 0; later calls advance it. With five channels,
    /// indices 0 to 4 are handled, and the sixth call reaches 5, ends the sweep and calls
    /// AllSensorClosed. Each index either retunes the hub and waits for OnSenerChannelChange, or
    /// stops the sensors at once if the hub is already there.
    /// </summary>
    void StartCloseSensor()
    {
        if ( !closeingAllSensor ) {
            closeingAllSensor = true;
            closeChannelIndex = 0;
            ShowLoading();
        } else {
            closeChannelIndex++;
            if ( closeChannelIndex >= channels.Length ) {
                closeingAllSensor = false;
                stoppingSensors = false;

                AllSensorClosed();

                return;
            }
        }

        ChannelUsed = channels[closeChannelIndex];
        stoppingSensors = false;
        Debug.LogFormat( "Begin CloseSensor freq: {0} - CURR {1}", ChannelUsed, MonoSingleton<SenserManager>.Instance.currentSenserChannel );
        if ( ChannelUsed != MonoSingleton<SenserManager>.Instance.currentSenserChannel ) {
            MonoSingleton<SenserManager>.Instance.SetHubFrequency( ChannelUsed );
        } else {
            stoppingSensors = true;
            MonoSingleton<SenserManager>.Instance.StopSensors( true );
        }
    }

    /// <summary>
    /// Moves from Start to ChooseChannel through gotoNextStep.
    /// </summary>
    void AllSensorClosed()
    {
        gotoNextStep();
    }

    #region ButtonAction

    void CloseWindow()
    {
        Singleton<ApplicationUI>.Instance.closeWindowObject( WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_STEPS, SHOW_EFFECT.ZOOM, true );
    }

    #endregion

    void RefreshChannelStatus()
    {
        // Lights only the button whose channel equals ChannelUsed.
        foreach ( ChannelStatusButton btn in channelGroups ) {
            btn.SetStatusActive( btn.Channel == ChannelUsed );
        }
    }

    /// <summary>
    /// Returns expectID when any sensor has that ID and a data ratio at or above the threshold, and
    /// -1 otherwise; callers compare the result with newSensorId.
    /// </summary>
    int CheckChangeSensorIdResult( int expectID )
    {
        int curSid = -1;
        var senserStatusList = MonoSingleton<SenserManager>.Instance.senserStatusList;
        foreach ( SkeletonType k in senserStatusList.Keys ) {
            SenserStatusInfo si = senserStatusList[k];
            if ( si != null && si.sensorId == expectID && si.dataRatio >= SenserManager.DataRatoExpectForChangeID ) {
                curSid = si.sensorId;
            }
        }
        return curSid;
    }

    /// <summary>
    /// Returns an ID only when exactly one sensor meets the data-ratio threshold. With none it
    /// returns -1; with two, such as IDs 4 and 7, the second match returns -1 straight away.
    /// </summary>
    int GetTheOnlyConnectSensorId()
    {
        int curSid = -1;
        var senserStatusList = MonoSingleton<SenserManager>.Instance.senserStatusList;
        foreach ( SkeletonType k in senserStatusList.Keys ) {
            SenserStatusInfo si = senserStatusList[k];
            if ( si != null && si.dataRatio >= SenserManager.DataRatoExpectForChangeID ) {
                if ( curSid == -1 ) {
                    curSid = si.sensorId;
                } else {
                    return -1;
                }
            }
        }
        return curSid;
    }

    /// <summary>
    /// The retune was not seen within 10 seconds, so the channel is judged as it stands now.
    /// </summary>
    private void CheckHubChannelTimeout()
    {
        hubChangedCheckSensorDur = 0f;
        hubChannelChanged = false;
        HideLoading();
        CheckStepChooseChannelOK();
    }

    /// <summary>
    /// When the hub is on another channel, this retunes it and arms the timeout, and
    /// OnSenerChannelChange later starts the countdown. When the hub is already on ChannelUsed, the
    /// countdown starts at once along with data collection.
    /// </summary>
    void CheckHubChannelCorrect()
    {
        checkHubChannel = true;
        hubChangedCheckSensorDur = 0f;
        ShowLoading();
        if ( ChannelUsed != MonoSingleton<SenserManager>.Instance.currentSenserChannel ) {
            hubChannelChanged = false;
            MonoSingleton<SenserManager>.Instance.SetHubFrequency( ChannelUsed );

            Invoke( "CheckHubChannelTimeout", CheckHubChannelTimeoutDur );
        } else {
            hubChannelChanged = true;
            MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
        }
    }

    public void SetChannel( EnumSenserChannel channelIdx )
    {
        ChannelUsed = channelIdx;
        RefreshChannelStatus();

        // Hiding OK forces a fresh channel check before the user can go on.
        if ( OkButton.gameObject.activeSelf ) {
            OkButton.gameObject.SetActive( false );
        }

        if ( CurrentStep == BackupSensorSteps.ChooseChannel ) {
            CheckHubChannelCorrect();
        }
    }

    /// <summary>
    /// Called when a segment toggle turns on; the ID is used only after the change prompt is
    /// confirmed.
    /// </summary>
    public void SetNewSennsorID( int id, string name )
    {
        newSensorId = id;
        replaceSegmentName = name;
        OkButton.gameObject.SetActive( true );
        Debug.LogFormat("new SensorId {0}", newSensorId);
    }

    void ClearSelectSegmentToggles()
    {
        Toggle[] toggles = SelectSegmantToggles.GetComponentsInChildren<Toggle>();
        foreach ( Toggle t in toggles ) {
            t.isOn = false;
        }
    }

    /// <summary>
    /// Clears the per-step flags, hides OK, prompt and loading, and queues the pending timers for
    /// cancellation before setting up the new step. Cancellation takes effect in the next Update.
    /// </summary>
    private void SetStep( BackupSensorSteps st )
    {
        LastStep = CurrentStep;
        CurrentStep = st;

        OkButtonLabel.text = LocalLanguage.instance.GetValue( "BackupSensor.Next" );
        okButtonClicked = false;
        changingNewSensorID = false;

        checkHubStatus = false;
        checkSensorStatus = false;

        OkButton.gameObject.SetActive( false );
        Panel.SetActive( true );
        ClosePrompt();
        HideLoading();
        pleaseCancel("CheckHubChannelTimeout");
        pleaseCancel( "doActionAfterHubConnect" );

        switch ( st ) {
            case BackupSensorSteps.Start:
                closeingAllSensor = false;
                stoppingSensors = false;
                closeChannelIndex = 0;

                checkHubChannel = false;
                hubChannelChanged = false;
                hubChangedCheckSensorDur = 0f;
                OkButton.gameObject.SetActive( true );
                break;
            case BackupSensorSteps.ChooseChannel:
                checkHubStatus = true;
                checkSensorStatus = false;
                // Cleared here and set again by CheckStepChooseChannelOK once exactly one sensor
                // is found.
                oldSensorId = -1;

                checkHubChannel = false;
                hubChannelChanged = false;
                hubChangedCheckSensorDur = 0f;
                foreach ( ChannelStatusButton btn in channelGroups ) {
                    btn.SetStatusActive( false );
                }
                break;
            case BackupSensorSteps.ChooseSegment:
                checkHubStatus = true;
                // From here on CheckStatus sends the guide to Restart if the old sensor goes away
                // or another sensor appears.
                checkSensorStatus = true;

                ClearSelectSegmentToggles();
                newSensorId = -1;
                break;
            case BackupSensorSteps.Finish:
                checkHubStatus = false;
                checkSensorStatus = false;

                OkButtonLabel.text = LocalLanguage.instance.GetValue( "BackupSensor.Finish" );
                SelectSegmantName.text = replaceSegmentName;
                UISkinColor colorAct = SelectSegmantName.GetComponent<UISkinColor>();
                if ( colorAct != null ) {
                    colorAct.SetColor();
                }

                LocalLanguage l = LocalLanguage.instance;
                string str = l.GetValue( "BackupSensor.BuckupSuccess" );
                // On iPhone the bold tags are removed from the localized text.
                if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
                    str = str.Replace( "<b>", string.Empty );
                    str = str.Replace( "</b>", string.Empty );
                }
                // Builds an RGBA hex string from the label color. Example: r=1, g=0.5, b=0, a=1
                // gives 255, 127, 0, 255, which is "#FF7F00FF".
                string strColor = string.Format( "#{0:X2}{1:X2}{2:X2}{3:X2}",
                    (int)( 255f * SelectSegmantName.color.r ), (int)( 255f * SelectSegmantName.color.g ), (int)( 255f * SelectSegmantName.color.b ), (int)( 255f * SelectSegmantName.color.a ) );
                SelectSegmantMessage.text = string.Format( str, SelectSegmantName.text, strColor );
                // The name label is hidden after its color is read; the name appears inside the
                // message text.
                SelectSegmantName.gameObject.SetActive( false );

                OkButton.gameObject.SetActive( true );
                break;
            case BackupSensorSteps.Restart:
                checkHubStatus = false;
                checkSensorStatus = false;

                OkButtonLabel.text = LocalLanguage.instance.GetValue( "BackupSensor.Restart" );

                OkButton.gameObject.SetActive( true );
                break;
            default:
                break;
        }
        // Example: ChooseSegment (3) shows Steps[2]; None (0) gives -1, so all steps are hidden.
        int curIndex = (int)CurrentStep - 1;
        for ( int i = 0; i < Steps.Length; i++ ) {
            Steps[i].SetActive( curIndex == i );
        }
    }

    /// <summary>
    /// Runs only on the ChooseChannel step. On success it records the single active sensor's ID as
    /// oldSensorId and shows OK. A no-sensor or low-data-ratio result shows the same no-sensor
    /// prompt.
    /// </summary>
    void CheckStepChooseChannelOK()
    {
        if ( CurrentStep != BackupSensorSteps.ChooseChannel )
            return;

        SenserManager.ChangeSensorIDFailReason reason;
        var isOK = MonoSingleton<SenserManager>.Instance.CanChangeSendorID( out reason );
        Debug.LogFormat( "CheckStepChooseChannelOK {0} : {1}", isOK, reason );
        if ( isOK ) {
            oldSensorId = GetTheOnlyConnectSensorId();
            Debug.LogFormat( "oldSensorId : {0}", oldSensorId );
            OkButton.gameObject.SetActive( true );
        } else if ( reason == SenserManager.ChangeSensorIDFailReason.MoreThanOneSensorActive ) {
            Debug.LogFormat( "Sensor Count > 1." );
            ShowPrompt( PromptMoreSensor );
        } else if ( reason == SenserManager.ChangeSensorIDFailReason.NoneSensorActive ) {
            Debug.LogFormat( "No Sensor dected" );
            ShowPrompt( PromptNoSensor );
        } else if ( reason == SenserManager.ChangeSensorIDFailReason.DataRatoLow ) {
            Debug.LogFormat( "Data rate not good" );
            ShowPrompt( PromptNoSensor );
        }
    }

    /// <summary>
    /// Goes ahead with the change only while exactly one sensor is active; otherwise it moves to
    /// Restart.
    /// </summary>
    private void RefreshOldSensorId()
    {
        int correctID = GetTheOnlyConnectSensorId();
        if ( correctID != -1 ) {
            ChangeSensorID();
        } else {
            SetStep( BackupSensorSteps.Restart );
        }
    }

    #region Change Sensor ID

    /// <summary>
    /// With both IDs set and different, this requests the change, hides the panel and waits for an
    /// event or the 10-second timeout. Equal IDs go straight to Finish, and an unknown old ID goes
    /// to Restart. With the old ID known and no new ID, nothing happens.
    /// </summary>
    void ChangeSensorID()
    {

        Debug.LogFormat( "Start Change CloseSensor {0} -> {1}", oldSensorId, newSensorId );

        if ( oldSensorId != -1 && newSensorId != -1 ) {
            if ( oldSensorId != newSensorId ) {
                checkSensorStatus = false;

                ShowLoading();
                Panel.SetActive( false );

                MonoSingleton<SenserManager>.Instance.ChangeSensorId( oldSensorId, newSensorId );

                changingNewSensorID = true;
                Invoke( "ChangeSensorIDTimeOutCheck", ChangeSensorIDTimeOutDur );
            } else {
                SetStep( BackupSensorSteps.Finish );
            }
        } else if ( oldSensorId == -1 ) {
            SetStep( BackupSensorSteps.Restart );
        }
    }

    /// <summary>
    /// True while an ID change is pending; both OnSenserStateChange and the timeout check it.
    /// </summary>
    private bool changingNewSensorID = false;

    /// <summary>
    /// Last check after the timeout: Finish if the new ID is seen with enough data, else Restart.
    /// </summary>
    void ChangeSensorIDTimeOutCheck()
    {
        if ( changingNewSensorID ) {
            HideLoading();
            int curSensorCount = CheckChangeSensorIdResult( newSensorId );
            Debug.LogFormat( "ChangeSensorIDTimeOutCheck {0} -> {1} : {2}", oldSensorId, newSensorId, curSensorCount );
            if ( curSensorCount == newSensorId ) {
                SetStep( BackupSensorSteps.Finish );
            } else {
                SetStep( BackupSensorSteps.Restart );
            }
        } else {
            Debug.Log( "Unknown error" );
            SetStep( BackupSensorSteps.Restart );
        }
    }

    #endregion Change Sensor ID

    /// <summary>
    /// ChooseSegment never moves on from here, because it needs the prompt confirmation. Finish and
    /// Restart are final. Otherwise the enum value increases by one, so Start goes to ChooseChannel
    /// and ChooseChannel goes to ChooseSegment.
    /// </summary>
    void gotoNextStep()
    {
        Debug.LogFormat( "gotoNextStep cur: {0}", CurrentStep );

        if ( CurrentStep == BackupSensorSteps.ChooseSegment ) {
            // Make sure click at the correct toggle
            return;
        }

        if ( CurrentStep != BackupSensorSteps.Finish && CurrentStep != BackupSensorSteps.Restart ) {
            int next = (int)CurrentStep + 1;
            SetStep( (BackupSensorSteps)next );
        }
    }

    #region UIEvents

    /// <summary>
    /// Reached through SendMessage once checkHubConnection confirms the hub; it begins the close
    /// sweep.
    /// </summary>
    private void onClickStepStart()
    {
        Debug.LogFormat( "UI close sensor." );
        StartCloseSensor();
    }

    private void onClickStepChooseChannel()
    {
        gotoNextStep();
    }

    private void onClickStepChooseFregment()
    {
        ShowPrompt( PromptChangeSensorID );
    }

    private void onClickStepFinish()
    {
        CloseWindow();
    }

    private void onClickStepRestart()
    {
        SetStep( BackupSensorSteps.Start );
    }

    /// <summary>
    /// OK acts only while visible and not already pressed, then dispatches by CurrentStep.
    /// </summary>
    public void onClickNextStep()
    {
        if ( OkButton.IsActive() && !okButtonClicked ) {
            okButtonClicked = true;
            switch ( CurrentStep ) {
                case BackupSensorSteps.Start:
                    checkHubConnection( "onClickStepStart", false );
                    break;
                case BackupSensorSteps.ChooseChannel:
                    onClickStepChooseChannel();
                    break;
                case BackupSensorSteps.ChooseSegment:
                    onClickStepChooseFregment();
                    break;
                case BackupSensorSteps.Finish:
                    onClickStepFinish();
                    break;
                case BackupSensorSteps.Restart:
                    onClickStepRestart();
                    break;
            }
        }
    }

    public void onClickClose()
    {
        CloseWindow();
    }

    #endregion UIEvents

    #region Prompt Event


    /// <summary>
    /// Hides every prompt and then shows the one at index style, which must be a valid index into
    /// prompts. The change-ID prompt also fills in the segment name and its color, as the Finish
    /// step does.
    /// </summary>
    public void ShowPrompt( int style )
    {
        PromptLayer.SetActive( true );
        foreach ( GameObject gb in prompts ) {
            gb.SetActive( false );
        }
        prompts[style].SetActive( true );

        if ( style == PromptChangeSensorID ) {
            promptSegmentName.text = replaceSegmentName;
            UISkinColor colorAct = promptSegmentName.GetComponent<UISkinColor>();
            if ( colorAct != null ) {
                colorAct.SetColor();
            }

            LocalLanguage l = LocalLanguage.instance;
            string str = l.GetValue( "BackupSensor.PromptChangeMessage" );
            if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
                str = str.Replace( "<b>", string.Empty );
                str = str.Replace( "</b>", string.Empty );
            }
            promptSegmentName.gameObject.SetActive( false );

            string strColor = string.Format( "#{0:X2}{1:X2}{2:X2}{3:X2}",
                (int)( 255f * promptSegmentName.color.r ), (int)( 255f * promptSegmentName.color.g ), (int)( 255f * promptSegmentName.color.b ), (int)( 255f * promptSegmentName.color.a ) );
            promptSegmentMessage.text = string.Format( str, replaceSegmentName, strColor );
        }
    }

    void ClosePrompt()
    {
        // Clearing okButtonClicked lets OK be pressed again after a prompt is dismissed.
        PromptLayer.SetActive( false );
        okButtonClicked = false;
    }

    public void onPromptCloseTouched()
    {
        ClosePrompt();
    }

    public void onPromptChangeIDBtnTouched()
    {
        ClosePrompt();
        // Kept set so that OK cannot fire again while the ID change is pending.
        okButtonClicked = true;
        ChangeSensorID();
    }

    #endregion Prompt Event


    private void ShowLoading()
    {
        loadingPanel.Show();
    }

    private void HideLoading()
    {
        loadingPanel.Hide();
    }
}
