using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using zalroVex.UI.Pad;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // The radar as the player reaches it: the Swing page from the top menu, the radar icon of the result list opens the
    // radar settings window, whose submit connects RadarDataManager to the device stand-in (stubs/RadarDevice); each
    // document of the device's shots file shows on the cards.
    public class RadarTests
    {
        static TcpListener Device(string shotsFile)
        {
            return RadarDevice.Program.Start(0, Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/RadarDevice", shotsFile));
        }

        static string Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        }

        // The start scene on the Swing page; returns its result list.
        static RadarDataShow SwingPage()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            // The raw reads would be logged into the repository's Assets folder (Application.dataPath).
            Base.It.ConfigData.isLogRawRadarData = false;
            SensorHubTests.Click(Object.FindObjectOfType<TopMenuController>(), "SwingButton");
            PlayerLoop.RunFrames(10);
            return MonoSingleton<RadarMonitor>.Instance.ReviewList.GetComponent<RadarDataShow>();
        }

        static GolfRadarSetingContr OpenWindow(RadarDataShow list)
        {
            Assert.NotNull(UIEvents.Click(list.RadarIcon.gameObject));
            PlayerLoop.RunFrames(5);
            return Object.FindObjectOfType<GolfRadarSetingContr>();
        }

        static InputField Field(GolfRadarSetingContr window, string path)
        {
            return window.transform.Find(path).GetComponent<InputField>();
        }

        // Types the device's address into the window and submits; radar is the toggle to choose first, if any.
        static void Submit(GolfRadarSetingContr window, string radar, string port)
        {
            if (radar != null)
                SensorHubTests.Click(window, "radarTypes/" + radar);
            Field(window, "HostAdr").text = "127.0.0.1";
            Field(window, "PortNo").text = port;
            SensorHubTests.Click(window, "SubmitButton");
        }

        // The first two cards each time they change, until `count` contents were seen (a shot shows in a frame of its own).
        static List<string> Cards(RadarDataShow list, int count)
        {
            List<string> seen = new List<string>();
            SensorHubTests.RunRealTime(() =>
            {
                string cards = Card(list, "Item_0") + ", " + Card(list, "Item_1");
                if (seen.Count == 0 || seen[seen.Count - 1] != cards)
                    seen.Add(cards);
                return seen.Count >= count;
            }, 10);
            return seen;
        }

        static string Card(RadarDataShow list, string item)
        {
            Transform card = list.gridList.transform.Find(item);
            return Regex.Replace(card.Find("title").GetComponent<Text>().text + " " + card.Find("value").GetComponent<Text>().text, "<[^>]+>", "");
        }

        [Fact]
        public void FlightScope_TwoShotsShow_AWrongPortFallsBack_ReconnectAndClose()
        {
            TcpListener device = Device("flightscope-shots.xml");
            List<string> errors = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (type == LogType.Error && Regex.IsMatch(message, @"at zalroVex\.UI\.Pad\.(Radar\w*|GolfRadarSetingContr)\."))
                    errors.Add(message);
            };
            Application.logMessageReceived += log;
            string[] shots = { "Clubhead Speed - - mph, Carry - - yds", "Clubhead Speed 95.1 mph, Carry 204.9 yds", "Clubhead Speed 98.4 mph, Carry 219.9 yds" };
            try
            {
                RadarDataShow list = SwingPage();
                GolfRadarSetingContr window = OpenWindow(list);
                Submit(window, "1FlightScope", Port(device));
                Assert.Equal(shots, Cards(list, 3));
                Assert.Equal("FlightScope", list.RadarName.text);

                // A port that is not a number: RadarMonitor falls back to 1248, which the window shows next time.
                window = OpenWindow(list);
                Assert.True(window.transform.Find("radarTypes/1FlightScope").GetComponent<Toggle>().isOn);
                Submit(window, null, "12x48");
                PlayerLoop.RunFrames(5);
                window = OpenWindow(list);
                Assert.Equal("1248", Field(window, "PortNo").text);

                // The device's port again: a new link, the shots again; then the window's close button disconnects. On a
                // machine whose culture writes a decimal comma the radar's dot decimals read the same (shown with a comma).
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    Submit(window, null, Port(device));
                    Assert.Equal(shots.Skip(1).Select(shot => shot.Replace('.', ',')), Cards(list, 3).Skip(1));
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
                window = OpenWindow(list);
                SensorHubTests.Click(window, "CloseButton");
                PlayerLoop.RunFrames(60);
                Assert.Null(Object.FindObjectOfType<GolfRadarSetingContr>());
                Assert.False(MonoSingleton<RadarDataManager>.Instance.isRunning);
                Assert.Equal("", string.Join("\n", errors));
            }
            finally
            {
                Application.logMessageReceived -= log;
                device.Stop();
            }
        }

        // TrackMan's documents take another parser (XmlDocument into TrackManData). A swing recorded while the shots
        // arrive is saved with the last one: its history row shows the radar's icon and, loaded on the Review page, its
        // cards show the shot, its compound shape (Push_Fade) too. A device that goes away ends the reader: the raw
        // log stops growing after the closed link's one empty read. A swing recorded after it, with no new shot, is saved
        // with no radar: no icon on its row, blank cards on review (and the row the list hands on when it is sorted again
        // shows the first one's icon). The first shot comes in two zero-ended pieces: the start piece is held, and no
        // empty message reaches the radar's parser.
        [Fact]
        public void TrackMan_ShotsShow_ARecordedSwingKeepsTheLastShot_AClosedDeviceEndsTheReader()
        {
            string shots = Path.Combine(TestRun.RunDir, "trackman-split-shots.xml");
            string text = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/RadarDevice/trackman-shots.xml"));
            int split = text.IndexOf("</LaunchData>");
            File.WriteAllText(shots, text.Substring(0, split) + "\0" + text.Substring(split));
            TcpListener device = Device(shots);
            string rawLog = Path.Combine(TestRun.RunDir, "radar-raw-log.txt");
            List<string> unparsed = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (message.StartsWith("trackMan实时数据解析错误"))
                    unparsed.Add(message);
            };
            Application.logMessageReceived += log;
            try
            {
                SwingsTests.Connect();
                Base.It.ConfigData.isLogRawRadarData = false;
                RadarDataShow list = MonoSingleton<RadarMonitor>.Instance.ReviewList.GetComponent<RadarDataShow>();
                Submit(OpenWindow(list), "2TrackMan", Port(device));
                Assert.Equal(new[] { "Club Speed - - mph, Carry - - yds", "Club Speed 93.5 mph, Carry 199.8 yds", "Club Speed 101.1 mph, Carry 224.7 yds" }, Cards(list, 3));
                Assert.Empty(unparsed);
                SwingsTests.RecordSwing("Radar take");

                MonoSingleton<RadarDataManager>.Instance.strpath = rawLog;
                Base.It.ConfigData.isLogRawRadarData = true;
                device.Stop();
                Thread.Sleep(500);
                long logged = new FileInfo(rawLog).Length;
                Thread.Sleep(1000);
                Assert.Equal(logged, new FileInfo(rawLog).Length);
                Base.It.ConfigData.isLogRawRadarData = false;
                SwingsTests.RecordSwing("No-shot take");

                SwingsTests.Page("ReviewButton");
                SwingsTests.PlayFromHistory("No-shot take", row => Assert.False(row.Find("Radar_Img").gameObject.activeSelf));
                Assert.Equal("No Radar", list.RadarName.text);
                Assert.Equal("Clubhead Speed - - mph, Carry - - yds", Card(list, "Item_0") + ", " + Card(list, "Item_1"));
                SwingsTests.Page("SwingButton");
                SwingsTests.Page("ReviewButton");
                SwingsTests.PlayFromHistory("Radar take", row => Assert.True(row.Find("Radar_Img").gameObject.activeSelf), true);
                Assert.Equal("TrackMan", list.RadarName.text);
                Assert.Equal("Club Speed 101.1 mph, Carry 224.7 yds, Trajectory Push Slice", (Card(list, "Item_0") + ", " + Card(list, "Item_1") + ", " + Card(list, "Item_5")).TrimEnd());
            }
            finally
            {
                Application.logMessageReceived -= log;
                Base.It.ConfigData.isLogRawRadarData = false;
                MonoSingleton<RadarDataManager>.Instance.EndTask();
                device.Stop();
                new SwingsTests().Dispose();
            }
        }
    }
}
