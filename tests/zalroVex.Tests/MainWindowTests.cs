using System.Collections.Generic;
using System.Text.RegularExpressions;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The client started as the player starts it; the main window's pages opened through ApplicationUI the way the
    // app's buttons open them; each page's controller is in the scene and its Start has done its work.
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowPagesOpenAndStart()
        {
            TestRun.NewScene();
            List<string> exceptions = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (type == LogType.Error && Regex.IsMatch(message, @"^[\w.]+Exception\b"))
                    exceptions.Add(message);
            };
            Application.logMessageReceived += log;
            UserInfo student = new UserInfo();
            try
            {
                UnityPlayer.Program.LoadStartScene();
                PlayerLoop.RunFrames(30);
                // The start itself logs the serial hub's missing native library; from here on nothing may throw.
                exceptions.Clear();
                ApplicationUI ui = Singleton<ApplicationUI>.Instance;
                MainUI main = ui.mainUI;
                Assert.NotNull(main);

                // Users: the player panel's select-user button (PlayerUI.OnClickSelectUserButton) opens this window.
                UsersData users = Singleton<DataManager>.Instance.usersData;
                student.userBaseInfo.firstName = "Ann";
                student.userBaseInfo.lastName = "Lee";
                student.userBaseInfo.email = "ann@example.com";
                student.userBaseInfo.userType = UserType.Student;
                users.AddUser(student);
                SelectUserController select = ui.openWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER, SHOW_EFFECT.ZOOM, true, true);
                PlayerLoop.RunFrames(30);
                Assert.Equal("", string.Join("\n", exceptions));
                Assert.Same(select, Object.FindObjectOfType<SelectUserController>());
                Assert.Equal(UI_STATE.SHOW, ui.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_SELECTUSER).state);
                // Start: the header item shows the current user, and the student got a row in the grid.
                SelectUserListItem header = select.transform.Find("userListItemPreb").GetComponent<SelectUserListItem>();
                Assert.Equal(users.CurrentUser.userBaseInfo.email, header.Email);
                GameObject row = Assert.Single(select.listPlayers);
                Assert.Equal("ANN_LEE_ann@example.com", row.name);
                Assert.Equal("ann@example.com", row.GetComponent<SelectUserListItem>().Email);
                Assert.Equal("userListGrid", row.transform.parent.name);

                // Sensors: the right panel holding the Sensors and Graph tabs, loaded into the main window as MainUI
                // loads it for the swing pages. Its Sensors tab (SenserController) needs SenserManager, whose
                // receiver calls the native libcwr, so the tab itself is not clicked.
                TopSwitchMenuController right = main.rightUI;
                PlayerLoop.RunFrames(2);
                Assert.Same(right, Object.FindObjectOfType<TopSwitchMenuController>());
                Assert.Same(main.anchor_Right, right.transform.parent);
                // Start listens for layout changes: in MINI mode a layout change turns the extend arrow round.
                RightUIContext.Instance.SetCurrentShowMode(RIGHTSHOWMODE.MINI);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_2;
                Assert.Equal(180f, right.extendJiantouImage.eulerAngles.z, 3);
                PlayerLoop.RunFrames(2);
                Assert.Equal("", string.Join("\n", exceptions));

                // History: with Blank data open (SwingButtonUI), the play button (PlayerUI) opens the plain history page.
                MainUIContext.Instance.CurrentOpenDataType = OpenDataType.Blank;
                HistoryListController history = ui.openWindowObject<HistoryListController>(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW, SHOW_EFFECT.ZOOM, true, true);
                PlayerLoop.RunFrames(30);
                Assert.Equal("", string.Join("\n", exceptions));
                Assert.Same(history, Object.FindObjectOfType<HistoryListController>());
                Assert.Equal(UI_STATE.SHOW, ui.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW).state);
                // Start: the scroll bar takes the skin's handle colour, and the blank history read ends in a list rebuild.
                Assert.Equal(Client.Skin.SkinManager.instance.GetColorFromExcel("Common.PopWndUI.ScrollBarHandle"), history.mainScroolbar.colors.normalColor);
                Assert.NotEqual(Color.black, history.mainScroolbar.colors.normalColor);
                Assert.True(history.swingDataTitleObj.activeSelf);
                Assert.False(history.screensDataTitleObj.activeSelf);
                int blankRows = Singleton<DataManager>.Instance.BlankConfigDataList.FindAll(d => d.swingVersion.state != SyncDataProcesState.DELETE).Count;
                Assert.Equal(blankRows, history.hitItemList.Count);
                Assert.All(history.hitItemList, item => Assert.Same(history.grid.transform, item.transform.parent));
            }
            finally
            {
                Application.logMessageReceived -= log;
                Singleton<DataManager>.Instance.usersData.userList.Remove(student);
            }
        }
    }
}
