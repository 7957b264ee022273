/*
 * Manages the scene's six cameras. Camera1 and camera2 show the full body, each steered by a
 * WowCamera controller, while cameras 3 to 6 look straight down and are used when only the hand
 * model is shown. Start applies skins, places the hand cameras, caches the two controllers and
 * subscribes to player state, sensor UI, skin and body-mode messages; OnDestroy removes the same
 * four listeners. Layout methods such as Simple, Double and Test choose viewport rects from the
 * current right-panel mode. Changing ShowBodyType broadcasts an event that comes back to
 * OnPlayModelChange, which switches between the body and hand views.
 */
using Client.Skin;
using Client.Utils;
using zalroVex;
using zalroVex.UI.Pad;
using System;
using UnityEngine;

public class CameraMag : Client.Utils.MonoSingleton<CameraMag>
{
    /// <summary>
    /// Shorthand for the singleton Instance supplied by MonoSingleton.
    /// </summary>
    public static CameraMag It
    {
        get { return Instance; }
    }
    [SerializeField]
    private Camera camera1;
    [SerializeField]
    private Camera camera2;
    /// <summary>
    /// Event names broadcast by the cameraMode and ShowBodyType setters; Start also subscribes to
    /// the show-body event here.
    /// </summary>
    public const string M_EVT_CAMERA_CURRENT_MODE_CHANGED = "m_evt_camera_current_mode_change";    
    public const string M_EVT_SHOWBODY_CURRENT_MODE_CHANGED = "m_evt_showbody_current_mode_change";
    [SerializeField]
    private Camera camera3;
    [SerializeField]
    private Camera camera4;
    [SerializeField]
    private Camera camera5;
    [SerializeField]
    private Camera camera6;

