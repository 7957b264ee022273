/*
 * Keeps one shared screen-type filter. Setting a different value stores it before broadcasting, so
 * listeners that read CurScreenConfigType see the new value. Setting the same value sends nothing.
 */
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Screen type chosen for the assessment review list; a change is broadcast.
    /// </summary>
    public class TestContext : MonoSingleton<TestContext>
    {
        public const string M_UI_EVT_CURRENT_SHOWSCREENCONFIGTYPE_CHANGED = "m_ui_evt_current_showscreenconfigtype_changed";

        /// <summary>
        /// Starts at All with no broadcast, so setting All first sends no event.
        /// </summary>
        private ScreenConfigType _curScreenConfigType = ScreenConfigType.All;

        public ScreenConfigType CurScreenConfigType
        {
            get { return _curScreenConfigType; }
            set
            {
                if (_curScreenConfigType != value)
                {
                    _curScreenConfigType = value;
                    Messenger.Broadcast(M_UI_EVT_CURRENT_SHOWSCREENCONFIGTYPE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
}
