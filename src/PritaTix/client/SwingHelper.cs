/*
 * Builds upload payloads for swing records and runs the HTTP requests that log in, check versions
 * and sync data with a server. UploadSwingDataSimple copies one HitConfigData into flat fields and
 * round-trips them through a string-keyed dictionary. UploadSwingDataListSimple does the same for
 * a list of them. UrlAddress composes endpoint strings from a configured root path.
 * NetSynchronization starts one coroutine per request, posts a form through WWW and hands the
 * response text or error to a callback with a NetRequestCallBack code. Login is a two-step chain:
 * the pre-login response supplies the session id and public key that the login request needs.
 */
using Client.MiniJson.Extension;
using MiniJSON;
using zalroVex;
using zalroVex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace PritaTix.client
{
    /// <summary>
    /// 上传单条数据
    /// </summary>
    public class UploadSwingDataSimple : UploadSwingData
    {
        /// <summary>
        /// Directory of the source hit record as returned by GetHitConfigDataDir; stays empty
        /// unless the HitConfigData constructor or Deserialize sets it.
        /// </summary>
        public string HitDataDir = string.Empty;

        //可选 五种类型的snapshot
        public List<string> snapshot_listType;
        /// <summary>
        /// Radar that recorded the swing; Serialize stores it as its integer value under
        /// "radartype".
        /// </summary>
        public RadarType radartype;

        //挥杆速度
        public float clubspeed;
        //挥杆速度市场区间
        public int clubspeedRegion;
        /// <summary>
        /// Like clubspeed and clubspeedRegion, trajectory is not filled by the HitConfigData
        /// constructor, so it stays 0 there unless assigned elsewhere.
        /// </summary>
        public int trajectory;

        /// <summary>
        /// Per-part flags copied from the record's synRadarData, synHitData, synSnapCount and
        /// synComment values and round-tripped through Serialize and Deserialize.
        /// </summary>
        public bool upload_swing = false;
        public bool upload_radar = false;
        public bool upload_snapshot = false;
        public bool upload_comment = false;



        /// <summary>
        /// Gives both snapshot lists empty instances so entries can be added without null checks.
        /// </summary>
        public UploadSwingDataSimple()
        {
            snapshot_list = new List<string>();
            snapshot_listType = new List<string>();
        }

        /// <summary>
        /// Flattens one hit record: copies ids, comment text, player profile enums and club data,
        /// and stores the swing grade as JSON text. It then adds one id and one type string per
        /// snapshot. The parameterless constructor does not run here, so the lists are created
        /// below if still null.
        /// </summary>
        public UploadSwingDataSimple(HitConfigData hd)
        {
            this.swing_id = hd.swingVersion.id;
            this.comment_title = hd.swingDescTitle;
            this.comment_content = hd.swingDesc;
            this.age_region = hd.userInfo.userBaseInfo.userAgeEnum;
            this.height_region = hd.userInfo.userBaseInfo.userHeightEnum;
            this.weight_region = hd.userInfo.userBaseInfo.userWeightEnum;
            this.hdcp = hd.userInfo.userBaseInfo.userHDCPEnum;
            this.first_name = hd.userInfo.userBaseInfo.firstName;
            this.last_name = hd.userInfo.userBaseInfo.lastName;
            this.gender = (int)hd.userInfo.userBaseInfo.gender;
            this.clubtype = hd.userInfo.bagInfo.GetCurrentClubNum();
            this.handtype = hd.userInfo.userBaseInfo.grasp_ClubeStyle ? 1 : 0;
            // The grade is serialized with the current DataVersionCode and kept as a JSON string,
            // not a nested object.
            this.feature_value = Json.Serialize(hd.swingGrade.Serialize(Client.Utils.ClientConfig.DataVersionCode));
            this.player_id = hd.userInfo.userBaseInfo.email;
            this.club_id = hd.userInfo.bagInfo.currentClubId;
            // Stored as a string of milliseconds since the Unix epoch in UTC; a record time of
            // 00:00:02.5 UTC on 1 January 1970 yields "2500".
            this.swingdata_createtime = DateTimeToUnixTimestamp(hd.time.ToUniversalTime()) + string.Empty;
            // radar_flg is true only for these two radar types; any other RadarType value clears
            // it.
            if (hd.radarType == RadarType.FilghtScope || hd.radarType == RadarType.TrackMan)
            {
                this.radar_flg = true;
            }
            else
            {
                this.radar_flg = false;
            }

            // Snapshot metadata comes from the DataManager singleton; each entry contributes its
            // synced id and a type string.
            SnapShotData ssd = Client.Utils.Singleton<DataManager>.Instance.ReadSnapShotData(hd);
            if (snapshot_list == null)
            {
                snapshot_list = new List<string>();
            }
            if (snapshot_listType == null)
            {
                snapshot_listType = new List<string>();
            }
            foreach (var item in ssd.snapShotList)
            {
                this.snapshot_list.Add(item.syncVersion.id);
                // The type string is the integer imageState, a comma, then the integer viewType,
                // so state 2 with view 1 becomes "2,1". It sits at the same index as its id in
                // snapshot_list.
                this.snapshot_listType.Add((int)item.imageState + "," + (int)item.viewType);
                // snapshot_num is incremented from its current value, so it grows by the number of
                // snapshots added here.
                snapshot_num++;
            }

            radartype = hd.radarType;

            this.HitDataDir = hd.GetHitConfigDataDir();

            upload_radar = hd.synRadarData;
            upload_swing = hd.synHitData;
            // The snapshot part counts as ready only once synSnapCount reaches 15: 14 gives false,
            // 15 or more gives true.
            upload_snapshot = hd.synSnapCount >= 15 ? true : false;
            upload_comment = hd.synComment;
        }

        /// <summary>
        /// Rebuilds an instance from a dictionary produced by Serialize; the lists come from the
        /// dictionary rather than from the parameterless constructor.
        /// </summary>
        public UploadSwingDataSimple(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式（毫秒）
        /// </summary>
        /// <param name="dateTime"> DateTime时间格式</param>
        /// <returns>Unix时间戳格式</returns>
        public long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The epoch takes the input's Kind; the constructor converts to universal time before
            // calling, so the result is measured from the UTC epoch.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            // Convert.ToInt64 rounds the millisecond double to a whole number, so 1.5 seconds
            // gives 1500 and times before 1970 give negative values.
            return Convert.ToInt64((dateTime - start).TotalSeconds * 1000);
        }

        /// <summary>
        /// Writes every field under a fixed key. The key names, including the capitalised
        /// "Weight_region", must match those Deserialize reads, or values are lost on the round
        /// trip. vercode is not used here.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.SetString("swing_id", swing_id);
            json.SetString("comment_title", comment_title);
            json.SetString("comment_content", comment_content);
            json.SetBoolean("radar_flg", radar_flg);
            json.SetString("feature_value", feature_value);
            json.SetString("player_id", player_id);
            json.SetString("club_id", club_id);
            json.SetInteger("snapshot_num", snapshot_num);
            json.SetInteger("clubtype", clubtype);
            json.SetInteger("handtype", handtype);
            json.SetInteger("gender", gender);
            json.SetInteger("hdcp", hdcp);
            json.SetInteger("age_region", age_region);
            json.SetInteger("height_region", height_region);
            json.SetInteger("Weight_region", weight_region);
            json.SetString("first_name", first_name);
            json.SetString("last_name", last_name);
            // Both lists are stored as list objects, not joined strings, and Deserialize reads
            // them back with GetStringList.
            json.Set("snapshot_list", snapshot_list);
            json.SetString("swingdata_createtime", swingdata_createtime);
            json.Set("snapshot_listType", snapshot_listType);
            json.SetInteger("radartype", (int)radartype);
            json.SetFloat("clubspeed", clubspeed);
            json.SetInteger("clubspeedRegion", clubspeedRegion);
            json.SetInteger("trajectory", trajectory);
            json.SetString("HitDataDir", HitDataDir);
            json.SetBoolean("upload_snapshot", upload_snapshot);
            json.SetBoolean("upload_swing", upload_swing);
            json.SetBoolean("upload_radar", upload_radar);
            json.SetBoolean("upload_comment", upload_comment);
            return json;
        }

        /// <summary>
        /// Reads the same keys Serialize writes and overwrites every field; versionCode is not
        /// consulted, and radartype is restored by casting the stored integer.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> json, int versionCode)
        {
            swing_id = json.GetString("swing_id");
            comment_title = json.GetString("comment_title");
            comment_content = json.GetString("comment_content");
            radar_flg = json.GetBoolean("radar_flg");
            feature_value = json.GetString("feature_value");
            player_id = json.GetString("player_id");
            club_id = json.GetString("club_id");
            snapshot_num = json.GetInteger("snapshot_num");
            clubtype = json.GetInteger("clubtype");
            handtype = json.GetInteger("handtype");
            gender = json.GetInteger("gender");
            first_name = json.GetString("first_name");
            last_name = json.GetString("last_name");
            hdcp = json.GetInteger("hdcp");
            age_region = json.GetInteger("age_region");
            height_region = json.GetInteger("height_region");
            weight_region = json.GetInteger("Weight_region");
            snapshot_list = json.GetStringList("snapshot_list");
            swingdata_createtime = json.GetString("swingdata_createtime");
            snapshot_listType = json.GetStringList("snapshot_listType");
            radartype = (RadarType)json.GetInteger("radartype");
            clubspeedRegion = json.GetInteger("clubspeedRegion");
            clubspeed = json.GetFloat("clubspeed");
            trajectory = json.GetInteger("trajectory");
            HitDataDir = json.GetString("HitDataDir");
            upload_swing = json.GetBoolean("upload_swing");
            upload_radar = json.GetBoolean("upload_radar");
            upload_snapshot = json.GetBoolean("upload_snapshot");
            upload_comment = json.GetBoolean("upload_comment");
        }
    }

    /// <summary>
    /// Wraps a list of single-record payloads so a batch serializes as one dictionary holding an
    /// "uploadList" array of record dictionaries.
    /// </summary>
    public class UploadSwingDataListSimple : Json_BasicInfo
    {
        //需要上传的数据列表
        public List<UploadSwingDataSimple> uploadList;

        public UploadSwingDataListSimple()
        {
            this.uploadList = new List<UploadSwingDataSimple>();
        }

        /// <summary>
        /// If the dictionary has no "uploadList" entry, uploadList is never created here and stays
        /// null.
        /// </summary>
        public UploadSwingDataListSimple(Dictionary<string, object> json, int vercode)
        {
            Deserialize(json, vercode);
        }

        /// <summary>
        /// Converts each HitConfigData, in order, into an UploadSwingDataSimple; an empty input
        /// list yields an empty uploadList.
        /// </summary>
        public UploadSwingDataListSimple(List<HitConfigData> list)
        {
            // The parameterless constructor does not run here, so the list is created before items
            // are added.
            if (uploadList == null)
            {
                uploadList = new List<UploadSwingDataSimple>();
            }
            foreach (var item in list)
            {
                var data = new UploadSwingDataSimple(item);
                uploadList.Add(data);
            }
        }

        /// <summary>
        /// Serializes each record with the same vercode; uploadList must not be null because Select
        /// is called on it directly.
        /// </summary>
        public override Dictionary<string, object> Serialize(int vercode)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            List<Dictionary<string, object>> listData = uploadList.Select(f => f.Serialize(vercode)).ToList();
            json.Set("uploadList", listData);
            return json;
        }

        public override void Deserialize(Dictionary<string, object> json, int vercode)
        {
            var listData = json.Get<List<object>>("uploadList");
            if (listData != null)
            {
                // Each element is cast to a dictionary, and one that is not a dictionary is passed
                // on as null. The new list replaces any previous one.
                uploadList = listData.Select(f => new UploadSwingDataSimple(f as Dictionary<string, object>, vercode)).ToList();
            }
        }
    }

    /// <summary>
    /// Endpoint paths built by appending action names to NetRootPath. Static initializers run in
    /// textual order, so rootPath is set before the others. Each combined string is fixed when the
    /// class initializes and does not follow later changes to rootPath.
    /// </summary>
    public class UrlAddress
    {
        public static string rootPath = Base.It.ConfigData.NetRootPath;
        public static string PreLogin = rootPath + "preLogin";
        public static string Login = rootPath + "login";
        public static string chkVersion = rootPath+"chkVersion";
        public static string syncSwingDataList = rootPath+"syncSwingDataList";
        /// <summary>
        /// The member name and the path differ: this resolves to the uploadSwingData action.
        /// </summary>
        public static string uploadSwingDataList = rootPath+"uploadSwingData";
        public static string uploadSnapshot = rootPath+"uploadSnapshot";
        public static string uploadRadarData = rootPath+"uploadRadarData";
        public static string syncUserInfo = rootPath+"syncUserInfo";
        public static string checkLogin = rootPath+"checkLogin";
        /// <summary>
        /// Activation maps to the getKey action.
        /// </summary>
        public static string Activation = rootPath+"getKey";
    }

    /// <summary>
    /// Same member names as UrlAddress but with fixed local endpoints instead of the configured
    /// root; the three upload members share one endpoint.
    /// </summary>
    public class UrlAddress1
    {
        public static string PreLogin = "http://localhost:8080/Test/Prequest.php";
        public static string Login = "http://localhost:8080/Test/login.php";
        public static string chkVersion = "http://localhost:8080/Test/chekVesion.php";
        public static string syncSwingDataList = "http://localhost:8080/Test/syncList.php";
        public static string uploadSwingDataList = "http://localhost:8080/Test/upload.php";
        public static string uploadSnapshot = "http://localhost:8080/Test/upload.php";
        public static string uploadRadarData = "http://localhost:8080/Test/upload.php";
        public static string syncUserInfo = "http://localhost:8080/Test/syncuser.php";
        public static string checkLogin = "http://localhost:8080/Test/checkLogin.php";
        public static string Activation = "http://localhost:8080/Test/Activation.php";
    }
    /// <summary>
    /// Component that runs each server request as a coroutine. It must sit on an active GameObject,
    /// because StartCoroutine is called on this instance and callbacks fire only after the WWW
    /// request finishes.
    /// </summary>
    public class NetSynchronization : MonoBehaviour
    {
        private static NetSynchronization _instances = null;
        /// <summary>
        /// Searches the scene for a NetSynchronization on first access and caches it; while none is
        /// found it returns null and searches again on the next access.
        /// </summary>
        public static NetSynchronization Instances
        {
            get
            {
                if (_instances == null)
                {
                    _instances = FindObjectOfType(typeof(NetSynchronization)) as NetSynchronization;
                }
                return _instances;
            }
        }
        public string Token { get; set; }
        /// <summary>
        /// Calls ac with true only when the checkLogin endpoint answers with exactly "true"; a
        /// network error or any other body gives false.
        /// </summary>
        public void IsNetReachable(Action<bool> ac)
        {
            StartCoroutine(IsNetReachable_IEnum(ac));
        }

        #region Activation
        public void UserActivation(string userName, string password, string sessionid, LoginCallBack callBack)
        {
            StartCoroutine(UserActivationIE(userName, password, sessionid, callBack));
        }

        /// <summary>
        /// Posts the credentials and session id with a fixed versioninfo field. On success the
        /// response bytes are decrypted and decompressed by FileManager and decoded as UTF-8 for
        /// the callback. On failure the callback gets the WWW error text.
        /// </summary>
        IEnumerator UserActivationIE(string userName, string password, string sessionid, LoginCallBack callBack)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("email", userName);
            wf.AddField("password", password);
            wf.AddField("sessionid", sessionid);
            wf.AddField("versioninfo", "Baseball");
            WWW w1 = new WWW(UrlAddress.Activation,wf);
            // Resumes once the request completes; success is judged by error being null or empty.
            yield return w1;
            if (string.IsNullOrEmpty(w1.error))
            {
                if (callBack != null)
                {
                    // Decoding runs only when a callback is set, so with a null callback the
                    // response is discarded.
                    string result = Encoding.UTF8.GetString(Client.Utils.MonoSingleton<Client.Utils.FileManager>.Instance.DecryptAndDecompress(w1.bytes));
                    callBack(result, NetRequestCallBack.userActivation_Success);
                    Debug.Log("激活登录阶段，激活返回的状态信息：" + result);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(w1.error, NetRequestCallBack.userActivation_NetError);
                }
            }
        }
        #endregion

        #region 普通登陆请求
        /// <summary>
        /// Full login: pre-login, then officialLogin with the current user's email, since the email
        /// argument defaults to empty.
        /// </summary>
        public void userLogin(LoginCallBack callback)
        {

            StartCoroutine(preLogin(callback));
        }

        /// <summary>
        /// Same chain, but logs in with the given email; an empty string falls back to the current
        /// user's email.
        /// </summary>
        public void userLogin(LoginCallBack callback, string email)
        {
            StartCoroutine(preLogin(callback, email));
        }

        /// <summary>
        /// Runs only the pre-login request and hands its response text to the callback without
        /// starting the login request.
        /// </summary>
        public void UserPreLogin(LoginCallBack callback)
        {

            StartCoroutine(preLoginOnly(callback));
        }

        #endregion

        #region 网络请求获取版本更新信息
        /// <summary>
        /// 版本检查请求
        /// </summary>
        public void chkVersion_DirectLoad(chkVersionCallBack_DirectLoad callBack)
        {
            // Sends the version and type configured in NetConfigData.
            StartCoroutine(chkVersion_DirectLoad(Base.It.NetConfigData.zalrovex_version, Base.It.NetConfigData.zalrovex_type, callBack));
        }

        /// <summary>
        /// Posts sw_version and os_type. A non-null WWW error goes to the callback with
        /// ChkVersionError; otherwise the raw response text goes with ChkVersionSuccess.
        /// </summary>
        IEnumerator chkVersion_DirectLoad(string sw_version, string os_type, chkVersionCallBack_DirectLoad callBack)
        {
            WWWForm wfChk = new WWWForm();
            wfChk.AddField("sw_version", sw_version);
            wfChk.AddField("os_type", os_type);
            Debug.Log("UrlAddress.chkVersion==" + UrlAddress.chkVersion);
            WWW wChk = new WWW(UrlAddress.chkVersion, wfChk);
            yield return wChk;
            if (wChk.error != null)
            {
                if (callBack != null)
                {
                    callBack(wChk.error, NetRequestCallBack.ChkVersionError);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(wChk.text, NetRequestCallBack.ChkVersionSuccess);
                }
            }
        }


        /// <summary>
        /// 版本检查请求
        /// </summary>
        public void chkVersion(chkVersionCallBack callBack,bool isOpenWnd,bool isNeenDirectDownLoad)
        {
            Debug.Log("Base.It.NetConfigData.zalrovex_version=" + Base.It.NetConfigData.zalrovex_version);

            Debug.Log("Base.It.NetConfigData.zalrovex_type=" + Base.It.NetConfigData.zalrovex_type);
            StartCoroutine(chkVersion(Base.It.NetConfigData.zalrovex_version, Base.It.NetConfigData.zalrovex_type, callBack, isOpenWnd, isNeenDirectDownLoad));
        }

        /// <summary>
        /// Same request as chkVersion_DirectLoad; isOpenWnd and isNeenDirectDownLoad are not used
        /// here and are only handed back to the callback unchanged.
        /// </summary>
        IEnumerator chkVersion(string sw_version, string os_type, chkVersionCallBack callBack, bool isOpenWnd, bool isNeenDirectDownLoad)
        {
            WWWForm wfChk = new WWWForm();
            wfChk.AddField("sw_version", sw_version);
            wfChk.AddField("os_type", os_type);
            Debug.Log("检查版本时：发送的数据：sw_version:" + sw_version + "    os_type:" + os_type);
            WWW wChk = new WWW(UrlAddress.chkVersion, wfChk);
            yield return wChk;
            if (wChk.error != null)
            {
                if (callBack != null)
                {
                    callBack(wChk.error, NetRequestCallBack.ChkVersionError,isOpenWnd,isNeenDirectDownLoad);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(wChk.text, NetRequestCallBack.ChkVersionSuccess,isOpenWnd,isNeenDirectDownLoad);
                }
            }
        }
        #endregion



        #region syncSwingDataList
        /// <summary>
        /// 挥杆数据列表同步请求
        /// </summary>
        public void syncSwingDataList(string token,List<HitConfigData> _swingDataList,syncSwingDataListCallbak callback)
        {
            // Builds the payload with UploadSwingDataList, not the Simple variant defined above.
            UploadSwingDataList dataList = new UploadSwingDataList(_swingDataList);

            Dictionary<string, object> json = dataList.Serialize(Client.Utils.ClientConfig.DataVersionCode);

            string data = string.Empty;
            if (json != null)
            {
                data = Json.Serialize(json);
                // Keeps only the text from the first '[' to the last ']', dropping the enclosing
                // object. For {"k":[1,2]}, indexh is 5, indext is 9 and lenth2 is 5, giving [1,2].
                // The text must contain both brackets.
                int indexh = data.IndexOf('[');
                int indext = data.LastIndexOf(']');
                int length = data.Length;
                int lenth2 = indext - indexh + 1;
                data = data.Substring(indexh, lenth2);
                // The trimmed list text is logged only when BgNetManagerSimple.DebugMode is 0.
                if (BgNetManagerSimple.DebugMode == 0)
                {
                    Debug.Log("syncListupload----" + data.ToString());
                }
                StartCoroutine(syncSwingDataList_IEnum(token, data, callback));
            }
            else
            {
                // A null dictionary from Serialize is reported to the callback as
                // synSwingDataList_DataNull, and no request is sent.
                if (callback != null)
                {
                    callback("错误提示：数据列表检查阶段,将hitCongfigData列表转换过程出现错误", NetRequestCallBack.synSwingDataList_DataNull);
                }
            }
        }
        #endregion

        #region userInfoSyc
        /// <summary>
        /// 同步球友信息
        /// </summary>
        public void syncUserinfo(string token, syncUserInfoListCallback callBack)
        {
            // Sends the whole UsersData held by DataManager, serialized with the current
            // DataVersionCode, as one JSON string.
            UsersData userinfo = Client.Utils.Singleton<DataManager>.Instance.usersData;
            Dictionary<string, object> userinfoSerial = userinfo.Serialize(Client.Utils.ClientConfig.DataVersionCode);
            string data = Json.Serialize(userinfoSerial);
            StartCoroutine(synUserDataList_IEnum(token, data, callBack));
        }
        #endregion

        #region private
        /// <summary>
        /// Posts one constant userName field and passes the raw response text to the callback
        /// whether or not it holds sessionid and public_key.
        /// </summary>
        IEnumerator preLoginOnly(LoginCallBack callback, string email = "")
        {
            WWWForm formPreLogin = new WWWForm();
            formPreLogin.AddField("userName", "userName");
            WWW wPreLogin = new WWW(UrlAddress.PreLogin, formPreLogin);
            yield return wPreLogin;
            if (wPreLogin.error != null)
            {
                if (BgNetManagerSimple.DebugMode == 0)
                {
                    Debug.Log(wPreLogin.error + "----");
                }
                if (callback != null)
                {
                    callback(wPreLogin.error, NetRequestCallBack.preLoginError);
                }
            }
            else
            {
                if (BgNetManagerSimple.DebugMode == 0)
                {
                    Debug.Log(wPreLogin.text + "-11111111---");
                }
                string sessionID = string.Empty;
                // The response must parse to a JSON object for the key checks below to run.
                Dictionary<string, object> Tokens = Json.Deserialize(wPreLogin.text) as Dictionary<string, object>;
                if (Tokens.ContainsKey("sessionid") && Tokens.ContainsKey("public_key"))
                {
                    if (callback != null)
                    {
                        callback(wPreLogin.text, NetRequestCallBack.preLoginError);
                    }
                }
                else
                {
                    Debug.Log("预登陆阶段，出现错误，错误原因，返回字符串格式错误" + wPreLogin.text);
                    if (callback != null)
                    {
                        callback(wPreLogin.text, NetRequestCallBack.preLoginError);
                    }
                }
            }

        }

        /// <summary>
        /// First login step. A response containing both sessionid and public_key starts
        /// officialLogin with them. A network error, or a response lacking either key, goes to the
        /// callback as preLoginError.
        /// </summary>
        IEnumerator preLogin(LoginCallBack callback, string email = "")
        {
            WWWForm formPreLogin = new WWWForm();
            formPreLogin.AddField("userName", "userName");
            WWW wPreLogin = new WWW(UrlAddress.PreLogin, formPreLogin);
            yield return wPreLogin;
            if (wPreLogin.error != null)
            {
                if (BgNetManagerSimple.DebugMode == 0)
                {
                    Debug.Log(wPreLogin.error + "----");
                }
                if (callback != null)
                {
                    callback(wPreLogin.error, NetRequestCallBack.preLoginError);
                }
            }
            else
            {
                if (BgNetManagerSimple.DebugMode == 0)
                {
                    Debug.Log(wPreLogin.text + "-11111111---");
                }
                string sessionID = string.Empty;
                Dictionary<string, object> Tokens = Json.Deserialize(wPreLogin.text) as Dictionary<string, object>;
                if (Tokens.ContainsKey("sessionid") && Tokens.ContainsKey("public_key"))
                {
                    // officialLogin runs as a separate coroutine, so this one ends here and the
                    // callback is invoked later by that coroutine.
                    StartCoroutine(officialLogin(Tokens["sessionid"].ToString(), Tokens["public_key"].ToString(), callback,email));
                }
                else
                {
                    Debug.Log("预登陆阶段，出现错误，错误原因，返回字符串格式错误" + wPreLogin.text);
                    if (callback != null)
                    {
                        callback(wPreLogin.text, NetRequestCallBack.preLoginError);
                    }
                }
            }
        }

        IEnumerator officialLogin(string sessionID, string public_key, LoginCallBack callback, string email = "")
        {
            // An empty email means the current user held by DataManager.
            if (email == string.Empty)
            {
                email = Client.Utils.Singleton<DataManager>.Instance.CurrentUser.userBaseInfo.email;
            }
            // The email is RSA-encrypted with the public key returned by the pre-login step before
            // it is posted.
            string emailEncryptStr = BgNetManagerSimple.Instances.getRSACryStr(email, public_key);
            string os_name = "zalroVexPro";
            string os_version = Client.Utils.ClientConfig.NetVesrion.ToString();
            string os_Type = "wintablet";
            // The device's unique identifier is sent in the mac field.
            string macAd = SystemInfo.deviceUniqueIdentifier;
            WWWForm wfLogin = new WWWForm();
            wfLogin.AddField("email", emailEncryptStr);
            wfLogin.AddField("sessionid", sessionID);
            wfLogin.AddField("os_name", os_name);
            wfLogin.AddField("os_version", os_version);
            wfLogin.AddField("os_type", os_Type);
            wfLogin.AddField("mac", macAd);

            // security_key is added only when a BgNetManagerSimple instance exists; otherwise the
            // form is sent without it.
            if (BgNetManagerSimple.Instances != null)
            {
                wfLogin.AddField("security_key", BgNetManagerSimple.Instances.security_key);
            }
            else
            {
                if (BgNetManagerSimple.Instances != null)
                {
                     wfLogin.AddField("security_key", BgNetManagerSimple.Instances.security_key);
                }
            }
            WWW wLogin = new WWW(UrlAddress.Login, wfLogin);
            yield return wLogin;
            // Success here means only that the HTTP request completed; the callback receives the
            // login response text with LoginSuccess for the caller to parse.
            if (wLogin.error != null)
            {
                if (callback != null)
                {
                    callback(wLogin.error, NetRequestCallBack.LoginError);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(wLogin.text, NetRequestCallBack.LoginSuccess);
                }
            }
        }

        /// <summary>
        /// Posts the token and the bracketed array text as jsonData. The callback is called on both
        /// paths without a null check, so it must be supplied.
        /// </summary>
        IEnumerator syncSwingDataList_IEnum(string token, string data, syncSwingDataListCallbak callBack)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("token", token);
            wf.AddField("jsonData", data);
            WWW w1 = new WWW(UrlAddress.syncSwingDataList, wf);
            yield return w1;
            if (w1.error != null)
            {
                callBack(w1.error, NetRequestCallBack.synSwingDataList_Error);
            }
            else
            {
                callBack(w1.text, NetRequestCallBack.synSwingDataList_Success);
            }
        }


        /// <summary>
        /// Posts the token and the serialized user data as "data", logging the payload first when
        /// DebugMode is 0.
        /// </summary>
        IEnumerator synUserDataList_IEnum(string token, string data, syncUserInfoListCallback callBack)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("token", token);
            wf.AddField("data", data);
            if (BgNetManagerSimple.DebugMode == 0)
            {
                Debug.Log(data + "   ----");
            }
            WWW w1 = new WWW(UrlAddress.syncUserInfo, wf);
            yield return w1;

            if (w1.error != null)
            {
                if (callBack != null)
                {
                    callBack(w1.error,NetRequestCallBack.syncUserInfo_Error);
                }
            }
            else
            {
                // Unlike the error branch, success calls callBack without a null check, so a
                // callback must be supplied.
                callBack(w1.text,NetRequestCallBack.syncUserInfo_Success);
            }

        }



        /// <summary>
        /// Connectivity probe that posts a fixed Test field to checkLogin and judges the answer by
        /// its body text.
        /// </summary>
        IEnumerator IsNetReachable_IEnum(Action<bool> ac)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("Test", "Test");
            WWW w1 = new WWW(UrlAddress.checkLogin, wf);
            yield return w1;
            if (w1.error != null)
            {
                ac(false);
                Debug.Log("检查网络联通性时出现错误：" + w1.error);
            }
            else
            {
                Debug.Log("检查网络联通性时：" + w1.text);
                if (w1.text == "true")
                {
                    ac(true);
                }
                else
                {
                    ac(false);
                }
            }
        }




        #endregion


        #region testRSAKey

        /// <summary>
        /// Generates a fresh RSA key pair and exports the private and public parameters as XML. It
        /// encrypts a fixed UTF-8 phrase with the public key, decrypts it with the private key and
        /// logs each step; the decrypted text should equal the input.
        /// </summary>
        public void testGeneratePubKey()
        {
            System.Security.Cryptography.RSACryptoServiceProvider rsaObject = new System.Security.Cryptography.RSACryptoServiceProvider();

            var priAndPub = new string[2];
            priAndPub[0] = rsaObject.ToXmlString(true);
            priAndPub[1] = rsaObject.ToXmlString(false);

            Debug.Log(priAndPub[0].ToString());
            Debug.Log(priAndPub[1].ToString());

            Byte[] plaintext = Encoding.UTF8.GetBytes("RAS 加密解密");
            rsaObject.FromXmlString(priAndPub[1]);
            // false selects PKCS#1 v1.5 padding instead of OAEP; the Decrypt call below uses the
            // same setting.
            Byte[] ciphertext = rsaObject.Encrypt(plaintext, false);
            string encryptStr = Encoding.UTF8.GetString(ciphertext);
            rsaObject.FromXmlString(priAndPub[0]); //设置为公私钥配对的私钥
            Byte[] decrypted = rsaObject.Decrypt(ciphertext, false);
            Debug.Log(Encoding.UTF8.GetString(decrypted));
        }

        #endregion
    }
}
