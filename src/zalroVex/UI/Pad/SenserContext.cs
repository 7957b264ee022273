/*
 * Holds sensor-panel state in a shared instance. Both properties store the new value first and
 * then broadcast only on a real change. The events carry no value, so listeners read the property
 * back.
 */
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Shared state of the sensor panel: its show state and active flag broadcast when they change.
    /// </summary>
    public class SenserContext : MonoSingleton<SenserContext>
    {
        public const string M_UI_EVT_SENSERUI_STATE_CHANGED = "m_ui_evt_senserui_state_changed";
        public const string M_UI_EVT_SENSER_UI_ACTIVE_CHANGED = "m_ui_evt_senser_ui_active_changed";

        private SenserShowState _senserUIState = SenserShowState.None;
        /// <summary>
        /// Starts false, so the first set to true broadcasts and a first set to false does not.
        /// </summary>
        private bool _senserActive;

        /// <summary>
        /// A plain property with no event, so changes to it are never announced.
        /// </summary>
        public TopSwitchMenuEnum CurrenTopSwitchMenuType { get; set; }

        public SenserShowState SenserUIState
        {
            get { return _senserUIState; }
            set
            {
                if (_senserUIState != value)
                {
                    _senserUIState = value;
                    Messenger.Broadcast(M_UI_EVT_SENSERUI_STATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        public bool SenserActive
        {
            get { return _senserActive; }
            set
            {
                if (_senserActive != value)
                {
                    _senserActive = value;
                    Messenger.Broadcast(M_UI_EVT_SENSER_UI_ACTIVE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
}
