/*
 * Builds and fills the scrolling list of test history rows on the review screen, one row per
 * test-config table entry of the selected screen type. AddItem creates rows in batches; initItems
 * and RefreashTestItemTable set up, show or hide, and reorder them. GetRealTestConfigList then
 * loads each person's newest saved result for each test on a chosen day and pushes it into the
 * rows. People 0 and 1 feed the primary and second columns, and the second column is used only in
 * compare mode. Scroll, scrollbar and pointer handlers load the next batch when the list reaches
 * its end, and messenger events trigger reloads while the object is active.
 */
using UnityEngine;
using System.Collections.Generic;
using zalroVex.Data;
using Client.Utils;
using Client.TableConversion;
using System;
using System.Linq;

namespace zalroVex.UI.Pad
{
    public class ScreenReviewController : MonoBehaviour
    {   
        /// <summary>
        /// Compare mode, set by RefreshUI; it decides whether the second person's data is shown and
        /// is passed to every row's init.
        /// </summary>
        bool isCompare = false;
        /// <summary>
        /// Every row created so far, in creation order; AddItem appends to it, and no shown method
        /// removes from it.
        /// </summary>
        public List<TestDataHistoryItem> itemList = new List<TestDataHistoryItem>();
        public UnityEngine.UI.Scrollbar uiscrollBar;
        public GameObject uitable;
        /// <summary>
        /// Index of the selected row; -1 means none, and RefreshUIColor resets it to -1 whenever
        /// the open data type is not a screen type.
        /// </summary>
        public int iSelectDataItemIndex = -1;
      
        public float[] AllHisItemPosInSR = {     0.0f,             379.0f,            520.0f,             821.0f,            1041.0f,               1328.084f };
        public UnityEngine.UI.ScrollRect scrollRect;
        /// <summary>
        /// Checked at the start of the load-more handlers, which return at once while it is true;
        /// those handlers themselves only set it to false.
        /// </summary>
        bool isLoading = false;
        int currentTopIndex = 0;
        /// <summary>
        /// Subscribes to the people and screen-type events here, so they must be removed again in
        /// OnDestroy using the same names and handlers.
        /// </summary>
        public void Awake()
        {
            Client.Utils.Messenger<People>.AddListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
            Client.Utils.Messenger<People>.AddListener("m_ui_evt_current_open_test_sortobject_changed", OnTestTempObjectChange);
            Client.Utils.Messenger.AddListener("m_ui_evt_current_showscreenconfigtype_changed", OnTestTypeShowChange);
        }

        public void OnDestroy()
        {
            Client.Utils.Messenger<People>.RemoveListener("m_evt_people_current_testconfigdata_change", OnTestConfigDataChange);
            Client.Utils.Messenger<People>.RemoveListener("m_ui_evt_current_open_test_sortobject_changed", OnTestTempObjectChange);
            Client.Utils.Messenger.RemoveListener("m_ui_evt_current_showscreenconfigtype_changed", OnTestTypeShowChange);
        }

        void OnTestConfigDataChange(People _people)
        {
        }

