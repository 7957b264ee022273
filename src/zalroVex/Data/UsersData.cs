using System;
using System.Collections.Generic;
using System.Linq;
using Client.MiniJson.Extension;

namespace zalroVex.Data
{
    /// <summary>
    /// All users of this device, keyed by email. CurrentUser is the signed-in user (the coach),
    /// CurrentApplyUser the one whose data is in use. A deleted user stays in userList marked
    /// DELETE until the deletion is synced, and is no longer found by id.
    /// </summary>
    [Serializable]
    public class UsersData : Json_BasicInfo
    {
        public List<UserInfo> userList = new List<UserInfo>();
        public string CurrentUserID = string.Empty;
        public string CurrentApplyUserID = string.Empty;
        public string DefalutUserID = string.Empty;

        public UsersData()
        {
        }

        public UsersData(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        public UserInfo CurrentUser
        {
            get { return GetUserInfoByID(CurrentUserID); }
        }

        /// <summary>
        /// Falls back to CurrentUser when the applied user is not (or no longer) in the list.
        /// </summary>
        public UserInfo CurrentApplyUser
        {
            get { return GetUserInfoByID(CurrentApplyUserID) ?? CurrentUser; }
            set { CurrentApplyUserID = value == null ? string.Empty : value.userBaseInfo.email; }
        }

        public UserInfo GetUserInfoByID(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            foreach (UserInfo info in userList)
            {
                if (info.userBaseInfo.email == id && info.syncVersion.state != SyncDataProcesState.DELETE)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces any entry with the same email, deleted or not.
        /// </summary>
        public void AddUser(UserInfo info)
        {
            if (info == null) return;
            userList.RemoveAll(u => u.userBaseInfo.email == info.userBaseInfo.email);
            userList.Add(info);
        }

        /// <summary>
        /// Marks the user DELETE with a new version number, as swing records are deleted. An applied
        /// user that is deleted hands over to CurrentUser.
        /// </summary>
        public void DelUser(UserInfo info)
        {
            if (info == null) return;
            UserInfo user = GetUserInfoByID(info.userBaseInfo.email) ?? info;
            user.syncVersion.IncreaseVersionNumber();
            user.syncVersion.state = SyncDataProcesState.DELETE;
            if (CurrentApplyUserID == user.userBaseInfo.email)
            {
                CurrentApplyUserID = CurrentUserID;
            }
        }

        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.SetInteger("DataVersionCode", vercode);
            dic.SetString("CurrentUserID", CurrentUserID);
            dic.SetString("CurrentApplyUserID", CurrentApplyUserID);
            dic.SetString("DefalutUserID", DefalutUserID);
            dic.Set("userList", userList.Select(u => u.Serialize(vercode)).ToList());
            return dic;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            CurrentUserID = json.GetString("CurrentUserID") ?? string.Empty;
            CurrentApplyUserID = json.GetString("CurrentApplyUserID") ?? string.Empty;
            DefalutUserID = json.GetString("DefalutUserID") ?? string.Empty;
            List<object> users = json.Get<List<object>>("userList");
            userList = users == null ? new List<UserInfo>()
                : users.Select(u => new UserInfo(u as Dictionary<string, object>, vercode)).ToList();
        }
    }
}
