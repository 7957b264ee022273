using System;
using System.IO;
using System.Linq;
using Client.TableConversion;
using Client.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using zalroVex.Data;
using zalroVex.Graph;
using zalroVex.UI.Pad;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // Swings recorded from the hub stand-in's motion file through the main window's views, then saved, loaded from the
    // history, played, compared, graphed, commented, marked and their key points edited.
    public class SwingsTests : IDisposable
    {
        public void Dispose()
        {
            MonoSingleton<SenserManager>.Instance.ClosePNStudioDevice();
            DataJobsTests.ForgetUsers();
            if (Directory.Exists(CommonVariable.PersistentHitDataPath)) Directory.Delete(CommonVariable.PersistentHitDataPath, true);
        }

        static PlayerUI Bar { get { return Singleton<ApplicationUI>.Instance.mainUI.playerUI; } }

        static string TimeLabel { get { return Bar.transform.Find("playerUI/anchor_progress/timeLabel").GetComponent<Text>().text; } }

        internal static void Page(string button)
        {
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI.topMenuUI, button);
            PlayerLoop.RunFrames(30);
        }

        // The start scene, the Swing page and the hub connected from the bottom panel.
        internal static void Connect()
        {
            SensorHubTests.StartScene();
            Page("SwingButton");
            SensorHubTests.Click(Bar, "quickUI/quickConnectBtn");
            SensorHubTests.ConfirmConnectTip();
        }

        // Record, the 3 s countdown, the hub's frames for as long as the motion file's swing, Stop, then the comment
        // window's title and Save and Continue. Returns the number of frames recorded.
        internal static int RecordSwing(string title)
        {
            SensorHubTests.Click(Bar, "quickUI/RecordButton");
            PlayerLoop.RunFrames(60 * 3 + 5);
            SensorHubTests.RunRealTime(() => false, 3);
            SensorHubTests.Click(Bar, "quickUI/StopRecordButton");
            PlayerLoop.RunFrames(5);
            int frames = PeopleMag.It.FirstPeople.HitDatas.Count;
            SimpleCommentUI comment = Object.FindObjectOfType<SimpleCommentUI>();
            comment.transform.Find("titleLabel").GetComponent<InputField>().text = title;
            SensorHubTests.Click(comment, "SaveAndContineBtn");
            MonoSingleton<FileManager>.Instance.Flush();
            PlayerLoop.RunFrames(30);
            return frames;
        }

        // The play button with no swing loaded opens the swing history; a click on its row loads the swing into the
        // figure the page picked (seeRow, if given, looks at the row first; reSort first turns the date order over).
        internal static People PlayFromHistory(string title, Action<Transform> seeRow = null, bool reSort = false)
        {
            SensorHubTests.Click(Bar, "playerUI/PlayButton");
            PlayerLoop.RunFrames(5);
            HistoryListControllerSwing history = Object.FindObjectOfType<HistoryListControllerSwing>();
            if (reSort)
                SensorHubTests.Click(history, "dateSortToggle");
            Transform row = history.transform.Find("SwingContent").Cast<Transform>().Single(r => r.name == "SwingHitDataPrefab(Clone)" && r.Find("Title_Text").GetComponent<Text>().text == title);
            seeRow?.Invoke(row);
            Assert.NotNull(UIEvents.Click(row.gameObject));
            MonoSingleton<FileManager>.Instance.Flush();
            PlayerLoop.RunFrames(30);
            return PeopleMag.CurrentPeolpe;
        }

        static string Seconds(int frames)
        {
            return string.Format("{0:00.00}", frames / 90f);
        }

        static KeyPoint Point(HitState state)
        {
            return Bar.transform.Find("playerUI/anchor_progress/progressUI/keyPointUI/" + state).GetComponent<KeyPoint>();
        }

        [Fact]
        public void Record_TwoSwingsAreSavedAndLoadWithTheirKeyPoints()
        {
            Connect();
            int first = RecordSwing("First");
            int second = RecordSwing("Second");
            Assert.Equal(new[] { "First", "Second" }, Singleton<DataManager>.Instance.HitConfigDataList.Select(c => c.swingDescTitle));
            Assert.All(Singleton<DataManager>.Instance.HitConfigDataList, c => Assert.True(File.Exists(c.GetEncryptSwingDataFileName())));

            foreach (var swing in new[] { Tuple.Create("First", first), Tuple.Create("Second", second) })
            {
                // A fresh Review page has no swing loaded: its play button opens the history.
                Page("SwingButton");
                Page("ReviewButton");
                People people = PlayFromHistory(swing.Item1);
                Assert.Equal(swing.Item1, people.CurrentHitConfigData.swingDescTitle);
                Assert.Equal(swing.Item2, people.HitDatas.Count);
                // The key points found on load are frames of the swing and stand on the bar at their frames.
                foreach (HitState state in new[] { HitState.Idle, HitState.Bat_HeelStrike, HitState.Bat_Contact, HitState.ClubHeightEndMax })
                {
                    Assert.InRange(people.HitStates[state], 0, swing.Item2 - 1);
                    Assert.Equal(people.HitStates[state], Point(state).index);
                    Assert.True(Point(state).gameObject.activeInHierarchy);
                }
                // In the swing's order (heel strike, top, contact, finish); the ribcage turns at its own speed, not the pelvis's.
                int[] order = new[] { HitState.Bat_HeelStrike, HitState.ClubHeightMax, HitState.Bat_Contact, HitState.ClubHeightEndMax }.Select(state => people.HitStates[state]).ToArray();
                Assert.Equal(order.Distinct().OrderBy(frame => frame), order);
                HitDataCounterStore store = people.CurrentSwingClubData.dataStore;
                Assert.NotEqual(store.GetCounterStore(HitDataCounterType.HipAngleSpeed)[order[2]], store.GetCounterStore(HitDataCounterType.Spine3AngleSpeed)[order[2]]);
            }
        }

        [Fact]
        public void Playback_PlayPauseStepAndSpeed_EndsAtTheRecordingsLength()
        {
            Connect();
            int frames = RecordSwing("Take");
            Page("ReviewButton");
            People people = PlayFromHistory("Take");
            string length = Seconds(frames - 1);
            Assert.Equal("00.00/" + length + "s", TimeLabel);
            // The club's path is traced over the swing.
            Assert.NotEmpty(people.ClubPathIndexList);

            // 1 s at full speed is 90 frames.
            SensorHubTests.Click(Bar, "playerUI/PlayButton");
            PlayerLoop.RunFrames(60);
            Assert.Equal(PlayerState.Play, people.playerState);
            Assert.Equal(90, people.PlayCurrentIndex);
            SensorHubTests.Click(Bar, "playerUI/PauseButton");
            PlayerLoop.RunFrames(30);
            Assert.Equal(PlayerState.Pause, people.playerState);
            Assert.Equal(90, people.PlayCurrentIndex);
            SensorHubTests.Click(Bar, "playerUI/nextFrameBtn");
            SensorHubTests.Click(Bar, "playerUI/nextFrameBtn");
            SensorHubTests.Click(Bar, "playerUI/previousFrameBtn");
            PlayerLoop.RunFrames(2);
            Assert.Equal(91, people.PlayCurrentIndex);
            Assert.Equal("01.01/" + length + "s", TimeLabel);

            // A quarter of the speed: 1 s plays 22 or 23 frames.
            Bar.SpeedButtonObject.GetComponent<Dropdown>().value = 2;
            SensorHubTests.Click(Bar, "playerUI/PlayButton");
            PlayerLoop.RunFrames(60);
            Assert.InRange(people.PlayCurrentIndex, 91 + 22, 91 + 23);
            PlayerLoop.RunFrames(60 * 15);
            Assert.Equal(PlayerState.ReadyToPlay, people.playerState);
            Assert.Equal(frames - 1, people.PlayCurrentIndex);
            Assert.Equal(length + "/" + length + "s", TimeLabel);
        }

        static GraphController Graphs { get { return Singleton<ApplicationUI>.Instance.mainUI.rightUI.graphUI; } }

        // A key table row's reading as the table shows it.
        static string Reading(Component table, string row)
        {
            return table.transform.Find(row + "/curValueTxt").GetComponent<Text>().text;
        }

        [Fact]
        public void Compare_TwoSwingsPlayTogetherAndTheKeyTableShowsBoth()
        {
            Connect();
            // A is recorded with the upper-body sensor setup, B arm only (the users page's setup toggles).
            ClientConfig.modelType = EnumModelType.UpperBody;
            RecordSwing("A");
            ClientConfig.modelType = EnumModelType.KinematicSequence;
            RecordSwing("B");
            ClientConfig.modelType = EnumModelType.FullBody;
            // With nothing loaded the play button fills the left figure first, then the right one.
            Page("CompareButton");
            People first = PlayFromHistory("A");
            People second = PlayFromHistory("B");
            Assert.Same(PeopleMag.It.FirstPeople, first);
            Assert.Same(PeopleMag.It.SecondPeople, second);
            Assert.Equal("B", second.CurrentHitConfigData.swingDescTitle);

            SensorHubTests.Click(Bar, "playerUI/PlayButton");
            PlayerLoop.RunFrames(30);
            Assert.Equal(PlayerState.Play, second.playerState);
            Assert.Equal(45, first.PlayCurrentIndex);
            Assert.Equal(45, second.PlayCurrentIndex);

            // The key table's two columns: each swing's ribcage turn at its own contact.
            SensorHubTests.Click(Graphs, "offset/keyDataToggle");
            PlayerLoop.RunFrames(10);
            CompareScrollGraphKeyDataController table = Graphs.compareGraphController.keyDataGraph;
            Assert.Equal(Turn(first, HitState.Bat_Contact), Reading(table, "RibcageRotationItem_Contact"));
            Assert.Equal(Turn(second, HitState.Bat_Contact), Reading(table, "RibcageRotationItem_Contact_1"));

            // The settings window offers only what the more limited swing has: arm only greys out the body group's first
            // option (0), which upper body keeps.
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI.leftUI, "swingButtonUI/SettingButton");
            PlayerLoop.RunFrames(30);
            ShowBodySettingController settings = Singleton<ApplicationUI>.Instance.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
            Assert.False(settings.content.Find("Body/gridContent/0").GetComponent<Toggle>().interactable);
        }

        [Fact]
        public void Graphs_TheCurvesAndTheKeyTableShowTheSwingsValues()
        {
            Connect();
            RecordSwing("Take");
            Page("ReviewButton");
            People people = PlayFromHistory("Take");
            // The Review page shows the Graph tab: a curve item for each body graph of the Graph table (all switched on).
            ScrollCurveGraphItem[] items = Graphs.simpleGraphController.verticelGraph.scrollGrid.GetComponentsInChildren<ScrollCurveGraphItem>();
            Assert.Equal(TableManager.Instance.TableGraph.Datas().Values.Count(g => g.ShowMode.Contains((int)ChartShowMode.Body)), items.Length);
            Assert.Equal("Kinematic Sequence", items[0].tableNamelabel.text);

            // A key point takes the player to its own frame (not to the frame its place on the slider rounds down to).
            foreach (HitState state in new[] { HitState.Bat_HeelStrike, HitState.ClubHeightEndMax, HitState.Bat_Contact })
            {
                Assert.NotNull(UIEvents.Click(Point(state).gameObject));
                PlayerLoop.RunFrames(2);
                Assert.Equal(people.HitStates[state], people.PlayCurrentIndex);
            }
            // At the contact frame each curve's tile shows the curve's value.
            int contact = people.HitStates[HitState.Bat_Contact];
            GraphYValueColorItem[] tiles = items[0].titleGrid.GetComponentsInChildren<GraphYValueColorItem>();
            Assert.Equal(4, tiles.Length);
            foreach (GraphYValueColorItem tile in tiles)
            {
                float value = people.CurrentSwingClubData.dataStore.GetCounterStore((HitDataCounterType)tile.data.HitDataCounterType)[contact];
                Assert.Equal(string.Format("{0}: {1:F0}", tile.data.Title, value), tile.valueLabel.text);
            }

            // The 3D view: the first graph stands one bar per curve.
            SensorHubTests.Click(Graphs, "offset/threedChartToggle");
            PlayerLoop.RunFrames(30);
            SwingHistogramGraph bars = GraphManager.Instance.GetComponentsInChildren<SwingHistogramGraph>().Single(g => g.name == items[0].name);
            Assert.Equal(tiles.Length, bars.GetComponentsInChildren<HisogramCube>().Length);

            // The key table: turns and arm angles of the curves at the swing's key points.
            SensorHubTests.Click(Graphs, "offset/keyDataToggle");
            PlayerLoop.RunFrames(10);
            ScrollGraphKeyDataController table = Graphs.simpleGraphController.keyDataGraph;
            Assert.Equal(Turn(people, HitState.Bat_HeelStrike), Reading(table, "RibcageRotationItem_HeelStrike"));
            Assert.Equal(Turn(people, HitState.Bat_Contact), Reading(table, "RibcageRotationItem_Contact"));
            float adduction = people.CurrentSwingClubData.dataStore.GetCounterStore(HitDataCounterType.LeadArmAdduction)[people.HitStates[HitState.Bat_HeelStrike]];
            Assert.Equal(GraphCommon.getKeyDegreeString(adduction), Reading(table, "LeadArmAdduction_HeelStrike"));
        }

        // The ribcage turn curve at a key point, as the key table writes a turn.
        static string Turn(People people, HitState state)
        {
            return GraphCommon.getKeyTurnString(people.CurrentSwingClubData.dataStore.GetCounterStore(HitDataCounterType.Spine3TurnAngle)[people.HitStates[state]]);
        }

        static SimpleCommentUI OpenComment()
        {
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI.leftUI, "swingButtonUI/CommentsButton");
            PlayerLoop.RunFrames(5);
            return Object.FindObjectOfType<SimpleCommentUI>();
        }

        static InputField Field(Component window, string name)
        {
            return window.transform.Find(name).GetComponent<InputField>();
        }

        [Fact]
        public void CommentMarkerAndKeyPoint_SavedAndReadBackAtTheirFrames()
        {
            Connect();
            RecordSwing("Take");
            Page("ReviewButton");
            People people = PlayFromHistory("Take");
            // The left panel's comments button: the loaded swing's title and notes.
            SimpleCommentUI comment = OpenComment();
            Field(comment, "titleLabel").text = "Take 1";
            Field(comment, "contentLabel").text = "hands late";
            SensorHubTests.Click(comment, "OkBtn");
            PlayerLoop.RunFrames(5);

            // A marker three frames after the first key point (the point takes the player to its frame).
            Assert.NotNull(UIEvents.Click(Point(HitState.Idle).gameObject));
            for (int i = 0; i < 3; i++)
                SensorHubTests.Click(Bar, "playerUI/nextFrameBtn");
            int marker = people.HitStates[HitState.Idle] + 3;
            Assert.Equal(marker, people.PlayCurrentIndex);
            SensorHubTests.Click(Bar, "playerUI/makerPointEidtButton");

            // Contact dragged five frames on along the bar, as the player's drag command does, then the edit bar's Save.
            KeyPoint contact = Point(HitState.Bat_Contact);
            int original = contact.index;
            float x = (original + 5) * contact.progress.GetComponent<RectTransform>().rect.width / (people.HitDatas.Count - 1);
            Vector3 to = contact.transform.parent.TransformPoint(new Vector3(x, contact.transform.localPosition.y, 0));
            Assert.Same(contact.gameObject, UIEvents.Drag(contact.gameObject, to - contact.transform.position));
            int dropped = contact.index;
            Assert.Equal(original + 5, dropped);
            SensorHubTests.Click(Singleton<ApplicationUI>.Instance.mainUI.centerUI, "keyPointEditUI/saveButton");

            // The client closed and started again: the swing from the history holds all three.
            Application.Quit();
            PlayerLoop.RunFrame();
            DataJobsTests.Restart();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            Page("ReviewButton");
            people = PlayFromHistory("Take 1");
            comment = OpenComment();
            Assert.Equal("Take 1", Field(comment, "titleLabel").text);
            Assert.Equal("hands late", Field(comment, "contentLabel").text);
            SensorHubTests.Click(comment, "CloseButton");
            MakerPoint placed = Assert.Single(Bar.makerPointUI.makerPointArray, m => m.isUsed);
            Assert.Equal(marker, placed.index);
            Assert.Equal(dropped, people.HitStates[HitState.Bat_Contact]);
            Assert.Equal(dropped, Point(HitState.Bat_Contact).index);
        }
    }
}