        /// <summary>
        /// Fires when the visible screen type changes: adds any missing rows, shows only the rows
        /// of the new type, then reloads both columns.
        /// </summary>
        void OnTestTypeShowChange()
        {
            if (gameObject.activeSelf)
            {
                RefreashUI(isCompare);
                RefreashTestItemTable();
                // Person 0 fills the primary column (isSecond false) and person 1 the second
                // column; both entries of G_PeopleList must exist.
                GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].testSortTempObject, false);
                GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].testSortTempObject, true);
            }
        }

        /// <summary>
        /// Reloads only the column of the person whose sort object changed; a non-main person is
        /// ignored unless compare mode is on.
        /// </summary>
        void OnTestTempObjectChange(People _people)
        {
            if (!gameObject.activeSelf)
                return;
            if (_people.IsMain)
            {
                GetRealTestConfigList(_people.testSortTempObject, false);
            }else
            {
                if (isCompare)
                {
                    GetRealTestConfigList(_people.testSortTempObject, true);
                }
            }
        }

        public void OnScrollRectDragStart()
        {

        }
        /// <summary>
        /// Loads the next batch once the scroll view is dragged to the bottom, where
        /// verticalNormalizedPosition is 0.
        /// </summary>
        public void OnScrollRectDragEnd()
        {
            if (isLoading)
            {
                return;
            }
            if (scrollRect.vertical)
            {
                if (scrollRect.verticalNormalizedPosition <= 0)
                {
                    List<TestDataHistoryItem> test = this.AddItem(isCompare);
                    // Initializes only the rows just added; rows that already exist keep their
                    // state.
                    this.initItems(test);

                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].testSortTempObject, false);
                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].testSortTempObject, true);
                    isLoading = false;
                }
            }
        }
        public void OnSliderValueChange(float value)
        {
            // Treats a value under 0.1 as already at the end, so the next batch loads slightly
            // before the bottom is reached.
            if (value < 0.1f)
            {
                OnScrollRectDragEnd();
            }   
        }

        public void OnBarDragStart()
        {

        }
        /// <summary>
        /// Loads the next batch when the scrollbar is released at value 0 or below. Reloading and
        /// re-initializing happen only if AddItem actually created rows.
        /// </summary>
        public void OnBarDragEnd()
        {
            if (isLoading)
            {
                return;
            }
            if (uiscrollBar.value <= 0)
            {
                List<TestDataHistoryItem> lst = this.AddItem(isCompare);
                if (lst.Any())
                {
                    this.initItems(lst);
                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].testSortTempObject, false);
                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].testSortTempObject, true);
                    // Assigns each person's PlayCurrentIndex to its own value, so any logic in
                    // that property's setter runs again for the new rows.
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].PlayCurrentIndex = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].PlayCurrentIndex;
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].PlayCurrentIndex = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].PlayCurrentIndex;
                }
                isLoading = false;
            }
        }

        public void OnPointerDown()
        {

        }
        /// <summary>
        /// Same end-of-list check as OnBarDragEnd, but run on pointer release.
        /// </summary>
        public void OnPointerUp()
        {
            if (isLoading)
            {
                return;
            }
            if (uiscrollBar.value <= 0)
            {
                List<TestDataHistoryItem> lst = this.AddItem(isCompare);
                if (lst.Any())
                {
                    this.initItems(lst);
                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].testSortTempObject, false);
                    GetRealTestConfigList(MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].testSortTempObject, true);
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].PlayCurrentIndex = MonoSingleton<PeopleMag>.Instance.G_PeopleList[0].PlayCurrentIndex;
                    MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].PlayCurrentIndex = MonoSingleton<PeopleMag>.Instance.G_PeopleList[1].PlayCurrentIndex;
                }
                isLoading = false;
            }
        }

        /// <summary>
        /// Lets every row recolor itself, then clears the selection when the screen data view is
        /// not open.
        /// </summary>
        public void RefreshUIColor()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].RefreshUIColor();
            }
            if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Screens && MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Screen_Softball)
            {
                this.iSelectDataItemIndex = -1;
            }
        }

        /// <summary>
        /// Full rebuild: moves the scrollbar to the top (value 1), stores the mode, and wipes row
        /// data before adding, initializing, filtering and recoloring rows. Clearing first keeps
        /// old results from staying in reused rows.
        /// </summary>
        public void RefreshUI(bool isCompare)
        {
            uiscrollBar.value = 1;
            this.isCompare = isCompare;
            this.ClearData();
            this.RefreashUI(isCompare);
            this.RefreashTestItemTable();
            this.RefreshUIColor();           
        }

        /// <summary>
        /// Shows or hides each row for the current screen type and orders it by its table ID. The
        /// row's GameObject name is the config Index written by AddItem, and it is parsed back here
        /// as the table key.
        /// </summary>
        void RefreashTestItemTable()
        {
            ScreenConfigType configType = MonoSingleton<TestContext>.Instance.CurScreenConfigType;

            foreach (var item in itemList)
            {
                string name = item.name;
                if (!string.IsNullOrEmpty(name))
                {
                    RectTransform trans = item.GetComponent<RectTransform>();
                    int id = 0;
                    int.TryParse(name, out id);
                    // A name that is not a number parses to 0, so such rows are left untouched.
                    if (id != 0)
                    {
                        MT_Data_TestConfig data = TableManager.Instance.TableTestConfig.GetElement(id);
                        if (data != null)
                        {
                            // ScreenConfigType.All shows every row. Otherwise a row is shown only
                            // if its config Type equals the enum's integer value.
                            if (configType == ScreenConfigType.All)
                            {
                                item.gameObject.SetActive(true);
                            }
                            else
                            {
                                if ((int)configType == data.Type)
                                {
                                    item.gameObject.SetActive(true);
                                }
                                else
                                {
                                    item.gameObject.SetActive(false);
                                }
                            }
                        }
                        // Runs even when the lookup returned null, and puts the row at the sibling
                        // position given by its table data ID.
                        item.GetComponent<RectTransform>().SetSiblingIndex(item.testTableData.ID);
                    }
                }
            }
            uiscrollBar.value = 1;
        }

        /// <summary>
        /// Tells whether a row already exists for the given config Index; AddItem uses it to avoid
        /// creating the same row twice.
        /// </summary>
        public bool isExitHistoryItem(int testid)
        {
            for (int i = 0; i < itemList.Count; i ++ )
            {
                TestDataHistoryItem item = itemList[i];
                if(item != null && item.testTableData != null && testid == item.testTableData.Index)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the rows already created that match the type, with All matching every row.
        /// </summary>
        public int LoadItemCountByScreenType(ScreenConfigType type)
        {
            int count = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                TestDataHistoryItem item = itemList[i];
                if(type == ScreenConfigType.All || (int)type == item.testTableData.Type)
                {
                    count += 1;
                }
            }
            return count;
        }


        /// <summary>
        /// Counts the table entries that match the type, with All matching every entry.
        /// </summary>
        public int TableCountByScreenType(ScreenConfigType type)
        {
            int count = 0;
            foreach (var item in TableManager.Instance.TableTestConfig.Datas())
            {
                if (type == ScreenConfigType.All || (int)type == item.Value.Type)
                {
                    count += 1;
                }
            }
            return count;
        }

        //  add new history item
        public List<TestDataHistoryItem> AddItem(bool isCompare)
        {
            // Creates up to three rows that do not exist yet, or six on the Review page with a
            // screen data type, and returns only the new ones. Example: 8 matching table entries
            // with 6 loaded gives min(3, 8 - 6) = 2.
            GameObject obj = null;
            ScreenConfigType configtype = MonoSingleton<TestContext>.Instance.CurScreenConfigType;
            int loadCount = LoadItemCountByScreenType(configtype);
            int countR = TableCountByScreenType(configtype);
            int count = countR - loadCount >= 3 ? 3 : countR - loadCount;
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens || MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                {
                    // This override ignores how many entries are left; the loop still stops when
                    // the table runs out.
                    count = 6;
                }
            }
            List<TestDataHistoryItem> retList = new List<TestDataHistoryItem>();
            if (count > 0)
            {
                foreach (var item in TableManager.Instance.TableTestConfig.Datas())
                {
                    if (count <= 0)
                    {
                        break;
                    }
                    // Table entries are visited in the table's enumeration order, so that order
                    // decides which tests land in each batch.
                    if ((int)configtype == (int)ScreenConfigType.All || (int)configtype == item.Value.Type)
                    {
                        if (!isExitHistoryItem(item.Value.Index))
                        {
                            count -= 1;
                            obj = ResourceManager.Instance.InstantiateGameObjectFromResource(Client.Utils.RESOURCE_ENUM.IP_TESTDATAHISTORYITEM);
                            obj.transform.SetParent(uitable.transform);
                            // Scale is reset after reparenting, because SetParent keeps the world
                            // transform by default and that can change the local scale.
                            obj.transform.localScale = Vector3.one;
                            // The name stores the config Index. initItems and
                            // RefreashTestItemTable parse it back to look up the table row.
                            obj.name = item.Value.Index.ToString();
                            TestDataHistoryItem logItem = obj.GetComponent<TestDataHistoryItem>();
                            logItem.initValue(item.Value, isCompare);
                            logItem.src = this;
                            // Zero-based position derived from the one-based config Index, e.g.
                            // Index 4 gives 3.
                            logItem.Index = item.Value.Index - 1;
                            itemList.Add(logItem);
                            retList.Add(logItem);
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Adds a batch of rows if any are left, then re-initializes every row in itemList, not
        /// only the new ones.
        /// </summary>
        public void RefreashUI(bool isCompare)
        {
            List<TestDataHistoryItem> list = this.AddItem(isCompare);
            this.initItems(itemList);
        }

        /// <summary>
        /// The parameter hides the itemList field. Only rows that are active and whose name
        /// resolves to a table entry are re-initialized, using the stored compare mode rather than
        /// a passed-in one.
        /// </summary>
        public void initItems(List<TestDataHistoryItem> itemList) 
        {
            foreach (var item in itemList)
            {
                string name = item.name;
                if (!string.IsNullOrEmpty(name))
                {
                    int id = 0;
                    int.TryParse(name, out id);
                    if (id != 0)
                    {
                        MT_Data_TestConfig data =  Client.TableConversion.TableManager.Instance.TableTestConfig.GetElement(id);
                        if (data != null &&item.gameObject.activeSelf)
                        {
                            item.init(data, this.isCompare);
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Sends a live hit to the row whose test matches the person's current test. A progress
        /// value at or beyond the person's HitDatas count is ignored. Non-main persons update the
        /// second column.
        /// </summary>
        public void UpdateProgress(People people, int progress)
        {
            if (gameObject.activeSelf && people != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    TestDataHistoryItem item = itemList[i];
                    if (item != null)
                    {
                        TestConfigData testConfig = people.CurrentTestConfigData;
                        if (testConfig != null && testConfig.testID == item.testTableData.Index)
                        {
                            HitData hitData = null;
                            if (progress < people.HitDatas.Count)
                            {
                                hitData = people.HitDatas[progress];                                
                                item.UpdateProgress(testConfig, people.CurrentTestStep, hitData, progress, !people.IsMain);
                            }                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends one test result to every row, to the primary or second column; the rows themselves
        /// receive the same config and gauge data.
        /// </summary>
        void updateData(TestConfigData _testConfig, TestGaugeData _testGaugeData, bool isSecond)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                TestDataHistoryItem item = itemList[i];
                if (item != null)
                {
                    if (!isSecond)
                    {
                        item.update(_testConfig, _testGaugeData);
                    }else
                    {
                        item.updateSecond(_testConfig, _testGaugeData);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Tells every row to clear the given test ID in the primary or second column.
        /// </summary>
        void Clear(int testID, bool isSecond)
        { 
            for (int i = 0; i < itemList.Count; i ++)
            {
                TestDataHistoryItem item = itemList[i];
                if (item != null)
                {
                    if (!isSecond)
                    {
                        item.Clear(testID);
                    }else
                    {
                        item.ClearSecond(testID);
                    }
                }
            }
        }

        /// <summary>
        /// Wipes the data of every row in both columns, without removing the rows.
        /// </summary>
        void ClearData()
        {
            for (int i = 0; i < itemList.Count; i ++)
            {
                TestDataHistoryItem item  = itemList[i];
                if (item != null)
                {
                    item.ClearData();
                }
            }
        }

        /// <summary>
        /// Joins the record time in the culture's general short date/time format ("g") with the
        /// user's first and last name, separated by a space.
        /// </summary>
        string getTestInfoString(TestConfigData _testConfigData)
        {
            string timeStr = string.Format("{0:g}", _testConfigData.time);
            UserInfo info = _testConfigData.userInfo;
            string userNameStr = info.userBaseInfo.firstName + " " + info.userBaseInfo.lastName;
            string infoStr = string.Format("{0} {1}", timeStr, userNameStr);
            return infoStr;
        }

        /// <summary>
        /// For each table test, finds the person's newest record on the sort object's date and
        /// sends it to the rows. Tests without a record or gauge data are cleared instead. A null
        /// sort object does nothing.
        /// </summary>
        public void GetRealTestConfigList(TestSortTempObject data, bool isSecond)
        {
            if (data == null)
            {
                return;
            }
            List<TestGaugeData> testGaugeDataList = new List<TestGaugeData>();
            List<zalroVex.Data.TestConfigData> TestConfigDataList = DataManager.Instance.TestConfigDataList;            
            foreach (var test in TableManager.Instance.TableTestConfig.Datas())
            {
                DateTime tmpTime;
                // If the date string does not parse, tmpTime is DateTime.MinValue and no record
                // can match.
                DateTime.TryParse(data.date, out tmpTime);

                List<TestConfigData> datas = GetTestListByNameAndTestID(data.email, test.Value.Index, tmpTime);
                TestGaugeData testGaugeData = null;
                TestConfigData curTestConfigData = null;
                if (datas != null && datas.Count > 0)
                {
                    // The query sorts newest first, so element 0 is the latest record of that day.
                    curTestConfigData = datas[0];
                    testGaugeData = DataManager.Instance.ReadTestGaugeData(curTestConfigData);
                }
                if (testGaugeData == null)
                {
                    // Clears by the table key, while the lookup above used the entry's Index.
                    Clear(test.Key, isSecond);
                    continue;
                }
                updateData(curTestConfigData, testGaugeData, isSecond);
            }
        }

        /// <summary>
        /// Matches records by exact, case-sensitive email and test ID on the same calendar day.
        /// Each record's time is cut to midnight by formatting it as "yyyy-MM-dd" and parsing it
        /// back, so a time argument with a non-zero time of day never matches.
        /// </summary>
        public List<TestConfigData> GetTestListByNameAndTestID(string email, int testID, DateTime time)
        {
            var query = from f in DataManager.Instance.TestConfigDataList
                        where
                         f.userInfo.userBaseInfo.email.Equals(email)
                         && f.testID == testID
                         && Convert.ToDateTime(f.time.ToString("yyyy-MM-dd")) == time
                        orderby f.time descending
                        select f;
            return query.ToList();
        }
    }
}
