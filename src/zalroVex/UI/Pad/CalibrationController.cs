/*
 * Runs a multi-step pose calibration panel for motion sensors. Each step moves through the states
 * Ready, then a three-second countdown, then Calibrating, where a pose request goes to
 * SenserManager and progress events fill a slider, then Calibrated. After that the next step
 * starts, or on the last step the panel closes and hit data collection begins. Every callback
 * checks _calibrationStatus before acting, so late timers or events after a close or a state
 * change do nothing. CALIBRATESTEP is set from the mode (Advanced four poses, Quick three or two)
 * and bounds both the step count and the step text.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Client.Utils;
using Client.Skin;
using Client.Language;

namespace zalroVex.UI.Pad
{
    
    public class CalibrationController : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the pre-pose countdown. It is both the TimeCallManager delay and
        /// the number the CountdownUI counts down from, so the pose request fires when the
        /// on-screen countdown reaches zero.
        /// </summary>
        public const int WAIT_FOR_CALIBRATION_READY = 3;

        public SenserImageItem[] senserImageArray;

        public GameObject senserImageParent;

        public Slider calibrationSlider;

        public GameObject CalibrateButton;

        public GameObject CalibrateButton2;
        
        public CountdownUI _countdownUI;

        public Text descText;

        public Text stepText;

        public GameObject _soundObject;

        /// <summary>
        /// Per-pose highlight objects, indexed by step minus one. RefreashCalibrationUI turns on
        /// only the entry for the shown step, and it reads index 3 of both arrays directly, so each
        /// array needs at least four entries.
        /// </summary>
        public GameObject[] proGameO;
        public GameObject[] proGameO2;

        public Text CalibratModeLabel;
        public Text autoCalibratLabel;

        public Toggle isAutoCalibration;
        /// <summary>
        /// Total number of steps in the current mode. CalibrateStepChange finishes the run when
        /// CalibrationStep reaches it, and it caps which of poses 3 and 4 CalibrateActionStart may
        /// send. Start and ChangeCalibrationModeToggle overwrite this default.
        /// </summary>
        private int _calibratestep = 4;

        public int CALIBRATESTEP
        {
            get
            {
                return _calibratestep;
            }
            set
            {
                _calibratestep = value;
            }
        }



        public float _calibrationPercent;

        /// <summary>
        /// One-based index of the pose being calibrated, 0 before the first start.
        /// StartCalibrate_impl and auto-advance increment it, and closing or a disconnect resets it
        /// to 1.
        /// </summary>
        public int CalibrationStep;

        /// <summary>
        /// Lifecycle state (None, Ready, Calibrating, Calibrated). It gates the timers, the
        /// progress events and the button layout.
        /// </summary>
        public CalibrationStatus _calibrationStatus;

        /// <summary>
        /// Pose pictures. Indexes 0–3 are used in Advanced mode and 4–7 in Quick mode, so eight
        /// entries are expected.
        /// </summary>
        public GameObject[] PosImageArray;


        public bool testForCheckBeforeCalibration;

        public bool isTestCalib;


        public bool isAuto;
       

        public bool isNewCalibrateMode = true;

        public bool isNeedAxisMode = false;

        /// <summary>
        /// One-shot guard, so the sensor reinitialisation in StartCalibrate_impl runs once per
        /// panel life. Start clears it.
        /// </summary>
        private bool isSendAxisMode = false;

        private bool isSendEnableAxisModeApose = false;

       

        private GameObject current_pose_image;


        /// <summary>
        /// PlayerPrefs key for the auto-advance choice. A stored 1 means auto on; 0 or a missing
        /// key means manual.
        /// </summary>
        public string isCalibrationAutoStr = "isCalibrationAutoStr";
        /// <summary>
        /// Subscribes in Awake so the handlers are in place before Start. OnDestroy removes the
        /// same two listeners, and the event names must keep matching.
        /// </summary>
        void Awake()
        {
            Messenger.AddListener("m_evt_calibration_percent_changed", OnCalibrationProgressChange);
            Messenger.AddListener("m_evt_connection_state_changed", OnConnectionStateChange);
        }



        void Start()
        {
            // The mode comes from the shared WindowsPanelContext, not from the toggle. Quick mode
            // uses three steps for the default model and two otherwise. Advanced uses four, or
            // three when isTestCalib is set.
            isNewCalibrateMode = MonoSingleton<WindowsPanelContext>.Instance.isNewCalibrateMode;
            Debug.LogError("isNewCalibrateMode:" + isNewCalibrateMode);
            if (isNewCalibrateMode == false)
            {
                if (ClientConfig.modelType == EnmModelType.Default)
                {
                    CALIBRATESTEP = 3;

                }
                else
                {
                    CALIBRATESTEP = 2;
                }
                MonoSingleton<SenserManager>.Instance.UseNewCalibrationPose(false);
            }
            else
            {

                if (isTestCalib)
                {
                    CALIBRATESTEP = 3;
                }
                else
                {
                    CALIBRATESTEP = 4;
                }

                MonoSingleton<SenserManager>.Instance.UseNewCalibrationPose(true);
            }

            // Both refreshes run after CALIBRATESTEP is final, because the step text and the pose
            // index depend on it.
            RefreashBtnVis();
            RefreashCalibrationUI();

           

            // GetInt returns 0 for a missing key, so a fresh install shows the toggle on. A stored
            // 1 (auto) shows it off, matching the inverted mapping in AtuoCalibrationToggle.
            int result = PlayerPrefs.GetInt(isCalibrationAutoStr);
            if (result == 1)
            {
                isAutoCalibration.isOn = false;
            }
            else
            {
                isAutoCalibration.isOn = true;
            }

            // Per-open flags are cleared here, and isNeedAxisMode is read again from the panel
            // context.
            isSendEnableAxisModeApose = false;
            isSendAxisMode = false;
            isNeedAxisMode = MonoSingleton<WindowsPanelContext>.Instance.isNeedAxisMode;
        }

        void OnDestroy()
        {
            DestoryCollectSound();
            Messenger.RemoveListener("m_evt_calibration_percent_changed", OnCalibrationProgressChange);
            Messenger.RemoveListener("m_evt_connection_state_changed", OnConnectionStateChange);
        }

        /// <summary>
        /// Reads the latest progress from SenserManager on each broadcast. Updates that arrive
        /// outside the Calibrating state, such as during the countdown, are ignored.
        /// </summary>
        public void OnCalibrationProgressChange()
        {
            float percent = MonoSingleton<SenserManager>.Instance.calibrationProgress;
            PNLibCSharpImporter.CalibrationTypes calibtype = MonoSingleton<SenserManager>.Instance.calibrationType;

            if (_calibrationStatus == CalibrationStatus.Calibrating)
            {
                SetCalibrationProgress(percent);
            }
        }

        /// <summary>
        /// Any status other than Connect aborts the run: the step and percent are reset, the panel
        /// closes and prompt 5028 is shown.
        /// </summary>
        public void OnConnectionStateChange()
        {
            EnumConnectionStatus connectionStatus = MonoSingleton<SenserManager>.Instance.currentConnectionStatus;
            if (connectionStatus != EnumConnectionStatus.Connect)
            {
                CalibrationStep = 1;
                _calibrationPercent = 0;

                ClosePanel();

                Singleton<PromptManager>.Instance.ShowPrompt(5028);
            }
        }

        /// <summary>
        /// User abort. It sets the status to None and the step to 1, and tells SenserManager to
        /// cancel before the window closes.
        /// </summary>
        public void OnClickCloseButton()
        {
            _calibrationStatus = CalibrationStatus.None;

            _calibrationPercent = 0;

            CalibrationStep = 1;

            MonoSingleton<SenserManager>.Instance.CancelCalibration();

            ClosePanel();
        }

        /// <summary>
        /// The toggle is inverted. Checked means manual advance (isAuto false, stored 0); unchecked
        /// means auto (isAuto true, stored 1).
        /// </summary>
        public void AtuoCalibrationToggle(bool isCheck)
        {
            if (isCheck)
            {
                isAuto = false;
                PlayerPrefs.SetInt(isCalibrationAutoStr, 0);
            }
            else
            {
                isAuto = true;
                PlayerPrefs.SetInt(isCalibrationAutoStr, 1);
            }
        }

        /// <summary>
        /// Switches mode at runtime. Quick uses three steps, or two for a non-default model.
        /// Advanced always uses four and, unlike Start, does not read isTestCalib. SenserManager is
        /// told the pose set before the UI is redrawn for the new step count.
        /// </summary>
        public void ChangeCalibrationModeToggle(bool isCheck)
        {
            if (isCheck == false)
            {
                CalibratModeLabel.text = "Quick";
                isNewCalibrateMode = false;
                CALIBRATESTEP = 3;
                if (ClientConfig.modelType != EnmModelType.Default)
                {
                    CALIBRATESTEP = 2;
                }
                MonoSingleton<SenserManager>.Instance.UseNewCalibrationPose(false);
            }
            else
            {
                CalibratModeLabel.text = "Advanced";
                isNewCalibrateMode = true;
                CALIBRATESTEP = 4;
                MonoSingleton<SenserManager>.Instance.UseNewCalibrationPose(true);
            }
            RefreashBtnVis();
            RefreashCalibrationUI();
        }

        public void OnClickStartButton()
        {
            // Each failing check closes the panel and returns before the coroutine below starts.
            if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Unconnect)
            {
                ClosePanel();

                Singleton<PromptManager>.Instance.ShowPrompt(5010);
                return;
            }
            else if (!MonoSingleton<SenserManager>.Instance.readyForCalibration() && testForCheckBeforeCalibration)
            {
                ClosePanel();

                Singleton<PromptManager>.Instance.ShowPrompt(5028);
                return;
            }

            // Each click advances exactly one step through StartCalibrate_impl, so in manual mode
            // the user clicks once per pose.
            Common.StartCoroutine(StartCalibrate_impl());

        }


        private IEnumerator StartCalibrate_impl()
        {
            // Copies the axis mode chosen in the panel context into SenserManager before any step
            // starts.
            MonoSingleton<SenserManager>.Instance.currentSenserAxisMode = MonoSingleton<WindowsPanelContext>.Instance.tempSenserAxisMode;

            // Runs once per panel life when axis mode is needed. The chosen mode is saved (1 for
            // Six, 0 otherwise), the sensor library is reinitialised, and the sensors restart in
            // nine-axis mode whatever mode was chosen.
            if (isSendAxisMode == false && isNeedAxisMode)
            {
                isSendAxisMode = true;
                string result = "P_currentSenserAxisMode";
                int senserAxisModeValue = 0;
                if (MonoSingleton<SenserManager>.Instance.currentSenserAxisMode == EnmSenserAxisMode.Six)
                {
                    senserAxisModeValue = 1;
                }
                else
                {
                    senserAxisModeValue = 0;
                }

                PlayerPrefs.SetInt(result, senserAxisModeValue);
                Com.Torvafen.PNLibrary.PNLibManager.initForSensors();
                MonoSingleton<SenserManager>.Instance.ClearSenserState();
                MonoSingleton<SenserManager>.Instance.StartSensors(EnmSenserAxisMode.Nine);
            }
            // From 0, the first click moves to step 1, which CalibrateReadStart starts without its
            // extra 2 s delay.
            CalibrationStep++;
            CalibrateReadStart();

            yield return new WaitForSeconds(2f);

            // In Quick mode with six-axis sensors, the axis enable goes out 2 s after the step
            // begins, before the pose request that follows the countdown (3 s on step 1, 5 s on
            // later steps).
            if (isNeedAxisMode && isNewCalibrateMode == false && MonoSingleton<SenserManager>.Instance.currentSenserAxisMode == EnmSenserAxisMode.Six)
            {
                MonoSingleton<SenserManager>.Instance.SendEnableAxisModeApose();
            }
        }
     

        /// <summary>
        /// Test hooks that act on SenserManager directly, outside the calibration flow: set the
        /// axis mode, restart collection in nine-axis mode, stop collection, or send the axis
        /// enable.
        /// </summary>
        public void OnTestClikcSendAxis()
        {
            MonoSingleton<SenserManager>.Instance.SetSensorAxis(EnmSenserAxisMode.Six);
        }

        public void OnTestClickNineAxis()
        {
            MonoSingleton<SenserManager>.Instance.SetSensorAxis(EnmSenserAxisMode.Nine);
        }

        public void OnTestClikstartcollect()
        {
            Com.Torvafen.PNLibrary.PNLibManager.initForSensors();
            MonoSingleton<SenserManager>.Instance.ClearSenserState();
            MonoSingleton<SenserManager>.Instance.StartSensors(EnmSenserAxisMode.Nine);

        }

        public void OnTestClikStopDataCollecting()
        {
            MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        }

        public void OnTestClikenableapose()
        {
            MonoSingleton<SenserManager>.Instance.SendEnableAxisModeApose();
        }

        /// <summary>
        /// Acts only while Calibrating. The slider snaps to full above 0.92, but the step ends only
        /// once progress passes 0.99. For example, 0.95 shows a full bar and keeps calibrating;
        /// 0.995 ends the step.
        /// </summary>
        void SetCalibrationProgress(float progress)
        {
            Debug.Log("SetCalibrationProgress  " + progress);
            if (_calibrationStatus == CalibrationStatus.Calibrating)
            {
                _calibrationPercent = progress;

                if (calibrationSlider.gameObject.activeSelf)
                {
                    if (progress > 0.5f)
                    {
                        if (isSendEnableAxisModeApose == false && MonoSingleton<SenserManager>.Instance.currentSenserAxisMode == EnmSenserAxisMode.Six && isNewCalibrateMode == false && CalibrationStep == 1 && isNeedAxisMode)
                        {
                            isSendEnableAxisModeApose = true;
                        }
                    }

                    if (progress > 0.92f)
                    {
                        calibrationSlider.value = 1;
                    }
                    else
                    {
                        calibrationSlider.value = progress;
                    }
                }

                // The end check runs even when the slider is hidden, so completion does not depend
                // on the UI state.
                if (progress > 0.99f)
                {
                    CalibrateActionEnd();
                }
            }
        }



        /// <summary>
        /// Enters Ready once. A repeat call while already Ready returns, so no second countdown is
        /// scheduled.
        /// </summary>
        void CalibrateReadStart()
        {

            if (_calibrationStatus == CalibrationStatus.Ready)
            {
                return;
            }

            _calibrationStatus = CalibrationStatus.Ready;

            RefreashBtnVis();

            // Step 0 or 1 starts the countdown at once. Later steps wait 2 s through
            // TimeCallManager first, so they take 5 s from here to the pose request.
            if (CalibrationStep == 0 || CalibrationStep == 1)
            {
                Common.StartCoroutine(OnClibrateReadWaitEnd(null));
            }
            else
            {
                TimeCallManager.GetInstance().addTimeCall(2f, OnClibrateReadWaitEnd, null);
            }

            // The refresh runs after the status change, so it shows the step now being prepared
            // rather than the following one.
            RefreashCalibrationUI();
        }

        IEnumerator OnClibrateReadWaitEnd(object o)
        {
            // The object parameter matches the TimeCallManager callback shape. The this == null
            // test uses Unity's destroyed-object equality, so a callback that arrives after the
            // panel closed, or after the status moved on, does nothing.
            if (this == null || !isActiveAndEnabled || _calibrationStatus != CalibrationStatus.Ready)
            {
                yield break;
            }

            TimeCallManager.GetInstance().addTimeCall(WAIT_FOR_CALIBRATION_READY, OnClibrateReadEnd, null);
            CountdownUI countdownUI = Singleton<ApplicationUI>.Instance.openWindowObject<CountdownUI>(WINDOWOBJECT_TYPE.COUNTDOWN
                                                                                                    , SHOW_EFFECT.NONE
                                                                                                    , true
                                                                                                    , false);
            countdownUI.StartCountDown(WAIT_FOR_CALIBRATION_READY);
            yield break;


        }

        IEnumerator OnClibrateReadEnd(object o)
        {
            // If the panel closed or the status changed during the countdown, the countdown window
            // is still closed here so it does not linger.
            if (this == null || !isActiveAndEnabled || _calibrationStatus != CalibrationStatus.Ready)
            {
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.COUNTDOWN, SHOW_EFFECT.NONE, true);
                yield break;
            }
            CalibrateReadEnd();
            yield break;
        }

        void CalibrateReadEnd()
        {
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.COUNTDOWN, SHOW_EFFECT.NONE, true);
            CalibrateActionStart();
        }

        /// <summary>
        /// Switches to Calibrating, which resets the slider to 0, and sends the pose for the
        /// current step. Advanced: 1 SevenPose, 2 TPose, 3 LNPose, 4 LSPose. Quick: 1 TPose, 2
        /// APose, 3 WPose. Only step 1 passes true as the second argument. Steps 3 and 4 are sent
        /// only when they are within CALIBRATESTEP.
        /// </summary>
        void CalibrateActionStart()
        {
            _calibrationStatus = CalibrationStatus.Calibrating;

            RefreashBtnVis();

            // Length in seconds of the collect sound: 3 for most poses, 7 for the Quick W pose.
            int time = 3;

            if (isNewCalibrateMode)
            {
                if (CalibrationStep == 1)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_SevenPose, true);
                }
                else if (CalibrationStep == 2)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_TPose, false);
                }
                else if (CalibrationStep == 3 && CalibrationStep <= CALIBRATESTEP)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_LNPose, false);
                }
                else if (CalibrationStep == 4 && CalibrationStep <= CALIBRATESTEP)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_LSPose, false);
                }

            }
            else
            {
                if (CalibrationStep == 1)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_TPose, true);
                }
                else if (CalibrationStep == 2)
                {
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_APose, false);
                }
                else if (CalibrationStep == 3 && CalibrationStep <= CALIBRATESTEP)
                {
                    time = 7;
                    // PlayCaliAnim below uses current_pose_image, which RefreashCalibrationUI set
                    // when this step entered Ready, so it animates this step's picture.
                    MonoSingleton<SenserManager>.Instance.SendCalibrateMessage(PNLibCSharpImporter.CalibrationTypes.Cali_WPose, false);
                    // play 7 seconds
                    PlayCaliAnim();
                }
            }

            Common.StartCoroutine(PlayCollecttSound(time));
        }

        /// <summary>
        /// Called once progress passes 0.99. The status is set before the refresh so
        /// RefreashCalibrationUI previews the following step.
        /// </summary>
        void CalibrateActionEnd()
        {
            _calibrationStatus = CalibrationStatus.Calibrated;
            DestoryCollectSound();
            RefreashBtnVis();

            RefreashCalibrationUI();

            CalibrateStepChange();
        }



        /// <summary>
        /// On the last step the run succeeds and SenserManager's calibration is cancelled.
        /// Otherwise auto mode moves straight to the next step, and manual mode waits for the next
        /// Start click. For example, with CALIBRATESTEP 3, finishing step 2 in auto mode starts
        /// step 3 after 2 s plus the countdown.
        /// </summary>
        void CalibrateStepChange()
        {
            if (CalibrationStep == CALIBRATESTEP)
            {
                SetCalibrationResult(true);
                MonoSingleton<SenserManager>.Instance.CancelCalibration();
            }
            else if (isAuto)
            {
                CalibrationStep++;
                CalibrateReadStart();
            }
        }

        /// <summary>
        /// Closes the panel first, then reports. On success it shows prompt 5029, saves calibration
        /// data when SaveSerialPortData is on, and starts hit data collection and broadcasting.
        /// </summary>
        void SetCalibrationResult(bool success)
        {
            ClosePanel();

            if (success)
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5029);
                if (ApplicationExtensionArgus.SaveSerialPortData)
                {
                    Com.Torvafen.PNLibrary.PNLibManager.GetCalibrationData();
                }

                Com.Torvafen.PNLibrary.PNLibManager.StartHitDataCollecting();

                MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
            }
            else
            {
                Singleton<PromptManager>.Instance.ShowPrompt(5030);
            }
        }

        /// <summary>
        /// Picks the step to display: the current step, or once Calibrated the next one, wrapping
        /// to 0 after the last. The text keys, the highlight index (step minus one) and the pose
        /// picture follow from it. For example, with CALIBRATESTEP 3, Calibrated at step 3 gives
        /// selectstep 0, shown as step 1 again.
        /// </summary>
        void RefreashCalibrationUI()
        {
            int effectGameObjectIndex = 0;

            int step = 4;

            int selectstep = CalibrationStep;

            if (_calibrationStatus == CalibrationStatus.Calibrated)
            {
                selectstep = (CalibrationStep + 1) <= CALIBRATESTEP ? (CalibrationStep + 1) : 0;


            }

            if (isNewCalibrateMode)
            {
                if (selectstep == 0)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.newPosdesc1");

                    effectGameObjectIndex = 0;
                    stepText.text = "Step 1 of " + CALIBRATESTEP;
                }
                else if (selectstep == 1)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.newPosdesc1");
                    stepText.text = "Step 1 of " + CALIBRATESTEP;
                    effectGameObjectIndex = 0;
                }
                else if (selectstep == 2)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.newPosdesc2");
                    effectGameObjectIndex = 1;
                    stepText.text = "Step 2 of " + CALIBRATESTEP;
                }
                else if (selectstep == 3)
                {

                    descText.text = LanguageCommon.GetValue("CalibrateWindow.newPosdesc3");
                    effectGameObjectIndex = 2;
                    stepText.text = "Step 3 of " + CALIBRATESTEP;
                }
                else if (selectstep == 4)
                {

                    descText.text = LanguageCommon.GetValue("CalibrateWindow.newPosdesc4");
                    effectGameObjectIndex = 3;
                    stepText.text = "Step 4 of " + CALIBRATESTEP;
                }

                // Advanced mode shows proGameO2[3] and Quick mode hides it. The loop then leaves
                // only the current step's proGameO entry on.
                proGameO[3].SetActive(false);
                proGameO2[3].SetActive(true);
                for (int i = 0; i < proGameO.Length; i++)
                {
                    if (effectGameObjectIndex == i)
                    {
                        proGameO[i].SetActive(true);
                    }
                    else
                    {
                        proGameO[i].SetActive(false);
                    }
                }

            }
            else
            {
                if (selectstep == 0)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.Posdesc1");
                    effectGameObjectIndex = 0;
                    stepText.text = "Step 1 of " + CALIBRATESTEP;
                }
                else if (selectstep == 1)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.Posdesc1");
                    stepText.text = "Step 1 of " + CALIBRATESTEP;
                    effectGameObjectIndex = 0;
                }
                else if (selectstep == 2)
                {
                    descText.text = LanguageCommon.GetValue("CalibrateWindow.Posdesc2");
                    effectGameObjectIndex = 1;
                    stepText.text = "Step 2 of " + CALIBRATESTEP;
                }
                else if (selectstep == 3 && isNewCalibrateMode == false)
                {

                    descText.text = LanguageCommon.GetValue("CalibrateWindow.Posdesc4_w");
                    effectGameObjectIndex = 2;
                    stepText.text = "Step 3 of " + CALIBRATESTEP;
                }
                else if (selectstep == 4)
                {

                    descText.text = LanguageCommon.GetValue("CalibrateWindow.Posdesc4");
                    effectGameObjectIndex = 3;
                    stepText.text = "Step 4 of " + CALIBRATESTEP;
                }
                proGameO2[3].SetActive(false);
                proGameO2[3].SetActive(false);
                for (int i = 0; i < proGameO.Length; i++)
                {
                    if (effectGameObjectIndex == i)
                    {
                        proGameO[i].SetActive(true);
                    }
                    else
                    {
                        proGameO[i].SetActive(false);
                    }
                }

                // Quick-mode pictures follow the four Advanced ones in PosImageArray, so the index
                // is shifted by 4. For example, Quick step 3 uses 2 + 4 = 6.
                effectGameObjectIndex += step;
            }

            // Only the matching picture is shown and kept in current_pose_image. An index past the
            // array's end hides every picture and leaves current_pose_image unchanged.
            for (int i = 0; i < PosImageArray.Length; i++)
            {
                GameObject item = PosImageArray[i];

                if (i == effectGameObjectIndex)
                {
                    current_pose_image = item;
                    item.SetActive(true);
                    ShowCaliAnim();
                }
                else
                {
                    item.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the skin variant of the pose animation: the first CaliAnim child for the Normal
        /// skin, the second for any other skin, so the picture needs both.
        /// </summary>
        void ShowCaliAnim()
        {
            if (current_pose_image != null)
            {
                Debug.LogError("============= ShowCaliAnim 1  ");
                CaliAnim[] caliAnims = current_pose_image.GetComponentsInChildren<CaliAnim>();
                if (caliAnims != null && caliAnims.Length > 0)
                {
                    Debug.LogError("============= ShowCaliAnim 2  ");
                    if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    {
                        caliAnims[0].image.gameObject.SetActive(true);
                        caliAnims[1].image.gameObject.SetActive(false);
                    }
                    else
                    {
                        caliAnims[0].image.gameObject.SetActive(false);
                        caliAnims[1].image.gameObject.SetActive(true);
                    }
                }
            }
        }


        /// <summary>
        /// Starts the same skin variant that ShowCaliAnim made visible.
        /// </summary>
        void PlayCaliAnim()
        {
            if (current_pose_image != null)
            {
                Debug.LogError("============= SetCaliAnim 1  ");
                CaliAnim[] caliAnims = current_pose_image.GetComponentsInChildren<CaliAnim>();
                if (caliAnims != null && caliAnims.Length > 0)
                {
                    Debug.LogError("============= SetCaliAnim 2  ");
                    if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    {
                        caliAnims[0].StartPlay();
                    }
                    else
                    {
                        caliAnims[1].StartPlay();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the layout per status. None and Calibrated show the start button; Ready and
        /// Calibrating show the second button and a slider reset to 0. Every branch zeroes
        /// _calibrationPercent.
        /// </summary>
        void RefreashBtnVis()
        {
            if (_calibrationStatus == CalibrationStatus.None)
            {
                _calibrationPercent = 0;

                calibrationSlider.gameObject.SetActive(false);
                calibrationSlider.value = 1;

                CalibrateButton.SetActive(true);
                CalibrateButton2.SetActive(false);
            }
            else if (_calibrationStatus == CalibrationStatus.Ready)
            {
                _calibrationPercent = 0;

                calibrationSlider.gameObject.SetActive(true);
                calibrationSlider.value = 0;

                CalibrateButton.SetActive(false);
                CalibrateButton2.SetActive(true);
            }
            else if (_calibrationStatus == CalibrationStatus.Calibrating)
            {
                _calibrationPercent = 0;

                calibrationSlider.gameObject.SetActive(true);
                calibrationSlider.value = 0;

                CalibrateButton.SetActive(false);
                CalibrateButton2.SetActive(true);
            }
            else if (_calibrationStatus == CalibrationStatus.Calibrated)
            {
                _calibrationPercent = 0;

                calibrationSlider.gameObject.SetActive(false);

                CalibrateButton.SetActive(true);
                CalibrateButton2.SetActive(false);
            }
        }

        /// <summary>
        /// Every exit path closes the panel through this window type.
        /// </summary>
        void ClosePanel()
        {
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_CALIBRATATION, SHOW_EFFECT.NONE, true);
        }

        void DestoryCollectSound()
        {
            // Destroy leaves the field set, but Unity's null check treats a destroyed object as
            // null, so a second call skips it.
            if (_soundObject != null)
            {
                Destroy(_soundObject);
            }
        }

        /// <summary>
        /// Plays the looping collect sound for time seconds. The sound object comes back through
        /// param after the yield and is kept so CalibrateActionEnd or OnDestroy can remove it
        /// early.
        /// </summary>
        IEnumerator PlayCollecttSound(float time)
        {
           
            CoroutineParam param = new CoroutineParam();
             yield return Singleton<SoundManager>.Instance.playSound(SOUND.COLLECT, this.gameObject, true, time, param);
            if (param.param != null)
            {
                _soundObject = param.param as GameObject;
            }

        }
    }

}
