using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Calculate;
using zalroVex.Data;
using zalroVex.UI.Pad;
using zalroVex.Utls;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // The swing page's Screens tests and training as an athlete does them, through the main window's panels, with the
    // hub stand-in playing its example swing.
    public class ScreensTests : IDisposable
    {
        public void Dispose()
        {
            DataJobsTests.ForgetUsers();
            if (Directory.Exists(CommonVariable.PersistentTestDataPath))
                Directory.Delete(CommonVariable.PersistentTestDataPath, true);
        }

        static MainUI Main { get { return Singleton<ApplicationUI>.Instance.mainUI; } }

        static void Click(string path)
        {
            SensorHubTests.Click(Main, path);
            PlayerLoop.RunFrames(5);
        }

        // The start scene with the hub connected and the athlete Ann Lee in the users; the swing page with the left
        // panel's data type and the right panel's Graph tab.
        static UserInfo Start(string dataToggle)
        {
            // A test before may have left the softball sport in the preferences: the jobs run in baseball, the sport
            // of a first start.
            PlayerPrefs.DeleteKey("SportMode");
            SensorHubTests.StartScene();
            SensorHubTests.ConnectFromTheBottomPanel();
            UserInfo ann = new UserInfo();
            ann.userBaseInfo.firstName = "Ann";
            ann.userBaseInfo.lastName = "Lee";
            ann.userBaseInfo.email = "ann@example.com";
            ann.userBaseInfo.userType = UserType.Student;
            Singleton<DataManager>.Instance.usersData.AddUser(ann);
            Click("anchor_Top/TopMenuUI(Clone)/SwingButton");
            Click("anchor_Left/LeftActionUI(Clone)/swingButtonUI/" + dataToggle);
            Click("anchor_Right/TopSwitchMenuUI(Clone)/offset/graphToggle");
            return ann;
        }

        // The coach neither records nor trains: the button opens the select-user window, where Ann's row is picked (its
        // click calls OnClickCurrentUser; the window's view, which wires it, is another job's).
        static void PickAthlete(string button)
        {
            Click(button);
            PlayerLoop.RunFrames(60);
            SelectUserController select = Singleton<ApplicationUI>.Instance.getWindowObject<SelectUserController>(WINDOWOBJECT_TYPE.IP_SELECTUSER);
            PlayerLoop.RunFrames(2);
            select.OnClickCurrentUser(select.listPlayers.Select(row => row.GetComponent<SelectUserListItem>()).Single(row => row.Email == "ann@example.com"));
            PlayerLoop.RunFrames(60);
        }

        static string[] Shown(TestGaugeSlider gauge)
        {
            return new[] { gauge.TitleLabel.text, gauge.LeftMaxLabel.text, gauge.RightMaxLabel.text };
        }

        [Fact]
        public void ScreensTest_PickedAndRecordedItsGaugesShowTheExtremesAndTheSavedResultIsListedInTheHistory()
        {
            UserInfo ann = Start("ScreenToggle");
            try
            {
                // The bottom panel's screen-type button opens the picker: Cervical Rotation (head and ribcage turn).
                Click("anchor_Bottom/PlayerUI(Clone)/quickUI/quickScreenCenterBtn");
                SensorHubTests.Click(Object.FindObjectOfType<ScreenTypeSelectUI>(), "grid/0004");
                PickAthlete("anchor_Bottom/PlayerUI(Clone)/quickUI/RecordButton");
                Click("anchor_Bottom/PlayerUI(Clone)/quickUI/RecordButton");
                People main = PeopleMag.It.FirstPeople;
                // A 3 s countdown, then a loop of the swing (its first 50 frames are dropped).
                SensorHubTests.RunRealTime(() => main.playerState == PlayerState.Recording, 6);
                SensorHubTests.RunRealTime(() => false, 4);
                Click("anchor_Bottom/PlayerUI(Clone)/quickUI/StopRecordButton");

                // Each gauge of the step holds its reading's extreme each way over the recorded frames, and shows them.
                List<TestGaugeObject> gauges = main.CurrentTestGaugeData.stepList[0].gaugeList;
                List<TestGaugeItem> items = Main.rightUI.screenUI.actionView.gaugeItemList;
                Assert.Equal(new[] { 1, 2 }, items.Select(item => item.data.ID));
                List<string[]> shown = new List<string[]>();
                for (int i = 0; i < 2; i++)
                {
                    float[] readings = main.HitDatas.Select(frame => TestCalculate.GetTestGauge(gauges[i].gaugeType, frame, ann)).ToArray();
                    Assert.Equal(Math.Min(0, readings.Min()), gauges[i].leftValue, 3);
                    Assert.Equal(Math.Max(0, readings.Max()), gauges[i].rightValue, 3);
                    shown.Add(Shown((TestGaugeSlider)items[i].testGaugeSlider));
                    Assert.Equal(new[] { items[i].data.Title, UIUtils.ScreenValueSymbol(gauges[i].leftValue, items[i].data), UIUtils.ScreenValueSymbol(gauges[i].rightValue, items[i].data) }, shown[i]);
                }
                // Over a loop of the swing the head and the ribcage turn.
                Assert.All(gauges, gauge => Assert.InRange(gauge.rightValue - gauge.leftValue, 10, 360));

                // The full bar's save button (the bar shows once the recording stops) opens the result window; OK saves.
                Click("anchor_Bottom/PlayerUI(Clone)/playerUI/PlayerSaveBtn");
                PlayerLoop.RunFrames(60);
                TestDataSaveUI save = Object.FindObjectOfType<TestDataSaveUI>();
                save.commentsInput.text = "steady";
                SensorHubTests.Click(save, "OkButton");
                PlayerLoop.RunFrames(60);
                MonoSingleton<FileManager>.Instance.Flush();
                TestConfigData saved = Assert.Single(Singleton<DataManager>.Instance.TestConfigDataList);
                Assert.Equal((4, "steady", "ann@example.com"), (saved.testID, saved.comment, saved.userInfo.userBaseInfo.email));

                // The review page with Screens data: with nothing loaded the play button opens the history, a row a user
                // and day; the row's click lists that day's results in the right panel, read back from the files.
                Click("anchor_Top/TopMenuUI(Clone)/ReviewButton");
                Click("anchor_Left/LeftActionUI(Clone)/swingButtonUI/ScreenToggle");
                Click("anchor_Bottom/PlayerUI(Clone)/playerUI/PlayButton");
                PlayerLoop.RunFrames(60);
                HistoryListController history = Object.FindObjectOfType<HistoryListController>();
                TestDataUIItem day = Assert.Single(history.testDataItemList);
                Assert.Equal(("Ann Lee", saved.time.ToString("yyyy-MM-dd")), (day.userNameLabel.text, day.dateLabel.text));
                Assert.NotNull(UIEvents.Click(day.gameObject));
                PlayerLoop.RunFrames(30);
                TestDataHistoryItem result = Main.rightUI.screenUI.reviewView.itemList.Find(item => item.testTableData.Index == 4);
                Assert.Equal(string.Format("{0:g} Ann Lee", saved.time), result.infoLabel.text);
                Assert.Equal(shown, result.content.GetComponentsInChildren<TestHistoryGaugeItem>().Select(gauge => Shown((TestGaugeSlider)gauge.people1_Slider)));
                SensorHubTests.Click(history, "CloseButton");
            }
            finally
            {
                SensorHubTests.Manager.ClosePNStudioDevice();
            }
        }

        static void AssertCircle(Color color)
        {
            List<GameObject> segments = Circle.Instance.circleList.FindAll(segment => segment.activeSelf);
            Assert.NotEmpty(segments);
            Assert.All(segments, segment => Assert.Equal(color, segment.GetComponent<Renderer>().material.color));
        }

        // The label shows the turn's size, then C when it closes (below 0) or O when it opens.
        static int KneesTurn(BodyLineUI body)
        {
            string text = body.kneesLineLabel.text;
            return int.Parse(new string(text.TakeWhile(char.IsDigit).ToArray())) * (text.Contains(" C") ? -1 : 1);
        }

        [Fact]
        public void Training_KneesTurnAboveAThreshold_AFrameOutOfRangeMarksTheLabelAndTheCircleRed()
        {
            Start("TrainToggle");
            try
            {
                string play = "anchor_Bottom/PlayerUI(Clone)/quickUI/quickTrainObj/TrainPlayButton";
                PickAthlete(play);
                // Rotation of the knees greater than (the training view's defaults): an empty threshold is refused.
                Click(play);
                PlayerLoop.RunFrames(30);
                IP_MessageBox1Button box = Object.FindObjectOfType<IP_MessageBox1Button>();
                Assert.Equal("The range setting is not valid.", box.text.text);
                Assert.NotEqual(PlayerTrainState.Play, MainUIContext.Instance.PlayerTrainState);
                Assert.NotNull(UIEvents.Click(box.button1.gameObject));

                Object.FindObjectOfType<TrainActionView>().greaterLessData.text = "30";
                Click(play);
                Assert.Equal(PlayerTrainState.Play, MainUIContext.Instance.PlayerTrainState);
                // The knee line's label and the circle on the floor follow the live frames: red while the knees turn 30°
                // or less (the turn counts from the hips' heading when the frames began).
                BodyLineUI body = Main.centerUI.GetComponentInChildren<BodyLineUI>();
                // (The circle draws the sweep from the angle where the play started, so once the turn has moved.)
                SensorHubTests.RunRealTime(() => TrainActionView.isOutRange && Circle.Instance.circleList.Exists(segment => segment.activeSelf), 5);
                Assert.InRange(KneesTurn(body), -180, 30);
                Assert.Equal(Color.red, body.kneesLineLabel.color);
                AssertCircle(new Color(214 / 255f, 7 / 255f, 7 / 255f, 1));

                Click("anchor_Bottom/PlayerUI(Clone)/quickUI/quickTrainObj/TrainStopButton");
                Assert.Equal(PlayerTrainState.Stop, MainUIContext.Instance.PlayerTrainState);
                Assert.False(TrainActionView.isOutRange);
            }
            finally
            {
                SensorHubTests.Manager.ClosePNStudioDevice();
            }
        }
    }
}
