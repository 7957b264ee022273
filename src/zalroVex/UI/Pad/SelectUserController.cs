/*
 * Builds a user-picker list on Start and applies whichever user is clicked. The serialized
 * userListItemPreb does two jobs: it is the header row showing the current apply user, and it is
 * the template cloned for each list row. A click goes through OnClickCurrentUser. That method
 * matches the user by email, makes them the apply user in UserContext, and pushes them to the
 * people manager, PNLibManager and skeleton scaling. It then closes the window. Closing opens the
 * club window only when setNeedOpenClubWnd armed it and a selection succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;
using Client.Utils;
namespace zalroVex.UI.Pad
{
    public class SelectUserController : MonoBehaviour
    {
        public const string M_UI_EVT_CURRENT_APPLAYUSER_CHANGED = "m_ui_evt_currentApplyUser_changed";

        [SerializeField]
        private GridLayoutGroup userListGrid;

        [SerializeField]
        private GameObject userListItemPreb;
        [SerializeField]
        private UsersData _userData;

        /// <summary>
        /// One-shot flag. closeSelectUerUI clears it after opening the club window, so a later
        /// close will not reopen that window unless the flag is set again.
        /// </summary>
        private bool isNeedOpenClubWnd;
        public List<GameObject> listPlayers = new List<GameObject>();
        
        /// <summary>
        /// Last user applied through OnClickCurrentUser. It is the same object held in the user
        /// list.
        /// </summary>
        public UserInfo currentSelect;
        private bool isSelectSuccess;

        public void setNeedOpenClubWnd(bool isNeedOpenClubWnd)
        {
            this.isNeedOpenClubWnd = isNeedOpenClubWnd;
        }

        /// <summary>
        /// The club window needs both conditions. If the window is closed without a successful
        /// click, the flag stays set for the next close.
        /// </summary>
        public void closeSelectUerUI()
        {
            Client.Utils.Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM);
            if (isNeedOpenClubWnd && isSelectSuccess)
            {
                Client.Utils.Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTCLUB, SHOW_EFFECT.ZOOM);
                isNeedOpenClubWnd = false;
            }
        }

        void Start()
        {
            Initialize();
            // Reset after Initialize, so a fresh window only reports success once a row is
            // actually clicked.
            isSelectSuccess = false;
        }

        void Initialize()
        {
            listPlayers.Clear();
            // The header prefers the apply user from UserContext and falls back to the data
            // manager's current user.
            UserInfo info = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(MonoSingleton<UserContext>.Instance.CurrentApplyUserID);
            if (info == null)
            {
                info = Singleton<DataManager>.Instance.usersData.CurrentUser;
            }

            if (info != null)
            {
                // The header is filled before any cloning. Each clone then overwrites this content
                // with its own setContent call.
                userListItemPreb.GetComponent<SelectUserListItem>().setContent(info, false);
            }
            _userData = Singleton<DataManager>.Instance.usersData;
            if (_userData == null)
            {
                return;
            }
            
            // Deleted entries, entries whose coach ID equals their own email, and coach and demo
            // accounts get no row.
            for (int i = 0; i < _userData.userList.Count; i++)
            {
                UserInfo tmpInfo = _userData.userList[i];

                if(tmpInfo.syncVersion.state == SyncDataProcesState.DELETE)
                {
                    continue;
                }

                if (tmpInfo.userBaseInfo.coachID == tmpInfo.userBaseInfo.email)
                {
                    continue;
                }

                if (tmpInfo.userBaseInfo.userType == UserType.Coach)
                {
                    continue;
                }

                if (tmpInfo.userBaseInfo.userType == UserType.Demo)
                {
                    continue;
                }

                // Clones the header object. Any state already on it, such as its content and
                // disabled button, is copied and then overridden below.
                GameObject prefabItem = (GameObject)GameObject.Instantiate(userListItemPreb, Vector3.zero, Quaternion.identity);
                prefabItem.transform.SetParent(userListGrid.transform);
                // Reparenting can alter the local scale to keep the world scale, so the scale is
                // reset to keep rows the grid's size.
                prefabItem.transform.localScale = Vector3.one;
                prefabItem.gameObject.GetComponent<Button>().interactable = true;
                // No row is highlighted if neither the apply user nor the current user was found,
                // since info is then null.
                if (info != null && info.userBaseInfo.email == tmpInfo.userBaseInfo.email)
                {
                    prefabItem.GetComponent<SelectUserListItem>().setContent(tmpInfo, true, true);
                }
                else
                {
                    prefabItem.GetComponent<SelectUserListItem>().setContent(tmpInfo, true, false);
                }
                listPlayers.Add(prefabItem);
            }
            // The header's highlight is applied after the loop so that the clones do not inherit
            // its colour change.
            userListItemPreb.GetComponent<SelectUserListItem>().SetHighLight();
            ReSortPlayerList();
        }



         /// <summary>
         /// Orders rows by GameObject name, which setContent sets to a sort key. Moving each row to
         /// its sorted sibling index reorders the grid. For example, names "Brown" and "Adams" end
         /// up with Adams at index 0.
         /// </summary>
         public void ReSortPlayerList()
        {
            listPlayers.Sort((t1, t2) => t1.gameObject.name.ToString().CompareTo(t2.gameObject.name.ToString()));
            for(int i = 0;i < listPlayers.Count;i++)
            {
                listPlayers[i].transform.SetSiblingIndex(i);
            }
        }
        public void OnClickCurrentUser(SelectUserListItem selectUser)
        {
            string email = selectUser.Email;
            // An empty email returns early, leaving the window open and the apply user unchanged.
            if (email == string.Empty)
            {
                return;
            }
            // Covers a click arriving before Initialize has stored the user data.
            if (_userData == null)
            {
                _userData = Singleton<DataManager>.Instance.usersData;
            }
            

            // The loop does not stop at a match, so with duplicate emails the last matching entry
            // is the one left applied.
            for (int i = 0; i < _userData.userList.Count; i++)
            {
                if (_userData.userList[i].userBaseInfo.email == email)
                {
                    userListItemPreb.GetComponent<SelectUserListItem>().setContent(_userData.userList[i]);
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentSwingUserInfo = _userData.userList[i];
                    MonoSingleton<PeopleMag>.Instance.FirstPeople.RefreshClubHandPositionAndType();
                    MonoSingleton<UserContext>.Instance.CurrentApplyUserID = _userData.userList[i].userBaseInfo.email;

                    UserInfo info = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(MonoSingleton<UserContext>.Instance.CurrentApplyUserID);
                    Com.Torvafen.PNLibrary.PNLibManager.SetCurrentPlayer(info);
                    MonoSingleton<PeopleShowMag>.Instance.RefreshSkeletonScale(0, info.bodyInfo);

                    currentSelect = _userData.userList[i];
                    isSelectSuccess = true;
                    // Handedness is copied only on the Swing page. Pitcher data types take the
                    // pitcher handedness and all other types take the hitter handedness.
                    if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing)
                    {
                        OpenDataType curtOpenDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;

                        if (Singleton<DataManager>.Instance.CurrentApplyUser != null)
                        {
                            if (curtOpenDataType == OpenDataType.Pitcher || curtOpenDataType == OpenDataType.Pitching_Softball)
                            {
                                Singleton<DataManager>.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle =
                                    Singleton<DataManager>.Instance.CurrentApplyUser.userBaseInfo.pitcher_Handedness;
                            }
                            else
                            {
                                Singleton<DataManager>.Instance.CurrentApplyUser.userBaseInfo.grasp_ClubeStyle =
                                    Singleton<DataManager>.Instance.CurrentApplyUser.userBaseInfo.hitter_Handedness;
                            }
                        }
                        // For screen data types, any existing test config is pointed at the
                        // current apply user.
                        if (curtOpenDataType == OpenDataType.Screens || curtOpenDataType == OpenDataType.Screen_Softball)
                        {
                            if (MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData != null)
                                MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData.userInfo = Singleton<DataManager>.Instance.CurrentApplyUser;
                        }

                    }
                }
            }
            // Runs whether or not a match was found. isSelectSuccess then decides whether the club
            // window follows.
            closeSelectUerUI();
        }

        /// <summary>
        /// With null input, this re-applies the user already stored in UserContext. It resolves the
        /// user by email again, and does not touch the list or close the window.
        /// </summary>
        public void ApplyCurrentUser(UserInfo info)
        {
            if (info == null)
            {
                info = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(MonoSingleton<UserContext>.Instance.CurrentApplyUserID);
            }
            MonoSingleton<UserContext>.Instance.CurrentApplyUserID = info.userBaseInfo.email;

            UserInfo user = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(MonoSingleton<UserContext>.Instance.CurrentApplyUserID);
            Com.Torvafen.PNLibrary.PNLibManager.SetCurrentPlayer(user);
            MonoSingleton<PeopleShowMag>.Instance.RefreshSkeletonScale(0, user.bodyInfo);
        }
    }
}
