/*
 * Shows a paged grid of test types to choose from, where each config's Page[0] is its page and
 * Page[1] its slot name. Picking an item resets the people manager and builds fresh gauge and
 * config data for the first person from the action and gauge tables. It then closes the selection
 * window. Left and right buttons move between pages and rebuild the grid each time.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using Client.TableConversion;
using zalroVex.Data;
using System.Collections.Generic;

namespace zalroVex.UI.Pad
{
    public class ScreenTypeSelectUI : MonoBehaviour
    {
        /// <summary>
        /// One-based page number; Start sets the page count to the largest Page[0] in the table,
        /// and at least 1.
        /// </summary>
        public int curPage = 1;
        public int totalPage = 0;
        public GridLayoutGroup grid;
        /// <summary>
        /// Grid items of the current page, keyed by config ID; it is rebuilt on every page change,
        /// and a duplicate ID would make Add throw.
        /// </summary>
        public Dictionary<int, TestActionItem> _actionDic = new Dictionary<int, TestActionItem>();
        public Button rightButton;
        public Button leftButton;
        public Text tilteLabel;
        private void Start()
        {
            totalPage = 1;
            curPage = 1;
            if (TableManager.Instance.TableTestConfig != null)
            {
                foreach (var item in TableManager.Instance.TableTestConfig.Datas())
                {
                    if(item.Value.Page[0] > totalPage)
                    {
                        totalPage = item.Value.Page[0];
                    }
                }
            }
            // The title is not set here; ShowTitle runs only after a page button is clicked.
            refeashTestActionTable();
        }

        /// <summary>
        /// Moves back one page if not on page 1; the title is refreshed either way.
        /// </summary>
        public void OnClickLeftButton()
        {
            if(curPage > 1)
            {
                curPage -= 1;
                refeashTestActionTable();
            }
            ShowTitle();
        }

        public void OnClickRightButton()
        {
            if (curPage > 0 && curPage < totalPage)
            {
                curPage += 1;
                refeashTestActionTable();
            }
            ShowTitle();
        }

        /// <summary>
        /// Only pages 1 and 2 have titles; any other page keeps the previous text.
        /// </summary>
        public void ShowTitle()
        {
            if (curPage == 1)
            {
                tilteLabel.text = "zalroVex Screens";
            }
            else if (curPage == 2)
            {
                tilteLabel.text = "ZendeVel Dynamics Screens";
            }
        }

        /// <summary>
        /// Builds the first person's test from the clicked item. For each action there is one step
        /// in order, and each step holds one gauge per gauge ID of that action, with type and
        /// min/max range. Then a config record is made for the current user.
        /// </summary>
        public void OnClickItemButton(object o)
        {
            GameObject obj = o as GameObject;
            TestActionItem item = obj.GetComponent<TestActionItem>();
            if (item != null)
            {
                MonoSingleton<PeopleMag>.Instance.Clear();
                MT_Data_TestConfig config = item.data;
              
                TestGaugeData testGaugeConfig = new TestGaugeData();
                testGaugeConfig.testID = config.Index;
                List<int> actionList = config.Action;
                for (int i = 0; i < actionList.Count; i++)
                {
                    int actionID = actionList[i];
                    MT_Data_TestAction actionData = TableManager.Instance.TableTestAction.GetElement(actionID);
                    TestStepObject stepObj = new TestStepObject();
                    stepObj.step = i;
                    stepObj.actionId = actionID;
                    testGaugeConfig.stepList.Add(stepObj);
                    for (int j = 0; j < actionData.Gauges.Count; j++)
                    {
                        MT_Data_TestGaugeIndex gaugeIndexData = TableManager.Instance.TableTestGaugeIndex.GetElement(actionData.Gauges[j]);
                        TestGaugeObject gaugeObject = new TestGaugeObject();
                        gaugeObject.gaugeID = gaugeIndexData.Index;
                        gaugeObject.gaugeType = (TestGaugeType)gaugeIndexData.Type;
                        gaugeObject.minValue = gaugeIndexData.Min;
                        gaugeObject.maxValue = gaugeIndexData.Max;
                        // Uses stepList[i], which is valid because exactly one step was appended
                        // per action in loop order.
                        testGaugeConfig.stepList[i].gaugeList.Add(gaugeObject);
                    }
                }
                TestConfigData testConfigData = new TestConfigData();
                testConfigData.userInfo = DataManager.Instance.usersData.CurrentApplyUser;
                testConfigData.gaugeDataVersion = testGaugeConfig.syncVersion;
                // The config record takes the table ID, while the gauge data above uses the
                // config's Index.
                testConfigData.testID = config.ID;
                MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestGaugeData = testGaugeConfig;
                MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].CurrentTestConfigData = testConfigData;
                ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTTESTTYPE, SHOW_EFFECT.ZOOM, true);
            }
                    
            // Runs even when no item was found: outside the Swing data types, the first person's
            // club is hidden.
            if(MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
            {
                MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
            }
        }
        public void OnClickCloseButton()
        {
            ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTTESTTYPE, SHOW_EFFECT.ZOOM, true);
        }

        public void RefreashUI()
        {
            refeashTestActionTable();
        }

        /// <summary>
        /// Destroys the grid's children and fills it with one item for each config on the current
        /// page. Each item is named with its Page[1] slot padded to four digits, e.g. 7 becomes
        /// "0007".
        /// </summary>
        void refeashTestActionTable()
        {
            Common.ClearChildren(grid.transform);
            _actionDic.Clear();
            foreach (var item in TableManager.Instance.TableTestConfig.Datas())
            {
                MT_Data_TestConfig config = item.Value;
                
                if (config.Page[0] == curPage)
                {
                    GameObject obj = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(Client.Utils.RESOURCE_ENUM.IP_SELECTTESTITEM);
                    if (obj != null)
                    {
                        TestActionItem actionItem = Common.GetComponet<TestActionItem>(obj);
                        if (actionItem != null)
                        {
                            // Passes this window's GameObject to the item.
                            actionItem.init(config, this.gameObject);
                            _actionDic.Add(config.ID, actionItem);
                        }
                        obj.name = string.Format("{0:D4}", config.Page[1]); 
                    }
                    Common.AddChildRecTransform(grid.transform, obj.transform);
                }
            }
        }

        /// <summary>
        /// Enables the right button only when more pages follow and the left button only after page
        /// 1; disabled buttons are drawn at half alpha.
        /// </summary>
        void RefreashLeftRightButtonInvalid()
        {
            if(curPage < totalPage)
            {
                SetButtonImageColor(rightButton, true);
            }
            else
            {
                SetButtonImageColor(rightButton, false);
            }

            if(curPage > 1)
            {
                SetButtonImageColor(leftButton, true);
            }
            else
            {
                SetButtonImageColor(leftButton, false);
            }
        }

        /// <summary>
        /// Turns the Button component on or off and sets the alpha of the first child Image's
        /// renderer to 1 or 0.5. Nothing changes when no CanvasRenderer is found.
        /// </summary>
        void SetButtonImageColor(Button _uiButton, bool isfalg)
        {
            UnityEngine.UI.Image image =  _uiButton.GetComponentInChildren<UnityEngine.UI.Image>();
            UnityEngine.CanvasRenderer render = image.GetComponentInChildren<UnityEngine.CanvasRenderer>();
            if (render != null)
            {
                if (isfalg)
                {
                    _uiButton.enabled = true;
                    render.SetAlpha(1);
                }
                else
                {
                    _uiButton.enabled = false;
                    render.SetAlpha(0.5f);
                }               
            }
        }
    }

}
