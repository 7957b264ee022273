/*
 * Runs a firmware-update wizard for a set of sensors as a small state machine, where SetStep
 * switches screens and buttons, and onClickNextStep sends each press of the OK button to the
 * handler for the current step. The steps go in order: network check, waiting until sensor
 * versions are reported, a ready state, the upgrade itself, and a finish screen whose button
 * either closes the window or restarts from the network check. During the upgrade, the sensor
 * manager's progress callbacks fill a queue of language keys. Update then moves them one at a time
 * into a scrolling list, while a looping progress bar animates.
 */
using System;
using System.Collections.Generic;
using Client;
using Client.Language;
using Client.Utils;
using Com.Torvafen.PNSerialPort;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;


public class FirmwareUpdateController : MonoSingleton<FirmwareUpdateController>
{
    #region steps
    /// <summary>
    /// The numeric values matter because SetStep shows only Steps[value - 1]. As a result,
    /// WaittingUpgrade (-1) and None (0) show no step panel, and CheckNetConnected through Finish
    /// map to Steps[0] through Steps[3].
    /// </summary>
    private enum FirmwareUpdateSteps
    {
        WaittingUpgrade = -1,
        None = 0,
        CheckNetConnected,
        CheckAllSensorConnect,
        StartUpgrade,
        Finish
    }

    #endregion

    #region public Member
    public GameObject Panel;

    [Space(5)]
    public Button OkButton;
    public Text OkButtonLabel;
    public Button CloseButton;
    public Text UpdateResultLabel;

    [Space(5)]
    public GameObject[] Steps;
    public GameObject sensors; 
    public GameObject bodySensors; 

    [Space(5)]
    public ScrollRect progressScrollview;
    public GridLayoutGroup progressContent;
    public GameObject progressItemTemplete;
    public LoadingProgressBar progressbar;

    // Prompt
    public GameObject PromptLayer;
    public Text PromptTitle;
    public Text PromptMessage;
    #endregion

    #region private Member
    /// <summary>
    /// Widgets gathered from both sensor groups in Start and refreshed from the sensor manager
    /// every frame while either group is visible.
    /// </summary>
    private List<SensorStatusController> _sensorsList = new List<SensorStatusController>();
    private Vector2 progressContentOriginSize;

    // steps control
    [SerializeField]
    private FirmwareUpdateSteps CurrentStep = FirmwareUpdateSteps.None;
    /// <summary>
    /// While this is true, the wizard waits for exactly 18 reported sensor versions before moving
    /// on, and a reported success is downgraded if the version count differs from the manager's
    /// status-list count.
    /// </summary>
    private static readonly bool needAllSensorConnect = true;
    /// <summary>
    /// Latch that makes onClickNextStep act once per press. SetStep and ClosePrompt clear it, and
    /// the network-error path clears it so the user can retry.
    /// </summary>
    private bool okButtonClicked = false;

    // firmwareUpadte progress
    private Queue<string> updateProgressQueue = new Queue<string>();
    private List<FirmwareUpdateProgressItem> progressList = new List<FirmwareUpdateProgressItem>();
    private bool updateStarted = false;
    private bool updateResult = false;
    private string updateFailReason = string.Empty;
    /// <summary>
    /// Time since the last queued entry was shown. An entry is dequeued only after this exceeds
    /// progressShowMinTime, which ShowProgress shortens as the backlog grows.
    /// </summary>
    private float progressShowTime = 0f;
    private float progressShowMinTime = 1f;
    #endregion

    #region MonoBehaviours

