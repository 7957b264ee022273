using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Client.MiniJson.Extension;
using Client.Utils;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using zalroVex;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace PritaTix.client
{
    /// <summary>
    /// Background work against web service B (NetSynchronization): keeps the activation key and its
    /// expiry (SecurityKey.sk), logs in with it, syncs the users and checks for and downloads
    /// software updates. Without a key, or with an expired one, the activation window opens and
    /// nothing else starts.
    /// </summary>
    public class BgNetManagerSimple : MonoBehaviour
    {
        private static BgNetManagerSimple _instances = null;
        public static BgNetManagerSimple Instances
        {
            get
            {
                if (_instances == null)
                {
                    _instances = FindObjectOfType(typeof(BgNetManagerSimple)) as BgNetManagerSimple;
                }
                return _instances;
            }
        }

        /// <summary>
        /// 0 writes the request logs.
        /// </summary>
        public static int DebugMode = 0;

        public string security_key = string.Empty;
        private DateTime expireTime = DateTime.MinValue;
        private string keyEmail = string.Empty;

        /// <summary>
        /// No update window before this time ("remind me later" adds 7 days).
        /// </summary>
        public DateTime zalroVexProUpdateDelay = DateTime.Now;

        private bool isSyncing = false;
        private Action mergeAfterSync = null;

        /// <summary>
        /// True while a key is stored and its expiry lies ahead.
        /// </summary>
        private bool IsActivated
        {
            get { return !string.IsNullOrEmpty(security_key) && DateTime.Now < expireTime; }
        }

        private NetSynchronization Net
        {
            get
            {
                NetSynchronization net = NetSynchronization.Instances;
                if (net == null)
                {
                    net = gameObject.AddComponent<NetSynchronization>();
                }
                return net;
            }
        }

        void Awake()
        {
            _instances = this;
            if (NetSynchronization.Instances == null)
            {
                gameObject.AddComponent<NetSynchronization>();
            }
            DateTime delay;
            if (!DateTime.TryParse(PlayerPrefs.GetString("zalroVexProUpdateDelay", string.Empty), out delay) || delay < DateTime.Now)
            {
                delay = DateTime.Now;
            }
            zalroVexProUpdateDelay = delay;
            ReadSK();
        }

        void Start()
        {
            if (!IsActivated)
            {
                Debug.Log("激活码不存在或已过期，打开激活界面");
                Singleton<ApplicationUI>.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_ACTIVEWND, SHOW_EFFECT.NONE, true, false);
                return;
            }
            CheckUserDataUpdateSK();
            SyncUserData();
            if (DateTime.Now >= zalroVexProUpdateDelay)
            {
                Net.chkVersion(ChkVersionCallBack, true, false);
            }
        }

        #region security key
        /// <summary>
        /// RSA (PKCS#1 v1.5) encryption of the UTF-8 text with the server's public key, as base64. The
        /// key may be .NET XML (RSAKeyValue), PEM, or base64 DER (SubjectPublicKeyInfo).
        /// </summary>
        public string getRSACryStr(string plain, string publicKey)
        {
            using (RSA rsa = RSA.Create())
            {
                string key = publicKey.Trim();
                if (key.StartsWith("<"))
                {
                    rsa.FromXmlString(key);
                }
                else if (key.StartsWith("-----"))
                {
                    rsa.ImportFromPem(key);
                }
                else
                {
                    int read;
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(key), out read);
                }
                byte[] cipher = rsa.Encrypt(Encoding.UTF8.GetBytes(plain ?? string.Empty), RSAEncryptionPadding.Pkcs1);
                return Convert.ToBase64String(cipher);
            }
        }

        /// <summary>
        /// Stores the key the activation server issued, with its account and expiry, in the key file
        /// (the form DataManager.InitialCoachUser reads) and takes it into use.
        /// </summary>
        public void ReadSKFromNet(string email, string firstName, string lastName, string securityKey, string expireTime)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetString("email", email);
            json.SetString("firstname", firstName);
            json.SetString("lastname", lastName);
            json.SetString("security_key", securityKey);
            json.SetString("expire_time", expireTime);
            MonoSingleton<FileManager>.Instance.WriteEncryptZipString(CommonVariable.SecurityKeyPath, Json.Serialize(json));
            Net.Token = string.Empty;
            ReadSK();
        }

        private void ReadSK()
        {
            string path = CommonVariable.SecurityKeyPath;
            if (!File.Exists(path))
            {
                Client.Utils.FileHelper.CopySecurityKey(path);
            }
            string data = MonoSingleton<FileManager>.Instance.ReadEncryptZipString(path);
            Dictionary<string, object> json = data == null ? null : Json.Deserialize(data) as Dictionary<string, object>;
            security_key = json == null ? string.Empty : json.GetString("security_key");
            keyEmail = json == null ? string.Empty : json.GetString("email");
            expireTime = json == null ? DateTime.MinValue : ParseExpireTime(json.GetString("expire_time"));
        }

        /// <summary>
        /// Unix time (seconds, or milliseconds when too large for seconds) or a date text; anything
        /// else counts as expired.
        /// </summary>
        private static DateTime ParseExpireTime(string text)
        {
            long number;
            DateTime time;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return DateTimeOffset.FromUnixTimeMilliseconds(number > 100000000000L ? number : number * 1000).LocalDateTime;
            }
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Makes the account the key was issued to the default coach of the user data, adding it
        /// when missing; the current users move along when they were the old default.
        /// </summary>
        public void CheckUserDataUpdateSK()
        {
            string email = string.Empty, firstName = string.Empty, lastName = string.Empty;
            DataManager dataManager = Singleton<DataManager>.Instance;
            dataManager.InitialCoachUser(ref email, ref firstName, ref lastName);
            UsersData users = dataManager.usersData;
            if (string.IsNullOrEmpty(email) || users == null || users.DefalutUserID == email && users.GetUserInfoByID(email) != null)
            {
                return;
            }
            if (users.GetUserInfoByID(email) == null)
            {
                UserInfo coach = new UserInfo();
                coach.userBaseInfo.email = email;
                coach.userBaseInfo.coachID = email;
                coach.userBaseInfo.firstName = firstName;
                coach.userBaseInfo.lastName = lastName;
                coach.userBaseInfo.userType = UserType.Coach;
                coach.bagInfo.CreateDefaultClubs();
                coach.bagInfo.setCurrentClubByClubNum(1);
                users.AddUser(coach);
            }
            string oldID = users.DefalutUserID;
            users.DefalutUserID = email;
            if (users.CurrentUserID == oldID || users.CurrentUser == null)
            {
                users.CurrentUserID = email;
            }
            if (users.CurrentApplyUserID == oldID)
            {
                users.CurrentApplyUserID = email;
            }
            dataManager.SaveUserData();
        }
        #endregion

        #region users
        /// <summary>
        /// Logs in when there is no token yet, then sends the users; the server's answer is kept in
        /// userData.txt.sync until mergeUserData takes it in.
        /// </summary>
        public void SyncUserData()
        {
            if (isSyncing)
            {
                return;
            }
            isSyncing = true;
            Login(ok =>
            {
                if (ok)
                {
                    Net.syncUserinfo(Net.Token, SyncUserInfoCallBack);
                }
                else
                {
                    EndSync();
                }
            });
        }

        private void SyncUserInfoCallBack(string msg, NetRequestCallBack result)
        {
            if (result == NetRequestCallBack.syncUserInfo_Success)
            {
                MonoSingleton<FileManager>.Instance.WriteEncryptZipString(CommonVariable.UserDataSynPath, msg);
            }
            else
            {
                Debug.Log("同步用户数据失败：" + msg);
                Net.Token = string.Empty;
            }
            EndSync();
        }

        private void EndSync()
        {
            isSyncing = false;
            Action after = mergeAfterSync;
            mergeAfterSync = null;
            if (after != null)
            {
                mergeUserData(after);
            }
        }

        /// <summary>
        /// Takes the users the server sent in (newer versions win, equal versions become SYNC, users
        /// only the server has are added), saves, then calls callBack; during a sync it waits for it.
        /// </summary>
        public void mergeUserData(Action callBack)
        {
            if (isSyncing)
            {
                mergeAfterSync += callBack;
                return;
            }
            string text = MonoSingleton<FileManager>.Instance.ReadEncryptZipString(CommonVariable.UserDataSynPath);
            if (text != null)
            {
                File.Delete(CommonVariable.UserDataSynPath);
                MergeUsers(Json.Deserialize(text));
            }
            if (callBack != null)
            {
                callBack();
            }
        }

        private void MergeUsers(object json)
        {
            Dictionary<string, object> dic = json as Dictionary<string, object>;
            List<object> list = dic != null ? dic.Get<List<object>>("userList") : json as List<object>;
            UsersData users = Singleton<DataManager>.Instance.usersData;
            if (list == null || users == null)
            {
                return;
            }
            int vercode = dic != null && dic.ContainsKey("DataVersionCode") ? dic.GetInteger("DataVersionCode") : ClientConfig.DataVersionCode;
            foreach (object item in list)
            {
                Dictionary<string, object> userJson = item as Dictionary<string, object>;
                if (userJson == null)
                {
                    continue;
                }
                UserInfo remote = new UserInfo(userJson, vercode);
                UserInfo local = users.userList.Find(u => u.userBaseInfo.email == remote.userBaseInfo.email);
                if (local == null)
                {
                    if (remote.syncVersion.state != SyncDataProcesState.DELETE)
                    {
                        users.userList.Add(remote);
                    }
                }
                else if (remote.syncVersion.versionNumber > local.syncVersion.versionNumber)
                {
                    local.userBaseInfo = remote.userBaseInfo;
                    local.bodyInfo = remote.bodyInfo;
                    local.bagInfo = remote.bagInfo;
                }
                else if (remote.syncVersion.versionNumber == local.syncVersion.versionNumber && local.syncVersion.state != SyncDataProcesState.DELETE)
                {
                    local.syncVersion.state = SyncDataProcesState.SYNC;
                }
            }
            Singleton<DataManager>.Instance.SaveUserData();
        }

        /// <summary>
        /// Login of web service B with the key's account; the reply's "token" is kept for the
        /// requests that follow.
        /// </summary>
        private void Login(Action<bool> done)
        {
            if (!string.IsNullOrEmpty(Net.Token))
            {
                done(true);
                return;
            }
            Net.userLogin((msg, result) =>
            {
                Dictionary<string, object> json = result == NetRequestCallBack.LoginSuccess ? Json.Deserialize(msg) as Dictionary<string, object> : null;
                string token = json == null ? string.Empty : json.GetString("token");
                if (string.IsNullOrEmpty(token))
                {
                    Debug.Log("登录失败：" + msg);
                }
                Net.Token = token;
                done(!string.IsNullOrEmpty(token));
            }, keyEmail ?? string.Empty);
        }
        #endregion

        #region software update
        /// <summary>
        /// A chkVersion reply names a newer version by "url" (the installer), "version_name" and
        /// "version_info" (lines separated by "EOF"); no url means up to date.
        /// </summary>
        private static bool ReadNewVersion(string msg, out string url, out string name, out string info)
        {
            Dictionary<string, object> json = Json.Deserialize(msg ?? string.Empty) as Dictionary<string, object>;
            url = json == null ? string.Empty : json.GetString("url");
            name = json == null ? string.Empty : json.GetString("version_name");
            info = json == null ? string.Empty : json.GetString("version_info");
            return !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(name);
        }

        private void ChkVersionCallBack(string msg, NetRequestCallBack result, bool isOpenWnd, bool isNeenDirectDownLoad)
        {
            string url, name, info;
            if (result != NetRequestCallBack.ChkVersionSuccess || !isOpenWnd || !ReadNewVersion(msg, out url, out name, out info))
            {
                return;
            }
            SoftwareUpdate window = Singleton<ApplicationUI>.Instance.openWindowObject<SoftwareUpdate>(WINDOWOBJECT_TYPE.IP_UPDATESOFTWARE, SHOW_EFFECT.ZOOM, true, false);
            if (isNeenDirectDownLoad)
            {
                window.setContetnDirectDownLoad(url, info, name);
            }
            else
            {
                window.setContent(url, info, name);
            }
        }

        /// <summary>
        /// Asks for the newest version and lets SoftWareUpdateComment download it.
        /// </summary>
        public void CheckVersion_DirectLoad()
        {
            Net.chkVersion_DirectLoad((msg, result) =>
            {
                SoftWareUpdateComment comment = SoftWareUpdateComment.Instances;
                string url, name, info;
                if (comment == null)
                {
                    return;
                }
                if (result == NetRequestCallBack.ChkVersionSuccess && ReadNewVersion(msg, out url, out name, out info))
                {
                    comment.LoadUpadateSoftWareProscenium(url, CommonVariable.UpdatestzalroVexProPath, name);
                    return;
                }
                Singleton<PromptManager>.Instance.ShowPrompt(5040);
                comment.OperationBtn.transform.Find("Text").GetComponent<Text>().text = "DownLoad";
                comment.updatePhase = SoftWareUpdateComment.UpadatePhase.None;
                comment.OperationBtn.interactable = true;
            });
        }

        /// <summary>
        /// Downloads the installer in the background to dir/name.exe, so the update window later
        /// finds it in place.
        /// </summary>
        public void LoadUpadateSoftWare(string url, string dir, string name)
        {
            string path = dir + "/" + name + ".exe";
            if (string.IsNullOrEmpty(url) || File.Exists(path))
            {
                return;
            }
            StartCoroutine(LoadUpadateSoftWareIE(url, dir, path));
        }

        IEnumerator LoadUpadateSoftWareIE(string url, string dir, string path)
        {
            WWW load = new WWW(url);
            yield return load;
            if (!string.IsNullOrEmpty(load.error))
            {
                Debug.Log("后台下载安装包失败：" + load.error);
                yield break;
            }
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, load.bytes);
            PlayerPrefs.SetInt(CommonVariable.isNeedUpdateSoft, 1);
        }
        #endregion
    }
}
