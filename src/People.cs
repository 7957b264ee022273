/*
 * Drives a skeleton avatar from motion-sensor frames, and records, replays and reviews them. Live
 * frames enter through PNHitDataReceived. It derives the club pose from the grasping hand, poses
 * the bones, and passes the frame to whichever recording handler is subscribed. Recording start
 * methods clear a buffer and subscribe a handler. Stop methods copy that buffer into hitDatas,
 * give frame i the time i / 90, and wrap the frames in a SwingClubData. Playback runs on a clock:
 * Update calls PlayInFrame, which turns elapsed real time into a frame index inside the range set
 * by SetPlayRange. Most property setters broadcast a Messenger event, and Clear/ClearSwing reset
 * the buffers, bones and state.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Torvafen.Utils;
using System.Linq;
using System.Collections;
using Client.Utils;
using Client.Skin;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI;
using zalroVex.UI.Pad;

/// <summary>
/// One component per avatar. The instance flagged isMain becomes MainPeople in Start, and only that
/// instance reacts to live frames in PNHitDataReceived.
/// </summary>
public class People : MonoBehaviour {

    public delegate void CallBack();

    public delegate void OnTestHitdataReceivedHandle(PNHitData data);

    /// <summary>
    /// PNHitDataReceived raises this event only while MainPeople is Recording. The test and blank
    /// events fire for every frame whenever they have a subscriber, and their handlers filter on
    /// their own.
    /// </summary>
    public event OnSwingHitdataReceivedHandle OnSwingHitdataReceived;
    public event OnTestHitdataReceivedHandle OnTestHitdataReceived;
    public event OnBlankHitDataReceivedHandle OnBlankHitdataReceived;

    public delegate void OnSwingHitdataReceivedHandle(PNHitData data);

    public delegate void OnBlankHitDataReceivedHandle(PNHitData data);

    /// <summary>
    /// Receives the frame index each time playback shows a new frame, from PlayInFrame or
    /// PlayInOneFarme.
    /// </summary>
    public delegate void PlayCallBack(People people, int pragress);

    public delegate void PlayStopCallBack(People _people);

    /// <summary>
    /// OnSkinSettingChange shows one of the two ground objects: the dark one for the Normal skin,
    /// the light one for any other skin.
    /// </summary>
    [SerializeField]
    Transform groundLight;
    [SerializeField]
    Transform groundDark;
    [SerializeField]
    Transform virtualObj;

    public Transform GroundLight { get { return groundLight; } }

    public Transform GroundDark { get { return groundDark; } }

    /// <summary>
    /// Root searched by GetSkeletonObject, during initSkeletonData, to find each bone by its object
    /// name.
    /// </summary>
    public Transform Parents;
    /// <summary>
    /// Prefix joined with SkeletonTypeName.Get(type) to form the name of each bone object under
    /// Parents.
    /// </summary>
    public string skeletonName = "Robot_";

    public Transform StealthParent;

    /// <summary>
    /// Indexed by club type in ShowClub and RefreshClubHandPositionAndType: 0 iron, 1 driver, 2
    /// wedge, 3 hybrid. It therefore needs at least four entries.
    /// </summary>
    [SerializeField]
    Transform[] clubObjs;//球杆不同类型物体

    /// <summary>
    /// Start maps entry i to BodyType value i, so the order must follow the BodyType enum. GetBody
    /// returns null for any type past the end of the array.
    /// </summary>
    [SerializeField]
    Transform[] bodyObjs;
    /// <summary>
    /// Mapped to BodyType in the same index order as bodyObjs; Get3DBox reads the result.
    /// </summary>
    [SerializeField]
    Transform[] boxs;
    /// <summary>
    /// Last frame index handed to OnPlay. It is written only when OnPlay has a subscriber, and
    /// ClearSwing resets it to 0.
    /// </summary>
    public int PlayIndexCache;
    Dictionary<BodyType, Transform> bodyTypeKeyList = new Dictionary<BodyType, Transform>();
    Dictionary<BodyType, Transform> bodyTypeKey3DboxList = new Dictionary<BodyType, Transform>();

    /// <summary>
    /// Start replaces this with every PlayerHand component found under this object, so values set
    /// in the inspector do not last.
    /// </summary>
    public PlayerHand[] _playerHandArray;
    public RenderItem[] renderArray;
    public ShowBodyLine bodyLine;

    /// <summary>
    /// Linear search that returns the first hand of the requested type, or null when no hand
    /// matches.
    /// </summary>
    public PlayerHand GetPlayerHand(HandEnum _handEnum)
    {
        foreach (var hand in _playerHandArray)
        {
            if (hand.handType == _handEnum)
            {
                return hand;
            }
        }
        return null;
    }

    /// <summary>
    /// Simple hand model used in Hand view. MotionHand copies the grasping hand's local rotation
    /// onto it, and the three joint transforms each take one Euler axis.
    /// </summary>
    [SerializeField]
    Transform simpleHand;
    [SerializeField]
    Transform simpleHandSupionation;
    [SerializeField]
    Transform simpleHandFlexion;
    [SerializeField]
    Transform simpleHandRadialDeviation;
    [SerializeField]
    Transform simpleForearm;

    [SerializeField]
    Transform simpleHandParent;

    /// <summary>
    /// initSkeletonData rebuilds this so that entry i equals (SkeletonType)i.
    /// GetSkeletonTypePosAndRot walks it to build one table entry per bone.
    /// </summary>
    [SerializeField]
    SkeletonType[] skeletonType;
    /// <summary>
    /// Guide objects placed from the pose at the Idle frame by SetHeadTransparentCube and
    /// SetBodyPlanesTransform. The bounds of HipModel's renderer locate the tush plane.
    /// </summary>
    public GameObject HeadCubeTransparent;
    public GameObject TushPlaneTransparent;
    public GameObject ShaftPlaneTransparent;
    public GameObject ElbowPlaneTransparent;
    public GameObject SquaredShoulderPlaneTransparent;
    public GameObject TurnedShoulderPlaneTransparent;
    public GameObject HipModel;

    /// <summary>
    /// Per-bone arrays covering all frames of hitDatas, filled by GetSkeletonTypePosAndRot; index i
    /// in each array is frame i. GetClubPath reads the Club entries of the position and rotation
    /// tables.
    /// </summary>
    Dictionary<SkeletonType, Vector3[]> skeletonTypePosList = new Dictionary<SkeletonType, Vector3[]>();
    Dictionary<SkeletonType, float[]> skeletonTypeSpeedList = new Dictionary<SkeletonType, float[]>();
    Dictionary<SkeletonType, Vector3[]> skeletonTypeRotList = new Dictionary<SkeletonType, Vector3[]>();

    public Dictionary<SkeletonType, float[]> SkeletonTypeSpeedList
    {
        get
        {
            return skeletonTypeSpeedList;
        }
    }

    public Dictionary<SkeletonType, Vector3[]> SkeletonTypeRotList
    {
        get
        {
            return skeletonTypeRotList;
        }
    }

    public Dictionary<SkeletonType, Vector3[]> SkeletonTypePosList
    {
        get
        {
            return skeletonTypePosList;
        }
    }
    /// <summary>
    /// Frame indices kept by GetClubPath, in increasing order. ClearClubData (called from InitPlay)
    /// empties it.
    /// </summary>
    List<int> clubPathIndexList = new List<int>();
    /// <summary>
    /// initSkeletonData also uses this object as the Club bone. Start then reads it back through
    /// GetSkeleton, which gives the same object, or null if it was never assigned.
    /// </summary>
    [SerializeField]
    Transform currentClubObj;

    public Transform CurrentClubObj
    {
        get
        {
            return currentClubObj;
        }
    }

    public List<int> ClubPathIndexList
    {
        get
        {
            return clubPathIndexList;
        }
    }


    /// <summary>
    /// Set in Start by an instance whose isMain is true. If several instances are flagged, the last
    /// one to run Start wins.
    /// </summary>
    private static People mainPeople;

    public static People MainPeople { get { return mainPeople; } }

    private RadarRealData currentRadarData;

    public RadarRealData CurrentRadarData
    {
        get
        {
            return currentRadarData;
        }

        set
        {
            currentRadarData = value;
        }
    }

    [SerializeField]
    bool isMain;

    public bool IsMain
    {
        get
        {
            return isMain;
        }

        set
        {
            isMain = value;
        }
    }

    [SerializeField]
    int id;

    public int Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    /// <summary>
    /// _playerLastState holds the state before the latest real change. Assigning the current state
    /// again leaves both fields as they are.
    /// </summary>
    PlayerState _playerState;
    PlayerState _playerLastState;

    public PlayerState playerLastState
    {
        get { return _playerLastState; }
    }

    public PlayerState playerState
    {
        get
        {
            return _playerState;
        }

        set
        {
            // Only a real change records the previous state and broadcasts, so assigning the same
            // value again sends no event.
            if (_playerState != value)
            {
                _playerLastState = _playerState;
                _playerState = value;
                Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_PLAYERSTATE_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
            }

        }
    }

    /// <summary>
    /// initPlayerState is the state that ClearSwing, ClearScreenStepData and StartNextScreenPlay
    /// return to. Setting it through playerState also broadcasts the change when it differs.
    /// </summary>
    public void SetInitPlayerState(PlayerState state)
    {
        initPlayerState = state;
        playerState = state;
    }

    public const string M_EVT_PEOPLE_CURRENT_PLAYERSTATE_CHANGED = "m_evt_people_current_playerstate_change";

    public const string M_EVT_CLEAR_PEOPLE = "m_evt_clear_people";

    PlayTimePoint _currentTimePoint = PlayTimePoint.StartRecord;

    //筛选数据
    public List<SwingClubData> currentTestHitDataList = new List<SwingClubData>();

    /// <summary>
    /// Start fills this field directly, which skips the broadcast and the grasp-style copy done by
    /// the property setter.
    /// </summary>
    UserInfo currentSwingUserInfo;

    //当前当前用户开始训练时刻的快照（训练开始时，如果取实时数据容易出问题）
    public PlayTimePoint PlayerTimePoint { get { return _currentTimePoint; } set { _currentTimePoint = value; Messenger<People, PlayTimePoint>.Broadcast(M_EVT_CURRENT_ACTIONRESULTTYPE_CHANGED, this, _currentTimePoint, MessengerMode.DONT_REQUIRE_LISTENER); } }
    /// <summary>
    /// A non-null user also copies its grasp style into swingBufferDatas.IsRightHand, so
    /// swingBufferDatas must exist first. A null user is still stored and broadcast.
    /// </summary>
    public UserInfo CurrentSwingUserInfo
    {
        get
        {
            return currentSwingUserInfo;
        }

        set
        {
            currentSwingUserInfo = value;
            if (currentSwingUserInfo != null)
            {
                swingBufferDatas.IsRightHand = currentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
            }
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_UESERDATA_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public const string M_EVT_PEOPLE_CURRENT_UESERDATA_CHANGED = "m_evt_people_current_userdata_change";
    public const string M_EVT_CURRENT_ACTIONRESULTTYPE_CHANGED = "m_evt_current_ActionResultType_change";

    /// <summary>
    /// The frame list that playback, timing and the range logic all read. The stop methods replace
    /// it with a copy of a buffer, Play(List) replaces it with the caller's list, and
    /// importHitDatas refills it in place.
    /// </summary>
    List<HitData> hitDatas = new List<HitData>();

    /// <summary>
    /// TestHitDataReceived copies CurrentHitData here before it handles each new test frame.
    /// </summary>
    HitData lastHitData;
    HitData currentHitData;

    /// <summary>
    /// Maps swing phases to frame indices in hitDatas. SetPlayRange and the guide setters read Idle
    /// and ClubHeightEndMax from it. importHitDatas fills it, and the stop and clear methods empty
    /// it.
    /// </summary>
    Dictionary<HitState, int> hitStates = new Dictionary<HitState, int>();

    HitConfigData currentHitConfigData;

    TestConfigData currentTestConfigData;

    public const string M_EVT_PEOPLE_CURRENT_HITDATA_CHANGED = "m_evt_people_current_hitdata_change";

    public const string M_EVT_PEOPLE_CURRENT_HITTCONFIGDATA_CHANGED = "m_evt_people_current_hitconfigdata_change";

    public const string M_EVT_PEOPLE_CURRENT_TESTCONFIGDATA_CHANGED = "m_evt_people_current_testconfigdata_change";
    /// <summary>
    /// Must contain a step for currentTestStep before test frames arrive, because
    /// TestHitDataReceived indexes its stepList directly.
    /// </summary>
    TestGaugeData currentTestGaugeData;
    public HitData LastHitData { get { return lastHitData; } set { lastHitData = value; } }

    public HitData CurrentHitData
    {
        get
        {
            return currentHitData;
        }

        set
        {

            currentHitData = value;
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_HITDATA_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public HitConfigData CurrentHitConfigData
    {
        get
        {
            return currentHitConfigData;
        }

        set
        {
            currentHitConfigData = value;
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_HITTCONFIGDATA_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public TestConfigData CurrentTestConfigData
    {
        get
        {
            return currentTestConfigData;
        }

        set
        {
            currentTestConfigData = value;
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_TESTCONFIGDATA_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public TestGaugeData CurrentTestGaugeData
    {
        get
        {
            return currentTestGaugeData;
        }

        set
        {
            currentTestGaugeData = value;
        }
    }

    /// <summary>
    /// Step index used by currentTestHitDataList in SetCurrentSwingData and by the gauge steps in
    /// TestHitDataReceived. The next/previous screen methods move it by one and broadcast.
    /// </summary>
    int currentTestStep;

    public const string M_UI_EVT_CURRENT_TESTSTEP_CHANGED = "m_ui_evt_current_teststep_change";
    public const string M_UI_EVT_CURRENT_OPEN_TESTSORTOBJECT_CHANGED = "m_ui_evt_current_open_test_sortobject_changed";

    public int CurrentTestStep
    {
        get
        {
            return currentTestStep;
        }

        set
        {
            currentTestStep = value;
            Messenger<People>.Broadcast(M_UI_EVT_CURRENT_TESTSTEP_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    TestSortTempObject _testSortTempObject;
    public TestSortTempObject testSortTempObject
    {
        get
        {
            return _testSortTempObject;
        }
        set
        {
            _testSortTempObject = value;
            Messenger<People>.Broadcast(M_UI_EVT_CURRENT_OPEN_TESTSORTOBJECT_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    //挥杆数据
    SwingClubData currentSwingClubData;
    public const string M_EVT_PEOPLE_CURRENT_SWINGCLUBDATA_CHANGED = "m_evt_people_current_swingclubdata_change";

    public SwingClubData CurrentSwingClubData
    {
        get
        {
            return currentSwingClubData;
        }

        set
        {
            currentSwingClubData = value;
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_SWINGCLUBDATA_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public const string M_EVT_PEOPLE_CURRENT_PLAYINDEX_CHANGED = "m_evt_people_current_playindex_change";


    /// <summary>
    /// Frame rate assumed for recorded data: frame i gets time i / 90, so frame 45 is at 0.5 s.
    /// Imported data with InsertFrameCount 2 puts frame 45 at 0.25 s.
    /// </summary>
    const float PNSTUDIO_FREQUENCE = 90;

    /// <summary>
    /// Frame currently shown. Writing the field directly skips the broadcast that the
    /// PlayCurrentIndex setter sends; Play(List) uses both.
    /// </summary>
    public int playCurrentIndex = 0;

    /// <summary>
    /// Indexed by (int)SkeletonType. initSkeletonData allocates SkeletonCount slots, and any slot
    /// whose bone was not found stays null.
    /// </summary>
    [SerializeField]
    Transform[] skeletonList;

    public Transform StealthLeftClub;
    public Transform StealthRightClub;

    [SerializeField]
    Transform[] stealthSkeletonList;

    public int PlayCurrentIndex
    {
        get
        {
            return playCurrentIndex;
        }

        set
        {
            playCurrentIndex = value;
            Messenger<People>.Broadcast(M_EVT_PEOPLE_CURRENT_PLAYINDEX_CHANGED, this, MessengerMode.DONT_REQUIRE_LISTENER); ;
        }
    }

    /// <summary>
    /// Runs playback every frame. Outside the Play state, PlayInFrame keeps moving playStartTime so
    /// that paused time is not counted.
    /// </summary>
    void Update()
    {
        PlayInFrame();
    }

    public List<HitData> HitDatas
    {
        get
        {
            return hitDatas;
        }

        set
        {
            hitDatas = value;
        }
    }

    public Dictionary<HitState, int> HitStates
    {
        get
        {
            return hitStates;
        }
    }

    /// <summary>
    /// Set true when Play(List) starts from a state other than Play. PlayInFrame sets it false when
    /// it passes end_index.
    /// </summary>
    public bool isPlayInFrame = false;

    /// <summary>
    /// TrailHandRelease frame from importHitDatas, or -1 when unknown. For frames after it,
    /// Play(HitData) blends toward the release pose and opens the trailing hand. ClearSwing resets
    /// it to -1.
    /// </summary>
    public int releaseIndex = -1;

    /// <summary>
    /// Holds the frames TestHitDataReceived keeps after dropping the first testBufferDiscardCount
    /// frames. StopTesting copies them into hitDatas.
    /// </summary>
    Com.Torvafen.Utils.LinkedQueue<HitData> testBufferDatas = new Com.Torvafen.Utils.LinkedQueue<HitData>();

    /// <summary>
    /// blankBufferDatas fills during Blank recording and baseballBufferDatas during the swing and
    /// pitch types. StopRecording copies the matching queue into hitDatas and then clears the
    /// queue.
    /// </summary>
    public Com.Torvafen.Utils.LinkedQueue<HitData> blankBufferDatas = new Com.Torvafen.Utils.LinkedQueue<HitData>();
    public Com.Torvafen.Utils.LinkedQueue<HitData> baseballBufferDatas = new Com.Torvafen.Utils.LinkedQueue<HitData>();

    /// <summary>
    /// Created in Start and cleared by StartRecording. SwingHitDataReceived feeds it and acts on
    /// the phase result it returns.
    /// </summary>
    public SwingHitDataQueue swingBufferDatas;
    float WAIT_FOR_FULL_SWING_DATA_TIME_AFTER_P1 = 10;
    float WAIT_FOR_FULL_SWING_DATA_TIME_AFTER_START = 15;
    float WAIT_FOR_MISS_SWING_MAXTIME = 20;

    /// <summary>
    /// Seconds after StartRecording at which Invoke calls StopRecording, unless recording stopped
    /// earlier. It applies to the swing and pitch types as well as Blank.
    /// </summary>
    float BLANK_RECORD_MAXTIME = 15;
    int recordWaitTimekey = -1;

    PlayerState initPlayerState;
    float HitStartTime;
    bool isCompare;
    /// <summary>
    /// Playback clock. The shown frame is setSpeedPlayCurrentIndex plus the seconds since
    /// playStartTime, multiplied by the base rate, both speed factors and InsertFrameCount.
    /// Changing speed moves the anchor to the current frame and time, so the frame does not jump.
    /// </summary>
    float playStartTime;
    /// <summary>
    /// Pause stores the real time it started and the playStartTime then in force. While not
    /// playing, PlayInFrame sets playStartTime to pauseStartTime + (now − pauseTime), which pushes
    /// the clock forward by the length of the pause.
    /// </summary>
    float pauseTime;
    float pauseStartTime;
    int setSpeedPlayCurrentIndex;
    /// <summary>
    /// Extra speed factor multiplied with Base.It.PlaySpeed. PlayInFrame resets any value at or
    /// below 0.01 to 1.
    /// </summary>
    float playoffsizeSpeed = 1;
    public PlayCallBack OnPlay;
    /// <summary>
    /// Called when PlayInFrame passes end_index and stops playback.
    /// </summary>
    public PlayStopCallBack OnStop;

    /// <summary>
    /// Raised by SwingHitDataReceived after it stops recording on the P10 result.
    /// </summary>
    public CallBack OnSwingFinished;
    /// <summary>
    /// 用类似快照动画方式播放
    /// </summary>
    /// <param name="spi"></param>
    public void PlaySnapShot(PritaTix.client.GetSwingDataSnapshotList.DGSnapShotImage spi)
    {
        // Needs at least two frames and a delegate. The delegate receives the frames, the phase
        // map and this instance.
        if (hitDatas != null && hitDatas.Count > 1 && spi != null)
        {
            spi(hitDatas, hitStates, this);
        }
    }

    /// <summary>
    /// When true, Play() starts at the Idle frame and SetPlayRange stops playback at
    /// ClubHeightEndMax.
    /// </summary>
    bool isRangePlay = true;

    /// <summary>
    /// Returns the phase frame indices sorted by the HitState key's enum value, not by frame index.
    /// Positions in the array therefore follow the enum's declaration order.
    /// </summary>
    public int[] GetHitStateValues()
    {
        int count = hitStates.Count;
        List<int> values = new List<int>();
        var newDic = from objDic in hitStates orderby objDic.Key ascending select objDic;
        foreach (var item in newDic)
        {
            values.Add(item.Value);
        }
        return values.ToArray();
    }

    /// <summary>
    /// Frames per original sample. It multiplies the playback rate and divides frame times in
    /// importHitDatas, so doubling it keeps the real duration the same.
    /// </summary>
    private int _insertFrameCount = 1;


    #region 播放可选参数
    public void Speed1()
    {
        SetSpeed(1);
    }
    /// <summary>
    /// Each suffix is a slowdown divisor: Speed2 plays at 0.5, Speed4 at 0.25, Speed8 at 0.125.
    /// </summary>
    public void Speed2()
    {
        SetSpeed(0.5f);
    }
    public void Speed4()
    {
        SetSpeed(0.25f);
    }
    public void Speed8()
    {
        SetSpeed(0.125f);
    }
    /// <summary>
    /// Re-anchors the clock at the current frame before changing the rate. Without this, the time
    /// since the old anchor would be rescaled and the frame would jump. For example, at frame 60
    /// switching to 0.5 continues from 60 at half speed.
    /// </summary>
    public void SetSpeed(float value)
    {
        //矫正修改后当前播放指针值
        setSpeedPlayCurrentIndex = playCurrentIndex;
        //新的关键时刻
        playStartTime = Time.realtimeSinceStartup;
        Base.It.PlaySpeed = value;
    }
    #endregion

    public void PlayInOneFarme()
    {
        PlayInOneFarme(PlayCurrentIndex);
    }

    /// <summary>
    /// Shows one frame without starting timed playback, and ignores indices outside hitDatas.
    /// Builds the club path on first use, when the index list is still empty.
    /// </summary>
    public void PlayInOneFarme(int index)
    {
        if (hitDatas.Count > index && index >= 0)
        {
            Play(hitDatas[index]);
            if (OnPlay != null)
            {
                PlayIndexCache = index;
                OnPlay(this, index);
            }
            if (clubPathIndexList.Count == 0)
            {
                GetClubPath();
            }

            PlayCurrentIndex = index;
        }

    }

    /// <summary>
    /// 单帧播放
    /// </summary>
    /// <param name="data"></param>
    public void PlaySingleData(HitData data)
    {
        // Poses the bones and sets CurrentHitData, without touching the play index, the clock or
        // the callbacks.
        Play(data);
    }
    /// <summary>
    /// 单个骨骼当前数据所有帧
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Vector3[] GetPathData(SkeletonType type)
    {
        // Computes the positions from hitDatas on every call, instead of reading
        // skeletonTypePosList.
        return Extend.GetSkeletonPos(hitDatas, type);
    }

    /// <summary>
    /// 播放偏差速度
    /// </summary>
    /// <param name="value"></param>
    public void SetPlayOffsizeSpeed(float value)
    {
        //矫正修改后当前播放指针值
        setSpeedPlayCurrentIndex = playCurrentIndex;
        //新的关键时刻
        playStartTime = Time.realtimeSinceStartup;
        // Stacks with the global PlaySpeed: 0.5 here together with Speed2 plays at a quarter of
        // normal speed.
        playoffsizeSpeed = value;
    }

    bool _isLoop = false;
    public bool IsLoop
    {
        get
        {
            return _isLoop;
        }

        set
        {
            _isLoop = value;
        }
    }

    /// <summary>
    /// Inclusive playback bounds set by SetPlayRange. PlayInFrame keeps the frame inside them and
    /// IsInPlayRange tests against them. Both are 0 until SetPlayRange first runs.
    /// </summary>
    int start_index = 0;
    int end_index = 0;

    /// <summary>
    /// 检测该索引是否在播放范围以内
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsInPlayRange(int index)
    {
        // Inclusive at both ends: with a range of 10..120, both 10 and 120 return true.
        if (index >= start_index && index <= end_index)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置播放范围
    /// </summary>
    public int SetPlayRange()
    {
        // The default is the whole recording. With no frames, end_index becomes -1.
        start_index = 0;
        end_index = hitDatas.Count - 1;
        // Narrows the range only when both phases exist and lie inside hitDatas. With 200 frames,
        // Idle 30 and ClubHeightEndMax 150 give 30..150. If ClubHeightEndMax were 250, the full
        // range 0..199 would stay.
        if (isRangePlay
            && hitStates != null
            && hitStates.ContainsKey(HitState.Idle)
            && hitStates[HitState.Idle] >= 0
            && hitStates[HitState.Idle] < hitDatas.Count
            && hitStates.ContainsKey(HitState.ClubHeightEndMax)
            && hitStates[HitState.ClubHeightEndMax] >= 0
            && hitStates[HitState.ClubHeightEndMax] < hitDatas.Count
            )
        {
            int temp_startindex = hitStates[HitState.Idle];//after add idle detect  
            int temp_endindex = hitStates[HitState.ClubHeightEndMax];
            start_index = temp_startindex;
            end_index = temp_endindex;
        }
        // Callers use the returned start as the first frame to play.
        return start_index;
    }

    public int InsertFrameCount
    {
        get
        {
            return _insertFrameCount;
        }

        set
        {
            _insertFrameCount = value;
        }
    }

    /// <summary>
    /// Turns the clock into a frame index on each Update, shows new frames, and stops playback once
    /// the index passes end_index.
    /// </summary>
    void PlayInFrame()
    {
        if (playerState == PlayerState.Play)
        {
            // Replaces a zero, tiny or negative factor, which would freeze or reverse playback.
            if (playoffsizeSpeed <= 0.01)
            {
                playoffsizeSpeed = 1f;
            }
            // Example with a base rate of 90 frames/s, both speeds 1 and InsertFrameCount 1:
            // anchor 30 plus 0.5 s elapsed gives 30 + floor(45) = 75.
            int frame = setSpeedPlayCurrentIndex + Mathf.FloorToInt((Time.realtimeSinceStartup - playStartTime) * Base.It.ConfigData.BaseFrameCountPerSecond * Base.It.PlaySpeed * playoffsizeSpeed * InsertFrameCount);
            // A frame below start_index only moves the anchor to start_index, leaving the clock as
            // it is. Later frames are then counted from start_index.
            if (frame > -1 && frame <= end_index)
            {
                if (frame < start_index)
                {
                    setSpeedPlayCurrentIndex = start_index;
                }
                else
                {
                    // Only a new index re-poses the avatar and notifies listeners, so several
                    // Updates on the same index do the work once.
                    if (frame != playCurrentIndex)
                    {
                        Play(hitDatas[frame]);
                        if (OnPlay != null)
                        {
                            PlayIndexCache = frame;
                            OnPlay(this, frame);
                        }
                        updataClubPathTime = Time.realtimeSinceStartup;
                        PlayCurrentIndex = frame;
                    }
                }
            }
            else
            {
                // A frame past end_index, or negative: show end_index and return to ReadyToPlay.
                // Then reset the clock, the pause fields and the speed, mark PlayEnd and call
                // OnStop.
                PlayCurrentIndex = end_index;
                Play(hitDatas[playCurrentIndex]);
                if (OnPlay != null)
                {
                    PlayIndexCache = playCurrentIndex;
                    OnPlay(this, playCurrentIndex);
                }
                isPlayInFrame = false;
                playerState = PlayerState.ReadyToPlay;
                MainUIContext.Instance.PlayBtnEventTypeEnum = PlayBtnEventType.Play;
                playStartTime = Time.realtimeSinceStartup;
                setSpeedPlayCurrentIndex = 0;
                pauseStartTime = 0;
                pauseTime = 0;
                playoffsizeSpeed = 1f;
                PlayerTimePoint = PlayTimePoint.PlayEnd;
                if (OnStop != null)
                {
                    OnStop(this);
                }

            }
        }
        else
        {
            // Keeps the clock moving while not playing, so Continue resumes from the same frame.
            // With both pause fields at 0 (after InitPlay), this just keeps playStartTime at the
            // current time.
            playStartTime = pauseStartTime + (Time.realtimeSinceStartup - pauseTime);
        }

    }

    /// <summary>
    /// Resets the clock, speed and index, and clears the club path so the next GetClubPath scans
    /// from the start.
    /// </summary>
    void InitPlay()
    {
        ClearClubData();
        playStartTime = Time.realtimeSinceStartup;
        setSpeedPlayCurrentIndex = 0;
        pauseStartTime = 0;
        pauseTime = 0;
        PlayCurrentIndex = 0;
        playoffsizeSpeed = 1f;
    }
    /// <summary>
    /// Poses the bones from one frame and shows the mass center in the kinematic model. Then it
    /// updates the hand icon, applies IK grip adjustments when enabled, and publishes the frame as
    /// CurrentHitData.
    /// </summary>
    void Play(HitData data)
    {
        for (int i = 0; i < data.skeletonsData.Length; i++)
        {
            // BVHSkeleton.SkeletonKey maps loop position i to a bone index. Both the transform and
            // the frame data are read at that bone index, so skeletonsData must be indexed by bone
            // type.
            int skeletonType = BVHSkeleton.SkeletonKey[i];
            if (skeletonList[skeletonType].transform != null)
            {
                skeletonList[skeletonType].transform.eulerAngles = data.skeletonsData[skeletonType].rotation;
                skeletonList[skeletonType].transform.position = data.skeletonsData[skeletonType].position;

            }
        }

        // The kinematic model comes from ClientConfig when no swing is loaded, and from the loaded
        // swing otherwise. A zero mass center leaves the marker where it was.
        if ((ClientConfig.modelType == EnumModelType.Kinematic && CurrentSwingClubData == null) || (CurrentSwingClubData != null && CurrentSwingClubData.modelType == EnumModelType.Kinematic))
        {
            if (data.massCenter != Vector3.zero)
            {
                massCenterObj.gameObject.SetActive(true);
                massCenterObj.transform.position = data.massCenter;
            }
        }
        else
        {
            massCenterObj.gameObject.SetActive(false);
        }
        // 动态播放手的图标
        MotionHand(data);


        // IK adjustment is skipped in the Test system state, for data types other than Swing and
        // Swing_Softball, and for KinematicSequence swings.
        bool isNeedUpdatePos = true;
        if (PeopleMag.Instance.SystemState == SystemState.Test)
        {
            isNeedUpdatePos = false;
        }else if( ( MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing
        && MainUIContext.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball )
            || (currentSwingClubData != null && currentSwingClubData.modelType == EnumModelType.KinematicSequence))
        {
            // 以下情况不执行：
            // 1 非专业版挥杆
            // 2 Kinematic Sequence 挥杆
            isNeedUpdatePos = false;
        }
        if (Base.It.ConfigData.enableAdjustSwingData && isNeedUpdatePos)
        {
            // When updateHitDataWhenIk is false, the adjustment works on a clone of the frame.
            // Otherwise the frame itself is passed in so the hand positions are recomputed on it.
            if(!PeopleMag.Instance.updateHitDataWhenIk)
            {
             HitData tmpData = data.clone();
            // Before the release frame, or when none is known, both hands grip. The hand pose is
            // set again only when the grip state actually changes.
            if (releaseIndex == -1 || (releaseIndex != -1 && data.totalIndex <= releaseIndex))
            {
                if (tmpData != null && skeletonList != null)
                {
                    SwingHitDataQueue.adjustIKSwingData(tmpData, currentSwingUserInfo, skeletonList, Base.It.ConfigData.enableAdjustImpactHandData);
                }
                last_tmpData = tmpData;
                if (currentGripShaftStatus != GripShaftStatus.Grip)
                {
                    currentGripShaftStatus = GripShaftStatus.Grip;
                    SetGraspClubHandRotation(true, true);
                }
            }
            else if (releaseIndex != -1 && data.totalIndex > releaseIndex && last_tmpData != null)
            {
                // After release, the blend amount grows linearly to the end. With 200 frames and
                // release at 100, frame 150 gives 50 / 100 = 0.5.
                float index = data.totalIndex - releaseIndex;
                float total = hitDatas.Count - releaseIndex;
                float amp = index / total;
                CreaturePoseUtils.adjustReleaseIKSwingData(tmpData, data, amp, currentSwingUserInfo, skeletonList);
                if (currentGripShaftStatus != GripShaftStatus.Release)
                {
                    currentGripShaftStatus = GripShaftStatus.Release;
                    // After release only one hand stays closed: the left hand when
                    // grasp_ClubeStyle is true, the right hand otherwise.
                    if (currentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
                    {
                        SetGraspClubHandRotation(true, false);
                    }
                    else
                    {
                        SetGraspClubHandRotation(false, true);
                    }
                }
            }
            else
            {
                // Reached only after release while last_tmpData is still null, for example when
                // playback starts after the release frame.
                if (tmpData != null && skeletonList != null)
                {
                    SwingHitDataQueue.adjustIKSwingData(tmpData, currentSwingUserInfo, skeletonList, true);
                }
            }
            }else{
                // 从ik 线程 获取数据后设置完数据后重新计算左右手位置
               if (data != null && skeletonList != null)
                {
                    SwingHitDataQueue.adjustIKSwingData(data, currentSwingUserInfo, skeletonList, true);

                }
            }

        }

        // The setter broadcasts the hit-data-changed event for every frame shown.
        CurrentHitData = data;
    }


    /// <summary>
    /// 抓杆 手握拳的状态
    /// </summary>
    GripShaftStatus currentGripShaftStatus = GripShaftStatus.Release;
    /// <summary>
    /// Last adjusted frame before release. The release blend branch needs it to be non-null, and
    /// ClearSwing resets it.
    /// </summary>
    HitData last_tmpData = null;

    /// <summary>
    /// Copies the grasping hand's local rotation onto the simple hand model, in Hand view only.
    /// </summary>
    void MotionHand(HitData data)
    {
        if (CameraMag.Instance.ShowBodyType != ShowBodyEnum.Hand)
        {
            return;
        }

        // Requires currentSwingUserInfo to be set. A true grasp_ClubeStyle picks the LeftHand
        // bone, otherwise RightHand.
        bool isGraspLeft = currentSwingUserInfo.userBaseInfo.grasp_ClubeStyle;
        SkeletonType skeletonType = isGraspLeft ? SkeletonType.LeftHand : SkeletonType.RightHand;
        Transform hand = simpleHand;
        Transform forearm = simpleForearm;

        for (int i = 0; i < data.skeletonsData.Length; i++)
        {
            int skeletonType1 = BVHSkeleton.SkeletonKey[i];
            if (skeletonList[skeletonType1].transform != null && skeletonType1 == (int)skeletonType)
            {
                Vector3 initAixs = new Vector3(0, 0, 0);

                hand.localEulerAngles = skeletonList[skeletonType1].localEulerAngles;
                // The extra rotation is zero, so this only re-derives the Euler angles through
                // QuaternionHelper and leaves the pose unchanged.
                hand.localEulerAngles = QuaternionHelper.Quaternion2Euler(hand.localRotation * Quaternion.Euler(initAixs));

                if (simpleHandSupionation != null)
                {

                    // Supination takes the bone's x angle, flexion its z angle and radial
                    // deviation its y angle.
                    simpleHandSupionation.localEulerAngles = new Vector3(skeletonList[skeletonType1].localEulerAngles.x, 0f, 0f);
                    simpleHandSupionation.localEulerAngles = QuaternionHelper.Quaternion2Euler(simpleHandSupionation.localRotation * Quaternion.Euler(initAixs));

                    simpleHandFlexion.localEulerAngles = new Vector3(0f, 0f, skeletonList[skeletonType1].localEulerAngles.z);
                    simpleHandFlexion.localEulerAngles = QuaternionHelper.Quaternion2Euler(simpleHandFlexion.localRotation * Quaternion.Euler(initAixs));

                    simpleHandRadialDeviation.localEulerAngles = new Vector3(0f, skeletonList[skeletonType1].localEulerAngles.y, 0f);
                    simpleHandRadialDeviation.localEulerAngles = QuaternionHelper.Quaternion2Euler(simpleHandRadialDeviation.localRotation * Quaternion.Euler(initAixs));
                }
            }
        }
    }
    public Transform MassCenterObj
    {
        get { return massCenterObj; }
    }

    public SkeletonType[] SkeletonTypes
    {
        get
        {
            return skeletonType;
        }
    }

    public Transform[] SkeletonList
    {
        get
        {
            return skeletonList;
        }
    }

    public Transform[] StealthSkeletonList
    {
        get
        {
            return stealthSkeletonList;
        }
    }

    /// <summary>
    /// Direct array index; returns null for bones not found during initialization.
    /// </summary>
    public Transform GetSkeletonListByType(SkeletonType type)
    {
        return skeletonList[(int)type];
    }


    #region 挥杆数据采集
    /// <summary>
    /// Loads the applying user, refreshes club, hands and scale, and enters Recording. Then it
    /// subscribes the buffer handler for the current data type and schedules StopRecording after
    /// BLANK_RECORD_MAXTIME seconds. Other data types get no handler and no timeout.
    /// </summary>
    public void StartRecording()
    {
        impactClubLocalRotation = Vector3.zero;
        CurrentSwingUserInfo = Client.Utils.Singleton<DataManager>.Instance.usersData.CurrentApplyUser;
        if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing
        || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
        {
            RefreshClubHandPositionAndType();
        }
        // Sets both hands to the grip pose and records Grip as the current grip state.
        SetGraspClubHandRotation(true);
        RefreshSkeletonScale();



        playerState = PlayerState.Recording;
        PlayerTimePoint = PlayTimePoint.StartRecord;

        zalroVex.Test.DebugDeviceDataManager.Instance.StartDebug(currentSwingUserInfo);

        Debug.Log("--------StartRecording------------" + Time.time);

        if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball )
        {
            swingBufferDatas.Clear();
            // Frames go to baseballBufferDatas, and only while MainPeople is Recording.
            OnSwingHitdataReceived += BaseBallHitDataReceived;
            Invoke("StopRecording", BLANK_RECORD_MAXTIME);
        }
        else if(MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
            blankBufferDatas.Clear();
            OnBlankHitdataReceived += BlankHitDataReceived;
            Invoke("StopRecording", BLANK_RECORD_MAXTIME);
        }
    }

    /// <summary>
    /// Can run from the timeout, from SwingHitDataReceived on P10, or from a direct call. Each
    /// data-type branch cancels the pending Invoke so that it cannot run a second time.
    /// </summary>
    public void StopRecording()
    {
        Debug.Log("StopRecording");
        impactClubLocalRotation = Vector3.zero;
        // Stops the sensor broadcast before the buffer is drained.
        Client.Utils.MonoSingleton<SenserManager>.Instance.StopHitDataBroadcasting();
        HitStartTime = 0;
        Debug.LogError("===================StopRecording 1=======================");
        if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
            || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
        {
            CancelInvoke("StopRecording");
            Debug.LogError("===================StopRecording 2=======================");
            OnSwingHitdataReceived -= BaseBallHitDataReceived;


            zalroVex.Test.DebugDeviceDataManager.Instance.EndDebug();
            zalroVex.Test.DebugDeviceDataManager.Instance.SaveDebugData();
            zalroVex.Test.DebugDeviceDataManager.Instance.Clear();

            // Copies the buffer into a new list and clears it. The frames are then given times
            // from zero at 90 per second, whatever their arrival times were.
            hitDatas = baseballBufferDatas.ToList();
            baseballBufferDatas.Clear();
            Debug.LogError("收到数据:" + hitDatas.Count);
            for (int i = 0; i < hitDatas.Count; i++)
            {

                // The constant is a float, so this is float division: frame 9 gets 0.1 s.
                hitDatas[i].time = i / PNSTUDIO_FREQUENCE;
            }
            Debug.LogError("===================StopRecording 3=======================");

            TimeCallManager.GetInstance().removeTimeCallBack(recordWaitTimekey);
            Debug.Log("IsCanPlay? " + IsCanPlay());
            // A recording with at least one frame counts as playable.
            bool isCanPlay = IsCanPlay();
            if (isCanPlay)
            {
                playerState = PlayerState.ReadyToPlay;
                MainUIContext.Instance.PlayBtnEventTypeEnum = PlayBtnEventType.Play;

                // Must run while playerState is ReadyToPlay, because SetCurrentSwingData checks
                // for it.
                SetCurrentSwingData();

                InitPlay();
                PlayerTimePoint = PlayTimePoint.RecordSuccess;
                PeopleMag.Instance.SaveHitData();
            }
            else
            {
                // A failed recording shows either the missed-swing window or prompt 5015, then
                // returns to ReadyToRecord.
                if(MainUIContext.Instance.isShowSwingMissedWnd)
                {
                    Singleton<ApplicationUI>.Instance.openWindowObject(Client.Utils.WINDOWOBJECT_TYPE.IP_SWINGMISSED, Client.Utils.SHOW_EFFECT.ZOOM, true, true);
                }else
                {
                    PromptManager.Instance.ShowPrompt(5015//分析上一段挥杆数据失败，请重新挥杆。
                    , null, null, null);
                }

                playerState = PlayerState.ReadyToRecord;
                PlayerTimePoint = PlayTimePoint.RecordFail;
            }
        }else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank)
        {
            CancelInvoke("StopRecording");
            OnBlankHitdataReceived -= BlankHitDataReceived;


            // Blank path: the same drain and retiming, plus closing the progress window. No
            // PlayerTimePoint is set on this path.
            hitDatas = blankBufferDatas.ToList();
            blankBufferDatas.Clear();
            TimeCallManager.GetInstance().removeTimeCallBack(recordWaitTimekey);
            Singleton<ApplicationUI>.Instance.closeWindowObject(Client.Utils.WINDOWOBJECT_TYPE.PROGRESSWINDOW, Client.Utils.SHOW_EFFECT.NONE, true);

            for (int i = 0; i < hitDatas.Count; i++)
            {

                hitDatas[i].time = i / PNSTUDIO_FREQUENCE;
            }
            if (IsCanPlay())
            {
                playerState = PlayerState.ReadyToPlay;
                SetCurrentSwingData();

                InitPlay();

               PeopleMag.Instance.SaveHitData();
            }
            else
            {
                if (MainUIContext.Instance.currentPage == PageType.Swing)
                {
                    if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens
                        || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                    {
                        PromptManager.Instance.ShowPrompt(5016//测试该屏幕失败，请重试。
                        , null, null, null);
                    }

                }

                playerState = PlayerState.ReadyToRecord;
            }
        }
        // Runs for every data type, including types that matched neither branch.
        Client.Utils.MonoSingleton<SenserManager>.Instance.CancelWaitForFullBufferedData();

    }


    /// <summary>
    /// Wraps hitDatas into a new SwingClubData for the applying user and publishes it. The wrapper
    /// holds the same list reference, not a copy. For Screens types it also stores a copy of the
    /// frames at currentTestStep.
    /// </summary>
    void SetCurrentSwingData()
    {
        if (IsCanPlay() && playerState == PlayerState.ReadyToPlay)
        {

            SwingClubData swingData = new SwingClubData();
            swingData.hitData = hitDatas;
            swingData.userInfo = Singleton<DataManager>.Instance.CurrentApplyUser; //升级为用打数据中的用户
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing 
                ||MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher
             || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball
             || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
            {

            }
            else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
            {
                int stepValue = currentTestStep;
                // Overwrites the entry for the step if it exists, otherwise appends. Appending at
                // step 3 while the list holds one entry puts the data at position 1, not 3.
                if (stepValue < currentTestHitDataList.Count)
                {
                    currentTestHitDataList[stepValue].userInfo = swingData.userInfo;
                    // Clears and refills the existing list in place, so anything else holding that
                    // list sees the new frames.
                    currentTestHitDataList[stepValue].hitData.Clear();
                    currentTestHitDataList[stepValue].hitData.AddRange(swingData.hitData);
                }
                else
                {
                    SwingClubData _swingData = new SwingClubData();
                    _swingData.hitData = new List<HitData>();
                    _swingData.hitData.AddRange(swingData.hitData);
                    _swingData.userInfo = Client.Utils.Singleton<DataManager>.Instance.CurrentApplyUser;
                    currentTestHitDataList.Add(_swingData);
                }
            }
            else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Blank)
            {
                
            }

            CurrentSwingClubData = swingData;
        }
    }

    /// <summary>
    /// Coroutine that, when the first managed People is still Recording, clears everything and
    /// reports a missed swing. It finishes in its first step.
    /// </summary>
    IEnumerator OnSwingWaitEnd(object o)
    {

        if (PeopleMag.Instance.G_PeopleList[0].playerState == PlayerState.Recording)
        {
            LogManager.Instance.error("OnSwingWaitEnd... ");

            PeopleMag.Instance.Clear();

            if (MainUIContext.Instance.isShowSwingMissedWnd)
            {
                Singleton<ApplicationUI>.Instance.openWindowObject(Client.Utils.WINDOWOBJECT_TYPE.IP_SWINGMISSED, Client.Utils.SHOW_EFFECT.ZOOM, true, false);
            }
            else
            {
                PromptManager.Instance.ShowPrompt(5015//分析上一段挥杆数据失败，请重新挥杆。
                , null, null, null);
            }
        }

        yield break;
    }
    #endregion

    #region 筛选数据采集


    /// <summary>
    /// Test recording: loads the user, rescales, opens the hands, subscribes TestHitDataReceived
    /// and enters Recording. No timeout is scheduled here, so StopTesting ends the session.
    /// </summary>
    public void StartTestRecording()
    {
        impactClubLocalRotation = Vector3.zero;
        CurrentSwingUserInfo = Client.Utils.Singleton<DataManager>.Instance.usersData.CurrentApplyUser;
        RefreshSkeletonScale();
        SetGraspClubHandRotation(false);

        OnTestHitdataReceived += TestHitDataReceived;

        playerState = PlayerState.Recording;


    }

    /// <summary>
    /// Copies the test buffer into hitDatas, clears the phases and builds the per-bone tables
    /// before checking playability. testBufferDatas itself is kept until IsCanRecording or a clear
    /// method empties it.
    /// </summary>
    public void StopTesting()
    {
        impactClubLocalRotation = Vector3.zero;
        HitStartTime = 0;
        OnTestHitdataReceived -= TestHitDataReceived;
        hitDatas = testBufferDatas.ToList();
        hitStates.Clear();
        GetSkeletonTypePosAndRot(hitDatas);
        if (IsCanPlay())
        {
            playerState = PlayerState.ReadyToPlay;
            // Test frames are timed one per sample, so the rate factor goes back to 1.
            InsertFrameCount = 1;
            SetCurrentSwingData();

            InitPlay();
        }
        else
        {
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    PromptManager.Instance.ShowPrompt(5016//测试该屏幕失败，请重试。
                    , null, null, null);
                }
            }
            playerState = PlayerState.ReadyToRecord;
        }
    }

    /// <summary>
    /// Copies saved frames into the existing hitDatas list, retimes them for the interpolation
    /// factor and rebuilds the phases. With factor 2, frame 90 gets 90 / 180 = 0.5 s.
    /// </summary>
    public void importHitDatas(List<HitData> dataList, Dictionary<HitState, int> dataPeaks, int _insertFrameCount = 1)
    {
        InsertFrameCount = _insertFrameCount;
        hitDatas.Clear();
        hitDatas.AddRange(dataList);
        for (int i = 0; i < hitDatas.Count; i++)
        {
            hitDatas[i].time = i / (PNSTUDIO_FREQUENCE * InsertFrameCount);
        }
        hitStates.Clear();
        // Peaks stored as -1 mean the state was not detected and are left out. SetPlayRange and
        // the plane setters then fall back to their defaults. No peaks (the web player passes
        // none) leave hitStates empty.
        foreach (var item in dataPeaks ?? new Dictionary<HitState, int>())
        {
            if (item.Value != -1)
            {
                hitStates.Add(item.Key, item.Value);
            }
        }
        // releaseIndex is taken even when it is stored as -1, which Play treats as unknown. When
        // the key is absent, the previous value stays.
        if (dataPeaks != null && dataPeaks.ContainsKey(HitState.TrailHandRelease))
        {
            releaseIndex = dataPeaks[HitState.TrailHandRelease];
        }
    }

    void OnSkinSettingChange()
    {
        if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
        {
            if (groundLight != null)
            {
                groundLight.gameObject.SetActive(false);
            }
            if (groundDark != null)
            {
                groundDark.gameObject.SetActive(true);
            }
        }
        else
        {
            if (groundLight != null)
            {
                groundLight.gameObject.SetActive(true);
            }
            if (groundDark != null)
            {
                groundDark.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Removes the listener added in Start. Both calls build a Callback from the same method, and
    /// delegate equality matches them.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener("m_evt_skincolor_changed", new Callback(OnSkinSettingChange));
    }

    /// <summary>
    /// Order matters here. initSkeletonData must run before GetSkeleton(Club), because it fills the
    /// lookup. The buffers and lists are created before the user and hands are refreshed.
    /// </summary>
    void Start()
    {
        Messenger.AddListener("m_evt_skincolor_changed", new Callback(OnSkinSettingChange));
        OnSkinSettingChange();
        if (isMain)
        {
            mainPeople = this;
        }
        // Body i maps to BodyType value i through Enum.ToObject.
        for (int i = 0; i < bodyObjs.Length; i++)
        {
            bodyTypeKeyList.Add((BodyType)System.Enum.ToObject(typeof(BodyType), i), bodyObjs[i]);
        }
        for (int i = 0; i < boxs.Length; i++)
        {
            bodyTypeKey3DboxList.Add((BodyType)System.Enum.ToObject(typeof(BodyType), i), boxs[i]);
        }
        initSkeletonData();
        if (bodyLine)
        {
            bodyLine.init(this);
        }
        currentClubObj = GetSkeleton(SkeletonType.Club);
        testBufferDatas = new Com.Torvafen.Utils.LinkedQueue<HitData>();
        swingBufferDatas = new SwingHitDataQueue();
        hitDatas = new List<HitData>();
        hitStates = new Dictionary<HitState, int>();
        currentSwingUserInfo = Singleton<DataManager>.Instance.usersData.CurrentApplyUser;
        _playerHandArray = gameObject.GetComponentsInChildren<PlayerHand>();
        RefreshClubHandPositionAndType();
    }

    public Transform GetBody(BodyType type)
    {
        if (bodyTypeKeyList.ContainsKey(type))
        {
            return bodyTypeKeyList[type];
        }
        return null;
    }

    public Transform Get3DBox(BodyType type)
    {
        if (bodyTypeKey3DboxList.ContainsKey(type))
        {
            return bodyTypeKey3DboxList[type];
        }
        return null;
    }

    /// <summary>
    /// 下一步(下一屏幕)
    /// </summary>
    public void StartNextScreenRecord()
    {
        // Only advances the step; the setter broadcasts so the UI and recording pick up the new
        // index.
        CurrentTestStep++;
    }
    /// <summary>
    /// 上一步 （上一屏幕）
    /// </summary>
    public void StartPreviousScreenRecord()
    {
        CurrentTestStep--;
    }

    /// <summary>
    /// 下一步(下一屏幕)
    /// </summary>
    public void StartNextScreenPlay()
    {
        // Also returns to the initial state and frame 0 for the next screen.
        CurrentTestStep++;
        playerState = initPlayerState;
        PlayCurrentIndex = 0;
    }
    /// <summary>
    /// 上一步 （上一屏幕）
    /// </summary>
    public void StartPreviousScreenPlay()
    {
        CurrentTestStep--;
    }

    

    /// <summary>
    /// Stores only the inner HitData of each frame.
    /// </summary>
    public void BaseBallHitDataReceived(PNHitData hitData)
    {
        baseballBufferDatas.Enqueue(hitData.hitData);
    }

    /// <summary>
    /// Feeds the phase-detecting queue. P0 and P1 need no action here; P10 ends recording and then
    /// raises OnSwingFinished.
    /// </summary>
    public void SwingHitDataReceived(PNHitData hitData)
    {

        PNHitDataEnqueueResult result = swingBufferDatas.EnqueueHitData(hitData);
        switch (result)
        {
            case PNHitDataEnqueueResult.P0:
                break;
            case PNHitDataEnqueueResult.P1:
                break;

            case PNHitDataEnqueueResult.P10:
                Debug.Log("进入P10");

                StopRecording();
                if (OnSwingFinished != null)
                {
                    Debug.Log("OnSwingFinished");
                    OnSwingFinished();
                }

                break;
        }

    }


    /// <summary>
    /// Counts frames seen during test recording, so that the first testBufferDiscardCount (50) can
    /// be dropped. The clear methods reset it.
    /// </summary>
    int testRealReceivedCount = 0;
    int testBufferDiscardCount = 50;

    /// <summary>
    /// Sliding window of recent kept frames. Once it holds five, the oldest is moved into
    /// testLastFiveHitData, so that value trails the newest frame by four frames.
    /// </summary>
    Com.Torvafen.Utils.LinkedQueue<HitData> testBufferDiscardList = new LinkedQueue<HitData>();

    HitData testLastFiveHitData;

    /// <summary>
    /// State for GetBoneRotationY, one last value and one limit per bone. All of it is reset on the
    /// first kept frame of each test.
    /// </summary>
    public float lastHeadTurnValue = 0;
    public float headTurnLimValue = 0;
    public float lastHipTurnValue = 0;
    public float hipTurnLimValue = 0;
    public float lastPelvisTurnValue = 0;
    public float pelvisTurnLimValue = 0;
    public float lastKneesTurn = 0;
    public float kneesTurnLimValue = 0;


    /// <summary>
    /// Updates the gauges for the current step on each frame. Most gauges track a start value and
    /// the furthest left and right values. The hip-speed gauge instead watches for a jump in speed
    /// that marks impact.
    /// </summary>
    public void TestHitDataReceived(PNHitData hitData)
    {

        if (playerState != PlayerState.Recording)
        {
            return;
        }
        testRealReceivedCount++;
        // With a count of 50, frames 1 to 50 are ignored and frame 51 is the first one kept.
        if (testRealReceivedCount <= testBufferDiscardCount)
        {
            return;
        }

        testBufferDatas.Enqueue(hitData.hitData);

        // The first kept frame starts a new window.
        if (testBufferDatas.Count == 1)
        {
            testBufferDiscardList.Clear();
        }
        testBufferDiscardList.Enqueue(hitData.hitData);
        if (testBufferDiscardList.Count >= 5)
        {
            testLastFiveHitData = testBufferDiscardList.Dequeue();
        }

        LastHitData = CurrentHitData;

        int stepValue = currentTestStep;

        if (currentTestGaugeData.stepList[stepValue].gaugeList.Count > 0)
        {
            for (int i = 0; i < currentTestGaugeData.stepList[stepValue].gaugeList.Count; i++)
            {
                TestGaugeObject curGaugeObject = currentTestGaugeData.stepList[stepValue].gaugeList[i];
                MT_Data_TestGaugeIndex curGaugeInfo = Client.TableConversion.TableManager.Instance.TableTestGaugeIndex.GetElement(curGaugeObject.gaugeID);
                float calValue = zalroVex.Calculate.TestCalculate.GetTestGauge(curGaugeObject.gaugeType, hitData.hitData, currentSwingUserInfo);

                //计算量程
                if (testBufferDatas.Count == 1)
                {
                    // First kept frame: store the start value and reset the rotation trackers.
                    // Later frames pass head, hip, pelvis and knee values through
                    // GetBoneRotationY.
                    curGaugeObject.startValue = calValue;
                    testLastFiveHitData = null;
                    lastHeadTurnValue = 0;
                    headTurnLimValue = 0;
                    lastHipTurnValue = 0;
                    hipTurnLimValue = 0;
                    lastPelvisTurnValue = 0;
                    pelvisTurnLimValue = 0;
                    lastKneesTurn = 0;
                    kneesTurnLimValue = 0;
                }
                else
                {
                    if (curGaugeInfo.ID == (int)BoneType.BONETYPE_HEAD)
                    {
                        calValue = zalroVex.Calculate.TestCalculate.GetBoneRotationY(calValue, ref lastHeadTurnValue, ref headTurnLimValue);
                    }
                    else if (curGaugeInfo.ID == (int)BoneType.BONETYPE_HIP)
                    {

                        calValue = zalroVex.Calculate.TestCalculate.GetBoneRotationY(calValue, ref lastHipTurnValue, ref hipTurnLimValue);

                    }
                    else if (curGaugeInfo.ID == (int)BoneType.BONETYPE_PELVIS)
                    {

                        calValue = zalroVex.Calculate.TestCalculate.GetBoneRotationY(calValue, ref lastPelvisTurnValue, ref pelvisTurnLimValue);
                    }
                    else if (curGaugeInfo.ID == (int)BoneType.BONETYPE_KNEES)
                    {
                        calValue = zalroVex.Calculate.TestCalculate.GetBoneRotationY(calValue, ref lastKneesTurn, ref kneesTurnLimValue);
                    }

                }

                if (curGaugeInfo.Type == (int)TestGaugeType.TESTGAUGETYPE_MAXHIPANGLESPEED)
                {
                    if (testLastFiveHitData != null)
                    {
                        // Change in right-hand angular speed, in degrees, over four frames. For
                        // example, 500 now against 200 four frames back gives 300, which is
                        // compared with testHipSpeedImpactThreshold.
                        float tempSpeed = (hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].angleSpeed.magnitude * Mathf.Rad2Deg) - (testLastFiveHitData.skeletonsData[(int)SkeletonType.RightHand].angleSpeed.magnitude * Mathf.Rad2Deg);

                        // Only the first jump counts, because curValue must still be 0. It also
                        // stops the test recording.
                        if (tempSpeed > Base.It.ConfigData.testHipSpeedImpactThreshold && curGaugeObject.curValue == 0)
                        {
                            PeopleMag.Instance.StopTestRecord();
                            curGaugeObject.curValue = Mathf.Abs(calValue);
                        }
                    }
                    curGaugeObject.tempCalValue = Mathf.Abs(calValue);
                }
                else
                {
                    // 测量值(有左转 和右转值)
                    if (calValue < 0)
                    {
                        // Negative values push leftValue down and positive ones push rightValue
                        // up. Starting from 0, the values -10, -25, 15 give a range of -25..15.
                        if (calValue < curGaugeObject.leftValue)
                        {
                            curGaugeObject.leftValue = calValue;
                        }
                    }
                    else
                    {
                        if (calValue > curGaugeObject.rightValue)
                        {
                            curGaugeObject.rightValue = calValue;
                        }

                    }
                     curGaugeObject.tempCalValue = calValue;
                }
            }
        }
    }


    public void BlankHitDataReceived(PNHitData hitData)
    {
        blankBufferDatas.Enqueue(hitData.hitData);
    }

    #endregion

    /// <summary>
    /// Ignored at frame 0. Stores when the pause began and the clock anchor at that moment, which
    /// PlayInFrame uses to shift playStartTime while paused.
    /// </summary>
    public void Pause()
    {
        if (playCurrentIndex > 0)
        {
            playerState = PlayerState.Pause;
            pauseTime = Time.realtimeSinceStartup;
            pauseStartTime = playStartTime;
        }

    }

    /// <summary>
    /// Pause that also re-anchors the clock at the current frame and time, so playback resumes from
    /// here under the current speeds.
    /// </summary>
    public void SignPauseTime()
    {
        if (playCurrentIndex > 0)
        {
            playerState = PlayerState.Pause;
            setSpeedPlayCurrentIndex = playCurrentIndex;
            playStartTime = Time.realtimeSinceStartup;
            pauseTime = Time.realtimeSinceStartup;
            pauseStartTime = playStartTime;
        }
    }


    /// <summary>
    /// Just resumes; the clock was kept shifted while paused.
    /// </summary>
    public void Continue()
    {
        playerState = PlayerState.Play;
    }
    #region 测试数据采集

    /// <summary>
    /// 开始播放数据
    /// </summary>
    public void Play()
    {
        // Needs more than one frame, in hitDatas or in the test buffer. A paused playback past
        // frame 0 resumes; otherwise playback restarts from the range start.
        if ((hitDatas != null && hitDatas.Count > 1) || (testBufferDatas.Count > 1))
        {
            if (playerState == PlayerState.Pause && playCurrentIndex > 0)
            {
                Continue();
            }
            else
            {
                if (isRangePlay)
                {
                    int tempIndex = SetPlayRange();
                    setSpeedPlayCurrentIndex = tempIndex;
                    playStartTime = Time.realtimeSinceStartup;
                    // Play(List) resets setSpeedPlayCurrentIndex to 0, so the first PlayInFrame
                    // finds a frame below start_index and re-anchors at start_index. Meanwhile the
                    // shown index is tempIndex.
                    Play(HitDatas, tempIndex);
                }
                else
                {
                    SetPlayRange();
                    Play(HitDatas);
                }

            }
        }
    }
    /// <summary>
    /// One frame is enough here, while Play() needs two.
    /// </summary>
    public bool IsCanPlay()
    {
        return HitDatas != null && HitDatas.Count > 0;
    }

    /// <summary>
    /// Recording may start only when every buffer is nearly empty: under 10 swing frames, 50 test
    /// frames and 10 frames in hitDatas. On success all three are cleared.
    /// </summary>
    public bool IsCanRecording()
    {

        bool isCanRec = true;

        isCanRec = swingBufferDatas.Count < 10 && testBufferDatas.Count < 50 && hitDatas.Count < 10;
        if (isCanRec)
        {
            swingBufferDatas.Clear();
            testBufferDatas.Clear();
            hitDatas.Clear();
        }

        return isCanRec;
    }



    #endregion

    /// <summary>
    /// 显示球杆
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowClub(bool isShow)
    {
        UserInfo userInfo = CurrentSwingUserInfo;
        ShowClub(isShow, userInfo);
    }

    /// <summary>
    /// Shows or hides the club root. For a known user it picks the club model by type; types not
    /// listed use index 1 here, while RefreshClubHandPositionAndType uses index 0. Hiding also
    /// hides every club model.
    /// </summary>
    public void ShowClub(bool isShow, UserInfo _userInfo)
    {
        Debug.LogError("=========== ShowClub :" + isShow);
        currentClubObj.gameObject.SetActive(isShow);

        if (_userInfo == null)
        {
            LogManager.Instance.error(" UserInfo is null RefreshClubHandPositionAndType");
            return;
        }
        Transform clubTransform = currentClubObj;
        ClubInfo curClubInfo = _userInfo.bagInfo.GetCurrentClub();
        if (clubTransform != null
           && curClubInfo != null)
        {
           
            bool isGraspLeft = _userInfo.userBaseInfo.grasp_ClubeStyle;
            Transform targetClubTransform = null;
            //球杆使用的物体
            int clubIndex = 1;
            if (curClubInfo.type == EnumClub.Iron)
            {
                clubIndex = 0;
            }
            else if (curClubInfo.type == EnumClub.Driver)
            {
                clubIndex = 1;
            }
            else if (curClubInfo.type == EnumClub.Wedge)
            {
                clubIndex = 2;
            }
            else if (curClubInfo.type == EnumClub.Hybrid)
            {
                clubIndex = 3;
            }
            targetClubTransform = clubObjs[clubIndex];

            if (targetClubTransform != null)
            {
                //显示球杆
                targetClubTransform.gameObject.SetActive(isShow);
                if (!isShow)
                {
                    for (int i = 0; i < clubObjs.Length; i++)
                    {
                        clubObjs[i].gameObject.SetActive(false);
                    }
                }

                if (isGraspLeft)
                {
                    // Integer division makes these ±1 degree: -90 / 90 is -1, so the angles are
                    // (-1, 1, -1) or (1, 1, -1).
                    targetClubTransform.localEulerAngles = new Vector3(-90 / 90, 90 / 90, -90 / 90);
                }
                else
                {
                    targetClubTransform.localEulerAngles = new Vector3(90 / 90, 90 / 90, -90 / 90);
                }

            }
        }
    }

    /// <summary>
    /// 设置抓杆 手的角度
    /// </summary>
    public void SetGraspClubHandRotation(bool left_isfalg, bool right_isfalg)
    {
        // Any hand not typed LeftHand is treated as the right hand. This overload leaves
        // currentGripShaftStatus to the caller.
        foreach (var hand in _playerHandArray)
        {
            if (hand.handType == HandEnum.LeftHand)
            {
                if (left_isfalg)
                {
                    hand.SetJointEuler(HandMode.Grip);
                }
                else
                {
                    hand.SetJointEuler(HandMode.Init);
                }
            }
            else
            {
                if (right_isfalg)
                {
                    hand.SetJointEuler(HandMode.Grip);
                }
                else
                {
                    hand.SetJointEuler(HandMode.Init);
                }
            }
        }
    }

    /// <summary>
    /// Sets both hands the same way and records Grip or Release in currentGripShaftStatus. Play and
    /// PNHitDataReceived compare against that field so they change the hands only on a transition.
    /// </summary>
    public void SetGraspClubHandRotation(bool isfalg)
    {
        if (isfalg)
        {
            currentGripShaftStatus = GripShaftStatus.Grip;
        }
        else
        {
            currentGripShaftStatus = GripShaftStatus.Release;
        }
        foreach (var hand in _playerHandArray)
        {
            if (isfalg)
            {
                hand.SetJointEuler(HandMode.Grip);
            }
            else
            {
                hand.SetJointEuler(HandMode.Init);
            }
        }
    }

    /// <summary>
    /// Scales the skeleton to the current user's body; a user must be set.
    /// </summary>
    public void RefreshSkeletonScale()
    {
        SkelectonScale.SetScale(this, currentSwingUserInfo.bodyInfo);
    }

    float updataClubPathTime = 0;
    /// <summary>
    /// Scan position for GetClubPath. lastForword and lastClubPos hold the last kept point, and
    /// zero means no point has been kept yet.
    /// </summary>
    int lastAngleIndex = 0;
    float lastAngleCut = 0;
    Vector3 lastForword;
    Vector3 lastClubPos;

    /// <summary>
    /// 获取球杆路径
    /// </summary>
    public void GetClubPath()
    {
        // The scan continues after lastAngleIndex, so repeated calls add only new points. A point
        // is kept when none is kept yet, or when the club turned more than ClubPathAngle or moved
        // more than ClubPathPos since the last kept point. ClearClubData resets this state.
        for (int i = lastAngleIndex + 1; skeletonTypePosList.ContainsKey(SkeletonType.Club) && i >= 0 && i < skeletonTypePosList[SkeletonType.Club].Length; i++)
        {
            // The scan starts at lastAngleIndex + 1, so after a reset frame 0 is not added.
            Vector3 currentPos = skeletonTypePosList[SkeletonType.Club][i];
            // The club's pointing direction is its down axis rotated by the frame's Euler
            // rotation.
            Vector3 currentForword = Quaternion.Euler(skeletonTypeRotList[SkeletonType.Club][i]) * Vector3.down;
            float _angle = Vector3.Angle(lastForword, currentForword);
            // Example with ClubPathAngle 5: a 3° turn with a short move is skipped, while a 7°
            // turn is kept and becomes the new reference.
            if (lastForword == Vector3.zero || _angle > Base.It.ClubPathAngle || (lastClubPos != Vector3.zero && Vector3.Distance(lastClubPos, currentPos) > Base.It.ClubPathPos))
            {
                lastAngleCut = _angle - Base.It.ClubPathAngle;
                lastAngleIndex = i;
                clubPathIndexList.Add(i);
                lastForword = currentForword;
                lastClubPos = currentPos;
            }
        }

    }
    /// <summary>
    /// 清空球杆路径
    /// </summary>
    public void ClearClubData()
    {
        clubPathIndexList.Clear();
        lastForword = Vector3.zero;
        lastAngleCut = 0;
        lastAngleIndex = 0;
        lastClubPos = Vector3.zero;
    }

    /// <summary>
    /// 刷新主导手
    /// </summary>
    public void RefeashLeadHand()
    {
        // Mirrors the simple hand on x when grasp_ClubeStyle is false, and resets its joints to
        // 15° about y. The same error is logged when a hit config is loaded as when the parent is
        // missing.
        UserInfo userInfo = CurrentSwingUserInfo;
        if (userInfo != null)
        {
            //是否右手
            bool isGraspLeft = userInfo.userBaseInfo.grasp_ClubeStyle;
            if (simpleHandParent != null && currentHitConfigData == null)
            {
                if (isGraspLeft)
                {
                    //应用为右手球手
                    simpleHandParent.localScale = Vector3.one;
                }
                else
                {
                    simpleHandParent.localScale = new Vector3(-1, 1, 1);
                }
                Vector3 eulerAngle = new Vector3(0, 15, 0);
                simpleHand.localEulerAngles = eulerAngle;

                if (simpleHandSupionation)
                {
                    if (isGraspLeft)
                    {
                        //应用为右手球手
                        simpleHandSupionation.localScale = Vector3.one;
                        simpleHandFlexion.localScale = Vector3.one;
                        simpleHandRadialDeviation.localScale = Vector3.one;
                    }
                    else
                    {
                        simpleHandSupionation.localScale = new Vector3(-1, 1, 1);
                        simpleHandFlexion.localScale = new Vector3(-1, 1, 1);
                        simpleHandRadialDeviation.localScale = new Vector3(-1, 1, 1);
                    }
                    simpleHandSupionation.localEulerAngles = eulerAngle;
                    simpleHandFlexion.localEulerAngles = eulerAngle;
                    simpleHandRadialDeviation.localEulerAngles = eulerAngle;
                }
            }
            else
            {
                LogManager.Instance.error("RefeashLeadHand simpleHandParent is null");
            }
        }
    }

    /// <summary>
    /// 获取存储的根据帧数区分的相关值
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="index">帧数</param>
    /// <returns></returns>
    public float GetStoreValue(HitDataCounterType type, int index)
    {
        // Only the upper end is clamped: with 100 stored values, index 150 reads value 99.
        if (index > currentSwingClubData.dataStore.GetCounterStore(type).Length - 1)
        {
            index = currentSwingClubData.dataStore.GetCounterStore(type).Length - 1;
        }
        return currentSwingClubData.dataStore.GetCounterStore(type)[index];
    }
    /// <summary>
    /// 获取存储的根据帧数区分的相关值
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns></returns>
    public float GetStoreValue(HitDataCounterType type)
    {
        // Reads at the current play index, clamped to 0..Length-1.
        int index = Mathf.Clamp(playCurrentIndex, 0, currentSwingClubData.dataStore.GetCounterStore(type).Length - 1);
        return currentSwingClubData.dataStore.GetCounterStore(type)[index];
    }

    /// <summary>
    /// Re-inserts the phases in ascending order of frame index.
    /// </summary>
    void HitStateOrder()
    {
        var orderedStates = hitStates.OrderBy(objDic => objDic.Value).ToList();
        hitStates.Clear();
        foreach (var item in orderedStates)
        {
            hitStates.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Resets for another screen step. It unsubscribes all handlers, empties the frames, phases and
    /// test buffer, restores the bones' initial local poses, rescales to the user and returns to
    /// initPlayerState. Unlike ClearSwing, it keeps currentTestStep, the configs and
    /// currentTestHitDataList.
    /// </summary>
    public void ClearScreenStepData()
    {

        OnSwingHitdataReceived -= BaseBallHitDataReceived;
        OnTestHitdataReceived -= TestHitDataReceived;
        OnBlankHitdataReceived -= BlankHitDataReceived;

        Client.Utils.MonoSingleton<SenserManager>.Instance.CancelWaitForFullBufferedData();

        hitDatas.Clear();
        hitStates.Clear();

        testRealReceivedCount = 0;
        testBufferDatas.Clear();

        CurrentSwingClubData = null;


        for (int i = 0; i < skeletonList.Length; i++)
        {
            if (startLocalPosition != null)
            {
                skeletonList[i].localPosition = startLocalPosition[i];
                skeletonList[i].localEulerAngles = startLocalRotation[i];
            }
        }
        if (CurrentSwingUserInfo != null)
        {
            // Both page branches load the same user; on other pages the current user is kept.
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                CurrentSwingUserInfo = Singleton<DataManager>.Instance.CurrentApplyUser;
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Compare)
            {
                CurrentSwingUserInfo = Singleton<DataManager>.Instance.CurrentApplyUser;
            }
            SkelectonScale.SetScale(this, CurrentSwingUserInfo.bodyInfo);

        }
        else
        {
            LogManager.Instance.error(" Clear() SkelectonScale.SetScale  CurrentSwingUserInfo");
        }

        // With no swing loaded after the clear, the mass marker follows ClientConfig alone and is
        // parked at the waist bone.
        if ((ClientConfig.modelType == EnumModelType.Kinematic && CurrentSwingClubData == null) || (CurrentSwingClubData != null && CurrentSwingClubData.modelType == EnumModelType.Kinematic))
        {
            massCenterObj.gameObject.SetActive(true);
            massCenterObj.position = skeletonList[(int)SkeletonType.Waist].transform.position;
        }
        else
        {
            massCenterObj.gameObject.SetActive(false);
        }

        SetGraspClubHandRotation(false);

        SkeletonTypePosList.Clear();
        foreach (var item in SkeletonTypePosList)
        {
            SkeletonTypePosList[item.Key] = new Vector3[0];
            SkeletonTypeRotList[item.Key] = new Vector3[0];
        }


        CurrentHitData = null;
        playerState = initPlayerState;

        InitPlay();
    }

    /// <summary>
    /// ClearSwing runs first, so ClearScreenStepData finds most state already empty. The head cube
    /// is then sized and parented to the head bone again.
    /// </summary>
    public void Clear()
    {
        ClearSwing();
        ClearScreenStepData();
      SetHeadTransparentCube_Reset();
    }

    /// <summary>
    /// Full reset of recording and playback: handlers, timers, every buffer, configs, test step and
    /// release data. Bones and hands return to rest, the club path is cleared and PlayerTimePoint
    /// becomes None.
    /// </summary>
    public void ClearSwing()
    {
        PlayIndexCache = 0;
        OnSwingHitdataReceived -= BaseBallHitDataReceived;
        OnTestHitdataReceived -= TestHitDataReceived;
        OnBlankHitdataReceived -= BlankHitDataReceived;

        TimeCallManager.GetInstance().removeTimeCallBack(recordWaitTimekey);
        Client.Utils.MonoSingleton<SenserManager>.Instance.CancelWaitForFullBufferedData();

        hitDatas.Clear();
        hitStates.Clear();

        swingBufferDatas.Clear();
        testBufferDatas.Clear();
        baseballBufferDatas.Clear();
        blankBufferDatas.Clear();
        // Cancels any timed StopRecording still pending, so it cannot fire during the next
        // session.
        CancelInvoke("StopRecording");

        CurrentSwingClubData = null;
        lastHitData = null;
        CurrentHitData = null;
        currentTestStep = 0;
        CurrentHitConfigData = null;
        CurrentTestConfigData = null;
        testSortTempObject = null;

        testRealReceivedCount = 0;
        currentTestHitDataList.Clear();

        last_tmpData = null;
        releaseIndex = -1; 

        for (int i = 0; i < skeletonList.Length; i++)
        {
            if (startLocalPosition != null)
            {
                skeletonList[i].localPosition = startLocalPosition[i];
                skeletonList[i].localEulerAngles = startLocalRotation[i];
            }
        }
        if (CurrentSwingUserInfo != null)
        {
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                CurrentSwingUserInfo = Singleton<DataManager>.Instance.CurrentApplyUser;
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Compare)
            {
                CurrentSwingUserInfo = Singleton<DataManager>.Instance.CurrentApplyUser;
            }
            SkelectonScale.SetScale(this, CurrentSwingUserInfo.bodyInfo);

        }
        else
        {
            LogManager.Instance.error(" Clear() SkelectonScale.SetScale  CurrentSwingUserInfo");
        }

        if ((ClientConfig.modelType == EnumModelType.Kinematic && CurrentSwingClubData == null) || (CurrentSwingClubData != null && CurrentSwingClubData.modelType == EnumModelType.Kinematic))
        {
            massCenterObj.gameObject.SetActive(true);
            massCenterObj.position = skeletonList[(int)SkeletonType.Waist].transform.position;
        }
        else
        {
            massCenterObj.gameObject.SetActive(false);
        }

        SetGraspClubHandRotation(false);

        RefeashLeadHand();

        SkeletonTypePosList.Clear();
        foreach (var item in SkeletonTypePosList)
        {
            SkeletonTypePosList[item.Key] = new Vector3[0];
            SkeletonTypeRotList[item.Key] = new Vector3[0];
        }

        ClearClubData();

        playerState = initPlayerState;

        InitPlay();
        PlayerTimePoint = PlayTimePoint.None;

    }

    [SerializeField]
    bool isInit;

    //骨架初始局部坐标方向（缓存这个值在还原前对坐标清空）
    Vector3[] startLocalPosition;
    /// <summary>
    /// Filled per bone in initSkeletonData. The clear methods write these values back so the avatar
    /// returns to its rest pose.
    /// </summary>
    Vector3[] startLocalRotation;


    /// <summary>
    /// 初始化骨架信息
    /// </summary>
    void Init()
    {
        //初始化骨架信息
        if (skeletonList.Length == 0 || skeletonList == null)
        {
            skeletonList = new Transform[Base.It.SkeletonCount];
        }
        if (skeletonType.Length == 0 || skeletonType == null)
        {
            skeletonType = new SkeletonType[Base.It.SkeletonCount];
        }
        // Finds bones scene-wide with GameObject.Find by name, filling only empty slots.
        for (int i = 0; i < skeletonType.Length; i++)
        {
            SkeletonType type = (SkeletonType)i;
            skeletonType[i] = type;
            GameObject tempObj = GameObject.Find(skeletonName + skeletonType[i].ToString());
            if (tempObj != null && skeletonList[i] == null)
            {
                skeletonList[i] = tempObj.transform;
            }
        }
    }

    /// <summary>
    /// Formats elapsed and total time as 00.00/00.00s. Screens data in the Test state uses index /
    /// 90; other data uses stored frame times relative to frame 0. Test ID 5 caps both values at 5.
    /// </summary>
    public string GetTime()
    {
        float currentTime, totalTime;
        if (hitDatas == null || hitDatas.Count == 0)
        {
            currentTime = 0;
            totalTime = 0;
        }
        else
        {
            SystemState systemState = PeopleMag.Instance.SystemState;
            if ((MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball) && systemState == SystemState.Test)
            {
                // Example: index 45 of 91 frames gives 0.50/1.00s.
                currentTime = playCurrentIndex / PNSTUDIO_FREQUENCE;
                totalTime = (hitDatas.Count - 1) / PNSTUDIO_FREQUENCE;
            }
            else
            {
                currentTime = hitDatas[playCurrentIndex].time - hitDatas[0].time;
                totalTime = hitDatas[hitDatas.Count - 1].time - hitDatas[0].time;
            }
            TestConfigData data = PeopleMag.Instance.G_PeopleList[0].CurrentTestConfigData;
            if (data != null)
            {
                if (data.testID == 5)
                {
                    if (currentTime > 5)
                    {
                        currentTime = 5;
                    }
                    if (totalTime > 5)
                    {
                        totalTime = 5;
                    }
                }
            }
        }
        string strTime = string.Format("{0:00.00}", currentTime) + "/" + string.Format("{0:00.00}", totalTime) + "s";
        return strTime;
    }
    /// <summary>
    /// 挥杆所有骨骼点 加-1
    /// </summary>
    /// <param name="data"></param>
    public void Play(List<HitData> data, int index = 0)
    {
        // Starts timed playback of the given list. It resets the clock, takes the list as hitDatas
        // (the same reference), sets the start frame and enters Play. Then it rebuilds the
        // per-bone tables and the club path.
        playStartTime = Time.realtimeSinceStartup;
        setSpeedPlayCurrentIndex = 0;
        pauseStartTime = 0;
        pauseTime = 0;
        // Writing the field directly skips a broadcast; the property write below sends one with
        // the real index.
        playCurrentIndex = 0;
        playoffsizeSpeed = 1;
        hitDatas = data;
        PlayCurrentIndex = index;
        if (playerState != PlayerState.Play)
        {
            isPlayInFrame = true;
        }
        playerState = PlayerState.Play;
        GetSkeletonTypePosAndRot(data);
        // Needs the tables built on the line above. The path scan continues from its previous
        // position unless ClearClubData ran.
        GetClubPath();
    }

    /// <summary>
    /// Rebuilds the three per-bone tables from data: one array per SkeletonType, spanning all
    /// frames.
    /// </summary>
    private void GetSkeletonTypePosAndRot(List<HitData> data)
    {
        skeletonTypePosList.Clear();
        skeletonTypeRotList.Clear();
        skeletonTypeSpeedList.Clear();
        for (int i = 0; i < skeletonType.Length; i++)
        {
            skeletonTypePosList.Add(skeletonType[i], Extend.GetSkeletonPos(data, skeletonType[i]));
            skeletonTypeRotList.Add(skeletonType[i], Extend.GetSkeletonRot(data, skeletonType[i]));
            skeletonTypeSpeedList.Add(skeletonType[i], Extend.GetSkeletonSpeed(data, skeletonType[i]));
        }

    }

    /// <summary>
    /// Poses the avatar at the Idle frame, or frame 0 when Idle is unknown, then places a
    /// wire-frame cube on the head. The cube is scaled by the head-size ratio, never below 1. It is
    /// then parented to this object so it stays put as the head moves.
    /// </summary>
    public void SetHeadTransparentCube()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        // Index errors on empty data are swallowed, and the current pose stays.
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }


        float personalHeadWidth = 0f;//个人数据中保存的头部尺寸
        float swingHeadWidth = 0f;//挥杆数据中保存的头部尺寸

        personalHeadWidth = DataManager.Instance.CurrentUser.bodyInfo.head;
        swingHeadWidth = personalHeadWidth;
        if (MainUIContext.Instance.currentPage == PageType.Swing)
        {
            if (DataManager.Instance.CurrentApplyUser != null)
            {
                personalHeadWidth = DataManager.Instance.CurrentApplyUser.bodyInfo.head;
            }
        }
        else if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Compare)
        {
            if (currentHitConfigData != null)
            {
                personalHeadWidth = currentHitConfigData.userInfo.bodyInfo.head;
            }
        }

        MeshRenderer headMesh = null;
        headMesh = HeadCubeTransparent.gameObject.GetComponentInChildren<MeshRenderer>();
        headMesh.materials[0].shader = Resources.Load<Shader>("Pad/FreezeAavatar/myWireFrame");

        // swingHeadWidth equals CurrentUser's head size. A personal size of 0.24 against 0.20
        // gives 1.2 and scales the cube by 1.2, while any ratio below 1 keeps the scale at 1.
        float scaleRadio = personalHeadWidth / swingHeadWidth;
        HeadCubeTransparent.transform.SetParent(skeletonList[(int)SkeletonType.Head].transform);
        HeadCubeTransparent.transform.localScale = new Vector3(0.2f, 0.22f, 0.22f) * (scaleRadio > 1 ? scaleRadio : 1);
        HeadCubeTransparent.transform.localPosition = new Vector3(0f, 0.052f, 0f);
        HeadCubeTransparent.transform.localEulerAngles = Vector3.zero;
        // Moving it to this object keeps the world pose set under the head bone, but it no longer
        // follows the head.
        HeadCubeTransparent.transform.SetParent(gameObject.transform);
    }


    /// <summary>
    /// Same sizing as SetHeadTransparentCube, without posing the Idle frame. The cube stays a child
    /// of the head bone and follows it.
    /// </summary>
    private void SetHeadTransparentCube_Reset()
    {
        float personalHeadWidth = 0f;//个人数据中保存的头部尺寸
        float swingHeadWidth = 0f;//挥杆数据中保存的头部尺寸

        personalHeadWidth = DataManager.Instance.CurrentUser.bodyInfo.head;
        swingHeadWidth = personalHeadWidth;
        if (MainUIContext.Instance.currentPage == PageType.Swing)
        {
            if (DataManager.Instance.CurrentApplyUser != null)
            {
                personalHeadWidth = DataManager.Instance.CurrentApplyUser.bodyInfo.head;
            }
        }
        else if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Compare)
        {
            if (currentHitConfigData != null)
            {
                personalHeadWidth = currentHitConfigData.userInfo.bodyInfo.head;
            }
        }

        float scaleRadio = personalHeadWidth / swingHeadWidth;
        HeadCubeTransparent.transform.SetParent(skeletonList[(int)SkeletonType.Head].transform);
        HeadCubeTransparent.transform.localScale = new Vector3(0.2f, 0.22f, 0.22f) * (scaleRadio > 1 ? scaleRadio : 1);
        HeadCubeTransparent.transform.localPosition = new Vector3(0f, 0.052f, 0f);
        HeadCubeTransparent.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Each setter poses the Idle frame itself, so the order of these calls does not change where
    /// the planes end up.
    /// </summary>
    public void SetBodyPlanesTransform()
    {
        SetTushPlaneTransparent();
        SetShaftPlaneTransparent();
        SetElbowPlaneTransparent();
        SetSquaredShoulderPlaneTransparent();
        SetTurnedShoulderPlaneTransparent();
    }

    public void SetTushPlaneTransparent()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        // The tush plane sits on the point of the hip model's bounds nearest to a spot 5 units
        // behind its position.
        Renderer render = HipModel.GetComponent<Renderer>();
        Bounds renderBounds = render.bounds;
        Vector3 frontCenter = renderBounds.ClosestPoint(HipModel.transform.position + 5.0f * Vector3.back);
        TushPlaneTransparent.transform.position = frontCenter;
        TushPlaneTransparent.transform.localScale = new Vector3(2f, 3f, 0.01f);
    }

    public void SetShaftPlaneTransparent()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        // Grip point: RightHand when grasp_ClubeStyle is true, LeftHand otherwise. The elbow and
        // shoulder planes choose sides the same way.
        Vector3 gripShaft = Vector3.zero;

        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            gripShaft = GetSkeleton(SkeletonType.LeftHand).position;

        }
        else
        {
            gripShaft = GetSkeleton(SkeletonType.RightHand).position;
        }

        ClubInfo currentClubInfo;
        currentClubInfo = CurrentSwingUserInfo.bagInfo.GetCurrentClub();
        if (currentClubInfo != null)
        {
            // Club head = grip + club down axis × clubLength × 0.0254. For example, a length of 45
            // places it 1.143 units from the grip.
            Vector3 clubHead = gripShaft + (GetSkeleton(SkeletonType.Club).rotation * Vector3.down).normalized * currentClubInfo.clubLength * 0.0254f;
            Vector3 vrAngAftAdj = (clubHead - gripShaft).normalized;
            ShaftPlaneTransparent.transform.position = gripShaft;
            // The x component is dropped, so only the shaft's tilt in the y-z plane sets the
            // plane's rotation.
            ShaftPlaneTransparent.transform.rotation = Quaternion.FromToRotation(Vector3.forward, new Vector3(0f, vrAngAftAdj.y, vrAngAftAdj.z));
            ShaftPlaneTransparent.transform.localScale = new Vector3(2f, 0.01f, 3f);
        }
    }

    public void SetElbowPlaneTransparent()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        Vector3 gripShaft = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            gripShaft = GetSkeleton(SkeletonType.LeftHand).position;

        }
        else
        {
            gripShaft = GetSkeleton(SkeletonType.RightHand).position;
        }

        Vector3 elbow = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            elbow = GetSkeleton(SkeletonType.LeftForeArm).position;
        }
        else
        {
            elbow = GetSkeleton(SkeletonType.RightForeArm).position;
        }

        ClubInfo currentClubInfo;
        currentClubInfo = CurrentSwingUserInfo.bagInfo.GetCurrentClub();
        if (currentClubInfo != null)
        {
            Vector3 clubHead = gripShaft + (GetSkeleton(SkeletonType.Club).rotation * Vector3.down).normalized * currentClubInfo.clubLength * 0.0254f;
            // The elbow plane points from the forearm bone toward the club head, rather than along
            // the shaft.
            Vector3 vrAngAftAdj = (clubHead - elbow).normalized;

            ElbowPlaneTransparent.transform.position = elbow;
            ElbowPlaneTransparent.transform.rotation = Quaternion.FromToRotation(Vector3.forward, new Vector3(0f, vrAngAftAdj.y, vrAngAftAdj.z));
            ElbowPlaneTransparent.transform.localScale = new Vector3(2f, 0.01f, 3.5f);
        }
    }

    public void SetSquaredShoulderPlaneTransparent()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        Vector3 gripShaft = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            gripShaft = GetSkeleton(SkeletonType.LeftHand).position;

        }
        else
        {
            gripShaft = GetSkeleton(SkeletonType.RightHand).position;
        }

        Vector3 shoulder = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            shoulder = GetSkeleton(SkeletonType.LeftArm).position;
        }
        else
        {
            shoulder = GetSkeleton(SkeletonType.RightArm).position;
        }
        ClubInfo currentClubInfo;
        currentClubInfo = CurrentSwingUserInfo.bagInfo.GetCurrentClub();
        if (currentClubInfo != null)
        {
            Vector3 clubHead = gripShaft + (GetSkeleton(SkeletonType.Club).rotation * Vector3.down).normalized * currentClubInfo.clubLength * 0.0254f;
            Vector3 vrAngAftAdj = (clubHead - shoulder).normalized;

            SquaredShoulderPlaneTransparent.transform.position = shoulder;
            SquaredShoulderPlaneTransparent.transform.rotation = Quaternion.FromToRotation(Vector3.forward, new Vector3(0f, vrAngAftAdj.y, vrAngAftAdj.z));
            // The squared and turned shoulder planes use the same geometry and differ only in
            // length, 4 against 4.5.
            SquaredShoulderPlaneTransparent.transform.localScale = new Vector3(2f, 0.01f, 4f);
        }
    }

    public void SetTurnedShoulderPlaneTransparent()
    {
        //挥杆开始时刻的索引
        int hitStateIndex = 0;
        if (HitStates.ContainsKey(HitState.Idle))
        {
            hitStateIndex = HitStates[HitState.Idle];
        }
        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        Vector3 gripShaft = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            gripShaft = GetSkeleton(SkeletonType.LeftHand).position;

        }
        else
        {
            gripShaft = GetSkeleton(SkeletonType.RightHand).position;
        }

        try
        {
            if (hitDatas[hitStateIndex] != null)
            {
                Play(hitDatas[hitStateIndex]);
            }
        }
        catch (System.Exception)
        {
        }
        Vector3 shoulder = Vector3.zero;
        if (!CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
        {
            shoulder = GetSkeleton(SkeletonType.LeftArm).position;
        }
        else
        {
            shoulder = GetSkeleton(SkeletonType.RightArm).position;
        }

        ClubInfo currentClubInfo;
        currentClubInfo = CurrentSwingUserInfo.bagInfo.GetCurrentClub();
        if (currentClubInfo != null)
        {
            Vector3 clubHead = gripShaft + (GetSkeleton(SkeletonType.Club).rotation * Vector3.down).normalized * currentClubInfo.clubLength * 0.0254f;
            Vector3 vrAngAftAdj = (clubHead - shoulder).normalized;
            TurnedShoulderPlaneTransparent.transform.position = shoulder;
            TurnedShoulderPlaneTransparent.transform.rotation = Quaternion.FromToRotation(Vector3.forward, new Vector3(0f, vrAngAftAdj.y, vrAngAftAdj.z));
            TurnedShoulderPlaneTransparent.transform.localScale = new Vector3(2f, 0.01f, 4.5f);
        }
    }
    /// <summary>
    /// 挥杆所有骨骼点 加-1
    /// </summary>
    public void GetSkeletonTypePosAndRot()
    {
        // Public variant that reads hitDatas and returns early when it is null.
        var tempData = hitDatas;
        if (tempData == null)
        {
            Debug.LogError("GetSkeletonTypePosAndRot data is null");
            return;
        }
        skeletonTypePosList.Clear();
        skeletonTypeRotList.Clear();
        skeletonTypeSpeedList.Clear();
        for (int i = 0; i < skeletonType.Length; i++)
        {
            skeletonTypePosList.Add(skeletonType[i], Extend.GetSkeletonPos(tempData, skeletonType[i]));
            skeletonTypeRotList.Add(skeletonType[i], Extend.GetSkeletonRot(tempData, skeletonType[i]));
            skeletonTypeSpeedList.Add(skeletonType[i], Extend.GetSkeletonSpeed(tempData, skeletonType[i]));
        }

    }

    /// <summary>
    /// Filled only for bones found in initSkeletonData; GetSkeleton returns null for all others.
    /// </summary>
    private Dictionary<SkeletonType, Transform> skeletonTypeKeyList = new Dictionary<SkeletonType, Transform>();

    /// <summary>
    /// Reset to zero when any recording starts or stops.
    /// </summary>
    public Vector3 impactClubLocalRotation = Vector3.zero;


    /// <summary>
    /// 通过骨架类型获取物体
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Transform GetSkeleton(SkeletonType type)
    {
        if (skeletonTypeKeyList.ContainsKey(type))
        {
            return skeletonTypeKeyList[type];
        }
        return null;
    }




    /// <summary>
    /// 刷新球杆和持杆手类型
    /// </summary>
    public void RefreshClubHandPositionAndType()
    {
        RefreshClubHandPositionAndType(CurrentSwingUserInfo);
    }
    /// <summary>
    /// 刷新球杆和持杆手类型
    /// </summary>
    public void RefreshClubHandPositionAndType(UserInfo _curSwingClubUser)
    {
        // Mirrors the club model by grasp style: x scale -1 when grasp_ClubeStyle is true, and z
        // always -1. PlayerClub then sizes it for the club. Club types not listed use index 0.
        if (_curSwingClubUser == null)
        {
            LogManager.Instance.error(" UserInfo is null RefreshClubHandPositionAndType");
            return;
        }
        ClubInfo curClubInfo = _curSwingClubUser.bagInfo.GetCurrentClub();
        Transform clubTransform = currentClubObj;
        if (clubTransform != null
            && curClubInfo != null)
        {
            //是否右手
            bool isGraspLeft = _curSwingClubUser.userBaseInfo.grasp_ClubeStyle;
            //球杆使用的物体
            int clubIndex = 0;
            if (curClubInfo.type == EnumClub.Iron)
            {
                clubIndex = 0;
            }
            else if (curClubInfo.type == EnumClub.Driver)
            {
                clubIndex = 1;
            }
            else if (curClubInfo.type == EnumClub.Wedge)
            {
                clubIndex = 2;
            }
            else if (curClubInfo.type == EnumClub.Hybrid)
            {
                clubIndex = 3;
            }
            Transform targetClubTransform = clubObjs[clubIndex];

            if (targetClubTransform != null)
            {
                //刷新位置
                if (isGraspLeft)
                {
                    targetClubTransform.localScale = new Vector3(-1, 1, -1);
                }
                else
                {
                    targetClubTransform.localScale = new Vector3(1, 1, -1);
                }

                //刷新球杆小球大小
                PlayerClub clubComponent = targetClubTransform.GetComponent<PlayerClub>();
                if (clubComponent != null)
                {
                    clubComponent.SetScale(curClubInfo);
                }
            }
        }
    }




    [SerializeField]
    Transform massCenterObj;

    /// <summary>
    /// Makes initSkeletonData run once; later calls keep the existing bone tables.
    /// </summary>
    bool flagInitSkeletonData = false;

    /// <summary>
    /// 初始化骨架信息
    /// </summary>
    void initSkeletonData()
    {
        if (!flagInitSkeletonData)
        {
            // Allocates every table at SkeletonCount, replacing any skeletonList or skeletonType
            // set in the inspector.
            skeletonList = new Transform[Base.It.SkeletonCount];
            skeletonType = new SkeletonType[Base.It.SkeletonCount];
            startLocalPosition = new Vector3[Base.It.SkeletonCount];
            startLocalRotation = new Vector3[Base.It.SkeletonCount];
            for (int i = 0; i < skeletonType.Length; i++)
            {
                SkeletonType type = (SkeletonType)System.Enum.ToObject(typeof(SkeletonType), i);
                skeletonType[i] = type;
                // The Club slot takes currentClubObj; every other bone is found by name under
                // Parents.
                Transform tempObj = i == (int)SkeletonType.Club ? currentClubObj : GetSkeletonObject(skeletonName + SkeletonTypeName.Get(skeletonType[i]), Parents);
                // After the fresh allocation each slot is still null here, so every found bone is
                // stored and added to the lookup exactly once.
                if (tempObj != null && skeletonList[i] == null)
                {
                    skeletonList[i] = tempObj;
                    skeletonTypeKeyList.Add(skeletonType[i], skeletonList[i].transform);
                    startLocalPosition[i] = skeletonList[i].transform.localPosition;
                    startLocalRotation[i] = skeletonList[i].transform.localEulerAngles;
                }
                // Bone 0's starting position is stored as startMassCenterPosition, which needs
                // that bone to have been found.
                if (i == 0)
                {
                    startMassCenterPosition = tempObj.position;
                }
            }
            flagInitSkeletonData = true;
        }
    }


    Vector3 startMassCenterPosition;

    /// <summary>
    /// Searches parent and its active descendants, and returns the first exact name match or null.
    /// </summary>
    Transform GetSkeletonObject(string name, Transform parent)
    {
        Transform[] tempParentObj = parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < tempParentObj.Length; i++)
        {
            if (tempParentObj[i].name.Equals(name))
            {
                return tempParentObj[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 实时数据処理プログラム
    /// </summary>
    /// <param name="hitData"></param>
    /// <param name="lastInUpdate"></param>
    public void PNHitDataReceived(PNHitData hitData, bool lastInUpdate)
    {
        // Only the main instance handles live frames.
        if (!isMain)
        {
            return;
        }
        Vector3 tempMassCenter = hitData.hitData.massCenter;
        PNHitData tempPNHitData = hitData;
        // Uses the grasp style of CurrentApplyUser rather than currentSwingUserInfo.
        bool isGraspLeft = Singleton<DataManager>.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle;
        if (isGraspLeft)
        {
            // When the club's acceleration is exactly zero, its rotation is derived from the
            // grasping hand's forward axis and the avatar's zero-out rotation. The club also takes
            // the hand's accelerations.
            if (hitData.hitData.skeletonsData[(int)SkeletonType.Club].accSpeed.Equals(Vector3.zero))
            {
                // These writes change the incoming frame itself, so every handler and buffer below
                // sees the derived club values.
                hitData.hitData.skeletonsData[(int)SkeletonType.Club].rotation = (PnMobile.NcAvatarManager.Instance.DefaultNcAvatar.zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].rotation) * Vector3.forward)).eulerAngles;

                hitData.hitData.skeletonsData[(int)SkeletonType.Club].accSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].accSpeed;
                hitData.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].angleSpeed;
            }
            // Club position: from the hand, 0.06 along its left axis (its right axis on the other
            // branch), minus 0.08 along the club's down axis.
            hitData.hitData.skeletonsData[(int)SkeletonType.Club].position = hitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].position + (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.LeftHand].rotation) * Vector3.left).normalized * 0.06f - (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down).normalized * 0.08f;
        }
        else
        {
            if (hitData.hitData.skeletonsData[(int)SkeletonType.Club].accSpeed.Equals(Vector3.zero))
            {
                hitData.hitData.skeletonsData[(int)SkeletonType.Club].rotation = (PnMobile.NcAvatarManager.Instance.DefaultNcAvatar.zerooutRotation * Quaternion.FromToRotation(Vector3.down, Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].rotation) * Vector3.forward)).eulerAngles;

                hitData.hitData.skeletonsData[(int)SkeletonType.Club].accSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].accSpeed;
                hitData.hitData.skeletonsData[(int)SkeletonType.Club].angleSpeed = hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].angleSpeed;
            }
            hitData.hitData.skeletonsData[(int)SkeletonType.Club].position = hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].position + (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.RightHand].rotation) * Vector3.right).normalized * 0.06f - (Quaternion.Euler(hitData.hitData.skeletonsData[(int)SkeletonType.Club].rotation) * Vector3.down).normalized * 0.08f;
        }

        // Only the last frame of a batch poses the avatar and updates the grip. Exceptions there
        // are swallowed so the handlers below still run.
        if (lastInUpdate)
        {
            try
            {
                PlayRealtimeHitData(hitData);
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing 
                    || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                {
                    GripShaftStatus currentGripShaftStatus = this.currentGripShaftStatus;
                    // GetGripShaft decides grip or release from the frame; the hands change only
                    // on a transition.
                    GripShaftStatus cgripShaftStatus = CreaturePoseUtils.GetGripShaft(hitData.hitData, isGraspLeft, currentGripShaftStatus);
                    if (cgripShaftStatus != currentGripShaftStatus)
                    {
                        if (cgripShaftStatus == GripShaftStatus.Grip)
                        {
                            SetGraspClubHandRotation(true, true);
                        }
                        else
                        if (cgripShaftStatus == GripShaftStatus.Release)
                        {
                            if (isGraspLeft)
                            {
                                SetGraspClubHandRotation(true, false);
                            }
                            else
                            {
                                SetGraspClubHandRotation(false, true);
                            }
                        }
                        this.currentGripShaftStatus = cgripShaftStatus;
                    }
                }
            }
            catch (System.Exception)
            {
            };
        }

        //接受到实时数据事件处理
        if (OnSwingHitdataReceived != null && MainPeople.playerState == PlayerState.Recording)
        {
            OnSwingHitdataReceived(hitData);
        }
        //接受到实时数据事件处理
        if (OnTestHitdataReceived != null)
        {
            // TestHitDataReceived itself returns unless this instance is Recording.
            OnTestHitdataReceived(hitData);
        }
        //接受到实时数据事件
        if (OnBlankHitdataReceived != null)
        {
            OnBlankHitdataReceived(hitData);
        }

        StartCoroutine("setCurrentHitdata", hitData);


    }

    private void setCurrentHitdata(object obj)
    {
        PNHitData hitData = (PNHitData)obj;
        if (obj != null)
            CurrentHitData = hitData.hitData;
    }
    /// <summary>
    /// 动态播放实时数据
    /// </summary>
    /// <param name="currentRealtimeHitData"></param>
    public void PlayRealtimeHitData(PNHitData currentRealtimeHitData)
    {
        // Poses each bone in a fixed order, from legs through spine and arms to the club, using
        // world rotation and position. The frame must be indexed by SkeletonType.
        SkeletonData[] skeletonDatas = currentRealtimeHitData.hitData.skeletonsData;

        Vector3 tempMassCenter = currentRealtimeHitData.hitData.massCenter;

        int skeletonType;
        skeletonType = (int)SkeletonType.Waist;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.HipR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.KneesR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.AnklesR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        skeletonType = (int)SkeletonType.HipL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.KneesL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.AnklesL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        skeletonType = (int)SkeletonType.Spine;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.Spine3;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.Spine2;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.Spine1;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.Neck;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.Head;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        skeletonType = (int)SkeletonType.ShoulderR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.ArmR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.ForeArmR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.HandR;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        skeletonType = (int)SkeletonType.ShoulderL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.ArmL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.ForeArmL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;
        skeletonType = (int)SkeletonType.HandL;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        skeletonType = (int)SkeletonType.Club;
        skeletonList[skeletonType].eulerAngles = skeletonDatas[skeletonType].rotation;
        skeletonList[skeletonType].position = skeletonDatas[skeletonType].position;

        if ((ClientConfig.modelType == EnumModelType.Kinematic && CurrentSwingClubData == null) || (CurrentSwingClubData != null && CurrentSwingClubData.modelType == EnumModelType.Kinematic))
        {
            massCenterObj.gameObject.SetActive(true);
            massCenterObj.transform.position = tempMassCenter;
        }
        else
        {
            massCenterObj.gameObject.SetActive(false);
        }
    }

    private SkeletonData GetValue(SkeletonData[] skeletonGlobalArray, SkeletonData[] skeletonLocalArray, int index)
    {
        return skeletonLocalArray[index];
    }

    /// <summary>
    /// Converts one bone from local to world space using its parent: position = parent position +
    /// parent rotation × local offset, with rotations combined through QuaternionHelper.Cross.
    /// Waist is the root. Hips and Spine hang on Waist, shoulders on Spine1, bones from Head up to
    /// Spine on index + 1, Club on the grip hand, and all others on index − 1.
    /// </summary>
    private SkeletonData Recursion(SkeletonData[] skeletonGlobalArray, SkeletonData[] skeletonLocalArray, int index)
    {
        if (index < 0 || index >= skeletonLocalArray.Length)
        {
            return null;
        }
        // Writes into the global array's entry and returns it; the Waist case returns the local
        // entry itself instead.
        SkeletonData skeleton = skeletonGlobalArray[index];

        if (index == (int)SkeletonType.Waist)
        {

            skeleton = skeletonLocalArray[index];
        }
        else
    if (index == (int)SkeletonType.HipR || index == (int)SkeletonType.HipL || index == (int)SkeletonType.Spine)
        {
            skeleton.type = skeletonLocalArray[index].type;
            // Example: a waist at (0,1,0) with no rotation and a local hip offset of (0.1,0,0)
            // places the hip at (0.1,1,0).
            skeleton.position = skeletonLocalArray[(int)SkeletonType.Waist].position + Quaternion.Euler(skeletonLocalArray[(int)SkeletonType.Waist].rotation) * skeletonLocalArray[index].position;
            skeleton.speed = skeletonLocalArray[index].speed;
            skeleton.accSpeed = skeletonLocalArray[index].accSpeed;
            skeleton.angleSpeed = skeletonLocalArray[index].angleSpeed;
            skeleton.rotation = QuaternionHelper.Quaternion2Euler(QuaternionHelper.Cross(skeletonLocalArray[index].rotation, skeletonLocalArray[(int)SkeletonType.Waist].rotation));
        }
        else
    if (index == (int)SkeletonType.ShoulderR || index == (int)SkeletonType.ShoulderL)
        {
            int lastIndex = (int)SkeletonType.Spine1;
            skeleton.type = skeletonLocalArray[index].type;
            // GetValue reads the parent from the local array, so the parent's local values are
            // used, not its converted world values.
            skeleton.position = GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).position + Quaternion.Euler(GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation) * skeletonLocalArray[index].position;
            skeleton.speed = skeletonLocalArray[index].speed;
            skeleton.accSpeed = skeletonLocalArray[index].accSpeed;
            skeleton.angleSpeed = skeletonLocalArray[index].angleSpeed;
            skeleton.rotation = QuaternionHelper.Quaternion2Euler(QuaternionHelper.Cross(skeletonLocalArray[index].rotation, GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation));
        }
        else
    if (index >= (int)SkeletonType.Head && index < (int)SkeletonType.Spine)
        {
            int lastIndex = index + 1;
            skeleton.type = skeletonLocalArray[index].type;
            skeleton.position = GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).position + Quaternion.Euler(GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation) * skeletonLocalArray[index].position;
            skeleton.speed = skeletonLocalArray[index].speed;
            skeleton.accSpeed = skeletonLocalArray[index].accSpeed;
            skeleton.angleSpeed = skeletonLocalArray[index].angleSpeed;
            skeleton.rotation = QuaternionHelper.Quaternion2Euler(QuaternionHelper.Cross(skeletonLocalArray[index].rotation, GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation));
        }
        else
    if (index == (int)SkeletonType.Club)
        {
            int lastIndex = 0;
            // A true grasp_ClubeStyle hangs the club on HandR, otherwise on HandL.
            if (CurrentSwingUserInfo.userBaseInfo.grasp_ClubeStyle)
            {
                lastIndex = (int)SkeletonType.HandR;
            }
            else
            {
                lastIndex = (int)SkeletonType.HandL;
            }
            skeleton.type = skeletonLocalArray[index].type;
            skeleton.position = GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).position + Quaternion.Euler(GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation) * skeletonLocalArray[index].position;
            skeleton.speed = skeletonLocalArray[index].speed;
            skeleton.accSpeed = skeletonLocalArray[index].accSpeed;
            skeleton.angleSpeed = skeletonLocalArray[index].angleSpeed;
            skeleton.rotation = QuaternionHelper.Quaternion2Euler(QuaternionHelper.Cross(skeletonLocalArray[index].rotation, GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation));
        }
        else
        {
            int lastIndex = index - 1;
            skeleton.type = skeletonLocalArray[index].type;
            skeleton.position = GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).position + Quaternion.Euler(GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation) * skeletonLocalArray[index].position;
            skeleton.speed = skeletonLocalArray[index].speed;
            skeleton.accSpeed = skeletonLocalArray[index].accSpeed;
            skeleton.angleSpeed = skeletonLocalArray[index].angleSpeed;
            skeleton.rotation = QuaternionHelper.Quaternion2Euler(QuaternionHelper.Cross(skeletonLocalArray[index].rotation, GetValue(skeletonGlobalArray, skeletonLocalArray, lastIndex).rotation));
        }
        return skeleton;
    }
}