    // Use this for initialization
    void Start()
    {
        // Sensors from the first group are added before those from the second, and this order is
        // kept in _sensorsList.
        Panel.SetActive(true);

        SensorStatusController[] sensorList; 

        //人空
        sensorList = sensors.GetComponentsInChildren<SensorStatusController>();
        if (sensorList != null)
        {
            foreach (SensorStatusController go in sensorList)
            {
                _sensorsList.Add(go);
            }
        }

        //人身
        sensorList = bodySensors.GetComponentsInChildren<SensorStatusController>();
        if (sensorList != null)
        {
            foreach (SensorStatusController go in sensorList)
            {
                _sensorsList.Add(go);
            }
        }

        SetStep(FirmwareUpdateSteps.CheckNetConnected);

        // Saved so that startUpdateFirmWare can shrink the list content back after earlier runs
        // enlarged it.
        progressContentOriginSize = progressContent.GetComponent<RectTransform>().sizeDelta;

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {
        // Sensor widgets are refreshed only while one of their groups is shown.
        if (sensors.activeSelf || bodySensors.activeSelf)
        {
            UpdateSensorStatus();
        }

        // Polled every frame with goNextIfReady false. Once 18 versions are reported, this moves
        // the wizard to WaittingUpgrade on its own, and until then it keeps the OK button hidden.
        if (CurrentStep == FirmwareUpdateSteps.CheckAllSensorConnect)
        {
            CheckAllSensorConnect(false);
        }

        if (updateStarted)
        {
            progressShowTime += Time.deltaTime;
            // Example: with 3 entries queued, progressShowMinTime is 0.25, so one entry appears
            // roughly every quarter second. When the queue is empty, the timer keeps growing and
            // the next arrival shows on the next frame.
            if (progressShowTime > progressShowMinTime)
            {
                if (updateProgressQueue.Count > 0)
                {
                    string str = updateProgressQueue.Dequeue();
                    AddProgressToScrollView(str);
                    progressShowTime = 0f;
                }
            }

        }
    }
    #endregion

    #region ProgressScroll
    /// <summary>
    /// Adds one localized line to the progress list and marks the previous line as finished. This
    /// way, only the newest line appears in progress.
    /// </summary>
    private void AddProgressToScrollView(string progress,bool isSuccess = false)
    {
        GameObject proggressItem = Instantiate(progressItemTemplete);
        var item = proggressItem.GetComponent<FirmwareUpdateProgressItem>();
        var cnt = progressList.Count;
        // With no earlier item, there is nothing to tick, so the first line only starts the list.
        if (cnt>0)
        {
            progressList[cnt-1].setFinish();
        }
        string progressStr = LocalLanguage.instance.GetValue(progress);
        item.showText(progressStr);
        if (isSuccess)
        {
            item.useSuccessFont();
        }
        progressList.Add(item);
        cnt++;
        proggressItem.name = string.Format("item {0}", cnt);
        proggressItem.SetActive(true);
        proggressItem.transform.SetParent(progressContent.transform);

        var contentRect = progressContent.GetComponent<RectTransform>();
        // The content grows only when rows outgrow it. For example, with a cell height of 40 and a
        // 5th item, the height becomes 200 if it was smaller, and a scroll is scheduled.
        if (contentRect.sizeDelta.y < cnt * progressContent.cellSize.y)
        {
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, cnt * progressContent.cellSize.y);
            // Delayed 0.1 seconds, which lets the new size take effect before scrolling.
            Invoke("ScrollToBottom", 0.1f);
        }
    }

    private void ScrollToBottom()
    {
        // For a vertical scrollbar, value 0 is the bottom, so the newest line is in view.
        progressScrollview.verticalScrollbar.value = 0;
    }

    private void ClearProgressScrollView()
    {
        foreach (var item in progressList)
        {
            // Each item is detached first, so it leaves the grid at once rather than when Destroy
            // completes at the end of the frame.
            item.transform.parent = null;
            Destroy(item.gameObject);
        }
        progressList.Clear();
    }

    #endregion

