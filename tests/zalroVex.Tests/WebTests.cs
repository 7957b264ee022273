/*
 * Runs client web calls against a WebServer built in the constructor, one per test, on its own
 * port and data folder. The constructor writes the server's account, version and installer files.
 * Start loads the client's start scene and rewrites the URL fields to that port. RunUntil drives
 * the player loop in real time until a condition holds, and Login, SyncUsers, SaveSwing,
 * OpenHistoryWindow and Upload build on it. Dispose stops the server and clears the static state
 * the tests leave behind: resource paths, the DataManager and the profile file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using Client.Utils;
using PritaTix.client;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using WebService;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The web jobs against the web service stand-in, started in-process on a free loopback port that the client's URL
    // settings (UrlConfig, UrlAddress) are pointed at: activation stays refused; behind the gate (the token a login
    // grants, set by the test) users sync, the update window and the Tutorial page download the installer, the history
    // window uploads a swing and its comment, then its deletion; the web build's scene plays an uploaded swing that the
    // server serves.
    public class WebTests : IDisposable
    {
        /// <summary>
        /// The server's users.txt is written with one line holding this email and password
        /// separated by a space.
        /// </summary>
        const string Coach = "coach@demo.example", Password = "pw-of-this-test";
        /// <summary>
        /// xUnit makes a new instance for every test, so every test gets its own server folder
        /// under the run folder.
        /// </summary>
        readonly string dir = Path.Combine(TestRun.RunDir, "web-" + Guid.NewGuid().ToString("N"));
        readonly int port;
        readonly WebServer server;

        /// <summary>
        /// Binding to port 0 lets the OS choose a free loopback port, which is read and released so
        /// the server can listen on it.
        /// </summary>
        public WebTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "users.txt"), Coach + " " + Password + "\n");
            // The version_name matches the installer file name the update tests expect, and the
            // EOF in version_info is shown later as a line break.
            File.WriteAllText(Path.Combine(dir, "version.json"),
                "{\"sw_version\":\"3.2.0\",\"version_name\":\"zalroVexPro_3.2.0\",\"version_info\":\"Faster saves.EOFNew report page.\"}");
            // A 5000-byte installer with a fixed pattern, compared byte for byte after a download.
            File.WriteAllBytes(Path.Combine(dir, "setup.exe"), Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
            server = new WebServer(port, Path.Combine(dir, "data"), Path.Combine(dir, "users.txt"), Path.Combine(dir, "version.json"), Path.Combine(dir, "setup.exe"));
            server.Start();
        }

        /// <summary>
        /// The server is stopped first so no request is still answered while the static state is
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            ForgetResourcePaths();
            DataJobsTests.ForgetUsers();
        }

        void Start()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            foreach (Type type in new[] { typeof(UrlConfig), typeof(UrlAddress) })
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    field.SetValue(null, Regex.Replace((string)field.GetValue(null), @"127\.0\.0\.1:\d+/", "127.0.0.1:" + port + "/"));
        }

        /// <summary>
        /// The assert after the wait makes a timeout fail here with a clear message, rather than at
        /// a later assert.
        /// </summary>
        static void RunUntil(Func<bool> done)
        {
            SensorHubTests.RunRealTime(done, 20);
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Wraps a coroutine so that a plain test can learn when it has finished: it yields the
        /// routine, then runs after.
        /// </summary>
        static IEnumerator Then(Coroutine routine, Action after)
        {
            yield return routine;
            after();
        }

        /// <summary>
        /// The login writes its result into param, which is read only after the wrapped coroutine
        /// ends. The tests expect -1 for a wrong password and 1 for the right one.
        /// </summary>
        static int Login(string password)
        {
            CoroutineParam param = new CoroutineParam();
            bool done = false;
            Common.StartCoroutine(Then(WebAccessManager.Instance.UserLogin(Coach, password, param), () => done = true));
            RunUntil(() => done);
            return (int)param.param;
        }

        /// <summary>
        /// The sync is started first, and the wait ends only when mergeUserData reports that the
        /// merge is done.
        /// </summary>
        static void SyncUsers()
        {
            bool merged = false;
            BgNetManagerSimple.Instances.SyncUserData();
            BgNetManagerSimple.Instances.mergeUserData(() => merged = true);
            RunUntil(() => merged);
        }

        // The resource paths are picked once, for the client type of the first look-up (ResourceDefine.initialize), and
        // ApplicationUI's windows keep the paths they were registered with.
        static void ForgetResourcePaths()
        {
            typeof(Singleton<ApplicationUI>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ResourceDefine).GetField("bInitialize", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            ((Dictionary<int, string>)typeof(ResourceDefine).GetField("_ResourceNames", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        // A swing of still frames, saved as the swing page saves a recording.
        static HitConfigData SaveSwing(int frames)
        {
            DataManager dm = DataManager.Instance;
            HitConfigData saved = dm.AsyncSaveSwingClubData(OpenDataType.Swing, Enumerable.Range(0, frames).Select(i => new HitData()).ToList(),
                new Dictionary<HitState, int>(), dm.CurrentApplyUser, "Title", "Desc", "1200", "45", "130", null);
            MonoSingleton<FileManager>.Instance.Flush();
            return saved;
        }

        // The history window lists the saved swings (the Review page's data).
        static HistoryListController OpenHistoryWindow()
        {
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI.topMenuUI, "ReviewButton");
            PlayerLoop.RunFrames(30);
            HistoryListController history = Singleton<ApplicationUI>.Instance.openWindowObject<HistoryListController>(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
            // The window is ready when its rows equal the swings not marked DELETE; deleted swings
            // are not counted as rows.
            RunUntil(() => history.hitItemList.Count == DataManager.Instance.HitConfigDataList.Count(d => d.swingVersion.state != SyncDataProcesState.DELETE));
            return history;
        }

        // Its upload button queues them all, and SyncManager sends them one by one (an upload cut off by the next
        // test's scene would hold its queue).
        static void Upload(HistoryListController history)
        {
            UIEvents.Click(history.transform.Find("UpLoadButton").gameObject);
            // Both queues are private fields read through reflection. The queued list must be
            // non-empty right after the click, and the wait ends when both the list being sent and
            // the queue are empty.
            ICollection uping = (ICollection)typeof(SyncManager).GetField("_upingList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SyncManager.Instance);
            ICollection queued = (ICollection)typeof(SyncManager).GetField("_addUpList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SyncManager.Instance);
            Assert.NotEmpty(queued);
            RunUntil(() => uping.Count + queued.Count == 0);
        }

        [Fact]
        public void ActivationWithAKnownAccountIsRefusedAndNoKeyIsKept()
        {
            Start();
            GameObject window = Singleton<ApplicationUI>.Instance.getWindowObject(WINDOWOBJECT_TYPE.IP_ACTIVEWND);
            Transform login = window.transform.Find("MainPain/ActivationLogin"), fail = window.transform.Find("MainPain/ActivationFail");
            login.Find("UserNameIpt").GetComponent<InputField>().text = Coach;
            login.Find("PassWordIpt").GetComponent<InputField>().text = Password;
            // Before the click, the fail panel is turned away (a non-zero x angle).
            Assert.NotEqual(0f, fail.localEulerAngles.x);
            UIEvents.Click(login.Find("LoginButton").gameObject);
            // The fail panel turns in.
            RunUntil(() => Quaternion.Dot(fail.localRotation, Quaternion.identity) > 0.99999f);

            // A refused activation must leave no security key, neither in memory nor as a file,
            // and the activation window stays open.
            Assert.Equal(string.Empty, BgNetManagerSimple.Instances.security_key);
            Assert.False(File.Exists(CommonVariable.SecurityKeyPath));
            Assert.True(window.activeInHierarchy);
        }

        [Fact]
        public void UsersSyncToTheServerAndComeBackByVersion()
        {
            Start();
            // A wrong password comes first, so the good login below also shows that a failed
            // attempt blocks nothing.
            Assert.Equal(-1, Login("wrong"));
            Assert.Equal(1, Login(Password));
            // The sync calls send NetSynchronization's token, so the login's token is copied
            // there, as the gate needs.
            NetSynchronization.Instances.Token = DataManager.Instance.userToken;
            UsersData users = DataManager.Instance.usersData;
            UserInfo ann = new UserInfo();
            ann.userBaseInfo.email = "ann@example.com";
            ann.userBaseInfo.firstName = "Ann";
            ann.userBaseInfo.coachID = Coach;
            users.AddUser(ann);

            SyncUsers();
            // After a successful sync the user's state is expected to be SYNC.
            Assert.Equal(SyncDataProcesState.SYNC, ann.syncVersion.state);
            // Gone here (as on another device): the server's copy comes back.
            users.userList.Remove(ann);
            SyncUsers();
            UserInfo back = users.GetUserInfoByID("ann@example.com");
            Assert.Equal("Ann", back.userBaseInfo.firstName);
            // A newer version here replaces the server's.
            back.userBaseInfo.firstName = "Anna";
            back.syncVersion.IncreaseVersionNumber();
            back.syncVersion.state = SyncDataProcesState.EDIT;
            SyncUsers();
            Assert.Equal("Anna", users.GetUserInfoByID("ann@example.com").userBaseInfo.firstName);
            // The server keeps each coach's users in one JSON file named after the coach's email.
            string kept = File.ReadAllText(Path.Combine(dir, "data", "users", Coach + ".json"));
            Assert.Contains("\"firstName\":\"Anna\"", kept);
            // The closing quote matters: "firstName":"Ann" followed by a quote is not found inside
            // "firstName":"Anna", so this checks only that the old name is gone.
            Assert.DoesNotContain("\"firstName\":\"Ann\"", kept);
        }

        [Fact]
        public void UpdateWindowOpensTheTutorialPageWhoseButtonDownloadsTheInstallerAgainAfterAFailure()
        {
            Start();
            // The installer is saved under the version_name from version.json, with .exe appended.
            string target = CommonVariable.UpdatestzalroVexProPath + "/zalroVexPro_3.2.0.exe";
            if (File.Exists(target))
                File.Delete(target);
            // Not served yet: the first download fails.
            byte[] installer = File.ReadAllBytes(Path.Combine(dir, "setup.exe"));
            File.Delete(Path.Combine(dir, "setup.exe"));
            Transform window = OpenUpdateWindow();
            // Each EOF-separated part of version_info is shown as a line ending in CRLF, including
            // the last one.
            Assert.Equal("Faster saves.\r\nNew report page.\r\n", window.Find("MainPanel/tempTxt").GetComponent<Text>().text);
            Assert.Equal("Remind Me Later", window.Find("MainPanel/RemindButton/Text").GetComponent<Text>().text);

            UIEvents.Click(window.Find("MainPanel/OpenButton").gameObject);
            // The update window's open button switches the main page to Tutorial.
            Assert.Equal(PageType.Tutorial, MainUIContext.Instance.currentPage);
            SoftWareUpdateComment page = UnityEngine.Object.FindObjectOfType<HelpPageController>().GetComponentInChildren<SoftWareUpdateComment>();
            Text label = page.OperationBtn.transform.Find("Text").GetComponent<Text>();
            // The page returns to phase None once the first download fails, which is why the
            // installer was deleted from the server.
            RunUntil(() => page.updatePhase == SoftWareUpdateComment.UpadatePhase.None);
            // Compared with == rather than Assert.Null, so that a destroyed window counts as null.
            Assert.True(window == null);
            Assert.Equal("New Software Available.", page.tip.text);
            Assert.Equal("DownLoad", label.text);
            Assert.False(File.Exists(target));

            File.WriteAllBytes(Path.Combine(dir, "setup.exe"), installer);
            // With the installer served again, the same button must try the download once more.
            UIEvents.Click(page.OperationBtn.gameObject);
            RunUntil(() => page.updatePhase == SoftWareUpdateComment.UpadatePhase.DownLoadFinesh);
            Assert.Equal(installer, File.ReadAllBytes(target));
            Assert.Equal("Download is finished.", page.tip.text);
            Assert.Equal("Update", label.text);
            File.Delete(target);
        }

        [Fact]
        public void UpdateWindowsRemindMeLaterDownloadsTheInstallerInTheBackgroundAndWaitsAWeek()
        {
            // The delay key is removed first so this test starts without a delay stored by an
            // earlier run.
            PlayerPrefs.DeleteKey("zalroVexProUpdateDelay");
            Start();
            string target = CommonVariable.UpdatestzalroVexProPath + "/zalroVexPro_3.2.0.exe";
            if (File.Exists(target))
                File.Delete(target);
            // The update flag is cleared so the wait below sees it set by this click.
            PlayerPrefs.DeleteKey(CommonVariable.isNeedUpdateSoft);
            Transform window = OpenUpdateWindow();
            UIEvents.Click(window.Find("MainPanel/RemindButton").gameObject);
            RunUntil(() => File.Exists(target) && PlayerPrefs.GetInt(CommonVariable.isNeedUpdateSoft, 0) == 1);
            Assert.True(window == null);
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "setup.exe")), File.ReadAllBytes(target));
            // The delay is stored as a date string about a week ahead. A stored value of now plus
            // 7 days read back 10 seconds later gives about 6.9999 days, so the range 6.9 to 7
            // covers the time the test takes.
            Assert.InRange((DateTime.Parse(PlayerPrefs.GetString("zalroVexProUpdateDelay")) - DateTime.Now).TotalDays, 6.9, 7);
            File.Delete(target);
        }

        // What BgNetManagerSimple.Start does past the activation gate: the version check, answered by its callback,
        // which opens the update window.
        static Transform OpenUpdateWindow()
        {
            // The callback is bound by name on the BgNetManagerSimple instance; if that method is
            // renamed, CreateDelegate throws ArgumentException here.
            NetSynchronization.Instances.chkVersion((chkVersionCallBack)Delegate.CreateDelegate(typeof(chkVersionCallBack), BgNetManagerSimple.Instances, "ChkVersionCallBack"), true, false);
            RunUntil(() => UnityEngine.Object.FindObjectOfType<SoftwareUpdate>() != null);
            return UnityEngine.Object.FindObjectOfType<SoftwareUpdate>().transform;
        }

        [Fact]
        public void SwingAndItsCommentUploadFromTheHistoryWindowAndSoDoesItsDeletion()
        {
            Start();
            Assert.Equal(1, Login(Password));
            DataManager dm = DataManager.Instance;
            // The comment is read, extended and written for the saved swing before the history
            // window opens, so the upload sends both.
            HitConfigData saved = SaveSwing(3);
            SwingComment comment = dm.ReadSwingComment(saved);
            // The comment is added as the coach with 10 as its numeric argument, and its text is
            // checked on the server below.
            comment.addNewCommnetinfo(comment, Coach, 10, new CommentInfo { commenttext = "Keep the elbow in" }, saved);
            dm.WriteSwingComment(comment, saved);

            HistoryListController history = OpenHistoryWindow();
            Upload(history);
            // The server keeps each swing in a folder named by its id, with the swing data file
            // and a comments folder holding one file per comment version id.
            string swingDir = Path.Combine(dir, "data", "swings", saved.swingVersion.id);
            string commentFile = Path.Combine(swingDir, "comments", saved.swingCommentVersion.id + ".commentData");

            var swingJson = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(swingDir, "swing.swingData"))) as Dictionary<string, object>;
            SwingClubData swing = new SwingClubData(swingJson, ClientConfig.DataVersionCode);
            Assert.Equal(saved.swingVersion.id, swing.syncVersion.id);
            Assert.Equal(3, swing.hitData.Count);
            var commentJson = MiniJSON.Json.Deserialize(File.ReadAllText(commentFile)) as Dictionary<string, object>;
            SwingComment stored = new SwingComment(commentJson, ClientConfig.DataVersionCode);
            // Single at each level means exactly one comment group, one data entry and one comment
            // arrived.
            Assert.Equal("Keep the elbow in", stored.commentList.Single().commentDataListData.Single().commentList.Single().commenttext);

            // Deleted from the history window (its row selected), the swing's next upload tells the server.
            HitDataUIItem row = history.hitItemList.Single(item => item.data.swingVersion.id == saved.swingVersion.id);
            // A row checked and unchecked again is not deleted.
            UIEvents.Click(row.selectToggle.gameObject);
            UIEvents.Click(row.selectToggle.gameObject);
            UIEvents.Click(history.transform.Find("DeleteButton").gameObject);
            // The second click on the toggle cancels the first, so the delete button must leave
            // this swing alone.
            Assert.NotEqual(SyncDataProcesState.DELETE, row.data.swingVersion.state);
            UIEvents.Click(row.selectToggle.gameObject);
            UIEvents.Click(history.transform.Find("DeleteButton").gameObject);
            // Marking DELETE is all the delete button does here; the server learns of it only
            // through the next upload.
            Assert.Equal(SyncDataProcesState.DELETE, row.data.swingVersion.state);
            Upload(history);
            var fields = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(swingDir, "swing.json"))) as Dictionary<string, object>;
            // syncVersion is kept as a JSON string inside the swing's JSON, so it is parsed a
            // second time. MiniJSON gives integers as long, hence the cast of the enum.
            var version = MiniJSON.Json.Deserialize((string)fields["syncVersion"]) as Dictionary<string, object>;
            Assert.Equal((long)SyncDataProcesState.DELETE, version["state"]);
        }

        [Fact]
        public void WebPlayerReviewsASwingTheServerServesAndPromptsForAnUnknownId()
        {
            Start();
            Assert.Equal(1, Login(Password));
            // Forty frames are saved, so the count checked in the web scene shows that all frames
            // were served.
            HitConfigData saved = SaveSwing(40);
            Upload(OpenHistoryWindow());

            // The web build's scene, driven as its host page drives it.
            TestRun.NewScene();
            // Without this, the web scene would get the resource paths chosen for the client scene
            // that has just been left.
            ForgetResourcePaths();
            UnityPlayer.Program.LoadStartScene("Web");
            PlayerLoop.RunFrames(30);
            GameObject plugin = GameObject.Find("WebPlayerPlugin");
            // SendMessage calls the plugin's methods by name, as the host page does: first the
            // data URL, then the init signal, and only then a Review.
            plugin.SendMessage("SetUrl", "http://127.0.0.1:" + port + "/myswservice/client/loadSwingData");
            plugin.SendMessage("WebPlayerInitOver");
            plugin.SendMessage("Review", saved.swingVersion.id);
            // The first person is captured before the download, and the wait ends when its swing
            // data is set.
            People first = PeopleMag.It.FirstPeople;
            RunUntil(() => first.CurrentSwingClubData != null);
            Assert.Equal(PageType.Review, MainUIContext.Instance.currentPage);
            Assert.Equal(saved.swingVersion.id, first.CurrentSwingClubData.syncVersion.id);
            Assert.Equal(40, first.HitDatas.Count);
            // The page's comments button shows the title and notes the server sent.
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI, "anchor_Left/LeftActionUI(Clone)/swingButtonUI/CommentsButton");
            PlayerLoop.RunFrames(10);
            SimpleCommentUI comment = UnityEngine.Object.FindObjectOfType<SimpleCommentUI>();
            Assert.Equal("Title", comment.transform.Find("titleLabel").GetComponent<InputField>().text);
            Assert.Equal("Desc", comment.transform.Find("contentLabel").GetComponent<InputField>().text);

            // A new random id was never uploaded, so the server cannot serve it, and the player
            // must show the failure message.
            plugin.SendMessage("Review", Guid.NewGuid().ToString());
            RunUntil(() => UnityEngine.Object.FindObjectOfType<IP_MessageBox1Button>() != null);
            Assert.Equal("Downloading the swing data failed.", UnityEngine.Object.FindObjectOfType<IP_MessageBox1Button>().text.text);

            // A compare of one swing plays it alone and closes the progress window.
            plugin.SendMessage("Compare", saved.swingVersion.id);
            // The wait also needs the progress window gone, so a compare that plays but leaves the
            // window open fails here.
            RunUntil(() => first.CurrentSwingClubData != null && UnityEngine.Object.FindObjectOfType<ProgressBarUI>() == null);
            Assert.Equal(saved.swingVersion.id, first.CurrentSwingClubData.syncVersion.id);
        }
    }
}
