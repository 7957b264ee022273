using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// The applied user, kept in the user data that recording and the saved profile read (every
    /// apply is broadcast, so a re-applied user refreshes the panels), and the user shown in the
    /// editor (broadcast as changed or unchanged).
    /// </summary>
    public class UserContext : MonoSingleton<UserContext>
    {
        public const string M_EVT_CURRENT_APPLY_USER_ID_CHANGED = "m_evt_current_apply_user_id_changed";
        public const string M_EVT_USER_EDIT_CHANGED = "m_evt_user_edit_changed";
        public const string M_EVT_USER_EDIT_UNCHANGED = "m_evt_user_edit_unchanged";

        private UserInfo _eidtUser;

        public string CurrentApplyUserID
        {
            get { return Singleton<DataManager>.Instance.usersData.CurrentApplyUserID; }
            set
            {
                Singleton<DataManager>.Instance.usersData.CurrentApplyUserID = value;
                Messenger.Broadcast(M_EVT_CURRENT_APPLY_USER_ID_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        public UserInfo EidtUser
        {
            get { return _eidtUser; }
            set
            {
                if (_eidtUser != value)
                {
                    _eidtUser = value;
                    Messenger.Broadcast(M_EVT_USER_EDIT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
                else
                {
                    Messenger.Broadcast(M_EVT_USER_EDIT_UNCHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }
}
