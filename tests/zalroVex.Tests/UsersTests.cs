using Client.Utils;
using PnMobile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;
using static zalroVex.Tests.SensorHubTests;

namespace zalroVex.Tests
{
    // The users page, the select-user window and the settings window used from the start scene through their views'
    // buttons and fields: the athletes, the pick and the display settings are what the scene and the next start show.
    public class UsersTests : System.IDisposable
    {
        public void Dispose()
        {
            DataJobsTests.ForgetUsers();
            PlayerPrefs.DeleteKey("SportMode");
            PlayerPrefs.DeleteKey("isMetric");
            PlayerPrefs.DeleteKey("SkinColorValue");
        }

        static ApplicationUI UI { get { return Singleton<ApplicationUI>.Instance; } }

        static void StartScene()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
        }

        static UserController OpenUsersPage()
        {
            Click(UI.mainUI.topMenuUI, "UsersButton");
            PlayerLoop.RunFrames(5);
            return UI.mainUI.userUI;
        }

        // A click, then the frame in which the destroyed rows of a rebuilt list go, as before a user's next click.
        static void Press(Component window, string path)
        {
            Click(window, path);
            PlayerLoop.RunFrame();
        }

        // As the player types: the field is selected, takes the text, and the edit ends.
        static void Type(Component page, string path, string text)
        {
            InputField field = page.transform.Find(path).GetComponent<InputField>();
            EventSystem.current.SetSelectedGameObject(field.gameObject, new BaseEventData(EventSystem.current));
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }

        static void Save(UserController page, string firstName, string lastName, string email)
        {
            Type(page, "EditInfoUI/baseInfo/FirstNameIpt", firstName);
            Type(page, "EditInfoUI/baseInfo/LastNameIpt", lastName);
            Type(page, "EditInfoUI/baseInfo/EmailNameIpt", email);
            Press(page, "EditInfoUI/SaveButton");
        }

        static bool Listed(SearchuserNew list, string email)
        {
            return list._userItemDic[email].item.gameObject.activeSelf;
        }

        [Fact]
        public void Users_CreatedEditedSearchedDeletedAndPickedOnThePagesAreReadBackAfterARestart()
        {
            StartScene();
            UserController page = OpenUsersPage();
            SearchuserNew list = page.SearchUI;
            UsersData users = Singleton<DataManager>.Instance.usersData;
            int count = users.userList.Count;

            // The add button empties the editor; an athlete without a last name is refused with its prompt.
            Press(page, "SearchUI/AddUserButton");
            Save(page, "Ann", "", "ann@example.com");
            Assert.Equal(count, users.userList.Count);
            PlayerLoop.RunFrames(30);
            IP_MessageBox1Button box = UI.getWindowObject<IP_MessageBox1Button>(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON);
            Assert.Equal("Please enter the first and last name.", box.text.text);
            Press(box, "button1");
            Type(page, "EditInfoUI/baseInfo/LastNameIpt", "Lee");
            Press(page, "EditInfoUI/SaveButton");
            Press(page, "SearchUI/AddUserButton");
            Assert.Equal("", page.EditInfoUI.baseInfoUI.FirstNameIpt.text);
            Save(page, "Bob", "Stone", "bob@example.com");
            Assert.Equal(count + 2, users.userList.Count);
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list._userItemDic.Keys);
            Assert.Equal(users.CurrentUser.userBaseInfo.coachID, users.GetUserInfoByID("bob@example.com").userBaseInfo.coachID);

            // Search: "bo" keeps Bob's row only; an empty search shows everyone.
            Type(page, "SearchUI/searchInput", "bo");
            Assert.False(Listed(list, "ann@example.com"));
            Assert.True(Listed(list, "bob@example.com"));
            Type(page, "SearchUI/searchInput", "");
            Assert.True(Listed(list, "ann@example.com"));

            // Edit: a click on Ann's row shows her; she becomes Anna and left-handed.
            Press(page, "SearchUI/ScrollView/userGrid/ANN_LEE_ann@example.com");
            Assert.Equal("Ann", page.EditInfoUI.baseInfoUI.FirstNameIpt.text);
            Press(page, "EditInfoUI/personalInfo/hitterHand/hitterHandLeftTog");
            Type(page, "EditInfoUI/baseInfo/FirstNameIpt", "Anna");
            Press(page, "EditInfoUI/SaveButton");

            // Bob's delete button while Anna is selected, then the prompt's OK: only Bob goes.
            Press(page, "SearchUI/ScrollView/userGrid/BOB_STONE_bob@example.com/DelButton");
            PlayerLoop.RunFrames(30);
            Press(UI.getWindowObject<IP_MessageBox2Button>(WINDOWOBJECT_TYPE.MESSAGEBOX2BUTTON), "button1");
            PlayerLoop.RunFrames(30);
            Assert.Equal(new[] { "ann@example.com" }, list._userItemDic.Keys);
            UserInfo anna = users.GetUserInfoByID("ann@example.com");
            Assert.Equal(SyncDataProcesState.ADD, anna.syncVersion.state);

