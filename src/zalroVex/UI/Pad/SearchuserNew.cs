/*
 * Builds and maintains the athlete list in userGrid from DataManager's user list, filters it by
 * the search box, and keeps the selection highlight in step with UserContext.EidtUser. Messenger
 * events registered in Awake and removed in OnDestroy drive redraws, and OnEnable rebuilds as
 * well. ShowStudentUserList fills _userItemDic keyed by email, then RefeashUserItemFilter shows
 * the matching items and RefreshSort orders them by name and hides those of another user type.
 * Deleting goes through a prompt, then updates the data, rebuilds the list, saves and syncs.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using zalroVex.Data;
using Client.Utils;


namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 用户界面初始化。
    /// </summary>
    public class SearchuserNew : MonoBehaviour
    {
        public UserInfoEditorVB userInfoEdVB;
        public Transform userGrid;
        public InputField searchInput;
        public Image magnifierSprite;
        public Text UserNameLabel;
        public InputField SearchInput;
        public Scrollbar mainScroolbar;
        /// <summary>
        /// Keyed by email. Each value keeps the item's upper-case initial, an isShow flag that is
        /// true for the first item added with that initial, and the UserItem itself.
        /// </summary>
        public Dictionary<string,UserItemObject> _userItemDic=new Dictionary<string,UserItemObject>();
        
        private string firstName =string.Empty;
        private string lastName =string.Empty;
        private string email = string.Empty;

        /** Events Begin */
        public void Awake()
        {
             // A changed list rebuilds everything, while both edit events only redo the highlight
             // through editUserChange.
             Messenger.AddListener("m_evt_user_list_changed", ShowStudentUserList);
             Messenger.AddListener("m_evt_user_edit_changed", editUserChange);
             Messenger.AddListener("m_evt_user_edit_unchanged", editUserChange);
             Messenger.AddListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
        }

        public void OnDestroy()
        {
            Messenger.RemoveListener("m_evt_user_list_changed", ShowStudentUserList);
            Messenger.RemoveListener("m_evt_user_edit_changed", editUserChange);
            Messenger.RemoveListener("m_evt_user_edit_unchanged", editUserChange);
            Messenger.RemoveListener("m_ui_evt_mainui_current_page_changed", OnPageChange);
        }

        void Start()
        {
			// Selecting the search field opens the on-screen keyboard for it.
			EventTriggerListener.Get(searchInput.gameObject).onSelect=inputSelect;
        } 
        public void inputSelect(GameObject p1)
		{
			KeyBoardManager.instance.callKeyBoardBtn (true,p1);

		}

        public void inputDeSelect()
        {
        }

        void Update()
        {
        }

        /** Events End */

        /** Functions Begin */
        public void OnEnable()
        {
            // The grid and dictionary are emptied before the rebuild, so no item survives a
            // disable and enable.
            _userItemDic.Clear();
            Common.ClearChildren(userGrid);
            ShowCurrentUserHeadInfo();
            ShowStudentUserList();
        }
        /// <summary>
        /// Reused by every RefreshSort call. OnChgModeSelDefUser reads what the last sort left
        /// here, which is only the children that were active then, in name order.
        /// </summary>
        List<Transform> childs;
        public void RefreshSort(Transform parent)
        {
            if (childs == null)
            {
                childs = new List<Transform>();
            }
            if (childs.Count > 0)
            {
                childs.Clear();
            }
           // Only active children are collected, so items the search filter hid stay hidden and
           // are not reordered.
           foreach(Transform child in parent)
           {
               if (child.gameObject.activeSelf) childs.Add(child);
           }
            // Orders by GameObject name with the culture-aware string comparison.
            childs.Sort(delegate(Transform t1, Transform t2)
            {
                return t1.gameObject.name.ToString().CompareTo(t2.gameObject.name.ToString());
            });

            // A missing SportMode key reads as 2 and gives Baseball, and any other stored value
            // gives Golfer. The result goes into the shared config, which OnChgModeSelDefUser
            // compares against.
            Base.It.ConfigData.userType =PlayerPrefs.GetInt("SportMode",2)==2? UserType.Baseball: UserType.Golfer;
            for (int i = 0; i < childs.Count; i++)
            {
                 // Moving each sorted child to index i puts the active ones first in name order,
                 // and the inactive children end up after them.
                 childs[i].transform.SetSiblingIndex(i);
                 UserItem temp = childs[i].GetComponent<UserItem>();
                 // An item without a UserItem, or whose user type is not the current sport, is
                 // hidden.
                 if (temp != null && (temp.info.userBaseInfo.userType==Base.It.ConfigData.userType))
                 {
                     childs[i].gameObject.SetActive(true);
                 }
                 else
                 {
                     childs[i].gameObject.SetActive(false);
                 }
            }
        }

        /// <summary>
        /// Takes the first sorted item of the current sport, or failing that the first Coach in the
        /// data's user list. It makes that user the edited user, the applied user and the applied
        /// id. It depends on RefreshSort having filled childs.
        /// </summary>
        public void OnChgModeSelDefUser()
        {
            UserInfo info = null;
            bool isfind = false;
            if (childs != null && childs.Count > 0)
            {
                for (int i = 0; i < childs.Count; i++)
                {
                    UserItem temp = childs[i].GetComponent<UserItem>();
                    if (temp != null && (temp.info.userBaseInfo.userType == Base.It.ConfigData.userType))
                    {
                        info = temp.info;
                        isfind = true;
                        break;
                    }
                }
            }
            if (!isfind)
            {
                List<zalroVex.Data.UserInfo> userlist = Client.Utils.Singleton<DataManager>.Instance.usersData.userList;
                if (userlist != null && userlist.Count > 0)
                {
                    for (int i = 0; i < userlist.Count; i++)
                    {
                        if (userlist[i].userBaseInfo.userType == UserType.Coach)
                        {
                            info = userlist[i];
                            break;
                        }
                    }
                }
            }
            MonoSingleton<UserContext>.Instance.EidtUser = info;
            Singleton<DataManager>.Instance.usersData.CurrentApplyUser = info;
            Singleton<DataManager>.Instance.usersData.CurrentApplyUserID = info.userBaseInfo.email;
        }

        /// <summary>
        /// The search text has every character outside 0-9, A-Z and a-z removed, and is lowercased.
        /// It is then matched as a substring of first name plus last name joined without a space.
        /// For example "Ann Lee" becomes "annlee" and matches "Ann"+"Lee". Text made only of
        /// symbols reduces to an empty string, which every name contains.
        /// </summary>
        public void RefeashUserItemFilter()
        {
            foreach (KeyValuePair<string, UserItemObject> temp in _userItemDic)
            {
               
                UserBaseInfo userBaseInfo = temp.Value.item.info.userBaseInfo;
                if ((userBaseInfo.firstName + userBaseInfo.lastName).ToLower().Contains(Regex.Replace(searchInput.text, "[^0-9A-Za-z]", string.Empty).ToLower()) || string.IsNullOrEmpty(searchInput.text))
                {
                    temp.Value.item.gameObject.SetActive(true);
                }
                else
                {
                    temp.Value.item.gameObject.SetActive(false);
                }
               
            }
            RefreshSort(userGrid);
        }

        public void OnClickDelUserButton(object obj)
        {
            GameObject _object = obj as GameObject;
            UserItem _userItem = _object.GetComponent<UserItem>();
            // The UserItem is handed to the prompt as the object that OnClickUserMessageBoxDel
            // receives.
            Singleton<PromptManager>.Instance.ShowPrompt(5000, OnClickUserMessageBoxDel, null,_userItem );
        }
        /// <summary>
        /// Deletes from the data, then drops the dictionary entry and the object and rebuilds the
        /// list. It then points the edited and applied user at DataManager.CurrentUser, saves, and
        /// syncs when the network manager exists.
        /// </summary>
        public IEnumerator OnClickUserMessageBoxDel(object o)
        {
            UserItem _userItem = o as UserItem;
            if (_userItem == null) yield break;
            Singleton<DataManager>.Instance.usersData.DelUser(_userItem.info);
            if (_userItemDic.ContainsKey(_userItem.info.userBaseInfo.email))
            {
                
                _userItemDic.Remove(_userItem.info.userBaseInfo.email);
                
                // The DELETE state makes ShowStudentUserList skip this record and ClearDeleteItem
                // hide it. It is only set when the dictionary held the email.
                _userItem.info.syncVersion.state =
                    SyncDataProcesState.DELETE;
            }

            // Removes the object now rather than at the end of the frame, before the list is
            // rebuilt below.
            DestroyImmediate(_userItem.gameObject);

            ShowStudentUserList();

            // ShowStudentUserList only sorts when the dictionary is not empty, so this call also
            // covers deleting the last item.
            RefreshSort(userGrid);
            //現在是 userContext editUser 對象应该找到新的当前使用者来赋给它，以免出错。

            MonoSingleton<UserContext>.Instance.EidtUser = Singleton<DataManager>.Instance.CurrentUser;
            Singleton<DataManager>.Instance.usersData.CurrentApplyUser = Singleton<DataManager>.Instance.CurrentUser;
            MonoSingleton<UserContext>.Instance.CurrentApplyUserID = Singleton<DataManager>.Instance.CurrentUser.userBaseInfo.email;
            Singleton<DataManager>.Instance.SaveUserData();
            if(PritaTix.client.BgNetManagerSimple.Instances != null)
            {
                PritaTix.client.BgNetManagerSimple.Instances.SyncUserData();
            }
        }

        /// <summary>
        /// Shows the current user as "first last" in the header. An id with no record leaves the
        /// label as it was.
        /// </summary>
        public void ShowCurrentUserHeadInfo()
        {
            string currentUserID = Singleton<DataManager>.Instance.usersData.CurrentUserID;
            Console.WriteLine("[[[[[ Show: current user id = " + currentUserID);
            UserInfo info = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(currentUserID);
            if (info != null)
            {
                UserNameLabel.text = info.userBaseInfo.firstName +" "+ info.userBaseInfo.lastName;
            }
        }

        /// <summary>
        /// Rebuilds from scratch. Because the dictionary is cleared first, the existing-key branch
        /// below runs only when two records share an email. Skipped are the coach's own record
        /// (email equal to coachID), Coach and Demo types, and DELETE records.
        /// </summary>
        public void ShowStudentUserList()
        {
            _userItemDic.Clear();
            Common.ClearChildren(userGrid);
            zalroVex.Data.UsersData usersData = Singleton<DataManager>.Instance.usersData;
            if (usersData != null)
            {
                for (int i = 0; i < usersData.userList.Count; i++)
                {
                    UserInfo userInfo = usersData.userList[i];
                    if (userInfo.userBaseInfo.email.Equals(userInfo.userBaseInfo.coachID))
                    {
                        continue;
                    }
                    //filter out coaches
                    if (userInfo.userBaseInfo.userType == UserType.Coach)
                        continue;
                    if (userInfo.userBaseInfo.userType == UserType.Demo)
                        continue;     
                    // This returns from the whole method, so the filter, header, highlight and
                    // scroll reset below do not run.
                    if (usersData.CurrentUser == null)
                    {
                        return;
                    }

                    if (userInfo.syncVersion.state == SyncDataProcesState.DELETE)
                    {
                        continue;
                    }

                    if (!_userItemDic.ContainsKey(userInfo.userBaseInfo.email))
                    {

                        // A new instance of the Resources prefab is made for each user. Its local
                        // scale is reset because SetParent keeps the world transform.
                        GameObject _object = Instantiate(Resources.Load("Pad/UI/Users/UserItemUI")) as GameObject;
                        UserItem _userItem = _object.GetComponent<UserItem>();
                        _userItem.gameObject.transform.SetParent(userGrid); ;
                        _userItem.gameObject.transform.localScale = Vector3.one;

                        // The entry is computed before it is added, so isExistObject does not find
                        // the item itself.
                        UserItemObject _user= InitUserItem(userInfo,_userItem);
                        this._userItemDic.Add(userInfo.userBaseInfo.email, _user);

                    }
                    else
                    {

                        // A later record with the same email reinitialises the existing item. It
                        // keeps its isShow flag if a shown item already has that initial, and
                        // otherwise the flag becomes true.
                        UserItemObject _userItemObject = _userItemDic[userInfo.userBaseInfo.email];
                        string type=string.Empty;
                        if(userInfo.userBaseInfo.UserSimpleName_FirstName.Length>=1)
                        {
                          type=userInfo.userBaseInfo.UserSimpleName_FirstName.Substring(0,1).ToUpper();
                        }
                       bool isShow= isExistObject(type);
                       if (isShow)
                       {
                        _userItemObject.item.init(gameObject, userInfo, type,_userItemDic[userInfo.userBaseInfo.email].isShow);
                       }
                       else
                       {
                           _userItemDic[userInfo.userBaseInfo.email].isShow = true;
                           _userItemObject.item.init(gameObject, userInfo, type,_userItemDic[userInfo.userBaseInfo.email].isShow);
                       }
                    }
                }
            }
            if (_userItemDic.Count > 0)
            {
                RefeashUserItemFilter();
            }
            ShowCurrentUserHeadInfo();
            setHighLight();

            // Repeated rebuilds within 0.2 s collapse into a single scrollbar reset after the last
            // one.
            CancelInvoke("AdjustMainSlider");
            Invoke("AdjustMainSlider", 0.2f);
        }

        private void AdjustMainSlider()
        {
            mainScroolbar.value = 1.0f;
        }

        /// <summary>
        /// The initial is the upper-cased first character of UserSimpleName_FirstName, or empty.
        /// With "Amy" then "Adam", Amy gets isShow true and Adam false, because a shown "A" already
        /// exists. A null userInfo returns null without touching the item.
        /// </summary>
        public UserItemObject InitUserItem(UserInfo userInfo,UserItem _userItem)
		{
				if (userInfo != null) {
			            //第一个字母是否存在
                string type=string.Empty;
                if(userInfo.userBaseInfo.UserSimpleName_FirstName.Length>=1)
                {
                  type=userInfo.userBaseInfo.UserSimpleName_FirstName.Substring(0,1).ToUpper();
                }

                bool isShow= isExistObject(type);
                _userItem.init(gameObject, userInfo, type, !isShow);
                
                    return new UserItemObject(type,!isShow,_userItem);
                }
           

            return null;

		}
        /// <summary>
        /// Looks for an entry with a non-empty initial equal to the upper-cased argument and isShow
        /// set. An empty initial never matches, so every item without an initial gets isShow true.
        /// </summary>
        public bool isExistObject(string type)
        {
            bool isExist = false;
            foreach (KeyValuePair<string, UserItemObject> temp in _userItemDic)
            {
               
                UserItemObject userItemObject = temp.Value;
                if (!string.IsNullOrEmpty(userItemObject.type.ToUpper()) && userItemObject.type.Equals(type.ToUpper()) && userItemObject.isShow)
                {
                    isExist = true;
                    
                    break;
                }
              
               
            }
            return isExist;
        }
        /// <summary>
        /// A null edit user makes UserInfoEditorVB show empty entries for a new athlete.
        /// </summary>
        public void OnClickAddUserBtn()
        {
            MonoSingleton<UserContext>.Instance.EidtUser = null;
            setHighLightCloseAll();
        }
        public void OnClickHeadButton()
        {
            MonoSingleton<UserContext>.Instance.EidtUser = null;
            MonoSingleton<UserContext>.Instance.EidtUser = Singleton<DataManager>.Instance.usersData.CurrentUser;
            // This overload deselects every child, including the current user's item.
            setHighLight(userGrid.transform);
        }

        private void setHighLight(Transform grid)
        {
            bool isNotSelect = true;
            foreach (Transform child in grid)
            {
                child.gameObject.GetComponent<UserItem>().itemDeSelect();
                isNotSelect = false;
            }
            if (isNotSelect)
            {
            }

            
        }
        /// <summary>
        /// 設置高亮
        /// </summary>
        public void setHighLight()
        {
            // The loop stops at the first child without a UserItem and leaves the later children
            // untouched. Items are matched to the edit user by email.
            foreach (Transform child in userGrid.transform)
            {
                if (child.gameObject.GetComponent<UserItem>() == null)
                {
                    return;
                }
                if (MonoSingleton<UserContext>.Instance.EidtUser == null)
                {
                    // With no edit user, every pass clears all items, which gives the same result
                    // each time.
                    setHighLightCloseAll();
                }
                else if (child.gameObject.GetComponent<UserItem>().info.userBaseInfo.email == MonoSingleton<UserContext>.Instance.EidtUser.userBaseInfo.email)
                {
                    child.gameObject.GetComponent<UserItem>().itemSelect();
                }
                else
                {
                    child.gameObject.GetComponent<UserItem>().itemDeSelect();
                }
            }
        }

        /// <summary>
        /// Only on entering the Users page: merges user data through the network manager, then
        /// hides deleted items and clears the selection. The selection is also cleared at once,
        /// without waiting for the merge.
        /// </summary>
        public void OnPageChange()
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Users)
            {
                PritaTix.client.BgNetManagerSimple.Instances.mergeUserData(() =>
                {
																ClearDeleteItem();                       
                                setHighLightCloseAll();
                });
                setHighLightCloseAll();
            }
        }
				/// <summary>
				/// Deleted items are hidden but keep their dictionary entries until the next
				/// rebuild.
				/// </summary>
				public void ClearDeleteItem()
        {
           foreach(UserItemObject _uio in _userItemDic.Values)
            {
            if(_uio.item.info.syncVersion.state== SyncDataProcesState.DELETE)
                    {
                        _uio.item.gameObject.SetActive(false);
                    }
            }
        }

        /// <summary>
        /// This stops at the first child without a UserItem as well.
        /// </summary>
        public void setHighLightCloseAll()
        {
            foreach (Transform child in userGrid.transform)
            {
                if (child.gameObject.GetComponent<UserItem>() == null)
                {
                    return;
                }
                child.gameObject.GetComponent<UserItem>().itemDeSelect();
            }
        }


        public void editUserChange()
        {
            setHighLight();
        }

        /// <summary>
        /// The magnifier shows only while the field has focus. Filtering happens on every change,
        /// while the label refresh is debounced by 0.2 s.
        /// </summary>
        public void OnClickSearchChange()
        {
            magnifierSprite.gameObject.SetActive(searchInput.isFocused);
            RefeashUserItemFilter();
            CancelInvoke("RefreshUserItemTypeShow");
            Invoke("RefreshUserItemTypeShow", 0.2f);

        }

        /// <summary>
        /// Among active items in sibling order, only the first item for each trimmed label text
        /// keeps text1Label visible. For example, sorted labels "A", "A", "B" leave the first and
        /// third visible.
        /// </summary>
        public void RefreshUserItemTypeShow()
        {
            Dictionary<string, Text> dictTxt=new Dictionary<string, Text>();
            foreach (Transform child in userGrid.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Text temp = child.gameObject.GetComponent<UserItem>().text1Label;
                    temp.gameObject.SetActive(false);
                    string key= temp.text.Trim();
                    if(!dictTxt.ContainsKey(key))
                    {
                    dictTxt.Add(key, temp);
                    temp.gameObject.SetActive(true);
                    }
                }
            }

            mainScroolbar.value = 1.0f;
        }

        public void OnClickSearchSubmit()
        {
            RefeashUserItemFilter();
        }

        /// <summary>
        /// Prompt 5007 asks first. Its callback saves the user data before quitting.
        /// </summary>
        public void OnClickApplictionQuit()
        {
            Singleton<PromptManager>.Instance.ShowPrompt(5007, OnClickOkButtonCallback, null, null);
        }

        private IEnumerator OnClickOkButtonCallback(object o)
        {
            Singleton<DataManager>.Instance.SaveUserData();
            Application.Quit();
            yield break;
        }

        /** Functions End */
    }

}
