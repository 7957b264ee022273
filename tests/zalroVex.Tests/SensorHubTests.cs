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
    
        static string Step(FirmwareUpdateController window)
        {
            return typeof(FirmwareUpdateController).GetField("CurrentStep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window).ToString();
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
                // Next on the network step asks for the versions (2 s on, after the hub's 3 s reset).
                FirmwareUpdateController window = Singleton<ApplicationUI>.Instance.openWindowObject<FirmwareUpdateController>(WINDOWOBJECT_TYPE.IP_FIRMWARE_UPDATE, SHOW_EFFECT.ZOOM, true, true);
                // The step panels the editor's prefab holds (the placeholder's list is empty).
                window.Steps = Enumerable.Range(1, 4).Select(i => new GameObject("step " + i)).ToArray();
                PlayerLoop.RunFrames(5);
                window.onClickNextStep();
                PlayerLoop.RunFrames(60 * 7);
                Assert.Equal(17, socket.sensorsVersion.Count);
                Assert.Equal("1.0.0.0", socket.hubVersion.appVer.str());
                // The code's own refusal: with a sensor not reported the step stays and its Next button is hidden.
                window.onClickNextStep();
                PlayerLoop.RunFrames(5);
                Assert.Equal("CheckAllSensorConnect", Step(window));
                Assert.False(window.OkButton.gameObject.activeSelf);

                // The hub is plugged in again with all 18 sensors; the step's refresh asks anew and the upgrade starts.
                setenv("ZALROVEX_MOTION_FILE", Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/native/example-swing.txt"), 1);
                socket.myDevice.CloseDevice();
                socket.StartHubConnection();
                window.onClickRefreshSensor();
                PlayerLoop.RunFrames(60 * 7);
                Assert.Equal("WaittingUpgrade", Step(window));
                window.onClickNextStep();
                PlayerLoop.RunFrames(60 * 40);

                Assert.Equal("Finish", Step(window));
                Assert.Equal(LocalLanguage.instance.GetValue("UpdFirware.success"), window.UpdateResultLabel.text);
                Assert.Equal("1.0.1.3", socket.hubVersion.bootVer.str());
                Assert.Equal("2.1.4.8", socket.hubVersion.appVer.str());
                Assert.Equal(18, socket.sensorsVersion.Count);
                Assert.All(socket.sensorsVersion, v => Assert.Equal("1.0.1.1 3.1.2.2 1.2.3.6", v.bootVer.str() + " " + v.m0Ver.str() + " " + v.m4Ver.str()));
            }
            finally
            {
                // The update unpacks the package under the product's data folder.
                string unpacked = Path.Combine(CommonVariable.ConfigDataPath, "firmware");
                if (Directory.Exists(unpacked)) Directory.Delete(unpacked, true);
                socket.myDevice.CloseDevice();
            }
        }
    }
}