            // On the Swing page the bottom panel's user button opens the select-user window; Anna's row makes her the
            // applied athlete and gives the body solver her sizes (metres).
            Press(UI.mainUI.topMenuUI, "SwingButton");
            PlayerLoop.RunFrames(30);
            Press(UI.mainUI.playerUI, "quickUI/quickUserBtn");
            PlayerLoop.RunFrames(30);
            Press(UI.getWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER), "userListGrid/ANNA_LEE_ann@example.com");
            Assert.Equal("ann@example.com", users.CurrentApplyUserID);
            int avatar = NcAvatarManager.Instance.DefaultNcAvatar.GetAvatarId();
            Assert.Equal(anna.bodyInfo.body / 100f, NclibAdapter.NCGetHumanSize(avatar, 2), 5);

            // Restart: quit saves, a new process reads the profile file.
            Application.Quit();
            PlayerLoop.RunFrame();
            PlayerLoop.Reset();
            Singleton<DataManager>.Instance.LoadUserDatas();
            StartScene();
            users = Singleton<DataManager>.Instance.usersData;
            anna = users.CurrentApplyUser;
            Assert.Equal("ann@example.com", anna.userBaseInfo.email);
            Assert.Equal("Anna", anna.userBaseInfo.firstName);
            Assert.False(anna.userBaseInfo.hitter_Handedness);
            Assert.Equal(SyncDataProcesState.DELETE, users.userList.Find(u => u.userBaseInfo.email == "bob@example.com").syncVersion.state);

            // Softball saved from the editor: the list shows no softball athlete, so the coach becomes the edited and
            // applied user (SearchuserNew.OnChgModeSelDefUser).
            page = OpenUsersPage();
            Press(page, "SearchUI/HeadButton");
            Press(page, "EditInfoUI/baseInfo/ModeTog/SoftballTog");
            Press(page, "EditInfoUI/SaveButton");
            Assert.Equal((int)UserType.Student_Softball, PlayerPrefs.GetInt("SportMode"));
            Assert.False(Listed(page.SearchUI, "ann@example.com"));
            Assert.Same(users.CurrentUser, MonoSingleton<UserContext>.Instance.EidtUser);
            Assert.Equal(users.CurrentUserID, users.CurrentApplyUserID);
        }

        [Fact]
        public void Settings_TheSwitchesReachTheSceneBodiesOnCloseAndTheEditorsSkinAndUnitsTakeEffect()
        {
            StartScene();
            Press(UI.mainUI.topMenuUI, "SwingButton");
            PlayerLoop.RunFrames(30);
            Press(UI.mainUI.leftUI, "swingButtonUI/SettingButton");
            PlayerLoop.RunFrames(30);
            ShowBodySettingController settings = UI.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
            People body = PeopleMag.It.FirstPeople;
            Assert.True(body.SkeletonList[14].gameObject.activeSelf);

            // Neck (9) off takes the body group's select-all off; Spine Forward Tilt (31) on, then Spine Side Tilt
            // (35) on: the pair is exclusive.
            Press(settings, "content/Body/gridContent/9");
            Assert.False(settings.bodyAlltog.isOn);
            Press(settings, "content/Tilt/gridContent/31");
            Press(settings, "content/Tilt/gridContent/35");
            Assert.False(settings.content.Find("Tilt/gridContent/31").GetComponent<Toggle>().isOn);

            // Close: the main body hides its neck bone and draws the side tilt, not the forward one.
            Press(settings, "CloseButton");
            PlayerLoop.RunFrames(30);
            Assert.False(body.SkeletonList[14].gameObject.activeSelf);
            Assert.True(body.bodyLine.isShowSideTitle);
            Assert.False(body.bodyLine.isShowForwardTiltLine);

            // The coach's profile saved with the Normal skin (the start's is Sunshine) and metric units: the cameras and
            // the settings window's labels repaint, and the units are metric.
            Text label = settings.content.Find("Body/gridContent/0/Label").GetComponent<Text>();
            Assert.Equal(new Color(32 / 255f, 32 / 255f, 32 / 255f), label.color);
            UserController page = OpenUsersPage();
            Press(page, "SearchUI/HeadButton");
            Press(page, "EditInfoUI/baseInfo/SunshineGa/NormalColorTog");
            Press(page, "EditInfoUI/baseInfo/UnitTog/MetricTog");
            Press(page, "EditInfoUI/SaveButton");
            Assert.Equal(Color.white, label.color);
            Assert.Equal(new Color(0.08235294f, 0.09019608f, 0.14117648f, 0.019607844f), CameraMag.Instance.Camera1.backgroundColor);
            Assert.True(Base.It.ConfigData.isMetricUnit);
        }
    }
}
