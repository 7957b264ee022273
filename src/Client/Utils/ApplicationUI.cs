/*
 * Keeps a registry of every UI window and panel type, creates their GameObjects from resources on
 * demand, and runs their open and close animations through a small state machine. openWindowObject
 * creates or reactivates a window, marks it SHOWING and runs showWindowObjectEffect, whose tween
 * or timer ends in OnShowPositionFinished setting SHOW. closeWindowObject marks a window HIDING
 * and runs hideWindowObjectEffect, which ends in OnHidePositionFinished either destroying the
 * object or only deactivating it. LoadUI and its coroutine form instead parent a panel into a
 * caller-given RectTransform and stretch it to fill, with no animation. The objects dictionary and
 * the showObjects list are the shared state every path reads, and changes to the current, last and
 * closing window are broadcast through Messenger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using zalroVex;
using zalroVex.UI;
using zalroVex.UI.Pad;

namespace Client.Utils
{
    /// <summary>
    /// Singleton, so one registry and one root canvas serve the whole client; window state is kept
    /// in the instance fields below.
    /// </summary>
    public class ApplicationUI : Singleton<ApplicationUI>
    {
        #region Event
        // Event delegate triggered onwindow change.
        public const string M_EVT_TEST_WINDOW_CHANGED = "m_evt_window_changed";

        /// <summary>
        /// Broadcast names for the currentWindow, lastWindow and currentCloseWindow setters. Each
        /// is sent only when the stored value actually changes, and it carries no payload, so
        /// listeners read the new value from the property.
        /// </summary>
        public const string M_EVT_CUR_WINDOW_CHANGED = "m_evt_cur_window_changed";
        private WINDOWOBJECT_TYPE _currentWindow;

        public const string M_EVT_LAST_WINDOW_CHANGED = "m_evt_last_window_changed";
        private WINDOWOBJECT_TYPE _lastWindow;

        public const string M_EVT_CURRENT_CLOSE_WINDOW_CHANGED = "m_evt_current_close_window_changed";
        private WINDOWOBJECT_TYPE _currentCloseWindow;
        #endregion

        /// <summary>
        /// Filled once by the constructor with one WindowObject per type, holding its resource
        /// name, load mode, live GameObject (null until opened and again after destroy), effect,
        /// state and timer ids. Unregistered types make every public lookup return null or do
        /// nothing.
        /// </summary>
        Dictionary<WINDOWOBJECT_TYPE, WindowObject> objects = new Dictionary<WINDOWOBJECT_TYPE, WindowObject>();
        #region display the object
        /// <summary>
        /// GameObjects created through openWindowObject or LoadUI. closeWindowObject ignores any
        /// window whose object is not listed here. An object leaves the list only when
        /// OnHidePositionFinished destroys it, so a window hidden without destroy stays listed.
        /// </summary>
        private List<GameObject> showObjects = new List<GameObject>();
        #region hide
        private List<GameObject> hideObjects = new List<GameObject>();
        #endregion

        #endregion
        /// <summary>
        /// Last text from getState; assigning it through statestring broadcasts
        /// M_EVT_TEST_WINDOW_CHANGED.
        /// </summary>
        string _statestring = string.Empty;

        /// <summary>
        /// Only records metadata: each type is paired with a load mode and a resolved resource
        /// name, and no GameObject exists until the window is opened or loaded. Dictionary.Add
        /// throws on a duplicate key, so each type can be registered only once.
        /// </summary>
        public ApplicationUI()
        {
            #region windows
            AddWindowObject(WINDOWOBJECT_TYPE.COUNTDOWN, UILOAD_MODE.WINDOW, RESOURCE_ENUM.COUNTDOWN);
            AddWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PROGRESSWINDOW);
            AddWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PROGRESSWINDOW_START);
            AddWindowObject(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON, UILOAD_MODE.WINDOW, RESOURCE_ENUM.MESSAGEBOX1BUTTON);
            AddWindowObject(WINDOWOBJECT_TYPE.MESSAGEBOX2BUTTON, UILOAD_MODE.WINDOW, RESOURCE_ENUM.MESSAGEBOX2BUTTON);
            AddWindowObject(WINDOWOBJECT_TYPE.MESSAGEBOXCHECKBOX, UILOAD_MODE.WINDOW, RESOURCE_ENUM.MESSAGEBOXCHECKBOX);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_CENTERSNAPSHOT, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_CENTERSNAPSHOT);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_MAINUI, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_MAINUI);
            
            #region part
            AddWindowObject(WINDOWOBJECT_TYPE.IP_TOPMENU, UILOAD_MODE.PART, RESOURCE_ENUM.IP_TOPMENU);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_MAINCENTERUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_MAINCENTERUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_LEFT, UILOAD_MODE.PART, RESOURCE_ENUM.IP_LEFT);

            AddWindowObject(WINDOWOBJECT_TYPE.IP_PLAYERUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_PLAYERUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_TOPSWITCHMMENUUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_TOPSWITCHMMENUUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_USERUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_USERUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_HELPUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_HELPUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_PEOPLEMASK, UILOAD_MODE.PART, RESOURCE_ENUM.IP_PEOPLEMASK);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_GRAPH, UILOAD_MODE.PART, RESOURCE_ENUM.IP_GRAPH);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SENSORSTATUSUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_SENSORSTATUSUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SCREENDATAUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_SCREENDATAUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_SIMPLE, UILOAD_MODE.PART, RESOURCE_ENUM.IP_SCREENDATAUI_SIMPLE);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_REVIEW, UILOAD_MODE.PART, RESOURCE_ENUM.IP_SCREENDATAUI_REVIEW);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SCREENDATAUI_COMPARE, UILOAD_MODE.PART, RESOURCE_ENUM.IP_SCREENDATAUI_COMPARE);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_TRAINDATAUI, UILOAD_MODE.PART, RESOURCE_ENUM.IP_TRAINDATAUI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_TRAINDATAUI_SIMPLE, UILOAD_MODE.PART, RESOURCE_ENUM.IP_TRAINDATAUI_SIMPLE);
            #endregion
            AddWindowObject(WINDOWOBJECT_TYPE.IP_UPDATESOFTWARE, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_UPDATESOFTWARE);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_ACTIVEWND, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_ACTIVEWND);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SWINGMISSED, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SWINGMISSED);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SHADOW);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_KEYBOARD, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_KEYBOARD);
            
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SELECTRADARWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SELECTRADARTYPE);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_TESTDATACOMMENTWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_TESTDADACOMMENT);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SIMPLECOMMENTWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SIMPLECOMMENT);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SETTINGSWINDOW);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_CALIBRATATION, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_CALIBRATATION);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, UILOAD_MODE.WINDOW, RESOURCE_ENUM.HISTORYLIST);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW_SWING, UILOAD_MODE.WINDOW, RESOURCE_ENUM.HISTORYLIST_SWING);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_HELPTIPS, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_HELPTIPS);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SELECTUSER);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SELECTCLUB);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_SELECTTESTTYPE, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SELECTTESTTYPE);
			AddWindowObject(WINDOWOBJECT_TYPE.IP_CONFIGSENSOR, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_CONFIGSENSOR);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_PASSWD, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_BACKUP_SENSOR_PASSWD);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_STEPS, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_BACKUP_SENSOR_STEPS);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_FIRMWARE_UPDATE, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_FIRMWARE_UPDATE);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SENSOR_STTEADY_CALI, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SENSOR_STTEADY_CALI);
            AddWindowObject(WINDOWOBJECT_TYPE.IP_SENSOR_ROTATION_CALI, UILOAD_MODE.WINDOW, RESOURCE_ENUM.IP_SENSOR_ROTATION_CALI);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_AboutWindow, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_AboutWindow);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_KeyPointEditMaskWindow, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_KeyPointEditMaskWindow);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_HitterHandHintWindow, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_HitterHandHintWindow);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_PictherHandHintWindow, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_PictherHandHintWindow);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_ExportExcelPathWin, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_ExportExcelPathWin);
            AddWindowObject(WINDOWOBJECT_TYPE.PC_ExportReportPathWin, UILOAD_MODE.WINDOW, RESOURCE_ENUM.PC_ExportReportPathWin);
			#endregion
		}
		/// <summary>
		/// Builds one line per registered window, such as T:COUNTDOWN______E:NONE______S:HIDE, and
		/// returns an empty string if nothing is registered. Both finish callbacks call it to
		/// refresh statestring.
		/// </summary>
		public string getState()
        {
            string s = string.Empty;
            foreach (var p in objects)
            {
                s = s + string.Format("T:{0}______E:{1}______S:{2}", p.Value.type, p.Value.effect, p.Value.state) + "\n";
            }
            return s;
        }
        #region Events Status

        public string statestring
        {
            get { return _statestring; }
            set
            {
                // Comparing first means that an identical dump produces no broadcast.
                if (_statestring != value)
                {
                    _statestring = value;
                    Messenger.Broadcast(M_EVT_TEST_WINDOW_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// Set by openWindowObject on every open of a registered type, even when the window is
        /// already shown. Opening A twice in a row leaves both lastWindow and currentWindow equal
        /// to A, and the second open broadcasts nothing for currentWindow.
        /// </summary>
        public WINDOWOBJECT_TYPE currentWindow
        {
            get { return _currentWindow; }
            set
            {
                if (_currentWindow != value)
                {
                    _currentWindow = value;
                    Messenger.Broadcast(M_EVT_CUR_WINDOW_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
        public WINDOWOBJECT_TYPE lastWindow
        {
            get { return _lastWindow; }
            set
            {
                if (_lastWindow != value)
                {
                    _lastWindow = value;
                    Messenger.Broadcast(M_EVT_LAST_WINDOW_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// Set by closeWindowObject before the hide effect starts, so listeners learn which window
        /// began closing, not which one finished.
        /// </summary>
        public WINDOWOBJECT_TYPE currentCloseWindow
        {
            get { return _currentCloseWindow; }
            set
            {
                if (_currentCloseWindow != value)
                {
                    _currentCloseWindow = value;
                    Messenger.Broadcast(M_EVT_CURRENT_CLOSE_WINDOW_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
        #endregion

        #region Interface_ UI
        /// <summary>
        /// Null until init instantiates the root; exposed read-only through mainCanvas.
        /// </summary>
        private Canvas _mainCanvas;
        public Canvas mainCanvas 
        {
            get { return _mainCanvas; }
        }

        /// <summary>
        /// Creates the root canvas once. The mainUIObject getter also searches the scene for an
        /// object named MainRootUI, so if one already exists this only logs, and mainCanvas and the
        /// scaler stay unset.
        /// </summary>
        public void init()
        {
            if (mainUIObject == null)
            {
                LogManager.Instance.info("UI init...");
                mainUIObject = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_MAINROOTUI);
                Common.AddComponent<DontDestroyer>(mainUIObject);
                mainUIObject.transform.position = new Vector3(0, 0, 0);
                _mainCanvas = mainUIObject.GetComponent<Canvas>();
                _mainCanvaseScaler = mainUIObject.GetComponent<UnityEngine.UI.CanvasScaler>();
                LogManager.Instance.error("Screen width :{0}  height:{1} ", ClientConfig.width, ClientConfig.height);
            }
            else
            {
                LogManager.Instance.info("MainUIRoot is not null");
            }
        }

        private CanvasScaler _mainCanvaseScaler;
        private GameObject _mainUIObject;
        /// <summary>
        /// While the field is null, the getter retries GameObject.Find by name on every access, so
        /// a root created elsewhere under the name MainRootUI is picked up. The setter is how init
        /// stores the root it instantiates.
        /// </summary>
        public GameObject mainUIObject
        {
            get 
            {
                if (_mainUIObject == null)
                {
                    _mainUIObject = GameObject.Find("MainRootUI");
                }
                return _mainUIObject; 
            }
            set { _mainUIObject = value; }
        }

        private zalroVex.UI.Pad.MainUI _mainUI;
        public zalroVex.UI.Pad.MainUI mainUI
        {
            get { return _mainUI; }
            set { _mainUI = value; }
        }
        #endregion

        #region Interface_Controls
        /// <summary>
        /// The resource name is resolved once here; every later open loads by that stored string.
        /// </summary>
        private void AddWindowObject(WINDOWOBJECT_TYPE type, UILOAD_MODE mode, RESOURCE_ENUM res)
        {
            objects.Add(type, new WindowObject(type, mode, ResourceDefine.GetResourceName(res)));
        }

        #region load and delete window
        /// <summary>
        /// Instantiates into the caller's field only if it is still empty, so a call for a window
        /// that is already live does nothing. On a missing resource it logs and leaves the field
        /// null. Otherwise it sends onInitializeGameObject; DontRequireReceiver stops Unity from
        /// reporting an error when no script handles that message.
        /// </summary>
        private void openWindow (ref GameObject obj, string resName)
        {
            if (obj != null)
            {
                return;
            }

            obj = ResourceManager.Instance.InstantiateGameObjectFromResource(resName);
            if (obj == null)
            {
                LogManager.Instance.error("ui resource is null  {0}", resName);
                return;
            }
            obj.SendMessage("onInitializeGameObject", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// onDestroyGameObject is sent before Destroy so receivers run while the object still
        /// exists. Destroy is deferred to the end of the frame, but clearing the ref makes the
        /// record look unopened at once, so the next open instantiates a fresh copy.
        /// </summary>
        private void closeWindow (ref GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.SendMessage("onDestroyGameObject", SendMessageOptions.DontRequireReceiver);
            UnityEngine.Object.Destroy(obj);
            obj = null;
        }
        #endregion

        /// <summary>
        /// Null when the type is unregistered, not yet instantiated, or already destroyed by a
        /// close.
        /// </summary>
        public GameObject getWindowObject(WINDOWOBJECT_TYPE type)
        {
            if (objects.ContainsKey(type))
            {
                var o = objects[type];
                return o.windowObject;
            }
            return null;
        }

        /// <summary>
        /// Returns the record itself, the same instance this manager mutates, so a caller reads its
        /// live state and effect.
        /// </summary>
        public WindowObject getWindowObjectByType(WINDOWOBJECT_TYPE type)
        {
            if (objects.ContainsKey(type))
            {
                var o = objects[type];
                return o;
            }
            return null;
        }

        /// <summary>
        /// Null when there is no live object or the object has no T component.
        /// </summary>
        public T getWindowObject<T> (WINDOWOBJECT_TYPE type) where T : Component
        {
            var o = getWindowObject (type);
            if (o != null) 
            {
                return o.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// Updates lastWindow and currentWindow first, then takes one of two paths. An existing
        /// object in any state other than NONE or SHOW, such as one hidden without destroy, is
        /// reactivated, set to SHOWING and replays the show effect; an object in NONE or SHOW is
        /// just returned. With no object yet, it is instantiated, added to showObjects and
        /// animated. Unregistered types return null.
        /// </summary>
        public GameObject openWindowObject(WINDOWOBJECT_TYPE type, SHOW_EFFECT effect,bool isShadow = false, bool isNeenCloseShadow = true)
        {
            LogManager.Instance.error("openWindowObject " + type);
            if (objects.ContainsKey(type))
            {
                lastWindow = currentWindow;
                currentWindow = type;
                var w = objects[type];
                // Stored on the record because showWindowObjectEffect reads the effect from there,
                // not from the argument.
                w.effect = effect;
                if (w.windowObject != null)
                {
                    // Reopening during HIDING also lands here. Setting SHOWING makes the pending
                    // OnHidePositionFinished skip its destroy or deactivate step.
                    if (w.state != UI_STATE.NONE && w.state != UI_STATE.SHOW)
                    {
                        if(w.windowObject.activeInHierarchy == false)
                        {
                            w.windowObject.SetActive(true);
                        }
                        w.state = UI_STATE.SHOWING;
                        Common.StartCoroutine(showWindowObjectEffect(w,type,isShadow,isNeenCloseShadow));
                    }
                    return w.windowObject;
                }
                else
                {
                    openWindow(ref w.windowObject, w.res);
                    showObjects.Add(w.windowObject);
                    w.state = UI_STATE.SHOWING;
                    Common.StartCoroutine(showWindowObjectEffect(w, type, isShadow, isNeenCloseShadow));
                    return w.windowObject;
                }

            }
            return null;
        }
        
        /// <summary>
        /// Shows the optional shadow backdrop, then picks the show animation from obj.effect. Move
        /// effects tween only the x of localPosition to a fixed target, with the finish step on a
        /// 0.35 s timer. MIDASHIDDEN waits 0.35 s without moving, ZOOM grows from 0.1 to full scale
        /// in 0.2 s, and NONE finishes at once. Each of these branches ends in
        /// OnShowPositionFinished for obj.type.
        /// </summary>
        IEnumerator showWindowObjectEffect(WindowObject obj,WINDOWOBJECT_TYPE type,bool isShadow = false,bool isNeenCloseShadow = true)
        {
            if (isShadow)
            {
                // ScreenShot runs before the shadow window exists. ShadowShot runs only after
                // WaitForEndOfFrame, once the shadow window has been through a frame, and receives
                // that window's ImageEffectBlur.
                UIShot.ScreenShot();
                // This nested call goes through openWindowObject. Afterwards currentWindow is
                // IP_SHADOW and lastWindow is the window that asked for the shadow.
                var ShadowG = openWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW, SHOW_EFFECT.FADE) as GameObject;
                yield return new WaitForEndOfFrame();
                UIShot.ShadowShot(ShadowG.GetComponent<ImageEffectBlur>());
                // Turning the object off and on again runs its components' OnDisable and OnEnable
                // after the blur component has received the shot.
                ShadowG.SetActive(false);
                ShadowG.SetActive(true);
                var ShadowLayer = Common.getGameObject(obj.windowObject,WINDOWOBJECT_TYPE.IP_SHADOW.ToString()+"Layer");
                
                if(isNeenCloseShadow)
                {                    
                    // Enabling the backdrop's Button and giving ShadowButton this window's type
                    // ties a click on the shadow to this window. With isNeenCloseShadow false, the
                    // Button keeps whatever state the prefab gives it.
                    ShadowG.gameObject.GetComponent<Button>().enabled = true;
                    ShadowG.gameObject.GetComponent<ShadowButton>().WndType = type;
                }
            }
            if(obj.effect == SHOW_EFFECT.LEFTMOVESHOW||obj.effect == SHOW_EFFECT.RIGHTMOVESHOW
                ||obj.effect == SHOW_EFFECT.MOSTLEFTMOVESHOW||obj.effect == SHOW_EFFECT.MOSTRIGHTMOVESHOW)
            {
                var rect = obj.windowObject.GetComponent<RectTransform>();
                LogManager.Instance.error("起始位置投"+rect.localPosition.x +"    "+rect.localPosition.y);
                float y = rect.localPosition.y;
                float z = rect.localPosition.z;
                
                float x = 0f;
                LogManager.Instance.error(y+"v"+z);
                // Targets are RIGHTMOVESHOW 880, LEFTMOVESHOW -900, MOSTRIGHTMOVESHOW 640 and
                // MOSTLEFTMOVESHOW -640. y and z keep their current values, so only the horizontal
                // position changes.
                if(obj.effect == SHOW_EFFECT.RIGHTMOVESHOW)
                {
                    x = 880f;
                }else if(obj.effect == SHOW_EFFECT.MOSTLEFTMOVESHOW){
                	x = -640f;
                }
                else if(obj.effect == SHOW_EFFECT.MOSTRIGHTMOVESHOW)
                {
                    x = 640f;
                }
                else if(obj.effect == SHOW_EFFECT.LEFTMOVESHOW)
                {
                    x = -900f;
                }
                LogManager.Instance.error("X轴    "+x);
                
                var seq = rect.DOLocalMove(new Vector3(x,y,z),0.35f).SetEase(Ease.Linear);
				// The finish step comes from a TimeCallManager timer set to the 0.35 s tween
				// length, not from the tween itself. The timer id is kept in showTimeID.
				obj.showTimeID = TimeCallManager.GetInstance().addTimeCall (0.35f, OnShowPositionFinished,obj.type);
					

            }
            else if (obj.effect == SHOW_EFFECT.MIDASHIDDEN)
            {
                var rect = obj.windowObject.GetComponent<RectTransform>();
                
				// No tween here: the window simply reaches SHOW after the same 0.35 s delay.
				obj.showTimeID = TimeCallManager.GetInstance().addTimeCall (0.35f, OnShowPositionFinished,obj.type);
            }
            else if (obj.effect == SHOW_EFFECT.ZOOM)
            {
                var rect = obj.windowObject.GetComponent<RectTransform>();

                // Scale is reset to 0.1 before the tween, so every open grows from small.
                // OnComplete starts the finish only after the 0.2 s tween ends.
                rect.localScale = Vector3.one*0.1f;
                var seq = rect.DOScale(Vector3.one,0.2f);
                seq.OnComplete(() =>{Common.StartCoroutine(OnShowPositionFinished(obj.type));});
                seq.SetEase(Ease.Linear);
                

            }
            else if (obj.effect == SHOW_EFFECT.NONE)
            {
                Common.StartCoroutine(OnShowPositionFinished(obj.type));
            }
        }
        
        /// <summary>
        /// o is the obj.type payload and must unbox to WINDOWOBJECT_TYPE, or the cast throws.
        /// SHOWING is promoted to SHOW only if the window is still SHOWING and its object still
        /// exists, so a close that began mid-animation (now HIDING) is not overridden. statestring
        /// is refreshed either way.
        /// </summary>
        IEnumerator OnShowPositionFinished(object o)
        {
            var type = (WINDOWOBJECT_TYPE)o;
            if (objects.ContainsKey(type) && objects[type].state == UI_STATE.SHOWING && objects[type].windowObject != null)
            {
                var obj = objects[type];
                obj.state = UI_STATE.SHOW;
                obj.windowObject.SendMessage("OnShowPositionFinished", SendMessageOptions.DontRequireReceiver);
            }
            statestring = getState();
            yield break;
        }
        /// <summary>
        /// Same as openWindowObject but returns component T; null when the open yields no object or
        /// T is absent.
        /// </summary>
        public T openWindowObject<T>(WINDOWOBJECT_TYPE type, SHOW_EFFECT effect,bool isShadow = false, bool isNeenCloseShadow = true) where T : Component
        {

            GameObject o= openWindowObject(type,effect,isShadow,isNeenCloseShadow);
            if (o != null)
            {
                return o.GetComponent<T>(); 
            }
            return null;
        }

        /// <summary>
        /// Acts only on windows listed in showObjects. A second close during HIDING is ignored, and
        /// a window already hidden with isDestroy false can later be closed again with isDestroy
        /// true to destroy it. The default effect NONE finishes at once.
        /// </summary>
        public void closeWindowObject(WINDOWOBJECT_TYPE type, SHOW_EFFECT effect = SHOW_EFFECT.NONE, bool isDestroy = true)
        {
            LogManager.Instance.error("closeWindowObject " + type);
            if (objects.ContainsKey(type))
            {
                var w = objects[type];
                if (!showObjects.Contains(w.windowObject))
                {
                    return;
                }
                // && binds tighter than ||, so this reads (neither HIDE nor HIDING) or (HIDE and
                // isDestroy).
                if (w.state != UI_STATE.HIDE && w.state != UI_STATE.HIDING || (w.state == UI_STATE.HIDE && isDestroy))
                {
                    currentCloseWindow = type;

                    w.state = UI_STATE.HIDING;
                    w.isDestroy = isDestroy;
                    w.effect = effect;
                    if (w != null)
                        hideWindowObjectEffect(w);
                }
            }
        }
        
        public override void initialize()
        {

        }

        /// <summary>
        /// Removes a child named Shadow before animating. Move hides tween x to RIGHTMOVEHIDE 900,
        /// LEFTMOVEHIDE -640, MOSTRIGHTMOVEHIDE 600 or MOSTLEFTMOVEHIDE -600 over 0.35 s, with the
        /// finish step on a matching timer. Ease.Unset leaves DOTween's default ease. ZOOM shrinks
        /// to half scale in 0.2 s and then finishes, and NONE finishes immediately.
        /// </summary>
        private void hideWindowObjectEffect(WindowObject obj)
        {
            if (obj.windowObject == null)
            {
                LogManager.Instance.error("hideWindowObjectEffect obj.windowObject is null   {0}", obj.type);
                return;
            }

            Transform ShadowG = obj.windowObject.transform.Find ("Shadow");
            if (ShadowG) 
            {
                ShadowG.gameObject.SetActive(false);
                UnityEngine.Object.Destroy (ShadowG.gameObject);
            }
            var rect = obj.windowObject.GetComponent<RectTransform>();

            if(obj.effect == SHOW_EFFECT.LEFTMOVEHIDE || obj.effect == SHOW_EFFECT.RIGHTMOVEHIDE
               ||obj.effect == SHOW_EFFECT.MOSTLEFTMOVEHIDE||obj.effect == SHOW_EFFECT.MOSTRIGHTMOVEHIDE)
            {
                float y = rect.localPosition.y;
                float z = rect.localPosition.z;
                
                float x = 640f;
                if(obj.effect == SHOW_EFFECT.RIGHTMOVEHIDE)
                {
                    x = 900f;
                }else if(obj.effect == SHOW_EFFECT.MOSTLEFTMOVEHIDE){
                	x = -600f;
                }
                else if(obj.effect == SHOW_EFFECT.MOSTRIGHTMOVEHIDE)
                {
                    x = 600f;
                }
                else if(obj.effect == SHOW_EFFECT.LEFTMOVEHIDE)
                {
                    x = -640f;
                }
                var seq = rect.DOLocalMove(new Vector3(x,y,z),0.35f).SetEase(Ease.Unset);
				// The timer id is kept in destoryTimeID; OnHidePositionFinished resets it to -1
				// when it destroys the window.
				obj.destoryTimeID = TimeCallManager.GetInstance().addTimeCall (0.35f, OnHidePositionFinished,obj.type);

            }else if(obj.effect == SHOW_EFFECT.FADE)
            {

                
            }else if(obj.effect == SHOW_EFFECT.ZOOM)
            {
                var seq= rect.DOScale(Vector3.one*0.5f,0.2f);
                seq.SetEase(Ease.Unset);
                seq.OnComplete(()=>
                               { 
                                   Common.StartCoroutine(OnHidePositionFinished(obj.type));
                                   if(ShadowG)
                                   UnityEngine.Object.Destroy(ShadowG.gameObject);
                               });
            }else if(obj.effect == SHOW_EFFECT.NONE)
            {
                Common.StartCoroutine(OnHidePositionFinished(obj.type));
            }
        }
        #region hide effect
        
        /// <summary>
        /// Does anything only while the window is still HIDING, so a reopen during the hide
        /// animation (now SHOWING) makes it a no-op. With isDestroy, it marks HIDE, sends
        /// onHidePositionFinished while the object still exists, removes the object from
        /// showObjects, destroys it, clears the field and calls ResourceManager.dealloc. Without
        /// isDestroy, the object is only deactivated and stays listed for a later reopen.
        /// </summary>
        IEnumerator OnHidePositionFinished(object o)
        {
            var type = (WINDOWOBJECT_TYPE)o;
            if (objects.ContainsKey(type) && objects[type].state == UI_STATE.HIDING)
            {
                var obj = objects[type];
                if (obj.isDestroy)
                {
                    obj.state = UI_STATE.HIDE;
					obj.destoryTimeID = -1;
                    obj.windowObject.SendMessage("onHidePositionFinished", SendMessageOptions.DontRequireReceiver);
                    showObjects.Remove(obj.windowObject);
                    closeWindow(ref obj.windowObject);
                    ResourceManager.Instance.dealloc ();
                }
                else
                {
                    obj.state = UI_STATE.HIDE;
                    obj.windowObject.SetActive(false);
                }
            }
            statestring = getState();
            yield break;

        }
        #endregion
        #endregion

        #region  Top UI
        /// <summary>
        /// Loads a panel synchronously and embeds it under rect instead of opening it as an
        /// animated window: no effect, no change to currentWindow, and state goes straight to SHOW.
        /// A panel that is already loaded is returned as it is, without reparenting.
        /// </summary>
        public T LoadUI<T>(WINDOWOBJECT_TYPE type, RectTransform rect) where T : Component
        {
            if (objects.ContainsKey(type))
            {
                
                var obj = objects[type];
                obj.effect = SHOW_EFFECT.NONE;
                if (obj.windowObject == null)
                {
                    openWindow(ref obj.windowObject, obj.res);
                    showObjects.Add(obj.windowObject);
                    // SetParent keeps world position by default, which changes local scale and
                    // position, so the layout below resets them. Stretch anchors with zero offsets
                    // make the panel fill rect.
                    obj.windowObject.transform.SetParent(rect);
                    var rectTransform = obj.windowObject.GetComponent<RectTransform>();
                    // IP_TOPSWITCHMMENUUI gets a right-edge, vertically centred pivot. Every other
                    // panel gets a centred pivot and zero local position.
                    if(type == WINDOWOBJECT_TYPE.IP_TOPSWITCHMMENUUI)
                    {
                        rectTransform.pivot = new Vector2(1,0.5f);
                        rectTransform.anchorMin = new Vector2(0,0);
                        rectTransform.anchorMax = new Vector2(1,1);
                        rectTransform.offsetMax = new Vector2(0,0);
                        rectTransform.offsetMin = new Vector2(0,0);
                        rectTransform.localScale = Vector3.one;
                    }
                    else
                    {
                        rectTransform.anchorMin = new Vector2(0,0);
                        rectTransform.offsetMax = new Vector2(0,0);
                        rectTransform.anchorMax = new Vector2(1,1);
                        rectTransform.offsetMin = new Vector2(0,0);
                        rectTransform.pivot= new Vector2(0.5f,0.5f);
                        rectTransform.localPosition = Vector3.zero;
                        rectTransform.localScale = Vector3.one;
                    }
                    
                    obj.state = UI_STATE.SHOW;
                }
                if (obj.windowObject != null)
                {
                    return obj.windowObject.GetComponent<T>();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Coroutine so the caller can yield on it. When it completes, param.param
        /// holds the WindowObject record; it is left untouched if the type is unregistered or
        /// loading failed.
        /// </summary>
        public Coroutine LoadUI(WINDOWOBJECT_TYPE type, RectTransform rect, CoroutineParam param) 
        {
            return Common.StartCoroutine(LoadUI_impl(type, rect, param));
        }
        
        IEnumerator LoadUI_impl(WINDOWOBJECT_TYPE type, RectTransform rect, CoroutineParam param)
        {
            if (objects.ContainsKey(type))
            {
                
                var obj = objects[type];
                obj.effect = SHOW_EFFECT.NONE;
                if (obj.windowObject == null)
                {
                    if (obj.windowObject != null)
                    {
                        yield break;
                    }

                    CoroutineParam objParam = new CoroutineParam();
                    // Yielding waits for ResourceManager, which returns the instance through
                    // objParam.param. A null or non-GameObject result is logged and the coroutine
                    // stops without setting param.param.
                    yield return ResourceManager.Instance.InstantiateGameObjectFromResource(obj.res, objParam);
                    obj.windowObject = objParam.param as GameObject;
                    if (obj.windowObject == null)
                    {
                        LogManager.Instance.error("ui resource is null  {0}", obj.res);
                        yield break;
                    }

                    // Sent here because this path does not go through openWindow, which sends it
                    // on the synchronous path.
                    obj.windowObject.SendMessage("onInitializeGameObject", SendMessageOptions.DontRequireReceiver);

                    showObjects.Add(obj.windowObject);
                    obj.windowObject.transform.SetParent(rect);
                    var rectTransform = obj.windowObject.GetComponent<RectTransform>();

                    // Every type gets the centred, full-stretch layout here, including
                    // IP_TOPSWITCHMMENUUI, which the synchronous LoadUI pivots differently.
                    rectTransform.anchorMin = new Vector2(0,0);
                    rectTransform.offsetMax = new Vector2(0,0);
                    rectTransform.anchorMax = new Vector2(1,1);
                    rectTransform.offsetMin = new Vector2(0,0);
                    rectTransform.pivot= new Vector2(0.5f,0.5f);
                    rectTransform.localPosition = Vector3.zero;
                    rectTransform.localScale = Vector3.one;

                    obj.state = UI_STATE.SHOW;
                }

                // Also set when the panel was already loaded, so the caller receives the record in
                // both cases.
                param.param = obj;
            }
        }
        #endregion
    }
}
