using System.Collections;
using System.IO;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;

namespace zalroVex.Tests
{
    // The start as the player plays it: the scene's zalroVexEntry, DependencyInjection and Base wake, StartUp brings
    // the client up, frames tick it, quit saves the profile that the next read of the profile file finds.
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMainWindowTicksAndSavesTheProfile()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);

            // Awake read info.ini; Base read both config files; DependencyInjection gave the socket its device.
            Assert.Equal("3.1.0", ClientConfig.CompleteVersion);
            Assert.Equal("http://127.0.0.1:8080/service/client/", Base.It.ConfigData.NetRootPath);
            Assert.Equal("WINPAD", Base.It.NetConfigData.zalrovex_type);
            Assert.NotNull(MonoSingleton<Com.Torvafen.PNSerialPort.PNSerialPortSocket>.Instance.myDevice);

            // StartUp: settings, tables, users, UI root, main window (its Start loaded the top menu), progress closed.
            Assert.Equal(EnumClientType.WINPAD, Singleton<zalroVexClient>.Instance.clientType);
            Assert.Equal("127.192.168.1", ClientConfig.programConfig.PNStudioIP);
            Assert.Equal("http://127.0.0.1:8080/myswservice/client/login", UrlConfig.LoginUrl);
            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            Assert.NotNull(ui.mainUIObject);
            Assert.NotNull(ui.mainUI);
            Assert.Same(ui.mainUI.gameObject, ui.getWindowObject(WINDOWOBJECT_TYPE.IP_MAINUI));
            Assert.NotNull(ui.getWindowObject(WINDOWOBJECT_TYPE.IP_TOPMENU));
            Assert.Null(ui.getWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW_START));
            UserInfo user = Singleton<DataManager>.Instance.CurrentUser;
            Assert.NotNull(user);

            // zalroVexEntry.Update -> zalroVexClient.update -> UpdateComponentManager ticks the timers.
            bool fired = false;
            TimeCallManager.GetInstance().addTimeCall(0.5f, o => Fire(() => fired = true), null);
            PlayerLoop.RunFrames(25);
            Assert.False(fired);
            PlayerLoop.RunFrames(10);
            Assert.True(fired);

            // Quit: OnDestroy -> zalroVexClient.Destroy saves the users; reading the file back finds the change.
            user.userBaseInfo.firstName = "Saved";
            Application.Quit();
            PlayerLoop.RunFrame();
            PlayerLoop.Reset();
            Assert.True(File.Exists(CommonVariable.PersistentUserDataPath + "/UserInfo.ts"));
            UsersData saved = Singleton<DataManager>.Instance.ReadUsersData();
            Assert.Equal("Saved", saved.CurrentUser.userBaseInfo.firstName);
        }

        static IEnumerator Fire(System.Action action)
        {
            action();
            yield break;
        }
    }
}
