using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Client.Language;
using Client.Utils;
using Com.Torvafen.PNSerialPort;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // The sensor hubs as the program reaches them: the network hub (libcwr stand-in) playing a motion file, and the
    // serial hub (SerialPortDevice stand-in) answering the socket's command frames.
    public class SensorHubTests
    {
        // The native stand-ins read their settings from the process environment, which .NET's own copy does not reach.
        [DllImport("libc.so.6")]
        static extern int setenv(string name, string value, int overwrite);

        internal static void RunRealTime(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Thread.Sleep(15);
                PlayerLoop.RunFrame();
            }
        }

        static string ExampleSwing { get { return Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/native/example-swing.txt"); } }

        internal static SenserManager Manager { get { return MonoSingleton<SenserManager>.Instance; } }

        // A click on the object at path under the window, which must take it (an enabled button or toggle).
        internal static void Click(Component window, string path)
        {
            Assert.NotNull(UIEvents.Click(window.transform.Find(path).gameObject));
        }

        internal static void StartScene()
        {
            setenv("ZALROVEX_MOTION_FILE", ExampleSwing, 1);
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            // What outlives a scene in this process (in the product one scene lasts the whole run): the static hit-data
            // queue drops frames not past its last index (a new SenserManager counts from 0 again), and the nclib avatar
            // keeps the sensors of the scene before.
            MonoSingleton<SenserManager>.Instance.ClearHitDataQueue();
            Array.Clear(PnMobile.NcAvatarManager.Instance.DefaultNcAvatar.sensorAdapter.boneSensorSources);
        }

        // The main window's right panel on its Sensors tab (the tab's toggle calls OnClickSensorToggle).
        static SenserController OpenSensorsTab()
        {
            TopSwitchMenuController right = Singleton<ApplicationUI>.Instance.mainUI.rightUI;
            right.OnClickSensorToggle(true);
            PlayerLoop.RunFrames(2);
            return right.senserUI;
        }

        // OK on the connect tip, which the Sensors tab's wake button and the bottom panel's connect button open.
        internal static void ConfirmConnectTip()
        {
            // The connect panel's address list (PNStudioConnectUI) is filled by a thread that looks the machine's
            // addresses up.
            RunRealTime(() => !string.IsNullOrEmpty(SensorConfig.ConnectingPNStudioIP), 5);
            Click(Object.FindObjectOfType<HelpTipsController>(), "OkButton");
            RunRealTime(() => Manager.currentConnectionStatus == EnumConnectionStatus.Connect, 5);
            // The signal is read once a second.
            PlayerLoop.RunFrames(70);
        }

        static void Wake(SenserController tab)
        {
            Click(tab, "offset/AwakButton");
            ConfirmConnectTip();
        }

        // The connect tip as the bottom panel's connect button (PlayerUI.OnclickConnectSensor) opens it.
        internal static void ConnectFromTheBottomPanel()
        {
            Singleton<ApplicationUI>.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true, true).RefreshUI(TipsTypeEnum.Connect);
            ConfirmConnectTip();
        }

        static IEnumerable<string> Signals(SenserController tab)
        {
            return tab.grid.GetComponentsInChildren<SettingsSenserItem>().Select(row => row.ratioSprite.text).Distinct();
        }

        [Fact]
        public void Connect_FromTheSensorsTabEverySensorOfTheMotionFileShowsItsSignal()
        {
            StartScene();
            SenserController tab = OpenSensorsTab();
            Wake(tab);
            try
            {
                Assert.Equal(EnumConnectionStatus.Connect, Manager.currentConnectionStatus);
                // Every sensor of the file is in every frame.
                Assert.Equal(18, tab.grid.transform.childCount);
                Assert.Equal(new[] { "100%" }, Signals(tab));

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
                Manager.ClosePNStudioDevice();
            }
            Assert.Equal(EnumConnectionStatus.Unconnect, Manager.currentConnectionStatus);
        }

        [Fact]
        public void SleepAndPowerOff_FromTheSensorsTabSleepingSensorsWakeAgainPoweredOffOnesStayOff()
        {
            StartScene();
            SenserController tab = OpenSensorsTab();
            Wake(tab);
            try
            {
                Click(tab, "offset/SleepButton");
                RunRealTime(() => Manager.currentConnectionStatus == EnumConnectionStatus.Unconnect, 5);
                Assert.Equal(EnumConnectionStatus.Unconnect, Manager.currentConnectionStatus);
                Wake(tab);
                Assert.Equal(new[] { "100%" }, Signals(tab));

                Click(tab, "offset/PowerOffButton");
                RunRealTime(() => Manager.currentConnectionStatus == EnumConnectionStatus.Unconnect, 5);
                Assert.Equal(EnumConnectionStatus.Unconnect, Manager.currentConnectionStatus);
                Wake(tab);
                Assert.Equal(EnumConnectionStatus.Unconnect, Manager.currentConnectionStatus);
                Assert.Equal(new[] { "0%" }, Signals(tab));
            }
            finally
            {
                Manager.ClosePNStudioDevice();
            }
        }

        [Fact]
        public void PoseCalibration_TheQuickPosesThroughTheCalibrationWindowReachItsEnd()
        {
            StartScene();
            ConnectFromTheBottomPanel();
            try
            {
                CalibrationController window = OpenCalibrationWindow();
                // T, A and W pose: each step waits for the button, counts down 3 s and records its frames.
                for (int step = 1; step <= 3; step++)
                {
                    Assert.Equal("Step " + step + " of 3", window.stepText.text);
                    Click(window, "CalibrateButton");
                    for (int frame = 0; frame < 60 * 15 && window != null && window._calibrationStatus != CalibrationStatus.Calibrated; frame++)
                        PlayerLoop.RunFrame();
                }
                // The last step closes the window and tells of the success.
                Assert.True(window == null);
                Assert.Equal("Calibration succeeded.", Object.FindObjectOfType<IP_MessageBox1Button>().text.text);

                // With the hub gone, the start button closes the window and starts no step.
                CalibrationController unconnected = OpenCalibrationWindow();
                Manager.ClosePNStudioDevice();
                RunRealTime(() => Manager.currentConnectionStatus == EnumConnectionStatus.Unconnect, 5);
                Click(unconnected, "CalibrateButton");
                PlayerLoop.RunFrames(2);
                Assert.True(unconnected == null);
                Assert.Equal(CalibrationStatus.None, unconnected._calibrationStatus);
            }
            finally
            {
                Manager.ClosePNStudioDevice();
            }
        }

        // The tip on its calibration panel, as the bottom panel's calibrate button opens it (PlayerUI.StartCalibration).
        static CalibrationController OpenCalibrationWindow()
        {
            MonoSingleton<WindowsPanelContext>.Instance.isNewCalibrateMode = true;
            HelpTipsController tip = Singleton<ApplicationUI>.Instance.openWindowObject<HelpTipsController>(WINDOWOBJECT_TYPE.IP_HELPTIPS, SHOW_EFFECT.ZOOM, true, true);
            tip.RefreshUI(TipsTypeEnum.Calibration);
            PlayerLoop.RunFrames(2);
            Click(tip, "calibrationPanel/QuickCalibrationBtn");
            PlayerLoop.RunFrames(2);
            return Object.FindObjectOfType<CalibrationController>();
        }

        static string Step(Component window)
        {
            return window.GetType().GetField("CurrentStep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window).ToString();
        }

        [Fact]
        public void FirmwareUpdate_WaitsForEverySensorThenBringsHubAndSensorsToTheDownloadedVersions()
        {
            // The package a firmware server would hand out: five images, each starting with its version, and their MD5s.
            string server = Path.Combine(TestRun.RunDir, "firmware-server");
            Directory.CreateDirectory(server);
            var images = new Dictionary<string, byte[]> { ["mbh_b.bin"] = new byte[] { 0x01, 0x10, 0x03 }, ["mbh_a.bin"] = new byte[] { 0x14, 0x20, 0x08 },
                ["mbs_b.bin"] = new byte[] { 0x01, 0x10, 0x01 }, ["mbs_am0.bin"] = new byte[] { 0x12, 0x30, 0x02 }, ["mbs_am4.bin"] = new byte[] { 0x23, 0x10, 0x06 } };
            using (ZipArchive zip = ZipFile.Open(Path.Combine(server, "firmware.zip"), ZipArchiveMode.Create))
            {
                var md5 = new Dictionary<string, object>();
                foreach (var image in images)
                {
                    byte[] bytes = image.Value.Concat(Enumerable.Range(0, 197).Select(i => (byte)i)).ToArray();
                    using (Stream entry = zip.CreateEntry(image.Key).Open()) entry.Write(bytes);
                    md5[image.Key] = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)).ToLowerInvariant();
                }
                using (StreamWriter entry = new StreamWriter(zip.CreateEntry("version").Open())) entry.Write(MiniJSON.Json.Serialize(md5));
            }
            string options = Path.Combine(Directory.GetCurrentDirectory(), ApplicationExtensionArgus.EXTENSION_DIRECTORY);
            Directory.CreateDirectory(options);
            File.WriteAllText(Path.Combine(options, ApplicationExtensionArgus.EXTENSION_ARGUS_FILE), "{\"FirmwareDownloadAddr\":\"" + new Uri(server).AbsoluteUri + "/\"}");
            // First only 17 sensors are on the hub.
            string motion17 = Path.Combine(TestRun.RunDir, "motion-17.txt");
            File.WriteAllText(motion17, string.Join("  ", Enumerable.Range(1, 17).Select(id => id + " 0 0 0 1 0 1000 0 0 0 0")));
            setenv("ZALROVEX_MOTION_FILE", motion17, 1);
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            PNSerialPortSocket socket = MonoSingleton<PNSerialPortSocket>.Instance;
            Assert.IsType<PNSerialPortDeviceWin>(socket.myDevice);
            try
            {
                // The top menu's firmware button; Next on the network step asks for the versions (2 s on, after the
                // hub's 3 s reset).
                Click(Object.FindObjectOfType<TopMenuController>(), "FirmwareUpdateButton");
                PlayerLoop.RunFrames(5);
                FirmwareUpdateController window = Object.FindObjectOfType<FirmwareUpdateController>();
                Click(window, "Panel/OkButton");
                PlayerLoop.RunFrames(60 * 7);
                Assert.Equal(17, socket.sensorsVersion.Count);
                Assert.Equal("1.0.0.0", socket.hubVersion.appVer.str());
                // The code's own refusal: with a sensor not reported the step stays and its Next button is hidden.
                Assert.True(window.transform.Find("Panel/CheckAllSensorConnect").gameObject.activeSelf);
                Assert.False(window.OkButton.gameObject.activeSelf);

                // The hub is plugged in again with all 18 sensors; the step's refresh button asks anew and the upgrade
                // waits for Next.
                setenv("ZALROVEX_MOTION_FILE", ExampleSwing, 1);
                socket.myDevice.CloseDevice();
                socket.StartHubConnection();
                Click(window, "Panel/CheckAllSensorConnect/RefreshButton");
                PlayerLoop.RunFrames(60 * 7);
                Assert.Equal("WaittingUpgrade", Step(window));
                Click(window, "Panel/OkButton");
                PlayerLoop.RunFrames(60 * 40);

                Assert.Equal("Finish", Step(window));
                Assert.Equal(LocalLanguage.instance.GetValue("UpdFirware.success"), window.UpdateResultLabel.text);
                Assert.Equal("1.0.1.3", socket.hubVersion.bootVer.str());
                Assert.Equal("2.1.4.8", socket.hubVersion.appVer.str());
                Assert.Equal(18, socket.sensorsVersion.Count);
                Assert.All(socket.sensorsVersion, v => Assert.Equal("1.0.1.1 3.1.2.2 1.2.3.6", v.bootVer.str() + " " + v.m0Ver.str() + " " + v.m4Ver.str()));
                // Finish closes the window.
                Click(window, "Panel/OkButton");
                PlayerLoop.RunFrames(60);
                Assert.True(window == null);
            }
            finally
            {
                // The update unpacks the package under the product's data folder.
                string unpacked = Path.Combine(CommonVariable.ConfigDataPath, "firmware");
                if (Directory.Exists(unpacked)) Directory.Delete(unpacked, true);
                socket.myDevice.CloseDevice();
            }
        }

        [Fact]
        public void BackupSensor_ThePasswordWindowRefusesAWrongAndAnEmptyPassword()
        {
            StartScene();
            // The steps behind the gate start their guide with the hub connected.
            ConnectFromTheBottomPanel();
            try
            {
                Click(Object.FindObjectOfType<TopMenuController>(), "BackupSensorButton");
                PlayerLoop.RunFrames(5);
                BackupSensorPasswdController gate = Object.FindObjectOfType<BackupSensorPasswdController>();
                foreach (string entry in new[] { "backup", "" })
                {
                    gate.inputPasswd.text = entry;
                    Click(gate, "MainPain/btnOK");
                    PlayerLoop.RunFrames(2);
                    Assert.True(gate.passWordtip.activeSelf);
                    Assert.Null(Object.FindObjectOfType<BackupSensorStepsController>());
                    // The tip goes after 3 s.
                    PlayerLoop.RunFrames(60 * 3 + 5);
                    Assert.False(gate.passWordtip.activeSelf);
                }

                // Behind the gate (no password is made): the steps as the password window opens them on success.
                BackupSensorStepsController steps = Singleton<ApplicationUI>.Instance.openWindowObject<BackupSensorStepsController>(WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_STEPS, SHOW_EFFECT.ZOOM, true, false);
                PlayerLoop.RunFrames(5);
                Assert.Equal("Start", Step(steps));
                // Closed while the serial socket it listens to is still there.
                Click(steps, "Panel/CloseButton");
                PlayerLoop.RunFrames(30);
                Assert.True(steps == null);
            }
            finally
            {
                Manager.ClosePNStudioDevice();
            }
        }
    }
}
