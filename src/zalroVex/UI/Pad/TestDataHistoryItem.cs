/*
 * Builds and drives the gauge rows of one assessment in the review list. init stores the test and,
 * when the test changed or no rows exist, rebuilds one row per gauge from the test, action and
 * gauge tables, grouped by step. Later calls only re-initialise those rows. Live play reaches the
 * gauges of one step through UpdateProgress, and stored results reach gauges with a matching ID
 * through update and updateSecond. Every update first checks that the TestConfigData belongs to
 * this test, and second-person calls do nothing unless compare mode is on.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Skin;
using Client.TableConversion;
using Client.Utils;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// One assessment row of the review list: the test's title, who did it and when, and a gauge
    /// row for every gauge of every step. In compare mode each gauge also shows the second person.
    /// </summary>
    public class TestDataHistoryItem : MonoBehaviour
    {
        public MT_Data_TestConfig testTableData;
        /// <summary>
        /// Read only to decide whether the selected mark shows; may be null.
        /// </summary>
        public ScreenReviewController src;
        /// <summary>
        /// Position in the list. It sets the alternating colour and is compared with
        /// src.iSelectDataItemIndex.
        /// </summary>
        public int Index;
        public Text titleLabel;
        public Text infoLabel;
        public Text infoLabelSecond;
        public Image BackGroundUI;
        public GameObject selectedMark;
        /// <summary>
        /// Parent transform of the instantiated gauge rows.
        /// </summary>
        public RectTransform content;

        /// <summary>
        /// Set by initValue. It gates every second-person update and the clearing of second-person
        /// gauges.
        /// </summary>
        private bool isCompare;
        // One list per step of the test (its Action order), in the order of the step's gauges.
        private readonly List<List<TestHistoryGaugeItem>> stepGauges = new List<List<TestHistoryGaugeItem>>();

        /// <summary>
        /// Only stores the test and mode and sets the title; gauge rows and the second info label
        /// are left as they are.
        /// </summary>
        public void initValue(MT_Data_TestConfig data, bool isCompare)
        {
            testTableData = data;
            this.isCompare = isCompare;
            titleLabel.text = data.Title;
        }

        /// <summary>
        /// Gauge rows are made once per test and re-initialised on later calls.
        /// </summary>
        public void init(MT_Data_TestConfig data, bool isCompare)
        {
            // Taken before initValue overwrites testTableData. It is a reference comparison, so
            // another object for the same test also counts as new and rebuilds.
            bool isNewTest = testTableData != data;
            initValue(data, isCompare);
            // A test with no steps leaves stepGauges empty, so every call then rebuilds and makes
            // nothing.
            if (isNewTest || stepGauges.Count == 0)
            {
                BuildGauges();
            }
            foreach (TestHistoryGaugeItem gauge in stepGauges.SelectMany(gauges => gauges))
            {
                // Each gauge gets its own table row again with the new compare flag, so a mode
                // change reaches existing rows without a rebuild.
                gauge.init(gauge.testGaugeIndexData, isCompare);
            }
            infoLabelSecond.gameObject.SetActive(isCompare);
        }

        private void BuildGauges()
        {
            // Old rows are destroyed before the list is cleared. Destroy takes effect at the end
            // of the frame, so they stay under content until then.
            foreach (TestHistoryGaugeItem gauge in stepGauges.SelectMany(gauges => gauges))
            {
                Destroy(gauge.gameObject);
            }
            stepGauges.Clear();
            foreach (int actionID in testTableData.Action)
            {
                List<TestHistoryGaugeItem> gauges = new List<TestHistoryGaugeItem>();
                // The step slot is added before the null check, so a missing action keeps later
                // steps at their index. For example, actions [A, missing, C] give steps 0, 1
                // (empty) and 2.
                stepGauges.Add(gauges);
                MT_Data_TestAction action = TableManager.Instance.TableTestAction.GetElement(actionID);
                if (action == null)
                {
                    continue;
                }
                foreach (int gaugeID in action.Gauges)
                {
                    MT_Data_TestGaugeIndex gaugeIndex = TableManager.Instance.TableTestGaugeIndex.GetElement(gaugeID);
                    if (gaugeIndex == null)
                    {
                        // A missing gauge row is skipped, so that step has fewer rows than its
                        // action lists.
                        continue;
                    }
                    GameObject go = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_TESTHISTORYGAUGEITEM);
                    // By default SetParent keeps the world transform and may change the local
                    // scale, so the next line sets the scale back to one.
                    go.transform.SetParent(content);
                    go.transform.localScale = Vector3.one;
                    TestHistoryGaugeItem gauge = go.GetComponent<TestHistoryGaugeItem>();
                    // The gauge keeps its table row; init re-initialisation and ID matching in
                    // ShowResult both read it.
                    gauge.testGaugeIndexData = gaugeIndex;
                    gauges.Add(gauge);
                }
            }
        }

        /// <summary>
        /// Rows alternate between the two list colours; the selected row shows its mark.
        /// </summary>
        public void RefreshUIColor()
        {
            // Even indices (0, 2, …) take the first colour key and odd ones the second.
            BackGroundUI.color = SkinManager.instance.GetColorFromExcel(Index % 2 == 0 ? "Common.PopWndUI.InnerColor" : "PopWnd.HistoryListWindow.ItemNormal");
            // With no src, no row shows the mark.
            selectedMark.SetActive(src != null && src.iSelectDataItemIndex == Index);
        }

        /// <summary>
        /// Feeds the played hit to the gauges of the step being played.
        /// </summary>
        public void UpdateProgress(TestConfigData testConfig, int step, HitData hitData, int progress, bool isSecond)
        {
            // Ignored for another test, for a step out of range (step 3 when three steps make
            // indices 0..2), or for a second-person update outside compare mode.
            if (!IsThisTest(testConfig) || step < 0 || step >= stepGauges.Count || (isSecond && !isCompare))
            {
                return;
            }
            foreach (TestHistoryGaugeItem gauge in stepGauges[step])
            {
                gauge.UpdateProgress(hitData, isSecond);
            }
        }

        public void update(TestConfigData testConfig, TestGaugeData testGaugeData)
        {
            ShowResult(testConfig, testGaugeData, false);
        }

        public void updateSecond(TestConfigData testConfig, TestGaugeData testGaugeData)
        {
            ShowResult(testConfig, testGaugeData, true);
        }

        /// <summary>
        /// Shows a stored result; each stored gauge goes to the gauge of its step with the same ID.
        /// </summary>
        private void ShowResult(TestConfigData testConfig, TestGaugeData testGaugeData, bool isSecond)
        {
            if (!IsThisTest(testConfig) || testGaugeData == null || (isSecond && !isCompare))
            {
                return;
            }
            (isSecond ? infoLabelSecond : infoLabel).text = GetTestInfoString(testConfig);
            // The loop stops at the shorter of the stored and built step lists. With 4 stored
            // steps and 3 built, steps 0..2 show and step 3 is dropped.
            for (int step = 0; step < testGaugeData.stepList.Count && step < stepGauges.Count; step++)
            {
                foreach (TestGaugeObject gaugeObject in testGaugeData.stepList[step].gaugeList)
                {
                    foreach (TestHistoryGaugeItem gauge in stepGauges[step])
                    {
                        // Matching is by gauge ID within the same step. A stored gauge with no
                        // matching row is ignored, rows sharing an ID all receive it, and null
                        // stored entries are skipped.
                        if (gaugeObject != null && gauge.testGaugeIndexData.ID == gaugeObject.gaugeID)
                        {
                            if (isSecond)
                            {
                                gauge.UpdateSecond(gaugeObject);
                            }
                            else
                            {
                                gauge.UpdateFirst(gaugeObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// testID is the test table key.
        /// </summary>
        public void Clear(int testID)
        {
            // A null test, or one with another ID, leaves the row as it is.
            if (testTableData != null && testTableData.ID == testID)
            {
                ClearFirst();
            }
        }

        public void ClearSecond(int testID)
        {
            if (testTableData != null && testTableData.ID == testID)
            {
                ClearSecondPeople();
            }
        }

        public void ClearData()
        {
            // Clears both people; the second person's gauges are cleared only in compare mode.
            ClearFirst();
            ClearSecondPeople();
        }

        private void ClearFirst()
        {
            infoLabel.text = string.Empty;
            foreach (TestHistoryGaugeItem gauge in stepGauges.SelectMany(gauges => gauges))
            {
                gauge.Clear();
            }
        }

        private void ClearSecondPeople()
        {
            infoLabelSecond.text = string.Empty;
            // The second label is blanked in both modes, but the gauges' second-person data only
            // in compare mode.
            if (!isCompare)
            {
                return;
            }
            foreach (TestHistoryGaugeItem gauge in stepGauges.SelectMany(gauges => gauges))
            {
                gauge.ClearSecond();
            }
        }

        private bool IsThisTest(TestConfigData testConfig)
        {
            // testID is matched against the table row's Index. A null on either side means no
            // match, so updates that come before initValue are ignored.
            return testConfig != null && testTableData != null && testConfig.testID == testTableData.Index;
        }

        private static string GetTestInfoString(TestConfigData testConfig)
        {
            UserInfo info = testConfig.userInfo;
            // With no user or no base info the name is empty; otherwise it is the first and last
            // name joined by a space.
            string userName = info != null && info.userBaseInfo != null ? info.userBaseInfo.firstName + " " + info.userBaseInfo.lastName : string.Empty;
            // "{0:g}" is the current culture's short date and time. The name follows after a
            // space, so with no name the text ends in a space.
            return string.Format("{0:g} {1}", testConfig.time, userName);
        }
    }
}
