/*
 * Keeps right-panel state in a shared instance. A layout change is broadcast only when the value
 * differs. SetCurrentShowMode stores the mode with no event. BroadCastCurrentShowMode stores it
 * and broadcasts a move state, even when the mode is unchanged.
 */
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Shared state of the right panel: its layout (broadcast on change) and its show mode, whose
    /// slide phases are broadcast by BroadCastCurrentShowMode.
    /// </summary>
    public class RightUIContext : MonoSingleton<RightUIContext>
    {
        public const string M_UI_EVT_CURRENT_RIGHTLAYOUT_CHANGED = "m_ui_evt_current_rightlayout_changed";
        public const string M_UI_EVT_CURRENT_RIGHTSHOWMODE_CHANGED = "m_ui_evt_current_rightshowmode_changed";

        private RIGHTLAYOUTENUM _currentLayout = RIGHTLAYOUTENUM.NONE;

        /// <summary>
        /// It has no initializer, so it starts at the enum's default value until a mode is set.
        /// </summary>
        public RIGHTSHOWMODE currentShowMode { get; private set; }

        public RIGHTLAYOUTENUM currentLayout
        {
            get { return _currentLayout; }
            set
            {
                if (_currentLayout != value)
                {
                    _currentLayout = value;
                    Messenger.Broadcast(M_UI_EVT_CURRENT_RIGHTLAYOUT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        public void SetCurrentShowMode(RIGHTSHOWMODE mode)
        {
            currentShowMode = mode;
        }

        public void BroadCastCurrentShowMode(RIGHTSHOWMODE mode, RIGHTUIMOVESTATE state)
        {
            currentShowMode = mode;
            // Listeners of this event take a RIGHTUIMOVESTATE argument. The mode itself is not
            // sent, so they read currentShowMode, which is already set.
            Messenger<RIGHTUIMOVESTATE>.Broadcast(M_UI_EVT_CURRENT_RIGHTSHOWMODE_CHANGED, state, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
