using System.Collections.Generic;
using System.Text.RegularExpressions;
using Client.TableConversion;
using Client.Utils;
using Com.Torvafen.PNLibrary;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The client started as the player starts it; the main window's pages opened through ApplicationUI the way the
    // app's buttons open them; each page's controller is in the scene and its Start has done its work.
    public class MainWindowTests : System.IDisposable
    {
        public void Dispose()
        {
            DataJobsTests.ForgetUsers();
        }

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
                // loads it for the swing pages; its Sensors toggle opens the sensor list.
                TopSwitchMenuController right = main.rightUI;
                PlayerLoop.RunFrames(2);
                Assert.Same(right, Object.FindObjectOfType<TopSwitchMenuController>());
                Assert.Same(main.anchor_Right, right.transform.parent);
                // Start listens for layout changes: in MINI mode a layout change turns the extend arrow round.
                RightUIContext.Instance.SetCurrentShowMode(RIGHTSHOWMODE.MINI);
                RightUIContext.Instance.currentLayout = RIGHTLAYOUTENUM.LAYOUT_2;
                Assert.Equal(180f, right.extendJiantouImage.eulerAngles.z, 3);
                right.OnClickSensorToggle(true);
                PlayerLoop.RunFrames(2);
                Assert.Equal("", string.Join("\n", exceptions));
                SenserController sensors = Object.FindObjectOfType<SenserController>();
                Assert.Same(right.anchor_sensor, sensors.transform.parent);
                Assert.Equal(TopSwitchMenuEnum.Sensors, SenserContext.Instance.CurrenTopSwitchMenuType);
                // OnEnable: one row per sensor that the full-body filter keeps, in SenserManager's order.
                List<string> expected = new List<string>();
                foreach (SenserStatusInfo info in MonoSingleton<SenserManager>.Instance.senserStatusList.Values)
                {
                    if (!PNLibManager.sensorFilter.Ignore(info.sensorId))
                        expected.Add(info.sensorName);
                }
                List<string> rows = new List<string>();
                foreach (Transform item in sensors.grid.transform)
                {
                    Assert.NotNull(item.GetComponent<SettingsSenserItem>());
                    rows.Add(item.name);
                }
                Assert.Equal(18, rows.Count);
                Assert.Equal(expected, rows);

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

                // Settings: SwingButtonUI's settings button opens this window.
                ui.openWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.ZOOM, true, false);
                PlayerLoop.RunFrames(30);
                Assert.Equal("", string.Join("\n", exceptions));
                ShowBodySettingController settings = Object.FindObjectOfType<ShowBodySettingController>();
                Assert.Same(settings, ui.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW));
                // Start: one group per row of the Settings table, one toggle per setting id showing the shared switch;
                // the body list is shown; with Blank data the club model (17) is hidden.
                MT_Table_Settings table = TableManager.Instance.TableSettings;
                Assert.Equal(table.Count(), settings.content.childCount);
                Assert.True(settings.content.gameObject.activeSelf);
                Assert.False(settings.content_graph.gameObject.activeSelf);
                for (int i = 0; i < table.Count(); i++)
                {
                    MT_Data_Settings group = table.GetElement(i + 1);
                    Transform grid = settings.content.GetChild(i).Find("gridContent");
                    Assert.Equal(group.title, settings.content.GetChild(i).name);
                    Assert.Equal(group.Conent.Count, grid.childCount);
                    foreach (Transform toggle in grid)
                        Assert.Equal(settings.ProcessTog.valuesToggles[int.Parse(toggle.name)], toggle.GetComponent<Toggle>().isOn);
                }
                Transform body = settings.content.GetChild(0).Find("gridContent");
                Assert.True(body.Find("0").GetComponent<Toggle>().isOn);
                Assert.False(body.Find("17").gameObject.activeSelf);
            }
            finally
            {
                Application.logMessageReceived -= log;
                Singleton<DataManager>.Instance.usersData.userList.Remove(student);
            }
        }
    }
}
