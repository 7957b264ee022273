/*
 * Coordinates the two animated people in the scene with the sensor manager, the camera and the UI
 * across the recording, test, history, compare, students and settings modes. Each mode method sets
 * systemState, resets people and starts or stops sensor collection, and the clearing, paging and
 * Play* methods branch on that state later. Recorded data leaves through SaveHitData and
 * SaveTestData as DataManager async writes, whose callbacks either clear the people or reload the
 * saved swing for review. History and compare playback comes in through DataManager async reads,
 * whose callbacks build a SwingClubData and pass it to the Play* methods. The static currentPeolpe
 * decides which person each read callback and Play* method acts on, so SetPeople1 or SetPeople2
 * must run before a read starts. isSaveAndReview and _hitDataConfigLastSaveData carry state from a
 * save to its write callback and to the reload that follows.
 */
using UnityEngine;
using PritaTix;
using System.Collections.Generic;
using zalroVex.Data;
using System.IO;
using System.Xml.Serialization;
using zalroVex.UI.Pad;
using Com.Torvafen.PNLibrary;
using Client.Utils;
using Client.MiniJson.Extension;
using zalroVex;
using System;
public class PeopleMag : Client.Utils.MonoSingleton<PeopleMag>
{
    /// <summary>
    /// Set in Awake and returned by It; the MonoSingleton base also exposes Instance, which this
    /// class itself uses as PeopleMag.Instance.
    /// </summary>
    static PeopleMag _this = null;

    [SerializeField]
    List<People> peopleList = new List<People>();
    /// <summary>
    /// Written only by the mode methods; Pause, NextScreen, PreviousScreen, ClearPeople1 and the
    /// Play* methods branch on it, so a mode method has to run before they behave as intended.
    /// </summary>
    SystemState systemState;//系统状态
    /// <summary>
    /// Replaced as a whole by ReadSkeletons from SkeletonSize.xml.
    /// </summary>
    List<string> skeletonSizeFileNames = new List<string>();//骨骼尺寸列表名称
    /// <summary>
    /// Holds the literal text "null" until GetSkeletonSizeInFile records a file name.
    /// </summary>
    string currentSkeletonSizeName = "null";//当前骨骼尺寸名称

    public float OFFSET_CLUB_TO_LEADHAND = 0.05f;
    public float OFFSET_HAND_THICKNESS = 0.02f;
    public float OFFSET_CLUB_TO_TRAILHAND = 0.1f;

    public float RATION_POWER = 4;
    public float RATIO_IK_SHOUDLER_ARM_ANGLE = 0.55f;//攻击肩膀力量角度相对左右手角度的影响比率
    public float RATIO_IK_SHOULDER_UP_ANGLE = 0.28f;//攻击肩膀力量角度相对左右手角度的影响比率
    public float RATIO_IK_ARMS_ANGLE = 0.17f;//攻击肩膀力量角度相对左右手角度的影响比率
    public float maxDistance = 0.01f;//目标区域与靶标identify的距离
    public int maxTries = 500;//迭代次数
    #region 接口
    public List<People> G_PeopleList
    {
        get { return peopleList; }
    }
    /// <summary>
    /// Returns the instance captured in Awake, so it is null for any caller that runs before this
    /// component's Awake.
    /// </summary>
    public static PeopleMag It
    {
        get { return _this; }
    }
    //初始化
    void Awake()
    {
        _this = this;
        // Makes the first person current at startup, so read callbacks and Play* methods have a
        // target before any explicit SetPeople call.
        SetPeople1();
    }

    void Start()
    {
    }

    #endregion
    /// <summary>
    /// 设置角色
    /// </summary>
    #region
    public People FirstPeople
    {
        // FirstPeople and SecondPeople are fixed list positions and do not follow which person is
        // current.
        get { return peopleList[0]; }
    }
    public People SecondPeople
    {
        get { return peopleList[1]; }
    }
    #endregion
    #region 状态
    /// <summary>
    /// 系统处于的各种状态
    /// </summary>
    #region
    public SystemState SystemState
    {
        get { return systemState; }
    }
    #endregion
    /// <summary>
    /// 当前骨骼尺寸名称
    /// </summary>
    public string CurrentSkeletonSizeName
    {
        get { return currentSkeletonSizeName; }
    }
    #endregion


    #region 模式
    /// <summary>
    /// 录制模式
    /// </summary>
    public void RecordingMode()
    {
        // Clear runs while systemState still holds the previous mode, so ClearPeople1 decides on
        // that old state. Coming from History, for example, Clear stops collection; systemState
        // then becomes Recording and the Start calls below turn collection and broadcasting back
        // on.
        peopleList[0].SetInitPlayerState(PlayerState.ReadyToRecord);
        Clear();
        systemState = SystemState.Recording;
        // Points the read callbacks and Play* methods back at the first person after any compare
        // session left the second one current.
        SetPeople1();
        //设置摄像机
        MonoSingleton<CameraMag>.Instance.Simple();
        //开启缓存
        MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
        MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
        // Plain assignment replaces any earlier handler. When the first person finishes a swing,
        // StopRecording() runs with fromUI false, so only the play button state changes and the
        // person is not told to stop a second time.
        peopleList[0].OnSwingFinished = StopRecording;
    }
    /// <summary>
    /// 比较模式
    /// </summary>
    public void CompareMode()
    {
        // Set before HistoryAndCompareMode so its Clear reaches ClearPeople1 with Compare already
        // in place, and collection is stopped there instead of restarted.
        systemState = SystemState.Compare;
        HistoryAndCompareMode();
        //双角色
        MonoSingleton<CameraMag>.Instance.Double();
    }
    /// <summary>
    /// 历史数据模式
    /// </summary>
    public void HistoryMode()
    {
        // Set before HistoryAndCompareMode for the same reason as in CompareMode; SetPeople1 then
        // follows, so the first person receives the history load.
        systemState = SystemState.History;

        HistoryAndCompareMode();
        SetPeople1();
        //单角色
        MonoSingleton<CameraMag>.Instance.Simple();
    }
    /// <summary>
    /// 测试录制数据
    /// </summary>
    public void TestMode()
    {
        // Differs from RecordingMode by also clearing screen step data, using the Test camera and
        // leaving OnSwingFinished unassigned; systemState is set to Recording, not Test.
        peopleList[0].SetInitPlayerState(PlayerState.ReadyToRecord);
        Clear();
        ClearScreen();
        systemState = SystemState.Recording;
        MonoSingleton<CameraMag>.Instance.Test();
        SetPeople1();
        MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
        MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
    }
    /// <summary>
    /// 课件模式
    /// </summary>
    public void StudentsMode()
    {
        // Leaves the people, their data and currentPeolpe untouched; only the camera and the
        // sensor pipeline change.
        systemState = SystemState.Students;
        MonoSingleton<CameraMag>.Instance.Students();
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        //停止采集并清除数据
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        //停止传感器通讯
        MonoSingleton<SenserManager>.Instance.SleepSensors();
        //清除数据队列
        MonoSingleton<SenserManager>.Instance.ClearHitDataQueue();
    }
    /// <summary>
    /// 设置模式
    /// </summary>
    public void SettingMode()
    {
        systemState = SystemState.Settings;
        MonoSingleton<CameraMag>.Instance.Settings();
        // The -= removes StopRecording, and the null assignment then also drops any other
        // subscriber, so no swing-finished callback stays attached while in settings.
        peopleList[0].OnSwingFinished -= StopRecording;
        peopleList[0].OnSwingFinished = null;
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        //停止采集并清除数据
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        //停止传感器通讯
        MonoSingleton<SenserManager>.Instance.SleepSensors();
        //清除数据队列
        MonoSingleton<SenserManager>.Instance.ClearHitDataQueue();
    }
    /// <summary>
    /// 设置历史模式或者比较模式通用数据
    /// </summary>
    public void HistoryAndCompareMode()
    {
        // Both people go to ReadyToPlay before the sensor pipeline is shut down; the data clearing
        // at the end is the only step that can be skipped.
        peopleList[0].SetInitPlayerState(PlayerState.ReadyToPlay);
        peopleList[1].SetInitPlayerState(PlayerState.ReadyToPlay);
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        //停止采集并清除数据
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        //停止传感器通讯
        MonoSingleton<SenserManager>.Instance.SleepSensors();
        //清除数据队列
        MonoSingleton<SenserManager>.Instance.ClearHitDataQueue();
        // During a save-and-review reload, started by SaveHitData with isReview true, the people
        // keep their data; the reader callback clears the flag after it auto-plays.
        if (isSaveAndReview)//重播时保留数据
        {
            return;
        }
        //清除数据
        Clear();
    }

