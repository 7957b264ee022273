/*
 * Sends the client's login, user list and swing records to the server as WWW form posts. Each
 * public method starts a coroutine through Common.StartCoroutine and reports its result through a
 * CoroutineParam. Every request goes through Post and Post_impl, which put the response text (or
 * bytes) into param.param, or the string "-1" on a network error, so callers check for that value
 * before parsing JSON. Login stores the returned token and coach ID in DataManager, and the upload
 * methods read that token back for their "token" field, so they rely on an earlier successful
 * login to have set it. The latest request is kept in progressWWW, and update copies its progress
 * into progress on each update callback.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Client.MiniJson.Extension;
using Client.Utils;
using MiniJSON;
using Client.Build;
using zalroVex;
using zalroVex.Data;
using System.Collections;

public class WebAccessManager : MonoSingleton<WebAccessManager>, UpdateComponent
{
    #region [进度]
    public float progress = 0.0F;
    /// <summary>
    /// The most recent WWW started by either Post_impl. A new post replaces it, so when requests
    /// overlap, progress follows only the newest one.
    /// </summary>
    public WWW progressWWW = null;
    #endregion

    public WebAccessManager()
    {
        // Registers with UpdateComponentManager under UPDATE_SPACE.SECOND so that update can poll
        // progressWWW; the finalizer below removes the registration.
        Singleton<UpdateComponentManager>.Instance.addAlwayUpdateComponet(this, UPDATE_SPACE.SECOND);
    }

    ~WebAccessManager()
    {
        Singleton<UpdateComponentManager>.Instance.delUpdateComponent(this);
    }

    public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
    {
        // Copying stops once the request is done, so progress holds the value from the last
        // callback before completion.
        if (progressWWW != null && !progressWWW.isDone)
        {
            progress = progressWWW.progress;
        }
    }


    /// <summary>
    /// 登录服务
    /// </summary>
    public Coroutine UserLogin(string email, string password, CoroutineParam param)
    {
        // Returns the Coroutine so a caller can yield on it; the outcome arrives in param.param as
        // 1 for a successful login or -1 otherwise.
        return Common.StartCoroutine(UserLogin_impl(email, password, param));
    }

    public IEnumerator UserLogin_impl(string email, string password, CoroutineParam param)
    {
        // Starts at the failure value -1, and only a response with status 1 changes it to 1, so
        // network errors and rejected logins both leave -1.
        param.param = -1;

        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("email", email);
        _dic.Add("password", password);
        _dic.Add("deviceInfo", UnityEngine.SystemInfo.deviceUniqueIdentifier);

        CoroutineParam loginParam = new CoroutineParam();

        yield return Post(UrlConfig.LoginUrl, _dic, null, null, loginParam);

        // Post writes the string "-1" on a network error, so comparing the response text with
        // (-1).ToString() separates a failed request from a real JSON body.
        string loginResultText = loginParam.param.ToString();
        if (!loginResultText.Equals(((int)-1).ToString()))
        {
            Dictionary<string, object> loginResultJson = Json.Deserialize(loginResultText) as Dictionary<string, object>;

            // A status of 1 means success; coachID and token are read from the same JSON object.
            int Status = JsonHelper.GetInteger(loginResultJson, "status");
            string coachID = JsonHelper.GetString(loginResultJson, "coachID");
            string token = JsonHelper.GetString(loginResultJson, "token");

            // The token itself is never logged: the message shows "***" when a token is present
            // and an empty string when it is absent.
            Debug.LogError(string.Format("Status :{0}  CoachID:{1} ToKen{2} ", Status, coachID, string.IsNullOrEmpty(token) ? string.Empty : "***"));

            if (Status == 1)
            {
                MonoSingleton<LogManager>.Instance.error("{0} login success.", email);
                param.param = 1;

                // Users are keyed by email, so a first login for this email creates and registers
                // a new UserInfo before it becomes the current user.
                UserInfo _userInfo = Singleton<DataManager>.Instance.usersData.GetUserInfoByID(email);
                if (_userInfo == null)
                {
                    _userInfo = new UserInfo();
                    _userInfo.userBaseInfo.email = email;

                    Singleton<DataManager>.Instance.usersData.AddUser(_userInfo);
                }
                // CurrentUserID must be set before the lines below, because they reach the record
                // just selected or created through CurrentUser.
                Singleton<DataManager>.Instance.usersData.CurrentUserID = email;
                Singleton<DataManager>.Instance.usersData.CurrentUser.userBaseInfo.email
                    = email;
                Singleton<DataManager>.Instance.usersData.CurrentUser.userBaseInfo.coachID
                    = coachID;
                Singleton<DataManager>.Instance.usersData.CurrentUser.userBaseInfo.userType
                        = UserType.Coach;
                Singleton<DataManager>.Instance.usersData.CurrentUser.userBaseInfo.syncVersion.state
                    = SyncDataProcesState.SYNC;

                // UpLoadUserData and UpLoadData send this stored token in their "token" field.
                Singleton<DataManager>.Instance.userToken = token;
                CoroutineParam parm = new CoroutineParam();

                // The login coroutine waits for the user list upload to finish before it ends; the
                // upload's result in parm is not checked and does not change param.
                yield return UpLoadUserData(parm);
            }
            else
            {
                MonoSingleton<LogManager>.Instance.error("{0} login fail.", email);
            }
        }
    }


    /// <summary>
    /// 把用户信息上传服务器
    /// </summary>
    public Coroutine UpLoadUserData(CoroutineParam param)
    {
        return Common.StartCoroutine(UpLoadUserData_impl(param));
    }

    public IEnumerator UpLoadUserData_impl(CoroutineParam param)
    {
        // Stays -1 unless the check request returns without a network error, in which case it
        // becomes 1; the response body is not parsed.
        param.param = -1;

        List<UserInfo> userlist = Singleton<DataManager>.Instance.usersData.userList;
        string coachID = Singleton<DataManager>.Instance.usersData.CurrentUser.userBaseInfo.coachID;

        // Only users of the current coach whose sync state is ADD, EDIT or DELETE are sent. For
        // example, with three users of this coach in states ADD, SYNC and DELETE, two are
        // serialized.
        List<UserInfo> _tempUserList = new List<UserInfo>();
        for (int i = 0; i < userlist.Count; i++)
        {
            if (userlist[i].userBaseInfo.coachID.Equals(coachID))
            {
                switch (userlist[i].syncVersion.state)
                {
                    case SyncDataProcesState.ADD:
                    case SyncDataProcesState.EDIT:
                    case SyncDataProcesState.DELETE:
                        {
                            _tempUserList.Add(userlist[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Each pending user is serialized with ClientConfig.DataVersionCode, and the list becomes
        // one JSON array in the jsonData field; with no pending users, an empty array is still
        // posted.
        List<Dictionary<string, object>> _synVersionObjectList
             = _tempUserList.Select(f =>
             {
                 return f.Serialize(ClientConfig.DataVersionCode);
             }).ToList();

        string jsonDatastring = Json.Serialize(_synVersionObjectList);
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        UserInfo currentUser = Singleton<DataManager>.Instance.usersData.CurrentUser;
        _dic.Add("token", Singleton<DataManager>.Instance.userToken);
        _dic.Add("jsonData", jsonDatastring);

        CoroutineParam checkUserResultParam = new CoroutineParam();
        yield return Post(UrlConfig.UserDataCheckUrl, _dic, null, null, checkUserResultParam);

        // Checks the raw param object against the same "-1" value used in login.
        if (!checkUserResultParam.param.Equals(((int)-1).ToString()))
        {
            string checkResultText = (string)checkUserResultParam.param;
            param.param = 1;
        }
    }

    /// <summary>
    /// 把挥杆数据上传服务器
    /// </summary>
    public Coroutine UpLoadData(SyncObject syncObject, CoroutineParam param)
    {
        // Returns the Coroutine. For swing data, param.param ends as 1 if at least one part upload
        // got a response without a network error, and -1 if none did.
        return Common.StartCoroutine(UpLoadData_impl(syncObject, param));
    }

    private IEnumerator UpLoadData_impl(SyncObject syncObject, CoroutineParam param)
    {
        // Only SwingData objects are processed; for any other data type, param.param is not
        // touched.
        if (syncObject.dataSourceType == SyncDataType.SwingData)
        {
            HitConfigData _configObject = (HitConfigData)syncObject.content;

            param.param = -1;

            Dictionary<string, string> check_dic = new Dictionary<string, string>();
            check_dic.Add("token", Singleton<DataManager>.Instance.userToken);
            // A check request first sends the local record's serialized JSON. The server replies
            // with its own view of the record, and the sync states in that reply decide which
            // parts are uploaded below.
            Dictionary<string, object> jsonData = _configObject.Serialize(ClientConfig.DataVersionCode);
            string JsonDataString = string.Empty;
            if (jsonData != null)
            {
                JsonDataString = Json.Serialize(jsonData);
            }
            check_dic.Add("jsonData", JsonDataString);

            CoroutineParam checkParam = new CoroutineParam();
            yield return Post(UrlConfig.UpLoadSwingDataCheckUrl, check_dic, null, null, checkParam);

            Debug.LogError("send swingMapping:\n" + JsonDataString);

            if (!checkParam.param.ToString().Equals(((int)-1).ToString()))
            {
                string upLoadCheckResultText = (string)checkParam.param;
                Dictionary<string, object> upLoadCheckResultOjbect =
                       Json.Deserialize(upLoadCheckResultText) as Dictionary<string, object>;

                // The reply carries its own DataVersionCode, which is passed to the HitConfigData
                // constructor so the reply is parsed with the matching format.
                int vercode = JsonHelper.GetInteger(upLoadCheckResultOjbect, "DataVersionCode");
                HitConfigData _checkHitConfigData = new HitConfigData(upLoadCheckResultOjbect, vercode);

                SyncVersion swingVersion = _checkHitConfigData.swingVersion;
                List<SyncVersion> commentVersionList = _checkHitConfigData.commentVersionList;
                SyncVersion snapShotVersion = _checkHitConfigData.snapShotVersion;
                List<SyncVersion> snapShotVersionList = _checkHitConfigData.snapShotVersionList;


                // A part whose server-side state is SYNC or DOWN is not uploaded; any other state
                // triggers an upload of the local swing metadata and file.
                if (swingVersion.state != SyncDataProcesState.SYNC && swingVersion.state != SyncDataProcesState.DOWN)
                {
                    //swing data
                    Dictionary<string, string> upLoad_dic = new Dictionary<string, string>();
                    upLoad_dic.Add("token", Singleton<DataManager>.Instance.userToken);
                    upLoad_dic.Add("userID", _configObject.userInfo.userBaseInfo.email);
                    // The version sent here is the local _configObject's swingVersion, not the one
                    // in the server's reply.
                    upLoad_dic.Add("syncVersion", Json.Serialize(_configObject.swingVersion.Serialize(ClientConfig.DataVersionCode)));
                    upLoad_dic.Add("swingDesc", _configObject.swingDesc);
                    upLoad_dic.Add("swingGrade", Json.Serialize(_configObject.swingGrade.Serialize(ClientConfig.DataVersionCode)));
                    Dictionary<string, string> upLoadFile_dic = new Dictionary<string, string>();
                    {
                        // The swing's saved .hs file as HitConfigData names it, sent as its JSON text. If
                        // the file is missing, the request is still sent without a swingData part.
                        string fileName = _configObject.GetEncryptSwingDataFileName();
                        Debug.LogError("============2222====fileName=========" + fileName);
                        if (File.Exists(fileName))
                        {
                            string SwingData = MonoSingleton<FileManager>.Instance.ReadEncryptZipString(fileName);
                            upLoadFile_dic.Add("swingData", SwingData);
                        }
                    }
                    CoroutineParam uploadParam = new CoroutineParam();
                    // Text parts go in the data dictionary, which Post_impl adds as UTF-8 binary
                    // parts and skips when empty.
                    yield return Post(UrlConfig.UpLoadSwingDataUrl, upLoad_dic, upLoadFile_dic, null, uploadParam);
                    if (!uploadParam.param.ToString().Equals(((int)-1).ToString()))
                    {
                        string upLoadResultText = (string)uploadParam.param;
                        Dictionary<string, object> upLoadResultOjbect = Json.Deserialize(upLoadResultText) as Dictionary<string, object>;
                        int Status = JsonHelper.GetInteger(upLoadResultOjbect, "status");
                        Debug.LogError("UpLoad SwingData status:" + Status);
                        // The server status is only logged; any response without a network error
                        // counts as success for param.
                        param.param = 1;
                    }
                }
                else if (swingVersion.state == SyncDataProcesState.DOWN)
                {

                }
                //comment data
                if (commentVersionList != null && commentVersionList.Count > 0)
                {
                    // Each comment version in a pending state posts one request. The comment body
                    // comes from DataManager.ReadSwingComment for this swing and is attached as
                    // commentData, together with that item's syncVersion.
                    foreach (var item in commentVersionList)
                    {
                        if (item.state != SyncDataProcesState.SYNC && item.state != SyncDataProcesState.DOWN)
                        {
                            SwingComment _swingComent = Singleton<DataManager>.Instance
                                .ReadSwingComment(_configObject);

                            Dictionary<string, string> upLoad_dic = new Dictionary<string, string>();
                            upLoad_dic.Add("token", Singleton<DataManager>.Instance.userToken);
                            // swingSyncVersion ties the comment to the swing it belongs to.
                            upLoad_dic.Add("swingSyncVersion", Json.Serialize(_configObject.swingVersion.
                                Serialize(ClientConfig.DataVersionCode)));
                            upLoad_dic.Add("syncVersion", Json.Serialize(item.Serialize(ClientConfig.DataVersionCode)));
                            Dictionary<string, string> upLoadFile_dic = new Dictionary<string, string>();

                            string jsonDataString = Json.Serialize(_swingComent.Serialize(ClientConfig.DataVersionCode));
                            upLoadFile_dic.Add("commentData", jsonDataString);

                            CoroutineParam uploadParam = new CoroutineParam();
                            yield return Post(UrlConfig.UpLoadCommentDataUrl, upLoad_dic, upLoadFile_dic, null, uploadParam);
                            if (!uploadParam.param.ToString().Equals(((int)-1).ToString()))
                            {
                                string upLoadResultText = (string)uploadParam.param;
                                Dictionary<string, object> upLoadResultOjbect = Json.Deserialize(upLoadResultText) as Dictionary<string, object>;
                                int Status = JsonHelper.GetInteger(upLoadResultOjbect, "status");
                                Debug.LogError("UpLoad CommentData status:" + Status);
                                param.param = 1;
                            }
                        }
                        else if (item.state == SyncDataProcesState.DOWN)
                        {

                        }
                    }
                }

                //snapShot data
                if (snapShotVersionList != null && snapShotVersionList.Count > 0)
                {
                    // Each pending snapshot version is looked up by id in the swing's snapshot
                    // data. An id with no match is logged and skipped without a request.
                    foreach (var item in snapShotVersionList)
                    {
                        if (item.state != SyncDataProcesState.SYNC && item.state != SyncDataProcesState.DOWN)
                        {
                            SnapShotData _snapShotData = Singleton<DataManager>.Instance
                                .ReadSnapShotData(_configObject);
                            SnapShotObject _snapShotObject = _snapShotData.GetSnapShotObjectByID(item.id);
                            if (_snapShotObject == null)
                            {
                                Debug.LogError("_snapShotObject is null :" + item.id);
                                continue;
                            }
                            Dictionary<string, string> upLoad_dic = new Dictionary<string, string>();
                            upLoad_dic.Add("token", Singleton<DataManager>.Instance.userToken);
                            upLoad_dic.Add("swingSyncVersion", Json.Serialize(_configObject.swingVersion.
                                Serialize(ClientConfig.DataVersionCode)));
                            upLoad_dic.Add("syncVersion", Json.Serialize(item.Serialize(ClientConfig.DataVersionCode)));

                            CoroutineParam uploadParam = new CoroutineParam();
                            // The image goes in the byte[] dictionary, and Post_impl drops a
                            // zero-length array, so an empty image posts only the text fields.
                            byte[] image = Singleton<DataManager>.Instance.ReadSnapShotImage(_snapShotObject, _configObject);
                            MonoSingleton<LogManager>.Instance.error(" image byte count:{0} ", image.Length);
                            Dictionary<string, byte[]> upLoadFile_dic = new Dictionary<string, byte[]>();
                            upLoadFile_dic.Add("imageData", image);
                            yield return Post(UrlConfig.UpLoadSnapShotUrl, upLoad_dic, null, upLoadFile_dic, uploadParam);
                            if (!uploadParam.param.ToString().Equals(((int)-1).ToString()))
                            {
                                string upLoadResultText = (string)uploadParam.param;
                                Dictionary<string, object> upLoadResultOjbect = Json.Deserialize(upLoadResultText) as Dictionary<string, object>;
                                int Status = JsonHelper.GetInteger(upLoadResultOjbect, "status");
                                Debug.LogError("UpLoad SnapShot status:" + Status);
                                param.param = 1;
                            }
                        }
                        else if (item.state == SyncDataProcesState.DOWN)
                        {

                        }
                    }
                }
            }
        }
        else if (syncObject.dataSourceType == SyncDataType.ScreenData)
        {

        }
        yield break;
    }

    /// <summary>
    /// post
    /// </summary>
    public Coroutine Post(string url, Dictionary<string, string> post, Dictionary<string, string> data
        , Dictionary<string, byte[]> typedata, CoroutineParam param)
    {
        // This overload takes no ReturnDataType, and its result is the response text or "-1".
        return Common.StartCoroutine(Post_impl(url, post, data, typedata, param));
    }



    public Coroutine Post(string url, Dictionary<string, string> post, Dictionary<string, string> data
     , Dictionary<string, byte[]> typedata, ReturnDataType type, CoroutineParam param)
    {
        // This overload returns bytes or text, depending on type.
        return Common.StartCoroutine(Post_impl(url, post, data, typedata, type, param));
    }


    private IEnumerator Post_impl(string url, Dictionary<string, string> post, Dictionary<string, string> data
        , Dictionary<string, byte[]> typedata, ReturnDataType type, CoroutineParam param)
    {
        WWWForm form = null;
        // A form is created only when at least one dictionary is non-null; with none, the new
        // WWW(url) below issues a GET instead of a POST.
        if (post != null || data != null || typedata != null)
        {
            form = new WWWForm();
        }

        if (post != null)
        {
            foreach (KeyValuePair<string, string> item in post)
            {
                // Entries in post are sent as ordinary form fields; entries in data and typedata
                // become binary parts.
                form.AddField(item.Key, item.Value);
            }
        }

        if (data != null)
        {
            foreach (KeyValuePair<string, string> item in data)
            {
                // Null or empty string values are dropped rather than sent as empty parts.
                if (!string.IsNullOrEmpty(item.Value))
                {
                    var encoding = System.Text.Encoding.UTF8;
                    byte[] valueBinary = encoding.GetBytes(item.Value);
                    form.AddBinaryData(item.Key, valueBinary);
                }
            }
        }
        if (typedata != null)
        {
            foreach (var item in typedata)
            {
                if (item.Value != null && item.Value.Length > 0)
                {
                    form.AddBinaryData(item.Key, item.Value);
                }
            }
        }

        Debug.LogError("Post:" + url);
        WWW www = null;
        if (form != null)
        {
            www = new WWW(url, form);
        }
        else
        {
            www = new WWW(url);
        }
        // Set before yielding, so update can sample progress while the request runs.
        progressWWW = www;
        yield return www;
        // A null or empty error counts as success. On success with a ReturnDataType other than
        // Bytes or String, param.param is left unchanged.
        if (string.IsNullOrEmpty(www.error))
        {
            if (type == ReturnDataType.Bytes)
            {
                param.param = www.bytes;
            }
            else if (type == ReturnDataType.String)
            {
                param.param = www.text;
                Debug.Log("request ok : " + www.text);
            }
        }
        else
        {
            // Failure is reported as the string "-1", the value that every caller compares
            // against.
            param.param = ((int)-1).ToString();
            Debug.LogError("error is :" + www.error);
        }
    }


    /// <summary>
    /// post
    /// </summary>
    private IEnumerator Post_impl(string url, Dictionary<string, string> post, Dictionary<string, string> data
        , Dictionary<string, byte[]> typedata, CoroutineParam param)
    {
        // This overload always builds a form, so the request is always a POST, and it loops over
        // post without a null check, so post must be non-null.
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> item in post)
        {
            form.AddField(item.Key, item.Value);
        }

        if (data != null)
        {
            foreach (KeyValuePair<string, string> item in data)
            {
                if (!string.IsNullOrEmpty(item.Value))
                {
                    var encoding = System.Text.Encoding.UTF8;
                    byte[] valueBinary = encoding.GetBytes(item.Value);
                    form.AddBinaryData(item.Key, valueBinary);
                }
            }
        }
        if (typedata != null)
        {
            foreach (var item in typedata)
            {
                if (item.Value != null && item.Value.Length > 0)
                {
                    form.AddBinaryData(item.Key, item.Value);
                }
            }
        }

        Debug.LogError("Post:" + url);
        WWW www = new WWW(url, form);
        progressWWW = www;
        yield return www;
        // Here only a null error counts as success, and the result on success is always the
        // response text.
        if (www.error != null)
        {
            param.param = ((int)-1).ToString();
            Debug.Log("error is :" + www.error);
        }
        else
        {
            param.param = www.text;
            Debug.Log("request ok : " + www.text);
        }
    }

    private IEnumerator Get(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("error is :" + www.error);
        }
        else
        {
            Debug.Log("request ok : " + www.text);
        }
    }
}