    private WowCamera camera1Ctrl;
    private WowCamera camera2Ctrl;
    /// <summary>
    /// Viewport rects are normalized (x, y, width, height) with y measured from the bottom; for
    /// example reviewRect spans the left 85% of the screen at full height, while reviewZoomRect and
    /// testZoomRect cover the whole screen.
    /// </summary>
    Rect simpleRect = new Rect(0, 0.3f, 1, 0.78f);
    Rect simpleZoomRect = new Rect(0, 0, 1, 0.78f);
    Rect reviewRect = new Rect(0, 0, 0.85f, 1);
    Rect reviewZoomRect = new Rect(0, 0, 1, 1);
    Rect reviewSamllRect = new Rect(0, 0, 0.7f, 1);
    /// <summary>
    /// In the double layout camera1 spans y 0.514 to 0.936 and camera2 spans y 0.094 to 0.516, both
    /// within the left 70%, so the two views sit one above the other.
    /// </summary>
    Rect doubleCamera1Rect = new Rect(0, 0.514f, 0.7f, 0.422f);//无工具栏
    Rect doubleCamera2Rect = new Rect(0, 0.094f, 0.7f, 0.422f);//无工具条
    /// <summary>
    /// In MINI mode the double-layout rects start at x 0.098 and run to the right edge, since 0.098
    /// + 0.902 = 1.0.
    /// </summary>
    Rect doubleMaxCamera1Rect = new Rect(98f / 1000f, 514f / 1000f, 902f / 1000f, 520f / 1000f);//无工具栏
    Rect doubleMaxCamera2Rect = new Rect(98f / 1000f, 94f / 1000f, 902f / 1000f, 422f / 1000f);//无工具条
    Rect testRect = new Rect(0, 0.09f, 0.85f, 1);
    Rect testZoomRect = new Rect(0, 0, 1, 1);
    /// <summary>
    /// Holds one viewport per hand camera, camera3 to camera6, as (x, y, width, height);
    /// CalculateHandSchemaCameraRect replaces the whole array.
    /// </summary>
    Vector4[] handSchemaCameraRect = new Vector4[4];//位置（x,y） 大小（width, height）
    private CameraMode _cameraMode;
    public CameraMode cameraMode
    {
        get { return _cameraMode; }
        set
        {
            // The event is broadcast only on an actual change, so assigning the current mode again
            // sends nothing, and no listener is required.
            if (_cameraMode != value)
            {
                _cameraMode = value;
                Messenger.Broadcast(M_EVT_CAMERA_CURRENT_MODE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    public Camera Camera1
    {
        get
        {
            return camera1;
        }
    }
    public Camera Camera2
    {
        get
        {
            return camera2;
        }
    }

    public WowCamera Camera1Ctrl
    {
        get
        {
            return camera1Ctrl;
        }
    }
    public WowCamera Camera2Ctrl
    {
        get
        {
            return camera2Ctrl;
        }
    }
    private ShowBodyEnum _showBodyType = ShowBodyEnum.AllBody;
    public ShowBodyEnum ShowBodyType
    {
        get { return _showBodyType; }
        set
        {
            // As with cameraMode, the event fires only on change; because Start subscribes
            // OnPlayModelChange to it, assigning a new value here leads to the cameras being laid
            // out again.
            if (_showBodyType != value)
            {
                _showBodyType = value;
                Messenger.Broadcast(M_EVT_SHOWBODY_CURRENT_MODE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // SetCameraSkin skips null cameras, but the lines below dereference camera3 to camera6 and
        // read components from camera1 and camera2, so all six must be assigned in the inspector.
        SetCameraSkin(camera1);
        SetCameraSkin(camera2);
        SetCameraSkin(camera3);
        SetCameraSkin(camera4);
        SetCameraSkin(camera5);
        SetCameraSkin(camera6);

        // The hand cameras sit above their local origin (camera3 at 2 units, the others at 1.5)
        // and are pitched 90 degrees about X, so each looks straight down.
        this.camera3.transform.localPosition = new Vector3(0, 2f, 0);
        this.camera3.transform.localEulerAngles = new Vector3(90, 0, 0);
        this.camera4.transform.localPosition = new Vector3(0, 1.5f, 0);
        this.camera4.transform.localEulerAngles = new Vector3(90, 0, 0);
        this.camera5.transform.localPosition = new Vector3(0, 1.5f, 0);
        this.camera5.transform.localEulerAngles = new Vector3(90, 0, 0);
        this.camera6.transform.localPosition = new Vector3(0, 1.5f, 0);
        this.camera6.transform.localEulerAngles = new Vector3(90, 0, 0);

        // The controllers are cached here, and UpdateDrag, UpdatePinch, the view methods and
        // CameraSynchronization all use them, so those calls need Start to have run first.
        this.camera1Ctrl = this.camera1.GetComponent<WowCamera>();
        this.camera2Ctrl = this.camera2.GetComponent<WowCamera>();

        // Each listener added here is removed in OnDestroy, so any new subscription needs a
        // matching removal there.
        Messenger<People>.AddListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
        Messenger.AddListener("m_ui_evt_senserui_state_changed", OnSenserUIChange);
        Messenger.AddListener("m_evt_skincolor_changed", OnSkinSettingChange);
        Messenger.AddListener(M_EVT_SHOWBODY_CURRENT_MODE_CHANGED, OnPlayModelChange);

    }

    void OnDestroy()
    {
        Messenger<People>.RemoveListener("m_evt_people_current_playerstate_change", OnPlayerStateChange);
        Messenger.RemoveListener("m_ui_evt_senserui_state_changed", OnSenserUIChange);
        Messenger.RemoveListener("m_evt_skincolor_changed", OnSkinSettingChange);
        Messenger.RemoveListener(M_EVT_SHOWBODY_CURRENT_MODE_CHANGED, OnPlayModelChange);
    }
    /// <summary>
    /// Re-applies the background colour to all six cameras when the skin setting changes.
    /// </summary>
    public void OnSkinSettingChange()
    {
        SetCameraSkin(camera1);
        SetCameraSkin(camera2);
        SetCameraSkin(camera3);
        SetCameraSkin(camera4);
        SetCameraSkin(camera5);
        SetCameraSkin(camera6);
    }

    /// <summary>
    /// Acts only for the main person while the Swing page is open. Camera1 is enabled, then the two
    /// Swing data types select the Simple layout and the two Screens data types select the Test
    /// layout; any other data type leaves the layout as it is.
    /// </summary>
    private void OnPlayerStateChange(People _people)
    {
        PageType pageType = MainUIContext.Instance.currentPage;
        PlayerState playerState = _people.playerState;
        //讲解姿态改为回放姿态
        if (pageType == PageType.Swing && _people.IsMain)
        {
            if (playerState == PlayerState.Recording) //正在采集状态
            {
                CameraMag.Instance.PlayerRecordingView(true);
            }
            else
            {
                CameraMag.Instance.PlayerRecordingView(true);
            }
            if (pageType == PageType.Swing)
            {
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
                {
                    CameraMag.Instance.Simple();//挥杆模式的时候
                    return;
                }
            }
            if (pageType == PageType.Swing)
            {
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    CameraMag.Instance.Test();//视频模式的时候	
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Any change of the sensor UI state while the Swing page is open resets the view to the
    /// single-camera Simple layout.
    /// </summary>
    private void OnSenserUIChange()
    {
        SenserShowState _senserUIState = SenserContext.Instance.SenserUIState;
        PageType pageType = MainUIContext.Instance.currentPage;
        if (pageType == PageType.Swing)
        {
            CameraMag.Instance.Simple(); ;
        }
    }
    //切换人物模特或者手臂模型
    public void OnPlayModelChange()
    {
        // For the full body, the body cameras are restored and then laid out by page: Review or
        // Swing with one of the four listed data types uses Simple, and Compare uses SimpleSmall.
        // For the hand, only the hand cameras are switched on, and any other value does nothing.
        if(_showBodyType== ShowBodyEnum.AllBody)
        {
            BodyView();
            if (MainUIContext.Instance.currentPage == PageType.Review || MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    Simple();
                }
            }
            else if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                SimpleSmall();
            }
        } else if(_showBodyType == ShowBodyEnum.Hand)
        {
            HandView();
        } else
        {

        }
    }

    /// <summary>
    /// Forwards the same drag delta to both controllers so the two body views move together.
    /// </summary>
    public void UpdateDrag(Vector2 dragDelVector)
    {
        camera1Ctrl.UpdateDrag(dragDelVector);
        camera2Ctrl.UpdateDrag(dragDelVector);
    }
    /// <summary>
    /// Pinch zoom is likewise applied to both controllers.
    /// </summary>
    public void UpdatePinch(float pinch)
    {
        camera1Ctrl.UpdatePinch(pinch);
        camera2Ctrl.UpdatePinch(pinch);
    }
    public void Simple()
    {
        // For the body, ShowLeadHand enables both body cameras, and the block below then turns
        // camera2 off again while keeping its GameObject active, which leaves a single camera1
        // view; in hand mode only ShowLeadHand's effect remains.
        ShowLeadHand(ShowBodyType== ShowBodyEnum.Hand);
        if (ShowBodyType == ShowBodyEnum.AllBody)
        {
            //单镜头
            this.camera2.gameObject.SetActive(true);
            this.camera2.enabled = false;
            this.camera1.gameObject.SetActive(true);
            this.camera1.enabled = true;
            // Outside MINI mode the view leaves the right 15% of the screen free, and in MINI mode
            // it fills the screen.
            if (RightUIContext.Instance.currentShowMode != RIGHTSHOWMODE.MINI)
            {
                camera1.rect = reviewRect;
            }
            else
            {
                camera1.rect = reviewZoomRect;//回放大图
            }
        }
    }
    /// <summary>
    /// Works like Simple but always uses a fixed rect covering the left 70%, whatever the
    /// right-panel mode; OnPlayModelChange calls it for the Compare page.
    /// </summary>
    public void SimpleSmall()
    {
        ShowLeadHand(ShowBodyType == ShowBodyEnum.Hand);
        if (ShowBodyType == ShowBodyEnum.AllBody)
        {
            //单镜头
            this.camera2.gameObject.SetActive(true);
            this.camera2.enabled = false;
            this.camera1.gameObject.SetActive(true);
            this.camera1.enabled = true;
            camera1.rect = reviewSamllRect;//回放小图
        }
    }
    /// <summary>
    /// Shows both body cameras one above the other, with rects chosen by the right-panel mode, and
    /// then aligns their distances so the two views appear at the same scale.
    /// </summary>
    public void Double()
    {
        this.camera2.gameObject.SetActive(true);
        this.camera2.enabled = true;//无工具条2
        this.camera1.gameObject.SetActive(true);
        this.camera1.enabled = true;//无工具栏1
        if (RightUIContext.Instance.currentShowMode != RIGHTSHOWMODE.MINI)
        {
            camera1.rect = doubleCamera1Rect;
            camera2.rect = doubleCamera2Rect;
        }
        else
        {
            camera1.rect = doubleMaxCamera1Rect;
            camera2.rect = doubleMaxCamera2Rect;
        }
        CameraSynchronization();//便于比较
    }
    /// <summary>
    /// Gives a single camera1 view using testRect, which starts at y 0.09 at full height, or the
    /// whole screen in MINI mode, and then synchronizes the distances.
    /// </summary>
    public void Test()
    {
        this.camera2.enabled = false;
        this.camera1.gameObject.SetActive(true);
        this.camera1.enabled = true;
        if (RightUIContext.Instance.currentShowMode != RIGHTSHOWMODE.MINI)
        {
            camera1.rect = testRect;
        }
        else
        {
            camera1.rect = testZoomRect;//回放大图
        }
        CameraSynchronization();
    }
    /// <summary>
    /// Stores the given array itself rather than a copy and applies it to cameras 3 to 6 at once;
    /// the array needs at least four entries or SetHandModelViewType throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void CalculateHandSchemaCameraRect(Vector4[] four)
    {
        handSchemaCameraRect = four;
        SetHandModelViewType();
    }
    /// <summary>
    /// Hides both body cameras; camera1's rect is still set to testRect, so camera1 has that rect
    /// if it is enabled again without a layout call.
    /// </summary>
    public void Settings()
    {
        this.camera2.enabled = false;
        this.camera1.enabled = false;
        camera1.rect = testRect;
    }
    /// <summary>
    /// Hides both body cameras without changing any rect.
    /// </summary>
    public void Students()
    {
        this.camera2.enabled = false;
        this.camera1.enabled = false;
    }


    public void TopView()
    {
        // Forcing full-body mode broadcasts, and so lays the cameras out again, only if the mode
        // was Hand. The camera mode is then recorded, and camera1 moves only if its controller
        // component is enabled. FronView and DTLView follow the same steps with other modes.
        ShowBodyType = ShowBodyEnum.AllBody;
        cameraMode = CameraMode.OverHead;
        if (this.camera1Ctrl.enabled)
        {
            camera1Ctrl.TopView();
        }
        CameraSynchronization();
    }
    public void FronView()
    {
        ShowBodyType = ShowBodyEnum.AllBody;
        cameraMode = CameraMode.FaceOn;
        if (this.camera1Ctrl.enabled)
        {
            camera1Ctrl.FontView();
        }
        CameraSynchronization();
    }
    public void DTLView()
    {
        ShowBodyType = ShowBodyEnum.AllBody;
        cameraMode = CameraMode.DownLine;
        if (this.camera1Ctrl.enabled)
        {
            camera1Ctrl.DTLView();
        }
        CameraSynchronization();
    }
    public void HandView()
    {
        ShowLeadHand(true);
    }
    public void BodyView()
    {
        ShowLeadHand(false);
    }
    /// <summary>
    /// Turns camera1 on or off and leaves camera2 unchanged.
    /// </summary>
    public void PlayerRecordingView(bool isfalg)
    {
        camera1.enabled = isfalg;
    }
    /// <summary>
    /// 摄像机同步
    /// </summary>
    public void CameraSynchronization()
    {
        // Hand mode sets only camera1's target distance, to 1; body mode sets both target and
        // current distance on both controllers to 3.5, so the two views match.
        if (ShowBodyType == ShowBodyEnum.Hand)
        {
            Camera1Ctrl.DesiredDistance = 1f;
        }
        else
        {
            Camera1Ctrl.DesiredDistance = 3.5f;
            Camera1Ctrl.CurrentDistance = 3.5f;
            Camera2Ctrl.DesiredDistance = 3.5f;
            Camera2Ctrl.CurrentDistance = 3.5f;
        }
    }
    /// <summary>
    /// 设置摄像机距离
    /// </summary>
    /// <param name="distance"></param>
    public void SetCameraDistance(float distance)
    {
        // Target and current distance are both written on both controllers, so all four values
        // agree as soon as this returns.
        Camera1Ctrl.DesiredDistance = distance;
        Camera1Ctrl.CurrentDistance = distance;
        Camera2Ctrl.DesiredDistance = distance;
        Camera2Ctrl.CurrentDistance = distance;
    }

    /// <summary>
    /// 是否产看手模型
    /// </summary>
    /// <param name="falg"></param>
    public void ShowLeadHand(bool falg)
    {
        // True shows the four hand cameras and hides camera1 and camera2, and false does the
        // reverse, which re-enables both body cameras.
        camera1.enabled = !falg;
        camera2.enabled = !falg;
        camera3.enabled = falg;
        camera4.enabled = falg;
        camera5.enabled = falg;
        camera6.enabled = falg;
        if (falg)
        {
            // The viewports are reapplied before the hand models refresh; any exception from
            // refreshing the first two people is caught and ignored, so the camera switch still
            // completes.
            SetHandModelViewType();
            try
            {
                PeopleMag.Instance.G_PeopleList[0].RefeashLeadHand();
                PeopleMag.Instance.G_PeopleList[1].RefeashLeadHand();
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// 手模型视口page
    /// </summary>
    private void SetHandModelViewType()
    {
        // Each Vector4 maps directly to a Rect, with x and y as the position, z as the width and w
        // as the height; for example (0.5, 0, 0.5, 0.5) puts that camera in the bottom-right
        // quarter.
        camera3.rect = new Rect(handSchemaCameraRect[0].x, handSchemaCameraRect[0].y, handSchemaCameraRect[0].z, handSchemaCameraRect[0].w);
        camera4.rect = new Rect(handSchemaCameraRect[1].x, handSchemaCameraRect[1].y, handSchemaCameraRect[1].z, handSchemaCameraRect[1].w);
        camera5.rect = new Rect(handSchemaCameraRect[2].x, handSchemaCameraRect[2].y, handSchemaCameraRect[2].z, handSchemaCameraRect[2].w);
        camera6.rect = new Rect(handSchemaCameraRect[3].x, handSchemaCameraRect[3].y, handSchemaCameraRect[3].z, handSchemaCameraRect[3].w);
    }

    void SetCameraSkin(Camera _camera)
    {
        // Null cameras are skipped, and any exception while reading the skin is swallowed, which
        // leaves that camera's background unchanged.
        if (_camera != null)
        {
            try
            {
                if (SkinManager.instance.CurrentSkin == EnumSkinSetting.Normal)
                {
                    // The normal skin uses a dark, almost fully transparent background (alpha
                    // about 0.02), and every other skin gets an opaque mid grey.
                    _camera.backgroundColor = new Color(0.08235294f, 0.09019608f, 0.14117648f, 0.019607844f);
                }
                else
                {
                    _camera.backgroundColor = new Color(0.5764706f, 0.5764706f, 0.5764706f, 1);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
