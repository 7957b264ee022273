using UnityEngine;
using UnityEngine.UI;

namespace Client.Utils
{
    /// <summary>
    /// Backdrop behind a modal window. A click on it closes the window WndType (destroying it when
    /// isDestroy is set). On the shared IP_SHADOW window it also closes itself when that window
    /// closes, whatever closed it.
    /// </summary>
    public class ShadowButton : MonoBehaviour
    {
        public WINDOWOBJECT_TYPE WndType;
        public bool isDestroy = true;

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
            if (WndType != WINDOWOBJECT_TYPE.NONE && ui.currentCloseWindow == WndType
                && ui.getWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW) == gameObject)
            {
                ui.closeWindowObject(WINDOWOBJECT_TYPE.IP_SHADOW, SHOW_EFFECT.NONE, true);
            }
        }
    }
}
