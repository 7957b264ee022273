using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The sensor hubs as the program reaches them: the network hub (libcwr stand-in) playing a motion file, and the
    // serial hub (SerialPortDevice stand-in) answering the socket's command frames.
    public class SensorHubTests
    {
        // The native stand-ins read their settings from the process environment, which .NET's own copy does not reach.
        [DllImport("libc.so.6")]
        static extern int setenv(string name, string value, int overwrite);

        static void RunRealTime(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Thread.Sleep(15);
                PlayerLoop.RunFrame();
            }
        }

        [Fact]
        public void Connect_HubReportsEverySensorOfTheMotionFileWithItsSignal()
        {
            setenv("ZALROVEX_MOTION_FILE", Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/native/example-swing.txt"), 1);
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            SenserManager manager = MonoSingleton<SenserManager>.Instance;
            try
            {
                // The address PNStudioConnectUI takes from params.ini's PNStudioIP.
                SensorConfig.ConnectingPNStudioIP = ClientConfig.programConfig.PNStudioIP;
                // The connect tip the sensor panel's wake button opens (SenserController.OnClickAwakButton), and its OK.
                HelpTipsController tip = Singleton<ApplicationUI>.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM);
                tip.RefreshUI(TipsTypeEnum.Connect);
                PlayerLoop.RunFrames(2);
                tip.OnClickOkButton();
                RunRealTime(() => manager.currentConnectionStatus == EnumConnectionStatus.Connect, 5);
                Assert.Equal(EnumConnectionStatus.Connect, manager.currentConnectionStatus);
                // The signal is read once a second: every sensor of the file is in every frame.
                PlayerLoop.RunFrames(70);
                Assert.All(manager.senserStatusList.Values, info => Assert.Equal(1f, info.dataRatio));

                // The frames reach the body solver: the head stands above the hips by the user's body sizes.
                RunRealTime(() => false, 1);
                int avatar = PnMobile.NcAvatarManager.Instance.DefaultNcAvatar.GetAvatarId();
                float[] joints = PnMobile.NclibAdapter.NCGetJointPosi(avatar);
                BodyInfo body = Singleton<DataManager>.Instance.CurrentApplyUser.bodyInfo;
                float hipsToHead = (joints[15 * 3 + 1] - joints[1]) * 100;
                Assert.InRange(hipsToHead, body.body + body.neck - 1, body.body + body.neck + 1);
            }
            finally
            {
                manager.ClosePNStudioDevice();
            }
            Assert.Equal(EnumConnectionStatus.Unconnect, manager.currentConnectionStatus);
        }
    }
}
