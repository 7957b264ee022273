/*
 * Holds main-window state in one shared instance that other UI code reads and sets. A setter
 * broadcasts only when the value really differs, so setting the same value twice sends one event.
 * DONT_REQUIRE_LISTENER lets it broadcast when nobody listens. The public fields are plain
 * storage, and writes to them are never announced.
 */
using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Shared state of the main window. Page, open data type and training state broadcast their
    /// events when they change; SetInitOpenDataType sets the type without an event.
    /// </summary>
    public class MainUIContext : MonoSingleton<MainUIContext>
    {
        public const string M_UI_EVT_MAINUI_CURRENT_PAGE_CHANGED = "m_ui_evt_mainui_current_page_changed";
        public const string M_UI_EVT_MAINUI_CURRENT_OPENDATATYPE_CHANGED = "m_ui_evt_mainui_current_opendatatype_changed";
        /// <summary>
        /// The string ends in "change" while the name ends in CHANGED, so subscribe by the constant
        /// rather than by retyping the text.
        /// </summary>
        public const string M_EVT_PEOPLE_CURRENT_PLAYERTRAINSTATE_CHANGED = "m_evt_people_current_playertrainstate_change";

        /// <summary>
        /// _currentPage is public, so a direct write skips the change event. Set currentPage to
        /// notify listeners.
        /// </summary>
        public PageType _currentPage = PageType.None;
        private OpenDataType _currentOpenDataType = OpenDataType.None;
        private PlayerTrainState _playerTrainState = PlayerTrainState.None;

        public PlayBtnEventType PlayBtnEventTypeEnum = PlayBtnEventType.None;
        // Nothing in the client turns it off, so a failed swing opens the swing-missed window.
        public bool isShowSwingMissedWnd = true;
        /// <summary>
        /// These last-opened items are kept for other screens to read. Nothing here sets or clears
        /// them.
        /// </summary>
        public HitConfigData LastOpenHitConfigData;
        public HitConfigData LastOpenBlankData;
        public TestSortTempObject LastOpenScreenData;

        public PageType currentPage
        {
            get { return _currentPage; }
            set
            {
                if (_currentPage != value)
                {
                    _currentPage = value;
                    // The event carries no value, so listeners read currentPage after it fires;
                    // the field is already updated by then.
                    Messenger.Broadcast(M_UI_EVT_MAINUI_CURRENT_PAGE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        public OpenDataType CurrentOpenDataType
        {
            get { return _currentOpenDataType; }
            set
            {
                if (_currentOpenDataType != value)
                {
                    _currentOpenDataType = value;
                    Messenger.Broadcast(M_UI_EVT_MAINUI_CURRENT_OPENDATATYPE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// Sets a starting value with no event, so listeners must read CurrentOpenDataType
        /// themselves. A later set to the same value broadcasts nothing either.
        /// </summary>
        public void SetInitOpenDataType(OpenDataType type)
        {
            _currentOpenDataType = type;
        }

        public PlayerTrainState PlayerTrainState
        {
            get { return _playerTrainState; }
            set
            {
                if (_playerTrainState != value)
                {
                    _playerTrainState = value;
                    Messenger.Broadcast(M_EVT_PEOPLE_CURRENT_PLAYERTRAINSTATE_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
}
