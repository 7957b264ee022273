/*
 * Shows a grid of gauge items for the main person's current test step and keeps their values
 * current. Messenger events drive it: a test config change or step change rebuilds the grid from
 * the config table, and a hit data change updates the built items by gauge ID. During playback,
 * ScreenDataUI calls UpdateProgress with a frame index, and that frame's hit data goes to every
 * item. The rebuild fills gaugeItemList and configData, and every update path walks that list, so
 * nothing updates until a grid has been built. The step and stored gauge results always come from
 * the first person in PeopleMag's list, even though the main check uses the person passed with the
 * event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using zalroVex.Data;
using Client.Utils;
using Client.TableConversion;

namespace zalroVex.UI.Pad
{
    public class ScreenActionController : MonoSingleton<ScreenActionController>
    {
        /// <summary>
        /// Gauge items in grid order. ShowStepGaugeGridUI clears and refills this list, and all
        /// update and clear loops walk it.
        /// </summary>
        public List<TestGaugeItem> gaugeItemList = new List<TestGaugeItem>();

        public List<TestHitData> testHitDataList = new List<TestHitData>();

        /// <summary>
        /// Test config table row in use. It is the row for the current TestConfigData's testID, or
        /// row 1 as a fallback. GetTestActionDataByStep reads its Action list.
        /// </summary>
        public MT_Data_TestConfig configData;

        public GridLayoutGroup grid;

        public TestGaugeGridPlane testGaugeGridPlane;

        private TestGaugeData _testGaugeData;

        /// <summary>
        /// The last TestConfigData read from a main person. Null means no test is selected, which
        /// leads to ShowDefault.
        /// </summary>
        private TestConfigData _testConfigData;

        /// <summary>
        /// Captured once in Awake from PeopleMag's list entries 0 and 1. That list must already
        /// hold two people when Awake runs, or the indexing throws.
        /// </summary>
        private People _people1;
        private People _people2;

        void Awake()
        {
            _people1 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0];
            _people2 = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1];

            // Each listener added here is removed in OnDestroy. Without that, the messenger would
            // keep calling back into a destroyed controller.
            Messenger<People>.AddListener("m_evt_people_current_testconfigdata_change", OnTestConfigChange);
            Messenger<People>.AddListener("m_ui_evt_current_teststep_change", OnTestStepChange);
            Messenger<People>.AddListener("m_evt_people_current_hitdata_change", OnPeopleTestHitDataChange);
            Messenger.AddListener("m_evt_current_graphmenutype_change", OnGraphMenuChange);
        }

        void OnEnable()
        {
        }

        void OnDestroy()
        {
            Messenger<People>.RemoveListener("m_evt_people_current_testconfigdata_change", OnTestConfigChange);
            Messenger<People>.RemoveListener("m_ui_evt_current_teststep_change", OnTestStepChange);
            Messenger<People>.RemoveListener("m_evt_people_current_hitdata_change", OnPeopleTestHitDataChange);
            Messenger.RemoveListener("m_evt_current_graphmenutype_change", OnGraphMenuChange);
        }

        /// <summary>
        /// Events from a person who is not main are ignored, so only the main person's config
        /// drives the grid.
        /// </summary>
        private void OnTestConfigChange(People _people)
        {
            if (_people.IsMain)
            {
                init(_people);
            }
        }

        private void OnTestStepChange(People _people)
        {
            if (_people.IsMain)
            {
                // A step change rebuilds the whole grid, because each step maps to a different
                // action with its own gauge list.
                ShowStepGaugeGridUI();
            }
        }
        /// <summary>
        /// Updates items that already exist rather than rebuilding. This only happens for the main
        /// person in Screens or Screen_Softball mode, while that person is not ReadyToRecord and
        /// has current hit data.
        /// </summary>
        private void OnPeopleTestHitDataChange(People people)
        {
            OpenDataType openDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
            if (people != null && people.IsMain)
            {
                if (openDataType == OpenDataType.Screens || openDataType == OpenDataType.Screen_Softball)
                {
                    if (people.playerState != PlayerState.ReadyToRecord)
                    {
                        var hitData = people.CurrentHitData;
                        if (hitData != null)
                        {
                            ReshStepGaugeGridItem(hitData);
                        }
                    }
                }
            }
        }

        private void OnGraphMenuChange()
        {
            if (_people1.IsMain)
            {
            }
        }

        /// <summary>
        /// Reads the person at index 0 directly instead of taking a person argument. If that person
        /// is not main, nothing happens and the grid stays as it was.
        /// </summary>
        public void RefreshUI()
        {
            if(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].IsMain)
            {
                _testConfigData = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData;
                if (_testConfigData != null)
                {
                    configData = TableManager.Instance.TableTestConfig.GetElement(_testConfigData.testID);
                    ShowStepGaugeGridUI();
                }
                else
                {
                    ShowDefault();
                }
            }
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Fallback when no test config is set: it shows the gauges of config row 1 for the current
        /// step.
        /// </summary>
        public void ShowDefault()
        {
            configData = TableManager.Instance.TableTestConfig.GetElement(1);
            ShowStepGaugeGridUI();
        }

        public void init(People _people)
        {
            if (_people.IsMain)
            {
                _testConfigData = _people.CurrentTestConfigData;
                if (_testConfigData != null)
                {
                    configData = TableManager.Instance.TableTestConfig.GetElement(_testConfigData.testID);
                    ShowStepGaugeGridUI();
                }
                else
                {
                    ShowDefault();
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid for the current step. The step indexes configData's Action list to
        /// find an action row, and each gauge ID in that action becomes one item. For example, with
        /// Action [10, 11, 12] and step 2, action 12 is used; if its Gauges are [5, 8], two items
        /// named 0000_item and 0001_item are built. A gauge ID missing from the gauge table is
        /// skipped, but i still advances, so names and the stored-result index stay tied to the
        /// position in Gauges.
        /// </summary>
        private void ShowStepGaugeGridUI()
        {
            int step = _people1.CurrentTestStep;
            MT_Data_TestAction testActionItemData = GetTestActionDataByStep(step, configData);
            // Children and the list are cleared before anything is built, so old items never
            // survive a rebuild. When the step has no action, the result is an empty grid.
            Common.ClearChildren(grid.transform);
            gaugeItemList.Clear();
            if (testActionItemData != null)
            {
                for (int i = 0; i < testActionItemData.Gauges.Count; i++)
                {
                    int gaugeID = testActionItemData.Gauges[i];
                    MT_Data_TestGaugeIndex testGaugeIndexItemData = TableManager.Instance.TableTestGaugeIndex.GetElement(gaugeID);
                    TestGaugeObject testGaugeObject = null;
                    if (testGaugeIndexItemData != null)
                    {
                            var testGO = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_TESTGAUGEITEM);
                            if (testGO != null)
                            {
                                TestGaugeItem testGaugeItem = testGO.GetComponet<TestGaugeItem>();
                                if (testGaugeItem != null)
                                {
                                    testGaugeItem.initUI(testGaugeIndexItemData);
                                    testGaugeItem.Init(testGaugeObject);
                                    // A stored gauge result is applied only when the step and
                                    // position i both exist in the first person's gauge data.
                                    // Otherwise the item keeps its initUI state.
                                    if (_people1.CurrentTestGaugeData != null && _people1.CurrentSwingClubData != null && step < _people1.CurrentTestGaugeData.stepList.Count && i < _people1.CurrentTestGaugeData.stepList[step].gaugeList.Count)
                                    {
                                        testGaugeItem.UpdateValue(_people1.CurrentTestGaugeData.stepList[step].gaugeList[i]);
                                    }
                                    // This runs after the stored-result update, so anything it
                                    // sets is applied last.
                                    if (_people1.CurrentHitData != null && _people1.CurrentSwingClubData != null)
                                    {
                                        testGaugeItem.UpdateValue(_people1.CurrentHitData, false);
                                    }
                                    // Zero-padded to four digits, for example i = 3 gives
                                    // 0003_item, so the names sort in grid order.
                                    testGaugeItem.gameObject.name = string.Format("{0:D4}_item", i);
                                    grid.transform.AddChild(testGaugeItem.transform);
                                    gaugeItemList.Add(testGaugeItem);
                                }
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Matches stored gauge results to items by gauge ID, not by position. Every item sharing
        /// an ID gets the same object, and results with no matching item are dropped. Step data
        /// beyond the stepList length is ignored.
        /// </summary>
        private void ReshStepGaugeGridItem(HitData _hitData)
        {
            int step = _people1.CurrentTestStep;
            if (_people1.CurrentTestGaugeData != null)
            {
                TestStepObject testStepObject = null;
                if (step < _people1.CurrentTestGaugeData.stepList.Count)
                {
                    testStepObject = _people1.CurrentTestGaugeData.stepList[step];
                    for (int i = 0; i < testStepObject.gaugeList.Count; i++)
                    {
                        TestGaugeObject gaugeObject = testStepObject.gaugeList[i];
                        if (gaugeObject != null)
                        {
                            for (int j = 0; j < gaugeItemList.Count; j++)
                            {
                                TestGaugeItem gaugeItem = gaugeItemList[j];
                                if (gaugeItem != null && gaugeItem.data.ID == gaugeObject.gaugeID)
                                {
                                    gaugeItem.UpdateValue(gaugeObject);
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sends one playback frame's hit data to every built item, with the first-frame flag
        /// passed through.
        /// </summary>
        private void ReshPlayStepGaugeGridItem(HitData _hitData,bool isFirstFrame)
        {
            for (int j = 0; j < gaugeItemList.Count; j++)
            {
                TestGaugeItem gaugeItem = gaugeItemList[j];
                if (gaugeItem != null)
                {
                    gaugeItem.UpdateValue(_hitData,isFirstFrame);
                }
            }
        }

        /// <summary>
        /// The progress value is a frame index into the person's HitDatas. It is ignored when this
        /// object is inactive, the person is not main, or the index is out of range. For example,
        /// with 120 frames, index 119 is shown and index 120 does nothing. At index 0, every item
        /// gets clearPart first and the frame is flagged as the first one, so a replay from the
        /// start resets partial state. The cast to object makes the null test a plain reference
        /// check.
        /// </summary>
        public void UpdateProgress(People people,int progress)
        {
            if (gameObject.activeSelf && people.IsMain && (object)people.HitDatas != null && progress < people.HitDatas.Count)
            {
                bool isFirstFrame = false;
                if (progress == 0)
                {
                    ClearPartStepGaugeGridItem();

                    isFirstFrame = true;
                }
                HitData hitData = people.HitDatas[progress];
                ReshPlayStepGaugeGridItem(hitData,isFirstFrame);
            }
        }

        private void ClearStepGaugeGridItem()
        {
            for (int j = 0; j < gaugeItemList.Count; j++)
            {
                TestGaugeItem gaugeItem = gaugeItemList[j];
                if (gaugeItem != null)
                {
                    gaugeItem.clear();
                }
            }
        }

        /// <summary>
        /// Used only at frame 0 of playback, through UpdateProgress.
        /// </summary>
        private void ClearPartStepGaugeGridItem()
        {
            for (int j = 0; j < gaugeItemList.Count; j++)
            {
                TestGaugeItem gaugeItem = gaugeItemList[j];
                if (gaugeItem != null)
                {
                    gaugeItem.clearPart();
                }
            }
        }

        /// <summary>
        /// Maps a step to an action row by position in the config's Action list. It returns null
        /// when the config is null or the step is past the end; for example, with three actions,
        /// step 3 gives null.
        /// </summary>
        private MT_Data_TestAction GetTestActionDataByStep(int step, MT_Data_TestConfig testConfigData)
        {
            if (testConfigData != null && step < testConfigData.Action.Count)
            {
                int testActionID = testConfigData.Action[step];
                var testActionItemData = TableManager.Instance.TableTestAction.GetElement(testActionID);
                return testActionItemData;
            }
            return null;
        }

    }
}
