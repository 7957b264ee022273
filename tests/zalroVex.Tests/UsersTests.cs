using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The users page opened as MainUI opens it, its buttons' handlers called as the buttons would; the picked athlete,
    // the edits, the delete and the display settings are what the next start reads.
    public class UsersTests : System.IDisposable
    {
        public void Dispose()
        {
            DataJobsTests.ForgetUsers();
        }

        [Fact]
        public void AthletesAreAddedEditedDeletedPickedAndReadBackAfterARestart()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            UserController page = ui.mainUI.userUI;
            PlayerLoop.RunFrames(5);
            SearchuserNew list = page.SearchUI;
            UserInfoEditorVB editor = page.EditInfoUI;
            UsersData users = Singleton<DataManager>.Instance.usersData;
            int count = users.userList.Count;

            // The add button empties the editor; an athlete without a last name is refused with its prompt.
            list.OnClickAddUserBtn();
            Save(editor, "Ann", "", "ann@example.com");
            Assert.Equal(count, users.userList.Count);
            PlayerLoop.RunFrames(30);
            IP_MessageBox1Button box = ui.getWindowObject<IP_MessageBox1Button>(WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON);
            Assert.Equal("Please enter the first and last name.", box.text.text);
            box.button1.onClick.Invoke();
            Save(editor, "Ann", "Lee", "ann@example.com");
            list.OnClickAddUserBtn();
            Assert.Equal("", editor.baseInfoUI.FirstNameIpt.text);
            // The second one is saved with metric units and the Sunshine skin.
            editor.baseInfoUI.MetricTog.isOn = true;
            editor.baseInfoUI.SunshineTog.isOn = true;
            editor.baseInfoUI.NormalColorTog.isOn = false;
            Save(editor, "Bob", "Stone", "bob@example.com");
            Assert.Equal(count + 2, users.userList.Count);
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list._userItemDic.Keys);
            Assert.Equal(users.CurrentUser.userBaseInfo.coachID, users.GetUserInfoByID("bob@example.com").userBaseInfo.coachID);

            // Edit: a click on Ann's row shows her; she becomes Anna and left-handed.
            list._userItemDic["ann@example.com"].item.OnClickItem();
            Assert.Equal("Ann", editor.baseInfoUI.FirstNameIpt.text);
            editor.personalInfoUI.hitterHandLeftTog.isOn = true;
            editor.personalInfoUI.hitterHandRightTog.isOn = false;
            Save(editor, "Anna", "Lee", "ann@example.com");

            // Bob's delete button while Anna is selected, then the prompt's OK: only Bob goes.
            list._userItemDic["bob@example.com"].item.OnClickDelButton();
            PlayerLoop.RunFrames(30);
            ui.getWindowObject<IP_MessageBox2Button>(WINDOWOBJECT_TYPE.MESSAGEBOX2BUTTON).button1.onClick.Invoke();
            PlayerLoop.RunFrames(30);
            Assert.Equal(new[] { "ann@example.com" }, list._userItemDic.Keys);
            Assert.Equal(SyncDataProcesState.ADD, users.userList.Find(u => u.userBaseInfo.firstName == "Anna").syncVersion.state);

            // Pick Anna in the player panel's select-user window: her row is listed; OnClickCurrentUser hands her email to
            // UserContext (its further steps need the 3D scene's People, not in the start scene yet).
            SelectUserController select = ui.openWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
            PlayerLoop.RunFrames(30);
            MonoSingleton<UserContext>.Instance.CurrentApplyUserID = Assert.Single(select.listPlayers).GetComponent<SelectUserListItem>().Email;
            Assert.Equal("ann@example.com", users.CurrentApplyUserID);

            // Restart: quit saves, a new process reads the profile file, the entry reads the skin.
            Application.Quit();
            PlayerLoop.RunFrame();
            PlayerLoop.Reset();
            ClientConfig.skinType = zalroVex.EnumSkinSetting.Normal;
            Singleton<DataManager>.Instance.LoadUserDatas();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            users = Singleton<DataManager>.Instance.usersData;
            UserInfo anna = users.CurrentApplyUser;
            Assert.Equal("ann@example.com", anna.userBaseInfo.email);
            Assert.Equal("Anna", anna.userBaseInfo.firstName);
            Assert.False(anna.userBaseInfo.hitter_Handedness);
            Assert.Equal(SyncDataProcesState.DELETE, users.userList.Find(u => u.userBaseInfo.email == "bob@example.com").syncVersion.state);
            Assert.Equal(zalroVex.EnumSkinSetting.Sunshine, ClientConfig.skinType);
            Assert.Equal(1, PlayerPrefs.GetInt("isMetric"));

            // Softball saved from the editor: the list shows no softball athlete, so the coach becomes the edited and
            // applied user (SearchuserNew.OnChgModeSelDefUser).
            page = ui.mainUI.userUI;
            PlayerLoop.RunFrames(5);
            page.SearchUI.OnClickHeadButton();
            page.EditInfoUI.baseInfoUI.SoftballTog.isOn = true;
            page.EditInfoUI.baseInfoUI.BaseballTog.isOn = false;
            page.EditInfoUI.OnClickSaveButton();
            Assert.Equal((int)UserType.Student_Softball, PlayerPrefs.GetInt("SportMode"));
            Assert.False(page.SearchUI._userItemDic["ann@example.com"].item.gameObject.activeSelf);
            Assert.Same(users.CurrentUser, MonoSingleton<UserContext>.Instance.EidtUser);
            Assert.Equal(users.CurrentUserID, users.CurrentApplyUserID);
        }

        static void Save(UserInfoEditorVB editor, string firstName, string lastName, string email)
        {
            editor.baseInfoUI.FirstNameIpt.text = firstName;
            editor.baseInfoUI.LastNameIpt.text = lastName;
            editor.baseInfoUI.EmailNameIpt.text = email;
            editor.OnClickSaveButton();
        }
    }
}
