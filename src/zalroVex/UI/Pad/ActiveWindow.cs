/*
 * Two Unity UI components for the pad build. ActiveWindow runs account activation: Login opens a
 * progress window and requests a pre-login. PreLoginCallBack RSA-encrypts the typed name and
 * password with the returned public key and sends the activation. UserActivationCallBack closes
 * the progress window and flips to the success or fail panel. SoftwareUpdate shows new-version
 * notes, then either downloads the installer or replays a timed fake progress when the file is
 * already on disk, and finally launches the installer and quits. Panels switch by tweening X
 * rotation between 90 degrees (edge-on, unseen) and 0.
 */
using System.Collections;
using System.Collections.Generic;
using Client.Utils;
using PritaTix.client;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MiniJSON;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// All three panels stay active at once and only their X rotation decides which one faces the
    /// viewer, so every switch turns one panel to 90 and another to 0.
    /// </summary>
    public class ActiveWindow : MonoBehaviour
    {
        //tongyi
        [SerializeField] private InputField UserNameIpt;
        [SerializeField] private InputField PassWordIpt;

        //for anim
        [SerializeField] private RectTransform ActivationLogin;

        [SerializeField] private RectTransform ActivationFail;
        [SerializeField] private RectTransform ActivationSuccess;

        //for padKeyBoard
        [SerializeField] private RectTransform MainPain;

        [SerializeField] private Image logo;
        [SerializeField] private Sprite[] sprites;

        /// <summary>
        /// Hold the values sent in the activation request; PreLoginCallBack reads them from the
        /// fields and then replaces them with their encrypted form.
        /// </summary>
        private string userName;
        private string password;

        private void Start()
        {
            // The login panel starts facing the viewer and the other two start edge-on; all three
            // are then activated so later DORotate calls can reveal them without toggling active
            // state.
            ActivationLogin.localRotation = Quaternion.Euler(0, 0, 0);
            ActivationFail.localRotation = Quaternion.Euler(90, 0, 0);
            ActivationSuccess.localRotation = Quaternion.Euler(90, 0, 0);
            ActivationLogin.gameObject.SetActive(true);
            ActivationSuccess.gameObject.SetActive(true);
            ActivationFail.gameObject.SetActive(true);
            // Only the password field gets a deselect handler, so the panel offset set by
            // SelectInput is reset when that field loses focus.
            EventTriggerListener.Get(UserNameIpt.gameObject).onSelect += SelectInput;
            EventTriggerListener.Get(PassWordIpt.gameObject).onSelect += SelectInput;
            EventTriggerListener.Get(PassWordIpt.gameObject).onDeSelect += DeSelectInput;
            // skinType is used one-based: a value of 1 selects sprites[0], while 0 or a value
            // above the array length throws here.
            logo.sprite = sprites[(int) ClientConfig.skinType - 1];
        }

        public void OnClickRest()
        {
            UserNameIpt.text = string.Empty;
            PassWordIpt.text = string.Empty;
            userName = UserNameIpt.text.Trim();
            password = PassWordIpt.text.Trim();
        }

        public void Login()
        {
            // The progress window is opened through the shared UI manager, then reparented under
            // this window at sibling index 2, so it draws above the first two children;
            // UserActivationCallBack closes it again on every reply.
            ProgressBarUI progressBar = Singleton<ApplicationUI>.Instance.openWindowObject<ProgressBarUI>(
                   WINDOWOBJECT_TYPE.PROGRESSWINDOW,
                   SHOW_EFFECT.ZOOM, true, false);
            progressBar.gameObject.transform.SetParent(transform);
            progressBar.gameObject.transform.SetSiblingIndex(2);
            NetSynchronization.Instances.UserPreLogin(PreLoginCallBack);
        }

        /// <summary>
        /// The result argument is not checked; msg must be a JSON object holding public_key and
        /// sessionid.
        /// </summary>
        public void PreLoginCallBack(string msg, PritaTix.client.NetRequestCallBack result)
        {
            try
            {
                // Field text is read again here, so edits made while the pre-login was pending are
                // included.
                userName = UserNameIpt.text.Trim();
                password = PassWordIpt.text.Trim();
                Dictionary<string, object> dic = Json.Deserialize(msg) as Dictionary<string, object>;
                string publickey = dic["public_key"].ToString();
                string sessionid = dic["sessionid"].ToString();
                Debug.Log("激活阶段，预登陆成功，返回publickey：" + publickey + "  sessionid:" + sessionid);
                Debug.Log("激活阶段，加密之前的userName:" + userName);
                // Both values are encrypted with the key from this reply and sent with the session
                // id from the same reply.
                userName = BgNetManagerSimple.Instances.getRSACryStr(userName, publickey);
                password = BgNetManagerSimple.Instances.getRSACryStr(password, publickey);
                NetSynchronization.Instances.UserActivation(userName, password, sessionid, UserActivationCallBack);
            }
            catch (System.Exception e)
            {
                // Any failure, such as msg not being a JSON object (dic is null after the as cast)
                // or a missing key, is reported as a network error, so the progress window closes
                // and the fail panel appears.
                UserActivationCallBack("预登陆出现后，激活请求出现错误，错误原因：" + e.ToString(),NetRequestCallBack.userActivation_NetError);
            }
        }

        public void UserActivationCallBack(string msg, PritaTix.client.NetRequestCallBack result)
        {
            // Closed before the result is examined, so the progress window never stays open after
            // a reply.
            Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW,
             SHOW_EFFECT.NONE, true);
            Debug.Log("对账号进行验证时回调计算");
            // Results other than success and network error only close the progress window; the
            // login panel keeps facing the viewer.
            if (result == NetRequestCallBack.userActivation_Success)
            {
                try
                {
                    Dictionary<string, object> dic = Json.Deserialize(msg) as Dictionary<string, object>;
                    // A missing flg key throws KeyNotFoundException and a non-bool value throws on
                    // the cast; both reach the catch and show the fail panel.
                    if (dic["flg"] != null && (bool) dic["flg"])
                    {
                        Debug.Log("Activation----success");
                        // Any of the five fields missing throws before the panels flip, so the
                        // success panel is never shown with incomplete data.
                        BgNetManagerSimple.Instances.ReadSKFromNet(dic["email"].ToString(),
                            dic["firstName"].ToString(), dic["lastName"].ToString(), dic["security_key"].ToString(),
                            dic["expire_time"].ToString());
                        ActivationLogin.DORotate(new Vector3(90, 0, 0), 0.3f, RotateMode.Fast);
                        ActivationSuccess.DORotate(new Vector3(0, 0, 0), 0.3f, RotateMode.Fast);
                        // OnGoToPlay destroys this object, but Unity defers Destroy to the end of
                        // the frame, so the BgNetManagerSimple calls below still run.
                        OnGoToPlay();
                        BgNetManagerSimple.Instances.CheckUserDataUpdateSK(); 
                        BgNetManagerSimple.Instances.CheckUserDataUpdateSK();
                        BgNetManagerSimple.Instances.SyncUserData();
                        return;
                    }
                    else
                    {
                        FunActivationFail(msg);
                    }
                }
                catch (System.Exception e)
                {
                    FunActivationFail(msg + "  " + e.ToString());
                }
            }
            else if (result == NetRequestCallBack.userActivation_NetError)
            {
                FunActivationFail(msg);
            }
        }

        /// <summary>
        /// Shared by every failure path: logs msg, then turns the login panel away and the fail
        /// panel in over 0.3 seconds.
        /// </summary>
        private void FunActivationFail(string msg)
        {
            Debug.Log("Error:" + msg);
            ActivationLogin.DORotate(new Vector3(90, 0, 0), 0.3f, RotateMode.Fast);
            ActivationFail.DORotate(new Vector3(0, 0, 0), 0.3f, RotateMode.Fast);
        }

        /// <summary>
        /// Reverses FunActivationFail so the user can retry from the login panel.
        /// </summary>
        public void OnClikBackLogin()
        {
            ActivationLogin.DORotate(new Vector3(0, 0, 0), 0.3f, RotateMode.Fast);
            ActivationFail.DORotate(new Vector3(90, 0, 0), 0.3f, RotateMode.Fast);
        }

        public void OnClikQuit()
        {
            Application.Quit();
        }

        public void OnGoToPlay()
        {
            CloseActivationWnd();
        }

        public void SelectInput(GameObject go)
        {
            // On a pad the main panel is lifted 150 units while a field is selected; DeSelectInput
            // returns it to 0.
            KeyBoardManager.instance.callKeyBoardBtn(true, go);
            if (KeyBoardManager.instance.isPad)
            {
                MainPain.anchoredPosition3D = new Vector3(0, 150, 0);
            }
        }

        public void DeSelectInput(GameObject go)
        {
            if (KeyBoardManager.instance.isPad)
            {
                MainPain.anchoredPosition3D = new Vector3(0, 0, 0);
            }
        }

        public void CloseActivationWnd()
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Window for one pending update; it destroys itself when closed, when a download fails, or
    /// just before the installer starts.
    /// </summary>
    public class SoftwareUpdate : MonoBehaviour
    {
        public Text content;
        public Image boxCollider;
        public Text LaterReminder;
        public Text CurrentVersion;
        /// <summary>
        /// Set by setContent and read by every later step, so setContent has to run before any
        /// button or download method.
        /// </summary>
        private string newVersionStrPath = string.Empty;
        private string VersionInfo = string.Empty;
        private string VersionName = string.Empty;
        public RectTransform MainPanel;
        public Slider Loadprogreess;
        public Text rationDownLoad;
        public Text EndTip;
        public Text tempTxt;
        private bool isShowSlider;
        /// <summary>
        /// Fake-download progress from 0 to 1, shown by Update while no real request exists.
        /// </summary>
        private float tempRation;
        private WWW wDownLoad;


        // Use this for initialization
        private void Start()
        {
        }

        public void setContent(string url, string VersionInfo,string VersionName)
        {
            EndTip.gameObject.SetActive(false);
            Loadprogreess.gameObject.SetActive(false);
            // On the tutorial page the button only closes; elsewhere it postpones the reminder
            // (see OnClickRemind) and the boxCollider image is shown.
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Tutorial)
            {
                LaterReminder.text = "Close";
            }
            else
            {
                LaterReminder.text = "Remind Me Later";
                boxCollider.gameObject.SetActive(true);
            }
            newVersionStrPath = url;
            this.VersionInfo = VersionInfo;
            this.VersionName = VersionName;
            string strContent = "New Software Available";
            content.text = strContent;
            // Release notes are split on EOF, ignoring case; with at least one delimiter each part
            // gets its own line, so Fix A EOF Fix B becomes two lines. Text with no delimiter
            // yields one part and leaves tempTxt empty.
            string[] tempArr = System.Text.RegularExpressions.Regex.Split(VersionInfo, "EOF",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string strTemp = string.Empty;
            if (tempArr.Length > 1)
            {
                for (int i = 0; i < tempArr.Length; i++)
                {
                    strTemp += tempArr[i] + "\r\n";
                }
            }
            tempTxt.text = strTemp;
        }

        public void setContetnDirectDownLoad(string url, string VersionInfo,string VersionName)
        {
            setContent(url, VersionInfo,VersionName);
            // Skips the choice panel: hides it and starts the download without the scale
            // animation.
            MainPanel.gameObject.SetActive(false);
            LoadUpdatestVersion(false);
        }

        public void OnClickOpenUrl()
        {
            // currentPage becomes Tutorial before the hand-over, so a window set up afterwards
            // labels its button Close.
            MonoSingleton<MainUIContext>.Instance.currentPage = PageType.Tutorial;
            SoftWareUpdateComment.Instances.LoadUpadateSoftWareProscenium(newVersionStrPath,
                CommonVariable.UpdatestzalroVexProPath, VersionName);
            OnClickCoseWnd();
        }

        public void OnClickRemind()
        {
            BgNetManagerSimple.Instances.LoadUpadateSoftWare(newVersionStrPath, CommonVariable.UpdatestzalroVexProPath,
                VersionName);
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Tutorial)
            {
                OnClickCoseWnd();
            }
            else
            {
                // Outside the tutorial the postponement moves seven days later and is stored under
                // zalroVexProUpdateDelay as DateTime.ToString text, whose format follows the
                // current culture.
                BgNetManagerSimple.Instances.zalroVexProUpdateDelay =
                    BgNetManagerSimple.Instances.zalroVexProUpdateDelay.AddDays(7);
                PlayerPrefs.SetString("zalroVexProUpdateDelay",
                    BgNetManagerSimple.Instances.zalroVexProUpdateDelay.ToString());
                OnClickCoseWnd();
                
            }
        }

        /// <summary>
        /// // 加载最新版本时调用的函数
        /// </summary>
        public void LoadUpdatestVersion(bool isAnimation = true)
        {
            string pathFolder = CommonVariable.UpdatestzalroVexProPath;
            // The installer path is the folder, a slash and VersionName.exe; VersionName v2 gives
            // UpdatestzalroVexProPath/v2.exe, the same path later written and launched.
            string strTempName = VersionName + ".exe";
            string pathFile = pathFolder + "/" + strTempName;
            // A real download happens only when the folder or the file is missing; otherwise the
            // existing file is reused behind a timed fake progress.
            if (!System.IO.Directory.Exists(pathFolder) || !System.IO.File.Exists(pathFile))
            {
                //如果更新的安装包不存在,那么创建目录
                if (!System.IO.Directory.Exists(pathFolder))
                {
                    System.IO.Directory.CreateDirectory(pathFolder);
                }
                DownLoadUITips(isAnimation);
                //从网上开始下载文件
                StartCoroutine(loadSoftwareFromNet(pathFile, true));
            }
            else
            {
                Debug.Log("本地存在最新的安装包，程序进入虚假下载" + Time.time);
                //加载ui面板变化进入滑动条走动变化
                DownLoadUITips(isAnimation);
                StartCoroutine(loadSoftwareFromNet(pathFile, false));
            }
        }

        //加载ui面板变化进入滑动条走动变化
        public void DownLoadUITips(bool isAnimation = true)
        {
            if (isAnimation)
            {
                // The panel collapses vertically over 0.2 seconds; isShowSlider is set only in
                // OnComplete, so Update leaves the slider alone until the tween ends.
                MainPanel.DOScaleY(0, 0.2f).OnComplete(() =>
                {
                    Loadprogreess.gameObject.SetActive(true);
                    Loadprogreess.value = 0;
                    isShowSlider = true;
                });
            }
            else
            {
                MainPanel.gameObject.SetActive(false);
                Loadprogreess.gameObject.SetActive(true);
                Loadprogreess.value = 0;
                isShowSlider = true;
            }
        }

        private void Update()
        {
            // Real download: WWW progress is shown rounded, so 0.456 gives 46%.
            if (wDownLoad != null && isShowSlider)
            {
                Loadprogreess.value = wDownLoad.progress;
                rationDownLoad.text = Mathf.RoundToInt(Loadprogreess.value * 100) + "%";
            }
            // Fake download: tempRation is floored, so 0.45 gives 45%; the branches never both run
            // because wDownLoad is either set or null.
            if (wDownLoad == null && isShowSlider)
            {
                Loadprogreess.value = tempRation;
                rationDownLoad.text = Mathf.FloorToInt(tempRation * 100) + "%";
            }
        }

        /// <summary>
        /// 从网络下载最新的软件到本地
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private IEnumerator loadSoftwareFromNet(string path, bool isRealDownLoad)
        {
            if (isRealDownLoad)
            {
                wDownLoad = new WWW(newVersionStrPath);
                // Yields until the request finishes, so isDone is true afterwards and error
                // separates success from failure.
                yield return wDownLoad;
                EndTip.gameObject.SetActive(true);
                if (wDownLoad.isDone)
                {
                    if (string.IsNullOrEmpty(wDownLoad.error))
                    {
                        System.IO.File.WriteAllBytes(path, wDownLoad.bytes);
                        Debug.Log("从网络下载最新成功 " + Time.time);
                    }
                    else
                    {
                        Debug.Log("从网络下载最新文件失败" + wDownLoad.error + Time.time);
                        // On failure the window is destroyed and the coroutine stops, so nothing
                        // is launched and the isNeedUpdateSoft key is kept.
                        Singleton<PromptManager>.Instance.ShowPrompt(5040);
                        isShowSlider = false;
                        Destroy(gameObject);
                        yield break;
                    }
                    isShowSlider = false;
                }
            }
            else
            {
                // Fake progress: 100 steps of 0.02 seconds, about two seconds, with the end tip
                // shown at 70%.
                for (int i = 1; i < 101; i++)
                {
                    tempRation = i / 100f;
                    if (i == 70)
                    {
                        EndTip.gameObject.SetActive(true);
                    }
                    yield return new WaitForSeconds(0.02f);
                }
                isShowSlider = false;
            }

            // Destroy takes effect at the end of the frame and no yield follows, so the remaining
            // lines still run in this frame.
            Destroy(gameObject);

            Debug.Log("After the download completes, the installation starts....");
            Debug.Log(path);

            // The pending-update flag is cleared before the installer at path is started and the
            // application quits.
            PlayerPrefs.DeleteKey("isNeedUpdateSoft");
            System.Diagnostics.Process.Start(path);
            Application.Quit();
        }

        public void OnClickCloseDirect()
        {
            BgNetManagerSimple.Instances.LoadUpadateSoftWare(newVersionStrPath, CommonVariable.UpdatestzalroVexProPath,
                VersionName);
            OnClickCoseWnd();
        }

        public void OnClickCoseWnd()
        {
            Destroy(gameObject);
        }
    }
}
