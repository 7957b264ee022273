using UnityEngine;
using UnityEngine.UI;

namespace Client.Utils
{
    /// <summary>
    /// Backdrop behind a modal window. A click on it closes the window WndType (destroying it when
    /// isDestroy is set); WndType is set only for a window that the backdrop may close. On the shared
    /// IP_SHADOW window it also closes itself when the window it was opened for closes, whatever closed it.
    /// </summary>
    public class ShadowButton : MonoBehaviour
    {
        public WINDOWOBJECT_TYPE WndType;
        public bool isDestroy = true;
        // The window the shadow was first opened for: ApplicationUI opens IP_SHADOW from that window's open,
        // so it is the last window while the shadow is the current one. A window opened over it while that
        // one is still open does not take it over.
        WINDOWOBJECT_TYPE ownerWnd;

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClickShadow);
            }
        }

        void OnEnable()
        {
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            WindowObject owner = ui.getWindowObjectByType(ownerWnd);
            bool ownerOpen = owner != null && owner.windowObject != null
                && (owner.state == UI_STATE.SHOW || owner.state == UI_STATE.SHOWING);
            if (ui.currentWindow == WINDOWOBJECT_TYPE.IP_SHADOW && !ownerOpen)
            {
                ownerWnd = ui.lastWindow;
            }
            Messenger.AddListener(ApplicationUI.M_EVT_CURRENT_CLOSE_WINDOW_CHANGED, OnWindowClosing);
        }

        void OnDisable()
        {
            Messenger.RemoveListener(ApplicationUI.M_EVT_CURRENT_CLOSE_WINDOW_CHANGED, OnWindowClosing);
        }

        public void OnClickShadow()
        {
            if (WndType == WINDOWOBJECT_TYPE.NONE)
            {
                return;
            }
            // A window that zoomed in zooms out; any other closes without an effect.
            WindowObject w = Singleton<ApplicationUI>.Instance.getWindowObjectByType(WndType);
            SHOW_EFFECT effect = (w != null && w.effect == SHOW_EFFECT.ZOOM) ? SHOW_EFFECT.ZOOM : SHOW_EFFECT.NONE;
            Singleton<ApplicationUI>.Instance.closeWindowObject(WndType, effect, isDestroy);
        }

        void OnWindowClosing()
        {
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            if (ownerWnd != WINDOWOBJECT_TYPE.NONE && ui.currentCloseWindow == ownerWnd
                && ui.getWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW) == gameObject)
            {
                ui.closeWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW, SHOW_EFFECT.NONE, true);
            }
        }
    }
}