    #endregion
    #region 播放控制器
    /// <summary>
    /// 开始录制动作命令
    /// </summary>
    public void RecordingCountdown()
    {
        // Raised first so a repeated Recording() call during the countdown does not open a second
        // window; it is lowered again here when the sensors are not connected, so a later attempt
        // can proceed.
        isRecordingCountDown = true;
        if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus != EnumConnectionStatus.Connect)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5010);
            isRecordingCountDown = false;
            return;
        }
        // The window is kept in _countdownUi so RecordingCountdownOver can destroy it when the
        // count ends.
        _countdownUi = Singleton<ApplicationUI>.Instance.openWindowObject<CountdownUI>(WINDOWOBJECT_TYPE.COUNTDOWN, SHOW_EFFECT.NONE);
        if (_countdownUi != null)
        {
            // Counts from 3 and then calls RecordingCountdownOver.
            _countdownUi.StartCountDown(3, RecordingCountdownOver);
        }
    }
	//截屏计数倒数结束后录制动作
    public void ScreenRecordingCountdownOver()
    {
        // Starts step-based test recording and both sensor streams without touching the countdown
        // flag or window; these are the same three calls as the screen branch of
        // RecordingCountdownOver.
        Debug.LogError("ScreenRecordingCountdownOver .... ");
        peopleList[0].StartTestRecording();
        MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
        MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
    }
    //录制倒数结束后录制动作
    public void RecordingCountdownOver()
    {
        // The flag is lowered and the window destroyed before branching, so every data type,
        // including one matched by neither branch, leaves the countdown state reset.
        isRecordingCountDown = false;
        if (_countdownUi != null)
        {
            Destroy(_countdownUi.gameObject);
        }
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
			|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball
			|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank )
        {
            // Swing, pitching and blank types resume collection rather than start it, since
            // RecordingMode or ClearPeople1 already started it; the person starts recording before
            // hit broadcasting begins.
            MonoSingleton<SenserManager>.Instance.ResumeDataCollecting();
            peopleList[0].StartRecording();
            
            MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
        {
            Debug.LogError ("ScreenRecordingCountdownOver .... ");
            // Screen types use the step-based test recording path rather than StartRecording.
            peopleList[0].StartTestRecording();
            MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
            MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
        }

    }
    /// <summary>
    /// 开始录制
    /// </summary>
    public void Recording()
    {
        //判断peo
        if (peopleList[0].IsCanRecording())
        {
			// Raw hit-data file saving starts whenever IsCanRecording passes and the config
			// enables it, even when a countdown is already running and no new countdown is opened.
			if (Base.It.ConfigData.enableSaveRawData) {
				PNLibManager.StartHitDataFileSaving();
			}
            if (!isRecordingCountDown)
            {
                RecordingCountdown();
            }
        }
    }
	//停止录制命令
    public void StopTestRecord()
    {
        // When the sensors are not connected this does nothing, and the person keeps testing.
        if (MonoSingleton<SenserManager>.Instance.currentConnectionStatus == EnumConnectionStatus.Connect)
        {
            MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
            MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
            peopleList[0].StopTesting();
        }
    }
    private void UpdataTestData(object source, float[] data)
    {
    }
    //停止录制命令
    public void StopRecording()
    {
        // This parameterless overload is the handler RecordingMode assigns to OnSwingFinished.
        StopRecording(false);
    }
    public void StopRecording(bool fromUI)
    {
        // The play button state is updated in every case; the person is stopped only for a UI
        // request, since on the swing-finished path the person has already stopped itself.
        MonoSingleton<MainUIContext>.Instance.PlayBtnEventTypeEnum = PlayBtnEventType.StopRecord;
        if (fromUI)
        {
            peopleList[0].StopRecording();
        }
    }
    /// <summary>
    /// 切换屏幕
    /// </summary>
    public void NextScreen()
    {
        // Recording: clears the current step's data, moves to the next step, restarts both sensor
        // streams, then Recording() opens a countdown for the new step if the person can record.
        if (systemState == SystemState.Recording)
        {
            peopleList[0].ClearScreenStepData();
            peopleList[0].StartNextScreenRecord();
            MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
            MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
            Recording();
        }
        else if (systemState == SystemState.History)
        {
            // History: moves to the next step, resets the panel and shows the progress window,
            // which OnTestDataReaderEventStatus closes on success or failure; the step is read for
            // the first person.
            peopleList[0].StartNextScreenPlay();
            MonoSingleton<WindowsPanelContext>.Instance.currentPanel = WinPanelType.None;
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE);
            AsyncReadTestDataAndPlay(peopleList[0].CurrentTestConfigData, peopleList[0].CurrentTestStep);
        }
        else if (systemState == SystemState.Compare)
        {
            // Compare: both people advance together and the step index is taken from the first
            // person; AsyncReadCompareTestDataAndPlay opens its own progress window.
            peopleList[0].ClearScreenStepData();
            peopleList[0].StartNextScreenPlay();
            peopleList[1].ClearScreenStepData();
            peopleList[1].StartNextScreenPlay();
            AsyncReadCompareTestDataAndPlay(peopleList[0].CurrentTestConfigData, peopleList[1].CurrentTestConfigData, peopleList[0].CurrentTestStep);
        }
    }

    /// <summary>
    /// 切换屏幕
    /// </summary>
    public void PreviousScreen()
    {
        // Going back while recording neither restarts the sensors nor starts a countdown, unlike
        // NextScreen.
        if (systemState == SystemState.Recording)
        {
            peopleList[0].ClearScreenStepData();
            peopleList[0].StartPreviousScreenRecord();
        }
        else if (systemState == SystemState.History)
        {
            peopleList[0].ClearScreenStepData();
            peopleList[0].StartPreviousScreenPlay();
            Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE);
            AsyncReadTestDataAndPlay(peopleList[0].CurrentTestConfigData, peopleList[0].CurrentTestStep);
        }
        else if (systemState == SystemState.Compare)
        {
            peopleList[0].ClearScreenStepData();
            peopleList[0].StartPreviousScreenPlay();
            peopleList[1].ClearScreenStepData();
            peopleList[1].StartPreviousScreenPlay();
            AsyncReadCompareTestDataAndPlay(peopleList[0].CurrentTestConfigData, peopleList[1].CurrentTestConfigData, peopleList[0].CurrentTestStep);
        }
    }
    //暂停模式
    public void Pause()
    {
        // In recording states only the first person is paused; in playback states every person
        // active in the hierarchy is paused and hidden ones are left alone.
        if (systemState == SystemState.Recording || systemState == SystemState.Test)
        {
            peopleList[0].Pause();
        }
        else if (systemState == SystemState.History || systemState == SystemState.Compare)
        {
            for (int i = 0; i < peopleList.Count; i++)
            {
                if (peopleList[i].gameObject.activeInHierarchy)
                {
                    peopleList[i].Pause();
                }
            }
        }
    }
    //暂停模式
    public void Play()
    {
		// Resumes only the first person; Play2 covers every person whose IsCanPlay passes.
		peopleList [0].Play ();
    }
    public void Play2()
    {
       
        //播放多个人物动画
        for (int i = 0; i < peopleList.Count; i++)
        {
            if (peopleList[i].IsCanPlay())
            {
                People p = peopleList[i];
                peopleList[i].Play();
                UpdateGraphPoint(i);
            }
        }
    }
    /// <summary>
    /// 清除人物
    /// </summary>
    public void Clear()
    {
        // ClearPeople1 runs first, so its sensor handling for the current mode happens before the
        // second person is cleared.
        ClearPeople1();
        ClearPeople2();
    }
    /// <summary>
    /// 清除人物1
    /// </summary>
    public void ClearPeople1()
    {
        // Selects by IsMain rather than list index, so each person flagged as main is cleared
        // wherever it sits in the list.
        for (int i = 0; i < peopleList.Count; i++)
        {
            if (peopleList[i].IsMain)
            {
                peopleList[i].Clear();
            }
        }
        MonoSingleton<PeopleShowMag>.Instance.ClearPeople1ClubPath();
        // In recording states clearing restarts both sensor streams so the next swing is captured;
        // in every other state collection and broadcasting are stopped.
        if (systemState == SystemState.Recording || systemState == SystemState.Test)
        {
            MonoSingleton<SenserManager>.Instance.StartNCDataCollecting();
            MonoSingleton<SenserManager>.Instance.StartHitDataBroadcasting();
        }
        else
        {
            //停止采集并清除数据
            MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
            MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        }
        MonoSingleton<MainUIContext>.Instance.PlayBtnEventTypeEnum = PlayBtnEventType.Clear1;
    }
    /// <summary>
    /// 清除人物2
    /// </summary>
    public void ClearPeople2()
    {
        // Clears every person not flagged IsMain and the second club path; the sensor pipeline is
        // not touched here.
        for (int i = 0; i < peopleList.Count; i++)
        {
            if (!peopleList[i].IsMain)
            {
                peopleList[i].Clear();
            }
        }
        MonoSingleton<PeopleShowMag>.Instance.ClearPeople2ClubPath();
        MonoSingleton<MainUIContext>.Instance.PlayBtnEventTypeEnum = PlayBtnEventType.Clear1;
    }
    /// <summary>
    /// 清除截屏数据
    /// </summary>
    public void ClearScreen()
    {
        ClearP1Screen();
        ClearP2Screen();
    }
    /// <summary>
    /// 清除人物1
    /// </summary>
    public void ClearP1Screen()
    {
        // Uses fixed index 0 here and index 1 in ClearP2Screen, unlike ClearPeople1 and
        // ClearPeople2, which select by IsMain.
        peopleList[0].ClearScreenStepData();
    }
    /// <summary>
    /// 清除人物2
    /// </summary>
    public void ClearP2Screen()
    {
        peopleList[1].ClearScreenStepData();

    }

    /// <summary>
    /// 播放历史挥杆数据
    /// </summary>
    /// <param name="hitdata"></param>
    public void HistoryPlay(HitConfigData hitdata)
    {
        // Only the side the current person belongs to is cleared, so in compare the other person
        // keeps its data; when no person is current nothing is cleared and the load still starts.
        if (CurrentPeolpe != null)
        {
            if (CurrentPeolpe.IsMain)
            {
                ClearPeople1();
            }
            else
            {
                ClearPeople2();
            }
        }
        // The load lands on currentPeolpe through the reader callback chosen by the open data
        // type.
        AsyncReadHitDataAndPlay(hitdata);
    }
    //播放历史截屏数据
    public void HistoryScreensDataPlay(TestConfigData configData)
    {
        // Live streams are stopped before the history read so sensor data does not reach the
        // scene; playback starts at step 0.
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        AsyncReadTestDataAndPlay(configData, 0);
    }
    //播放历史截屏数据
    public void CompareScreensDataPlay(TestConfigData configData, TestConfigData configData2)
    {
        // Same as HistoryScreensDataPlay, but both people load step 0 through the compare callback
        // chain.
        MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        MonoSingleton<SenserManager>.Instance.StopDataCollecting(true, true);
        AsyncReadCompareTestDataAndPlay(configData, configData2, 0);
    }
    #endregion
    #region People人物
    /// <summary>
    /// 获取当前操作人对象
    /// </summary>
    public static People CurrentPeolpe
    {
        // Static and shared by every reader callback and Play* method, which act on whichever
        // person this holds when they run, not when the read was requested.
        get { return currentPeolpe; }
    }
    private static People currentPeolpe;

    public void SetPeopleSwingUserInfo()
    {
        // Only the first person receives the applied user; the second keeps whatever user info it
        // had.
        peopleList[0].CurrentSwingUserInfo = Singleton<DataManager>.Instance.usersData.CurrentApplyUser;
    }
    /// <summary>
    /// 获取当前人物
    /// </summary>
    /// <returns></returns>
    public People GetCurrentPeople()
    {
        return currentPeolpe;
    }
    /// <summary>
    /// 设置当前操作人对象为人物1
    /// </summary>
    public void SetPeople1()
    {
        // A read meant for the first person has to be preceded by this call;
        // AsyncReadCompareTestDataAndPlay and HistoryMode call it themselves.
        currentPeolpe = peopleList[0];
    }

    public void SetPeople2()
    {
        // OnCompareTestDataReaderEventStatus calls this before requesting the second file, so the
        // second callback's file-name check and load target the second person.
        currentPeolpe = peopleList[1];
    }

    #endregion

    #region 工具方法
    /// <summary>
    /// 刷新球杆类型
    /// </summary>
    public void RefreshClubHand()
    {
        for (int i = 0; i < peopleList.Count; i++)
        {
            People p = peopleList[i];
            // Each person recomputes its club hand position and type; no state or mode check is
            // made.
            p.RefreshClubHandPositionAndType();
        }
    }

    public static bool isInit;
    private CountdownUI _countdownUi;
    /// <summary>
    /// Set by RecordingCountdown and cleared by RecordingCountdownOver or by a failed connection
    /// check; Recording() reads it to avoid opening a second countdown.
    /// </summary>
    public bool isRecordingCountDown = false;

    public bool updateHitDataWhenIk = false;
    /// <summary>
    /// 默认不保存后直接回放
    /// </summary>
    public bool isSaveAndReview = false;

    private SwingClubData TempSwingClub;
    private HitConfigData TempHitConfigData;
    /// <summary>
    /// Counts successful step writes for the current SaveTestData; reset to 0 there and compared
    /// with the step list size in OnTestHitDataWriterEventStatus.
    /// </summary>
    private int saveTestStep;
    #endregion

    #region 自定义
    public void ClostGraphPoint()
    {
    }
    public void UpdateGraphPoint(int index)
    {
    }

    /// <summary>
    /// 保存球杆长度
    /// </summary>
    public void SaveBaseConfig()
    {
        // Writes the whole ConfigData object to BaseConfig.xml, not only the club length.
        FileSave.ObjectToXML<ConfigData>(Base.It.ConfigData, "BaseConfig.xml");
    }

    #endregion
    #region 读取文件/保存挥杆数据
    /// <summary>
    /// 读取结果事件处理
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnSwingClubDataReaderEventStatus(String fname, FileDataType dtype, FileTaskStatus status, object data)
    {
        // A hit-data callback that arrives after AsyncReadTestDataAndPlay nulled the hit config is
        // ignored; the check itself assumes currentPeolpe is not null.
        if (currentPeolpe.CurrentHitConfigData == null)
        {
            return;
        }
        switch (status)
        {
            // Progress reports are ignored; only the final Success or Failed status acts.
            case FileTaskStatus.Progressing:
                break;
            case FileTaskStatus.Success:
                {
                    Debug.LogError("OnSwingClubDataReaderEventStatus 1");
                    // Matching against both the plain and encrypted file names of the current
                    // config drops callbacks for any other file, such as a read that the current
                    // person's config no longer refers to.
                    if (fname.Equals(currentPeolpe.CurrentHitConfigData.GetSwingDataFileName()) || fname.Equals(currentPeolpe.CurrentHitConfigData.GetEncryptSwingDataFileName()))
                    {

                        HitConfigData hitConfigData = currentPeolpe.CurrentHitConfigData;
                        // HandleLoadData takes the config by ref and the swing type is read from
                        // it afterwards, so the type is the one the config holds once
                        // HandleLoadData returns.
                        SwingClubData _swingClubData = SwingDataHandler.HandleLoadData(fname, data, ref hitConfigData);
                        OpenDataType opendatatype = hitConfigData.currentSwingType;

                        // Loads and frames the data first; LoadDataSuccess is marked only after
                        // PlaySwingClubData returns, including when it returned early on empty
                        // frames.
                        PlaySwingClubData(opendatatype, _swingClubData, _swingClubData.peakData);
                        currentPeolpe.PlayerTimePoint = PlayTimePoint.LoadDataSuccess;
                        MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(opendatatype, _swingClubData.userInfo);
                        // Club setup runs again here after the settings refresh, with swing types
                        // showing the grasp rotation and other types hiding the club.
                        if (opendatatype == OpenDataType.Swing || opendatatype == OpenDataType.Swing_Softball)
                        {
                            currentPeolpe.RefreshClubHandPositionAndType();
                            currentPeolpe.SetGraspClubHandRotation(true);
                        }
                        else
                        {
                            currentPeolpe.SetGraspClubHandRotation(false);
                            currentPeolpe.ShowClub(false, _swingClubData.userInfo);
                        }
                        // In a save-and-review reload the swing starts on its own and the flag is
                        // cleared, so later loads no longer auto-play and HistoryAndCompareMode
                        // clears data again.
                        if (isSaveAndReview)
                        {
                            //当数据保存后
                            PeopleMag.Instance.Play();
                            isSaveAndReview = false;
                        }
                        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                    }
                }
                break;
            case FileTaskStatus.Failed:
                // On failure the progress window closes and prompt 5019 is shown; the people keep
                // their previous data.
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                Singleton<PromptManager>.Instance.ShowPrompt(5019);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 读取结果释放处理
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnTestDataReaderEventStatus(String fname, FileDataType dtype, FileTaskStatus status, object data)
    {

        // Ignores test-data callbacks once a hit-data load has replaced the test config on the
        // current person.
        if (currentPeolpe.CurrentTestConfigData == null)
        {
            return;
        }
        int step = 0;
        // The step is recovered from the file name: only the single character after "step_" is
        // parsed, so a name containing "step_4" yields step 4, and a non-digit leaves step at 0.
        // This runs before the status switch, so it also runs for progress and failure reports.
        int step_index = fname.IndexOf("step_");
        int.TryParse(fname[step_index + "step_".Length].ToString(), out step);
        switch (status)
        {
            case FileTaskStatus.Progressing:
                break;
            case FileTaskStatus.Success:
                {
                    // Only the plain or encrypted file of this step for the current config is
                    // accepted.
                    if (fname.Equals(currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName(step)) || fname.Equals(currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName(step)))
                    {
                        Dictionary<string, object> dic = data as Dictionary<string, object>;
                        int version = dic.GetInteger("DataVersionCode");
                        SwingClubData _swingClubData = new SwingClubData(dic, version);
                        // When the stored DataVersionCode differs from
                        // ClientConfig.DataVersionCode, the plain file for this step is deleted if
                        // it exists and the data is rewritten encrypted at the current version,
                        // while the loaded object still plays now. A file stamped with an older
                        // code therefore comes back at the current code on a later load once that
                        // write has completed.
                        if (version != ClientConfig.DataVersionCode)
                        {
                            fname = currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName(step);
                            if (File.Exists(fname))
                            {
                                File.Delete(fname);
                            }

                            fname = currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName(step);
                            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(fname, _swingClubData.Serialize(ClientConfig.DataVersionCode));
                        }
                        // The progress window is closed before playback, and the UI refreshes come
                        // after the data is in place.
                        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                        PlayTestData(_swingClubData);
                        MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(OpenDataType.Screens, _swingClubData.userInfo);
                        currentPeolpe.SetGraspClubHandRotation(false);
                        currentPeolpe.ShowClub(false, _swingClubData.userInfo);
                        MainUI mainUI = Singleton<ApplicationUI>.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI);
                        // The body line text is refreshed only while the main UI window exists.
                        if (mainUI != null)
                        {
                            mainUI.centerUI.refreshBodyLineText();
                        }
                    }

                }
                break;
            case FileTaskStatus.Failed:
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                Singleton<PromptManager>.Instance.ShowPrompt(5019);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 读取结果释放处理
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnBlankDataReaderEventStatus(String fname, FileDataType dtype, FileTaskStatus status, object data)
    {
        // Ignores blank-data callbacks once a test-data load has nulled the hit config on the
        // current person.
        if (currentPeolpe.CurrentHitConfigData == null)
        {
            return;
        }
        switch (status)
        {
            case FileTaskStatus.Progressing:
                break;
            case FileTaskStatus.Success:
                // Accepts only the plain or encrypted blank file of the current config.
                if (fname.Equals(currentPeolpe.CurrentHitConfigData.GetBlankDataFileName()) || fname.Equals(currentPeolpe.CurrentHitConfigData.GetEncryptBlankDataFileName()))
                {
                    Dictionary<string, object> dic = data as Dictionary<string, object>;
                    int version = dic.GetInteger("DataVersionCode");
                    SwingClubData _swingClubData = new SwingClubData(dic, version);
                    // Same version migration as for test steps, applied to the blank-data files of
                    // the current hit config.
                    if (version != ClientConfig.DataVersionCode)
                    {
                        fname = currentPeolpe.CurrentHitConfigData.GetBlankDataFileName();
                        if (File.Exists(fname))
                        {
                            File.Delete(fname);
                        }

                        fname = currentPeolpe.CurrentHitConfigData.GetEncryptBlankDataFileName();
                        MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(fname, _swingClubData.Serialize(ClientConfig.DataVersionCode));
                    }
                    Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                    // Logs the number of hit frames that were loaded.
                    UnityEngine.Debug.LogErrorFormat("加载了{0}条数据", _swingClubData.hitData.Count);
                    PlayBlankData(_swingClubData);
                    currentPeolpe.PlayerTimePoint = PlayTimePoint.LoadDataSuccess;
                    MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(OpenDataType.Blank, _swingClubData.userInfo);
                    // In a save-and-review reload the head cube and body planes are placed before
                    // auto-play starts, then the flag is cleared.
                    if (isSaveAndReview)
                    {
                        //当数据保存后
                        CurrentPeolpe.SetHeadTransparentCube();
                        CurrentPeolpe.SetBodyPlanesTransform();
                        PeopleMag.Instance.Play();
                        isSaveAndReview = false;
                    }
                }
                break;
            case FileTaskStatus.Failed:
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                Singleton<PromptManager>.Instance.ShowPrompt(5019);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 对比模式下读取结果释放处理
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnCompareTestDataReaderEventStatus(String fname, FileDataType dtype, FileTaskStatus status, object data)
    {
		// First link of the compare chain; currentPeolpe is the first person here because
		// AsyncReadCompareTestDataAndPlay called SetPeople1 before the read.
		if (currentPeolpe.CurrentTestConfigData == null) {
			return;
		}
		int step = 0;
		int step_index = fname.IndexOf ("step_");
		// Same single-character step parsing as OnTestDataReaderEventStatus.
		int.TryParse (fname [step_index + "step_".Length].ToString (), out step);
		switch (status) {
		case FileTaskStatus.Progressing:
			break;
		case FileTaskStatus.Success:
				{
					if (fname.Equals (currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName (step)) || fname.Equals (currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName (step))) {
						Dictionary<string, object> dic = data as Dictionary<string, object>;
						int version = dic.GetInteger ("DataVersionCode");
						SwingClubData _swingClubData = new SwingClubData (dic, version);
						if (version != ClientConfig.DataVersionCode) {
							fname = currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName (step);
							if (File.Exists (fname)) {
								File.Delete (fname);
							}
							fname = currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName (step);
							MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject (fname, _swingClubData.Serialize (ClientConfig.DataVersionCode));
						}
						// Order matters: the first person's data plays while that person is
						// current, then the current person switches to the second one before its
						// read is requested, so OnCompareTest2DataReaderEventStatus checks names
						// against and loads into the second person.
						PlayTestData (_swingClubData);//播放第一个角色动作
						SetPeople2();//设置当前人为第二个角色
						Singleton<DataManager>.Instance.AsyncReadTestData (peopleList [1].CurrentTestConfigData, step, OnCompareTest2DataReaderEventStatus);//读取第二个角色对应数据
						// These two calls run after SetPeople2, so they act on the second person,
						// using the first file's userInfo.
						currentPeolpe.SetGraspClubHandRotation(false);
						currentPeolpe.ShowClub(false, _swingClubData.userInfo);
					}
				}
			break;
		case FileTaskStatus.Failed:
			// On failure the second person's read is never requested and the progress window
			// opened for compare is closed here.
			Singleton<ApplicationUI>.Instance.closeWindowObject (WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
			Singleton<PromptManager>.Instance.ShowPrompt (5019);
			break;
		default:
			break;
		}
    }
    /// <summary>
    /// 读取第二个角色的数据
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    /// <param name="data"></param>
    public void OnCompareTest2DataReaderEventStatus(String fname, FileDataType dtype, FileTaskStatus status, object data)
    {
        // Second link of the compare chain; currentPeolpe is the second person, whose test config
        // was set by AsyncReadCompareTestDataAndPlay.
        if (currentPeolpe.CurrentTestConfigData == null)
        {
            return;
        }
        int step = 0;
        int step_index = fname.IndexOf("step_");
        int.TryParse(fname[step_index + "step_".Length].ToString(), out step);
        switch (status)
        {
            case FileTaskStatus.Progressing:
                break;
            case FileTaskStatus.Success:
                {
                    if (fname.Equals(currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName(step)) || fname.Equals(currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName(step)))
                    {
                        Dictionary<string, object> dic = data as Dictionary<string, object>;
                        int version = dic.GetInteger("DataVersionCode");
                        SwingClubData _swingClubData = new SwingClubData(dic, version);
                        if (version != ClientConfig.DataVersionCode)
                        {
                            fname = currentPeolpe.CurrentTestConfigData.GetTestStepDataFileName(step);
                            if (File.Exists(fname))
                            {
                                File.Delete(fname);
                            }

                            fname = currentPeolpe.CurrentTestConfigData.GetEncryptTestStepDataFileName(step);
                            MonoSingleton<FileManager>.Instance.AsyncWriteEncryptZipJsonObject(fname, _swingClubData.Serialize(ClientConfig.DataVersionCode));
                        }

                        // The progress window opened by AsyncReadCompareTestDataAndPlay is closed
                        // only here or on a failure in either link.
                        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);

                        PlayTestData(_swingClubData);//播放第二个角色动作
                        currentPeolpe.SetGraspClubHandRotation(false);
                        currentPeolpe.ShowClub(false, _swingClubData.userInfo);
                    }

                }
                break;
            case FileTaskStatus.Failed:
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                Singleton<PromptManager>.Instance.ShowPrompt(5019);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 异步读取缓存挥杆文件播放
    /// </summary>
    /// <param name="config"></param>
    /// <param name="handler"></param>
    public void AsyncReadHitDataAndPlay_GenerateSnapshot(HitConfigData config,Client.Utils.FileReadTaskEventHandler handler)
    {
        // An exception from the assignment, for example when no person is current, is swallowed so
        // the read still starts; the caller supplies the handler instead of one of the built-in
        // callbacks.
        try
        {
            currentPeolpe.CurrentHitConfigData = config;
        }
        catch (Exception ex)
        {

        }
        Singleton<DataManager>.Instance.AsyncReadSwingClubData(config, handler);
    }

    public void PlaySnapShot(PritaTix.client.GetSwingDataSnapshotList.DGSnapShotImage spi)
    {
        // Snapshots are always played on the second person, whichever person is current.
        peopleList[1].PlaySnapShot(spi);
    }
    public void AsyncReadHitDataAndPlay(HitConfigData config)
    {
		try
		{
			// Any exception from storing the config is swallowed as in the snapshot variant;
			// storing it before the read lets the callback's file-name check match.
			currentPeolpe.CurrentHitConfigData = config;
		}
		catch (Exception ex)
		{
		}
        // The callback is chosen by the open data type: swing and pitching types read swing data,
        // Blank reads blank data, and screen types or any other type start no read.
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
			|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball )
        {
            Singleton<DataManager>.Instance.AsyncReadSwingClubData(config, OnSwingClubDataReaderEventStatus);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank )
        {
            Singleton<DataManager>.Instance.AsyncReadBlankData(config, OnBlankDataReaderEventStatus);
        }
    }

    public void AsyncReadHitDataAndPlaySaveAndReview(HitConfigData config)
    {
        // Unlike AsyncReadHitDataAndPlay this does not assign CurrentHitConfigData; the callback
        // compares the loaded name with the config currentPeolpe already holds, which after
        // SaveHitData is the config stored on the first person.
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
            ||MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
        {
            Singleton<DataManager>.Instance.AsyncReadSwingClubData(config, OnSwingClubDataReaderEventStatus);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank )
        {
            Singleton<DataManager>.Instance.AsyncReadBlankData(config, OnBlankDataReaderEventStatus);
        }
    }
    //异步读取录制来的test数据并播放
    public void AsyncReadTestDataAndPlay(TestConfigData config, int step)
    {
        // Nulling the hit config makes the hit and blank callbacks return early, and the test
        // config is what OnTestDataReaderEventStatus matches file names against.
        currentPeolpe.CurrentHitConfigData = null;
        currentPeolpe.CurrentTestConfigData = config;
        Singleton<DataManager>.Instance.AsyncReadTestData(config, step, OnTestDataReaderEventStatus);
    }
    /// <summary>
    /// 异步读取 对比数据并播放
    /// </summary>
    /// <param name="config"></param>
    /// <param name="config2"></param>
    /// <param name="step"></param>
    public void AsyncReadCompareTestDataAndPlay(TestConfigData config, TestConfigData config2, int step)
    {
        // Both configs are assigned before the null checks, so a null argument still resets both
        // people's configs; the method then returns without opening the progress window or
        // reading.
        peopleList[0].CurrentHitConfigData = null;
        peopleList[1].CurrentHitConfigData = null;
        peopleList[0].CurrentTestConfigData = config;
        peopleList[1].CurrentTestConfigData = config2;
        if (config == null)
        {
            return;
        }
        if (config2 == null)
        {
            return;
        }
        Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
        // The first person is made current so the first callback of the chain loads into it.
        SetPeople1();
        Singleton<DataManager>.Instance.AsyncReadTestData(config, step, OnCompareTestDataReaderEventStatus);
    }
    /// <summary>
    /// 播放SwingClubData
    /// </summary>
    /// <param name="_swingClubData"></param>
    /// <param name="peakPositions"></param>
    public void PlaySwingClubData(OpenDataType currentSwingType, SwingClubData _swingClubData, Dictionary<HitState, int> peakPositions = null)
    {
        // With missing or empty frames, prompt 5017 is shown and the method returns before any
        // person state changes.
        List<HitData> datas = _swingClubData.hitData;
        if (datas == null || datas.Count == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5017);
            return;
        }

        // Data and user info are stored, the skeleton is scaled to the recorded body, frames are
        // imported with the given peaks and Base.It.InsertFrameCount, and the pose is read back
        // with GetSkeletonTypePosAndRot before club setup.
        currentPeolpe.CurrentSwingClubData = _swingClubData;
        currentPeolpe.CurrentSwingUserInfo = _swingClubData.userInfo;
        SkelectonScale.SetScale(currentPeolpe, _swingClubData.userInfo.bodyInfo);
        currentPeolpe.importHitDatas(_swingClubData.hitData, peakPositions, Base.It.InsertFrameCount);
        currentPeolpe.GetSkeletonTypePosAndRot();
        // Only the two swing types show the club with the grasp rotation; pitching and other types
        // hide it.
        if (currentSwingType == OpenDataType.Swing || currentSwingType == OpenDataType.Swing_Softball)
        {
            currentPeolpe.RefreshClubHandPositionAndType();
            currentPeolpe.SetGraspClubHandRotation(true);
            currentPeolpe.ShowClub(true, _swingClubData.userInfo);
        }
        else
        {
            currentPeolpe.SetGraspClubHandRotation(false);
            currentPeolpe.ShowClub(false, _swingClubData.userInfo);
        }

        // Compare: club paths are cleared, each person that can play is set to Pause and stepped
        // one frame, then both are stepped again whatever IsCanPlay returned.
        if (systemState == SystemState.Compare)
        {

            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
            //播放人
            if (peopleList[0].IsCanPlay())
            {
                peopleList[0].playerState = PlayerState.Pause;
                peopleList[0].PlayInOneFarme();
            }
            if (peopleList[1].IsCanPlay())
            {
                peopleList[1].playerState = PlayerState.Pause;
                peopleList[1].PlayInOneFarme();
            }

            peopleList[1].PlayInOneFarme();
            peopleList[0].PlayInOneFarme();
        }
        else if (systemState == SystemState.History)
        {
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
            currentPeolpe.PlayInOneFarme();
        }
        else if (systemState == SystemState.Recording)
        {
            // Recording: the person starts playing before the club path is cleared and a frame is
            // stepped.
            PeoplePlay(currentPeolpe);
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
            currentPeolpe.PlayInOneFarme();
        }
        // The current person is stepped once more in every state, including states matched by none
        // of the branches above.
        currentPeolpe.PlayInOneFarme();
    }
    /// <summary>
    /// 播放SnapShot
    /// </summary>
    /// <param name="_swingClubData"></param>
    /// <param name="peakPositions"></param>
    public void PlaySwingClubData_SnapShot(OpenDataType currentSwingType, SwingClubData _swingClubData, Dictionary<HitState, int> peakPositions = null)
    {
        // Always loads into the first person, since i stays 0, rather than into currentPeolpe; the
        // load steps match PlaySwingClubData.
        int i = 0;
        List<HitData> datas = _swingClubData.hitData;
        if (datas == null || datas.Count == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5017);
            return;
        }
        People _p = peopleList[i];
        _p.CurrentSwingClubData = _swingClubData;
        _p.CurrentSwingUserInfo = _swingClubData.userInfo;
        SkelectonScale.SetScale(peopleList[i], _swingClubData.userInfo.bodyInfo);
        _p.importHitDatas(_swingClubData.hitData, peakPositions, Base.It.InsertFrameCount);
        _p.GetSkeletonTypePosAndRot();
        if (currentSwingType == OpenDataType.Swing || currentSwingType == OpenDataType.Swing_Softball)
        {
            _p.RefreshClubHandPositionAndType();
            _p.SetGraspClubHandRotation(true);
            _p.ShowClub(true, _swingClubData.userInfo);
        }
        else
        {
            _p.SetGraspClubHandRotation(false);
            _p.ShowClub(false, _swingClubData.userInfo);
        }

        //如果系务模式是历史模式
        if (systemState == SystemState.History)
        {
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
            _p.PlayInOneFarme();
        }
    }
    //播放测试数据
    public void PlayTestData(SwingClubData _swingClubData)
    {
        List<HitData> datas = _swingClubData.hitData;
        if (datas == null || datas.Count == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5017);
            return;
        }

        currentPeolpe.CurrentSwingClubData = _swingClubData;
        currentPeolpe.CurrentSwingUserInfo = _swingClubData.userInfo;
        SkelectonScale.SetScale(currentPeolpe, _swingClubData.userInfo.bodyInfo);
        currentPeolpe.ShowClub(false);
        currentPeolpe.SetGraspClubHandRotation(false);
        // Test data is imported with an empty peak dictionary and ConfigData.insertFrameCount, and
        // the club is hidden before import.
        Dictionary<HitState, int> peakPositions = new Dictionary<HitState, int>();
        currentPeolpe.importHitDatas(_swingClubData.hitData, peakPositions, Base.It.ConfigData.insertFrameCount);
        currentPeolpe.GetSkeletonTypePosAndRot();
        // The current person is stepped right after import, before any state branch.
        currentPeolpe.PlayInOneFarme();

        if (systemState == SystemState.Compare)
        {
            // In compare both people must be able to play; otherwise the method returns after
            // stepping only the current person, which can be the case for the first link of the
            // compare chain.
            if (!peopleList[0].IsCanPlay() || !peopleList[1].IsCanPlay())
            {
                return;
            }
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
            //播放人
            peopleList[0].playerState = PlayerState.Pause;
            peopleList[0].PlayInOneFarme();
            peopleList[1].playerState = PlayerState.Pause;
            peopleList[1].PlayInOneFarme();
        }
        else if (systemState == SystemState.History)
        {
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
        }
        else if (systemState == SystemState.Recording)
        {
            PeoplePlay(currentPeolpe);
            MonoSingleton<PeopleShowMag>.Instance.ClearClubPath();
        }
    }
	//播放课件数据
    public void PlayBlankData(SwingClubData _swingClubData)
    {
        List<HitData> datas = _swingClubData.hitData;
        if (datas == null || datas.Count == 0)
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5017);
            return;
        }

        currentPeolpe.CurrentSwingClubData = _swingClubData;
        currentPeolpe.CurrentSwingUserInfo = _swingClubData.userInfo;
        SkelectonScale.SetScale(currentPeolpe, _swingClubData.userInfo.bodyInfo);
        currentPeolpe.SetGraspClubHandRotation(false);
        Dictionary<HitState, int> peakPositions = new Dictionary<HitState, int>();
        // Peaks are copied by key: the loop reads HitState values 0 to Count-1 and skips entries
        // of -1, so {0:12, 1:-1, 2:40} becomes {0:12, 2:40}. A key missing from that range makes
        // the dictionary indexer throw KeyNotFoundException.
        if (_swingClubData.peakData != null)
        {
            for (int i = 0; i < _swingClubData.peakData.Count; i++)
            {
                if (_swingClubData.peakData[(HitState)i] != -1)
                {
                    peakPositions.Add((HitState)i, _swingClubData.peakData[(HitState)i]);
                }
            }
        }
        else {
            // A null peak dictionary is logged and the frames are imported with no peaks.
            MonoSingleton<LogManager>.Instance.error("ReadHitDataAndPlay _swingClubData.peakData is null ");
        }
            // Blank data is imported with an insert frame count of 1, unlike the configured counts
            // used for swing and test data.
            currentPeolpe.importHitDatas(_swingClubData.hitData, peakPositions, 1);
        currentPeolpe.GetSkeletonTypePosAndRot();

        // Compare follows PlaySwingClubData, but also places each person's head cube and body
        // planes before the final steps.
        if (systemState == SystemState.Compare)
        {
            //播放人
            if (peopleList[0].IsCanPlay())
            {
                peopleList[0].playerState = PlayerState.Pause;
                peopleList[0].PlayInOneFarme();
            }
            if (peopleList[1].IsCanPlay())
            {
                peopleList[1].playerState = PlayerState.Pause;
                peopleList[1].PlayInOneFarme();
            }
            peopleList[1].SetHeadTransparentCube();
            peopleList[1].SetBodyPlanesTransform();
            peopleList[1].PlayInOneFarme();
            peopleList[0].SetHeadTransparentCube();
            peopleList[0].SetBodyPlanesTransform();
            peopleList[0].PlayInOneFarme();
        }
        else if (systemState == SystemState.History)
        {
            currentPeolpe.PlayInOneFarme();
        }
        else if (systemState == SystemState.Recording)
        {
            PeoplePlay(currentPeolpe);
            currentPeolpe.PlayInOneFarme();
        }
        // After the state branch, the current person's club is shown and its head cube and body
        // planes are placed before a last frame step, in every state.
        currentPeolpe.ShowClub(true);
        currentPeolpe.SetHeadTransparentCube();
        currentPeolpe.SetBodyPlanesTransform();
        currentPeolpe.PlayInOneFarme();
    }
    /// <summary>
    /// 播放人动画
    /// </summary>
    /// <param name="p"></param>
    public void PeoplePlay(People p)
    {
        // Used by the recording branches of the Play* methods to start the person directly.
        p.Play();
    }

    /// <summary>
    /// 读取骨骼文件列表
    /// </summary>
    public void ReadSkeletons()
    {
        // Only the list of file names is read; GetSkeletonSizeInFile loads a single file's
        // dimensions.
        skeletonSizeFileNames = FileSave.XMLToObject<List<string>>("SkeletonSize.xml");
    }

    public BoneDimension GetSkeletonSizeInFile(string fileName)
    {
        // The name is recorded before loading, so it remains set even when the load returns
        // nothing or throws; files are read from the SkeletonSize folder.
        currentSkeletonSizeName = fileName;
        BoneDimension _getSkeletons = FileSave.XMLToObject<BoneDimension>("SkeletonSize/" + fileName);
        return _getSkeletons;
    }
    /// <summary>
    /// 创建  
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnSwingClubDataWriterEventStatus(String fname, FileDataType dtype, FileTaskStatus status)
    {
        // Acts only on writes of the first person's encrypted swing file, so the match depends on
        // SaveHitData having stored the returned config on that person before the callback
        // arrives.
        if (peopleList[0].CurrentHitConfigData != null && fname.Equals(peopleList[0].CurrentHitConfigData.GetEncryptSwingDataFileName()))
        {
            switch (status)
            {
                case FileTaskStatus.Progressing:
                    break;
                case FileTaskStatus.Success:
                    {
                        try
                        {
                            // Exceptions from the reload or reset are logged, not propagated; if
                            // one is thrown before GenerateSnapShotListCallback closes the
                            // progress window, the window stays open.
                            GenerateSnapShotListCallback();
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("OnSwingClubDataWriterEventStatus ：" + ex.ToString());
                        }
                    }
                    break;
                case FileTaskStatus.Failed:
                    Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                    // A failed write clears both people and their club paths in addition to
                    // closing the progress window.
                    Clear();
                    Singleton<PromptManager>.Instance.ShowPrompt(5019);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 创建  
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="dtype"></param>
    /// <param name="status"></param>
    public void OnBlankDataWriterEventStatus(String fname, FileDataType dtype, FileTaskStatus status)
    {
        // Same handling as the swing writer callback, matched on the first person's encrypted
        // blank file.
        if (peopleList[0].CurrentHitConfigData != null && fname.Equals(peopleList[0].CurrentHitConfigData.GetEncryptBlankDataFileName()))
        {
            switch (status)
            {
                case FileTaskStatus.Progressing:
                    break;
                case FileTaskStatus.Success:
                    {
                        try
                        {
                            GenerateSnapShotListCallback();
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("保存Free 数据出现异常：：" + ex.ToString());
                        }
                    }
                    break;
                case FileTaskStatus.Failed:
                    Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                    Clear();
                    Singleton<PromptManager>.Instance.ShowPrompt(5019);
                    break;
                default:
                    break;
            }
        }
    }

    public void GenerateSnapShotListCallback()
    {
        // Runs after a successful save write: in review mode the saved config is rebuilt and
        // reloaded for playback, otherwise the people are cleared and the club is set up for the
        // next recording.
        if (isSaveAndReview)
        {
            // The reload happens only while the first person still holds swing data; otherwise
            // only the progress window is closed.
            if (peopleList[0].CurrentSwingClubData != null)
            {
                OpenDataType opendatatype = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
                // The page is switched to Review, then the open data type is written back with the
                // value read before the switch.
                MonoSingleton<MainUIContext>.Instance.currentPage = zalroVex.UI.Pad.PageType.Review;
                MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType = opendatatype;

                // The last saved config dictionary is serialized to JSON and parsed back, then a
                // new HitConfigData is built from it at the current DataVersionCode.
                string json = MiniJSON.Json.Serialize(_hitDataConfigLastSaveData);
                UnityEngine.Debug.Log("--" + json);
                Dictionary<string, object> dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                HitConfigData _config = new HitConfigData(dic, ClientConfig.DataVersionCode);

                if (opendatatype == OpenDataType.Swing || opendatatype == OpenDataType.Swing_Softball)
                {
                    peopleList[0].RefreshClubHandPositionAndType();
                    peopleList[0].SetGraspClubHandRotation(true);
                    peopleList[0].ShowClub(true, _config.userInfo);
                }
                else
                {
                    peopleList[0].SetGraspClubHandRotation(false);
                    peopleList[0].ShowClub(false, _config.userInfo);
                }

                // The reload goes through OnSwingClubDataReaderEventStatus or
                // OnBlankDataReaderEventStatus, which auto-play because isSaveAndReview is still
                // set.
                PeopleMag.Instance.AsyncReadHitDataAndPlaySaveAndReview(_config);
            }
        }
        else
        {
            // Outside review the people are cleared first, then the settings and club follow the
            // saved user info.
            Clear();

            string json = MiniJSON.Json.Serialize(_hitDataConfigLastSaveData);
            UnityEngine.Debug.Log("--" + json);
            Dictionary<string, object> dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            HitConfigData _config = new HitConfigData(dic, ClientConfig.DataVersionCode);
            OpenDataType opendatatype = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
             MonoSingleton<SettingControlProcess>.Instance.RefreshSettingOptionByHistoryData(opendatatype,_config.userInfo);
            if (opendatatype == OpenDataType.Swing || opendatatype == OpenDataType.Swing_Softball)
            {
                peopleList[0].RefreshClubHandPositionAndType();
                peopleList[0].SetGraspClubHandRotation(true);
                peopleList[0].ShowClub(true, _config.userInfo);
            }
            else
            {
                peopleList[0].SetGraspClubHandRotation(false);
                peopleList[0].ShowClub(false, _config.userInfo);
            }
        }
       
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
    }

    public void SaveHitData()
    {
        // With no recorded frames, prompt 5020 is shown and the people are cleared in any state;
        // with frames, nothing happens outside Recording.
        if (peopleList[0].HitDatas.Count != 0)
        {
            if (systemState == SystemState.Recording)
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
					|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
					|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                {
                    // Swing, pitching and blank types open the simple comment window; screen types
                    // open the test-data comment window instead.
                    Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, SHOW_EFFECT.ZOOM, true);
                }
                else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens
                    || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_TESTDATACOMMENTWINDOW, SHOW_EFFECT.ZOOM, true);
                }
                else if ( MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank )
                {
                    Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, SHOW_EFFECT.ZOOM, true);
                }
            }
        }
        else
        {
            //没有击球，直接回归
            Singleton<PromptManager>.Instance.ShowPrompt(5020);
            Clear();
        }
    }

    public void SaveTestData(bool isPass, string comment)
    {
        // The progress window opens first, then time, pass flag and comment are stamped, userInfo
        // is replaced by the FileSave.Copy result, gauge data is written and the counter is reset
        // before the step writes start.
        Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.ZOOM, true);
        peopleList[0].CurrentTestConfigData.time = DateTime.Now;
        peopleList[0].CurrentTestConfigData.isPass = isPass;
        peopleList[0].CurrentTestConfigData.comment = comment;
        UserInfo userInfo = peopleList[0].CurrentTestConfigData.userInfo;
        UserInfo userInfo2 = FileSave.Copy<UserInfo>(userInfo);
        peopleList[0].CurrentTestConfigData.userInfo = userInfo2;
        Singleton<DataManager>.Instance.WriteTestGaugeData(peopleList[0].CurrentTestGaugeData, peopleList[0].CurrentTestConfigData);
        saveTestStep = 0;
        for (int i = 0; i < peopleList[0].currentTestHitDataList.Count; i++)
        {
            SwingClubData _data = peopleList[0].currentTestHitDataList[i];
            // Every step write starts in this loop without waiting, with the list index as step
            // number; they can finish in any order and OnTestHitDataWriterEventStatus only counts
            // them.
            Singleton<DataManager>.Instance.AsyncSaveTestHitData(peopleList[0].CurrentTestConfigData, i, _data, OnTestHitDataWriterEventStatus);
        }
    }

    public void OnTestHitDataWriterEventStatus(String fname, FileDataType dtype, FileTaskStatus status)
    {
        switch (status)
        {
            case FileTaskStatus.Progressing:
                break;
            case FileTaskStatus.Success:
                {
                    // With 3 steps, for example, the third success closes the progress window and
                    // clears the people; earlier successes only raise the count.
                    saveTestStep++;
                    if (saveTestStep == peopleList[0].currentTestHitDataList.Count)
                    {
                        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                        Clear();
                        // The nested checks together match only Swing_Softball, in which case the
                        // first person's club is hidden after clearing.
                        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing)
                        {
                            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                            {
                                PeopleMag.Instance.FirstPeople.ShowClub(false);
                            }
                        } 
                    }
                }
                break;
            case FileTaskStatus.Failed:
                // A failed step closes the progress window and shows prompt 5019; writes already
                // started for other steps continue.
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.NONE, true);
                Singleton<PromptManager>.Instance.ShowPrompt(5019);
                break;
            default:
                break;
        }
    }

    public void SaveHitData(string title, string desc, bool isReview = false)
    {
        // Stored first so HistoryAndCompareMode, the writer callbacks and the reader callbacks all
        // see the review choice for this save.
        isSaveAndReview = isReview;
        Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.ZOOM, true);
        UserInfo curUser = peopleList[0].CurrentSwingUserInfo;
        ClubInfo ci = curUser.bagInfo.GetCurrentClub();
        // This empty config remains for types other than swing, pitching and blank; it is not
        // null, so it is still stored on the first person and serialized below.
        HitConfigData tempConfigData = new HitConfigData();
        Debug.LogError("==============SaveHitData opendatatype: " + MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType);
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball )
        {
            // The save call returns the config at once while the outcome of the write arrives
            // through OnSwingClubDataWriterEventStatus; three empty strings fill the remaining
            // text parameters.
            tempConfigData = Singleton<DataManager>.Instance.AsyncSaveSwingClubData(MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType, peopleList[0].HitDatas,
                  peopleList[0].HitStates,
                  curUser, title, desc, string.Empty, string.Empty, string.Empty, OnSwingClubDataWriterEventStatus);
        }
        else if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Blank )
        {
            tempConfigData = Singleton<DataManager>.Instance.AsyncSaveBlankData(peopleList[0].HitDatas,
                  peopleList[0].HitStates,
                  curUser, title, desc, string.Empty, string.Empty, string.Empty, OnBlankDataWriterEventStatus);
        }
        if (tempConfigData != null)
        {
            // Stored on the first person so the writer callback's file-name check matches this
            // save.
            peopleList[0].CurrentHitConfigData = tempConfigData;
        }
        // The radar's shot is saved with the swing once its config exists; the config's queued mapping write goes
        // first, so it does not overwrite the radar type.
        if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
        {
            MonoSingleton<FileManager>.Instance.Flush();
            MonoSingleton<RadarMonitor>.Instance.SaveAsFlightScopeData();
        }
        // Kept for GenerateSnapShotListCallback; it is assigned after the write has been started
        // and read when the write callback fires.
        _hitDataConfigLastSaveData = tempConfigData.Serialize(ClientConfig.DataVersionCode);
    }
    /// <summary>
    /// 保存挥杆数据
    /// </summary>
    private Dictionary<string, object> _hitDataConfigLastSaveData;
    #endregion
}
