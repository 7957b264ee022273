using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// The open side panel (broadcast on change) and the calibration choices the help tips hand
    /// to the calibration window.
    /// </summary>
    public class WindowsPanelContext : MonoSingleton<WindowsPanelContext>
    {
        public const string M_UI_EVT_CURRENT_PANEL_CHANGED = "m_ui_evt_current_panel_changed";

        private WinPanelType _currentPanel = WinPanelType.None;

        public bool isNeedAxisMode;
        public bool isNewCalibrateMode;
        // Same default as SenserManager's axis mode, so a calibration keeps the mode in use.
        public EnmSenserAxisMode tempSenserAxisMode = EnmSenserAxisMode.Nine;

        public WinPanelType currentPanel
        {
            get { return _currentPanel; }
            set
            {
                if (_currentPanel != value)
                {
                    _currentPanel = value;
                    Messenger.Broadcast(M_UI_EVT_CURRENT_PANEL_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
}