    void CloseWindow()
    {
        ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_FIRMWARE_UPDATE, SHOW_EFFECT.ZOOM, true);
    }

    void UpdateSensorStatus()
    {
        foreach (SensorStatusController s in _sensorsList)
        {
            zalroVex.Data.SenserStatusInfo info = SenserManager.Instance.GetSenserStateBySkeletonType(s.skeletonType);
            if (info!=null&&s!=null)
            {
                s.Refresh(info);
            }
        }
    }

    /// <summary>
    /// Entering any step resets the OK label to "next", clears the click latch, hides the OK button
    /// and closes the prompt. Each case then shows the button again only where the user may move
    /// on.
    /// </summary>
    void SetStep(FirmwareUpdateSteps st)
    {
        CurrentStep = st;
        OkButtonLabel.text = LocalLanguage.instance.GetValue("BackupSensor.Next");
        okButtonClicked = false;
        HideNextButton();
        ClosePrompt();
        bool showSteps = true;
        switch (st)
        {
            case FirmwareUpdateSteps.CheckNetConnected:
                ShowNextButton();

                break;
            case FirmwareUpdateSteps.CheckAllSensorConnect:
                // Cached hub and sensor versions are invalidated, so the poll in Update waits for
                // fresh replies rather than values from an earlier run.
                PNSerialPortSocket.Instance.hubVersion.appVer = VersionDef.InvalidVersion();
                PNSerialPortSocket.Instance.hubVersion.bootVer = VersionDef.InvalidVersion();
                PNSerialPortSocket.Instance.sensorsVersion.Clear();
                onClickRefreshSensor();
                break;
            case FirmwareUpdateSteps.WaittingUpgrade:
                showSteps = false;
                SenserManager.Instance.StartSensors(EnmSenserAxisMode.Nine);
                ShowNextButton();

                break;
            case FirmwareUpdateSteps.StartUpgrade:
                startUpdateFirmWare();
                break;
            case FirmwareUpdateSteps.Finish:
                finishUpdateFirmWare();
                progressbar.StopUpdate(1f);

                // Entries still queued when the update ends are flushed at once, so the list is
                // complete before the result line is added.
                while (updateProgressQueue.Count > 0)
                {
                    string str = updateProgressQueue.Dequeue();
                    AddProgressToScrollView(str);
                    progressShowTime = 0f;
                }
                
                if (updateResult)
                {
                    showSteps = false;
                    AddProgressToScrollView("UpdFirware.success",true);
                    OkButtonLabel.text = LocalLanguage.instance.GetValue("BackupSensor.Finish");
                    UpdateResultLabel.text = LocalLanguage.instance.GetValue("UpdFirware.success");
                    ShowNextButton();

                }
                else
                {
                    OkButtonLabel.text = LocalLanguage.instance.GetValue("BackupSensor.Restart");
                    // If the failure reason has no translation, the lookup gives the "Error
                    // Language!" string, and a generic failure text is used instead.
                    string reasonStr = LocalLanguage.instance.GetValue(updateFailReason);
                    if (reasonStr == "Error Language!")
                    {
                        reasonStr = LocalLanguage.instance.GetValue("UpdFirware.failed");
                    }
                    UpdateResultLabel.text = reasonStr;
                    ShowNextButton();
                }
                break;
            default:
                break;
        }

        if (showSteps)
        {
            // Panels are switched only for steps 1 to 4. For the hidden-step cases
            // (WaittingUpgrade, and Finish on success), the last panel stays as it was.
            int index = (int)CurrentStep - 1;
            if (index < 0) return;

            for (int i = 0; i < Steps.Length; i++)
            {
                Steps[i].SetActive(index == i);
            }
        }
        
    }

    // 网络状态是否正常
    void OnClickCheckNetworkStatus()
    {
        // When there is no network, the wizard stays on this step and shows a prompt, and the
        // latch is cleared so the button can be pressed again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            okButtonClicked = false;
            ShowPrompt("FirmWareUpdate.Warn", "FirmWareUpdate.NetworkError");
        }
        else
        {
            SetStep(FirmwareUpdateSteps.CheckAllSensorConnect);
        }
    }

    // 检查传感器是否全部连接
    void CheckAllSensorConnect(bool goNextIfReady)
    {
        var sensorsver = SenserManager.Instance.GetSensorsVersion();

        // Only the count of entries is checked here, not which sensors they belong to.
        bool result = (sensorsver.Count == 18);

        if (!needAllSensorConnect)
        {
            result = true;
        }

        if (result)
        {
            if (goNextIfReady)
                SetStep(FirmwareUpdateSteps.StartUpgrade);
            else
                SetStep(FirmwareUpdateSteps.WaittingUpgrade);
        }
        else
        {
            // Guarded because the WaittingUpgrade branch above may already have changed the step,
            // and that step shows its own button.
            if (CurrentStep == FirmwareUpdateSteps.CheckAllSensorConnect)
                HideNextButton();
        }

    }

    void OnClickCheckAllSensorConnected()
    {
        CheckAllSensorConnect(true);
    }

    void startUpdateFirmWare()
    {
        // update
        ClearProgressScrollView();
        progressbar.StartUpdate(0f);
        updateStarted = true;
        updateResult = false;
        updateFailReason = string.Empty;
        progressShowTime = 0f;
        
        // Closing is blocked while flashing, and finishUpdateFirmWare turns it back on.
        CloseButton.gameObject.SetActive(false);

        // reset scrollView
        var contentRect = progressContent.GetComponent<RectTransform>();
        contentRect.sizeDelta = progressContentOriginSize;
        progressScrollview.verticalScrollbar.value = 1f;
        // Handlers are subscribed per run and removed in finishUpdateFirmWare, so a retry does not
        // add a second subscription.
        SenserManager.Instance.OnProgress += ShowProgress;
        SenserManager.Instance.OnUpdateFirmWareFinished += onUpdateFirmWareFinished;

        SenserManager.Instance.UpdateFirmWare();
    }

    void finishUpdateFirmWare()
    {
        updateStarted = false;

        CloseButton.gameObject.SetActive(true);

        SenserManager.Instance.OnProgress -= ShowProgress;
        SenserManager.Instance.OnUpdateFirmWareFinished -= onUpdateFirmWareFinished;
    }

    void ShowProgress(string progressName)
    {
        updateProgressQueue.Enqueue(progressName);
        // The pause between shown entries shrinks as the backlog grows. For example, 1 queued
        // gives 0.5 seconds and 4 queued gives 0.2 seconds.
        progressShowMinTime = 1f / (updateProgressQueue.Count + 1);
    }

    void onUpdateFirmWareFinished(bool result, string reason)
    {
        updateResult = result;
        updateFailReason = reason;

        // A reported success counts only if the number of versions read equals the number of
        // sensors the manager tracks. Otherwise, the Finish step shows the failure path.
        if (needAllSensorConnect && result && SenserManager.Instance.GetSensorsVersion().Count != SenserManager.Instance.senserStatusList.Keys.Count)
        {
            Debug.LogError("Sensor Upgrade success, but not all sensors connect.");
            updateResult = false;
        }

        SetStep(FirmwareUpdateSteps.Finish);

    }

    void OnClickStartUpgrade()
    {

    }

    void OnClickFinish()
    {
        // After success, the button closes the window. After failure, it restarts the whole wizard
        // from the network check.
        if (updateResult)
            CloseWindow();
        else
            SetStep(FirmwareUpdateSteps.CheckNetConnected);
    }

    void HideNextButton()
    {
        OkButton.gameObject.SetActive(false);
    }

    void ShowNextButton()
    {
        OkButton.gameObject.SetActive(true);
    }

    public void onClickNextStep()
    {
        // A press is ignored while the button is hidden or a previous press is still latched.
        if (OkButton.IsActive() && !okButtonClicked)
        {
            okButtonClicked = true;
            switch (CurrentStep)
            {
                case FirmwareUpdateSteps.CheckNetConnected:
                    OnClickCheckNetworkStatus();
                    break;
                case FirmwareUpdateSteps.CheckAllSensorConnect:
                    OnClickCheckAllSensorConnected();
                    break;
                case FirmwareUpdateSteps.WaittingUpgrade:
                    SetStep(FirmwareUpdateSteps.StartUpgrade);
                    break;
                case FirmwareUpdateSteps.StartUpgrade:
                    OnClickStartUpgrade();
                    break;
                case FirmwareUpdateSteps.Finish:
                    OnClickFinish();
                    break;
            }
        }
    }

    public void onClickClose()
    {
        CloseWindow();
    }

    public void onClickRefreshSensor()
    {
        SenserManager.Instance.StartSensors(EnmSenserAxisMode.Nine);
        // Sensors are given 2 seconds to start streaming before versions are queried.
        Invoke("GetHubSensorVersions", 2f);

    }

    void GetHubSensorVersions()
    {
        // Order matters: data collection stops, cached versions are invalidated, the hub version
        // is requested, a delayed hub reset is scheduled with argument 3, and then sensor versions
        // are requested. Replies refill the caches that CheckAllSensorConnect reads.
        SenserManager.Instance.StopDataCollecting(true, true);
        PNSerialPortSocket.Instance.hubVersion.appVer = VersionDef.InvalidVersion();
        PNSerialPortSocket.Instance.hubVersion.bootVer = VersionDef.InvalidVersion();
        PNSerialPortSocket.Instance.sensorsVersion.Clear();
        PNSerialPortSocket.Instance.Cmd_GetHubVersion_New();
        PNSerialPortSocket.Instance.Cmd_ResetHubWithDelay(3);
        PNSerialPortSocket.Instance.Cmd_GetSensorsVersion();
    }

    public void ShowPrompt(string title, string msg)
    {
        PromptLayer.SetActive(true);
        PromptTitle.text = title;
        PromptMessage.text = msg;
    }

    public void ClosePrompt()
    {
        PromptLayer.SetActive(false);
        // Clears the latch, since every path that shows the prompt leaves the wizard on the same
        // step.
        okButtonClicked = false;
    }

}
