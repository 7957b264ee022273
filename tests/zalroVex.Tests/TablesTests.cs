using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Client.Language;
using Client.TableConversion;
using Client.Utils;
using PritaTix.client;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Calculate;
using zalroVex.Data;
using zalroVex.Graph;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The data tables as the Screens, graph and report code reads them through TableManager (each loader checks the
    // file's code first), and a recorded swing's time base and edited key point after it is saved and loaded again.
    public class TablesTests
    {
        // Every Screens test: its steps and gauges are in the tables, each gauge type has its TestCalculate reading
        // (found by the type's name), and together the gauges cover every gauge type.
        [Fact]
        public void ScreensTests_EveryStepGaugeIsInTheTablesAndReads()
        {
            List<string> errors = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (type == LogType.Error)
                    errors.Add(message);
            };
            Application.logMessageReceived += log;
            HashSet<TestGaugeType> read = new HashSet<TestGaugeType>();
            try
            {
                foreach (MT_Data_TestConfig test in TableManager.Instance.TableTestConfig.Datas().Values)
                {
                    foreach (int actionID in test.Action)
                    {
                        foreach (int gaugeID in TableManager.Instance.TableTestAction.GetElement(actionID).Gauges)
                        {
                            MT_Data_TestGaugeIndex gauge = TableManager.Instance.TableTestGaugeIndex.GetElement(gaugeID);
                            TestCalculate.GetTestGauge((TestGaugeType)gauge.Type, new HitData(), new UserInfo());
                            read.Add((TestGaugeType)gauge.Type);
                        }
                    }
                }
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Empty(errors);
            Assert.Equal(Enum.GetValues(typeof(TestGaugeType)).Cast<TestGaugeType>().Where(t => t != TestGaugeType.None).ToHashSet(), read);
        }

        // Every graph takes one value a frame for each of its curves from a swing.
        [Fact]
        public void Graphs_EveryGraphTakesItsCurvesFromASwing()
        {
            TestRun.NewScene();
            new GameObject("Base").AddComponent<Base>();
            SwingClubData swing = new SwingClubData();
            swing.userInfo = new UserInfo();
            swing.hitData = Enumerable.Range(0, 40).Select(i => new HitData()).ToList();
            BaseGraph graph = new GameObject("graph").AddComponent<BaseGraph>();
            foreach (MT_Data_Graph row in TableManager.Instance.TableGraph.Datas().Values)
            {
                graph.graphData = row;
                graph.UpdateGraph(swing);
                Assert.Equal(row.GraphCurve.Count, graph.YValuesDic.Count);
                Assert.All(graph.YValuesDic.Values, values => Assert.Equal(40, values.Length));
            }
        }

        // The report's page titles are texts of their own (the report keys its pages by title), and the downswing
        // phase reads as body parts.
        [Fact]
        public void ReportTexts_PageTitlesDistinct_PhaseReadsAsBodyParts()
        {
            List<string> titles = Enum.GetValues(typeof(CreatePDFPageEnum)).Cast<CreatePDFPageEnum>().Select(SnapShotPDFController.getTitle).ToList();
            Assert.DoesNotContain(LocalLanguage.ERROR_TEXT, titles);
            Assert.Equal(titles.Count, titles.Distinct().Count());
            Assert.Equal("Pelvis→Ribcage=Lead Arm→Club", SnapShotPDFController.CurrentLanguage_TransitionPhase("Pelvis-Ribcage=Lead Arm-Club"));
        }

        // A swing recorded at 90 frames a second (People.StopRecording) is saved and loaded (SwingDataHandler, as
        // PeopleMag loads it); its Contact point dragged to frame 110 is saved by the key-point bar; loaded again the
        // swing lasts as long as it was recorded and Contact is at 110.
        [Fact]
        public void RecordedSwing_LoadsBackWithItsLengthAndEditedKeyPoint()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            DataManager dm = Singleton<DataManager>.Instance;
            List<HitData> recorded = Enumerable.Range(0, 151).Select(i => new HitData { time = i / 90f }).ToList();
            HitConfigData config = dm.AsyncSaveSwingClubData(OpenDataType.Swing, recorded, new Dictionary<HitState, int>(), dm.CurrentApplyUser, "Swing", "", "", "", "", null);
            MonoSingleton<FileManager>.Instance.Flush();
            Assert.Equal(150 / 90f, Load(config).hitData.Last().time, 4);

            // The scene's first person holds the swing's key points.
            MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentHitConfigData = config;
            KeyPoint contact = new GameObject("points_3").AddComponent<KeyPoint>();
            contact.state = HitState.Bat_Contact;
            contact.isModify = true;
            typeof(KeyPoint).GetField("modifyIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(contact, 110);
            KeyPointUI bar = new GameObject("keyPointUI").AddComponent<KeyPointUI>();
            bar.points = new[] { contact };
            bar.OnClickSaveKeyButton();
            MonoSingleton<FileManager>.Instance.Flush();
            Assert.Equal(110, Load(config).peakData[HitState.Bat_Contact]);
        }

        static SwingClubData Load(HitConfigData config)
        {
            object json = null;
            Singleton<DataManager>.Instance.AsyncReadSwingClubData(config, (name, type, status, data) => json = data ?? json);
            MonoSingleton<FileManager>.Instance.Flush();
            PlayerLoop.RunFrame();
            return SwingDataHandler.HandleLoadData(config.GetEncryptSwingDataFileName(), json, ref config);
        }
    }
}
