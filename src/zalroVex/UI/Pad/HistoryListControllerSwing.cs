/*
 * Drives a two-pane history window: a left list of players, grouped by email from DataManager's
 * hit records of the currently open data type, and a right list of the selected player's records.
 * The right list is filtered by date range, radar and club, then sorted by time. Start and
 * OnEnable rebuild in a fixed order: GenerateStudentGroup fills groupDic and PlayerListName,
 * RefreshUILayoutPlayerName may fix the selection, and RefreshUILayoutSwingData reads both. Rows
 * are drawn from two pools of reusable GameObjects. A delete mode adds toggles to rows and
 * collects the checked records; after the prompt is accepted it marks them DELETE, writes the
 * mapping, removes their directories and rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Skin;
using Client.Utils;
using DG.Tweening;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
namespace zalroVex.UI.Pad
{
    public class HistoryListControllerSwing : MonoBehaviour
    {
        /// <summary>
        /// Points at DataManager.Instance.HitConfigDataList and is reassigned in Start, OnEnable
        /// and ResetGlobalListAfterDelete; when it is null, GenerateStudentGroup returns early and
        /// keeps the previous groups.
        /// </summary>
        List<HitConfigData> _swingDataList;

        //this is calendar events start and end time 
        public DateTime CalendarStartTime;
        /// <summary>
        /// Both values stay at default(DateTime) until a range is picked. InitializationShowList
        /// applies the range only when neither is default, and it extends the end bound by one day.
        /// </summary>
        public DateTime CalendarEndTime;

        //the content object of PlayerName 
        public RectTransform PlayerContent;
        //the prefab of PlayerName
        public GameObject itemPlayerPrefab;
        
        /// <summary>
        /// Instantiated by getNewPrefab only when SwingDataPool is empty. Each instance must carry
        /// HLSSwingData, because every loop over SwingContent calls
        /// GetComponent&lt;HLSSwingData&gt;() without a null check.
        /// </summary>
        public GameObject SwingHitDataPrefab;
        //the content object of SwingData
        public RectTransform SwingContent;
        [SerializeField]
        public Image TrackManIcon;
        [SerializeField]
        public Image FlightScopeIcon;
        [SerializeField]
        public Image NoneRadar;
        
        //当前右侧的head
        public HLSPlayerItem CurrentSelectHLSPlayerItem;


        /// <summary>
        /// Search field for the left list. Its Image is enabled while a search is typed and
        /// disabled again on cancel, focus loss and close.
        /// </summary>
        public InputField selectPlayerNameIpt;
        public Text SelectPlayerTitleText;
        public Image SelectSearchIcon;
        public Image SelectSearchCancel;

        /// <summary>
        /// Set in OnEnable from the open data type; for any type other than the swing, pitching and
        /// screen families the previous text is kept.
        /// </summary>
        public Text titleText;
        /// <summary>
        /// 0 start,1 end, 2 finish
        /// </summary>
        private int SelectCalendarState = 0;


        /// <summary>
        /// Maps an email to that user's records of the current type, in source-list order. The key
        /// is the same value getUserNameKey returns, so currentSelectNameKey and
        /// HLSPlayerItem.NameKey() index it directly.
        /// </summary>
        Dictionary<string, List<HitConfigData>> groupDic = new Dictionary<string, List<HitConfigData>>();
        /// <summary>
        /// Model for one left-list row. The search filter toggles isShowItem, and CapitalAlphabet
        /// drives the letter header shown on the first row of each letter.
        /// </summary>
        private class PlayerNameShowInternal
        {
            public string nameKey;
            public string nameSortKey;
            public string name;
            public HitConfigData configData;
            public bool isShowItem;
            public bool isShowHeadTitle;
            public char CapitalAlphabet = 'a';

            public PlayerNameShowInternal(string nameKey, string nameSortKey, string name, bool isShowItem, bool isShowHeadTitle)
            {
                this.nameKey = nameKey;
                this.nameSortKey = nameSortKey;
                this.name = name;
                this.isShowItem = isShowItem;
                this.isShowHeadTitle = isShowHeadTitle;
                // Needs a non-empty name, because Substring(0, 1) throws on an empty string. For
                // example, "alice" gives 'A'.
                this.CapitalAlphabet = name.Substring(0, 1).ToUpper()[0];
            }
        }

        /// <summary>
        /// Rebuilt by every GenerateStudentGroup call and sorted by nameSortKey in
        /// RefreshUILayoutPlayerName, so its index order is the order in which rows are placed.
        /// </summary>
        List<PlayerNameShowInternal> PlayerListName = new List<PlayerNameShowInternal>();
        /// <summary>
        /// Filled in RefreshUILayoutSwingData with the date part of every record of the selected
        /// player, including records hidden by the filters.
        /// </summary>
        List<DateTime> CurrentSwingListDate = new List<DateTime>();


        /// <summary>
        /// The pitching and non-pitching review modes keep separate remembered selections in this
        /// field and the next one.
        /// </summary>
        string _pitcher_selecttNameKey = string.Empty;

        string _swing_selecttNameKey = string.Empty;
        /// <summary>
        /// Routes by CurrentOpenDataType: Pitcher and Pitching_Softball read and write the pitcher
        /// field, and every other type uses the swing field. Changing the type between calls
        /// therefore changes which stored key is seen.
        /// </summary>
        public string currentSelectNameKey
        {
            get
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                {
                    return _pitcher_selecttNameKey;
                }
                else
                {
                    return _swing_selecttNameKey;
                }
            }
            set
            {
                if (MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitcher|| MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
                {
                    _pitcher_selecttNameKey = value;
                }
                else 
                {
                    _swing_selecttNameKey = value;
                }
            }
        }
        
        /// <summary>
        /// Filter entries for the drop-downs. Their names are the match keys: a record whose club
        /// or radar name matches no entry passes the filter.
        /// </summary>
        List<ALROVO.DropDownListItem> clubScreenList = new List<ALROVO.DropDownListItem>();
        List<ALROVO.DropDownListItem> RadarScreenList = new List<ALROVO.DropDownListItem>();


        //当前选中人的所有击球数据
        Dictionary<HitConfigData, bool> CurrentSelectUserAllSwingsDic = new Dictionary<HitConfigData, bool>();

        public Dictionary<string, bool> ScreenClubDicGlobal = new Dictionary<string, bool>();
        public Dictionary<string, bool> ScreenRadarDicGlobal = new Dictionary<string, bool>();

        /// <summary>
        /// Text handed to the calendar widget during range picking; InitializeCalendar resets both
        /// strings.
        /// </summary>
        public string CalendarShowStr = string.Empty;
        public string firstStateStr = string.Empty;


        #region 对象池，用作优化上下滑动列表造成的内存问题。

        /// <summary>
        /// GiveBackGameObject adds to the front and getNewPrefab takes from the back, so the object
        /// returned earliest is reused first. Pooled objects stay parented under their content,
        /// only deactivated.
        /// </summary>
        public LinkedList<GameObject> PlayerNamePool = new LinkedList<GameObject>();
        public LinkedList<GameObject> SwingDataPool = new LinkedList<GameObject>();

        /// <summary>
        /// Chooses both the pool and the prefab used by getNewPrefab and GiveBackGameObject.
        /// </summary>
        public enum SwingControlListPoolType
        {
            PlayerName,
            SwingData,
        }

        #endregion
        

        #region 删除逻辑


        [Space(20f)]
        [Header("删除逻辑相关变量")] 
        public Image DeleteDetailContent;
        public Image Deletebtn;
        /// <summary>
        /// Cleared and refilled by DeleteAllCheckSwingData, then consumed by AgreeDeleteHistoryData
        /// once the prompt is accepted.
        /// </summary>
        List<HitConfigData> _deleteList = new List<HitConfigData>();

        /// <summary>
        /// PlayThisData acts only while this is normal, so tapping a row in delete mode does not
        /// start playback.
        /// </summary>
        public SwingHistoryModel swingHistroyModel;

        #endregion
        
        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so the rebuild runs twice on the
        /// first open. IniScreenList appends entries, so it sits here where it runs once; a
        /// repeated call would duplicate the filter entries.
        /// </summary>
        void Start()
        {
            _swingDataList = DataManager.Instance.HitConfigDataList;
            if (PeopleMag.Instance.GetCurrentPeople() != null && PeopleMag.Instance.GetCurrentPeople().CurrentHitConfigData != null)
            {
                currentSelectNameKey = getUserNameKey(PeopleMag.Instance.GetCurrentPeople().CurrentHitConfigData);
            }
            else
            {
                currentSelectNameKey = String.Empty;
            }
            GenerateStudentGroup();
            RefreshUILayoutPlayerName();
            RefreshUILayoutSwingData();
            IniScreenList();
            
            InitializeDeleteLogic();
            // Requires a child named "Shadow" that carries a ShadowButton; otherwise this line
            // throws.
            transform.Find("Shadow").gameObject.GetComponent<ShadowButton>().isDestroy = false;
        }


        /// <summary>
        /// Selection priority: the current person's record, then the last opened record, then
        /// empty. Empty later becomes the first player after sorting.
        /// </summary>
        private void OnEnable()
        {
            _swingDataList = DataManager.Instance.HitConfigDataList;
            if (PeopleMag.Instance.GetCurrentPeople() != null && PeopleMag.Instance.GetCurrentPeople().CurrentHitConfigData != null)
            {
                currentSelectNameKey = getUserNameKey(PeopleMag.Instance.GetCurrentPeople().CurrentHitConfigData);
            }
            else if (MainUIContext.Instance.LastOpenHitConfigData != null)
            {
                currentSelectNameKey = getUserNameKey(MainUIContext.Instance.LastOpenHitConfigData);
            }
            else
            {
                currentSelectNameKey = String.Empty;
            }

            // The title comes from the data type family; softball and baseball variants share a
            // title.
            if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Swing_Softball)
            {
                titleText.text = "Swing Review";
            }
            else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitcher
                     || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Pitching_Softball)
            {
                titleText.text = "Pitching Review";
            }
            else if (MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screens
                || MainUIContext.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
            {
                titleText.text = "Screen Review";
            }
            
            // The order is required: the right list reads groupDic and the final
            // currentSelectNameKey, which RefreshUILayoutPlayerName may set to the first player.
            // The delete UI is reset last so it acts on the new rows.
            GenerateStudentGroup();
            RefreshUILayoutPlayerName();
            RefreshUILayoutSwingData();
            InitializeDeleteLogic();
        }

        /// <summary>
        /// Builds 12 club entries and 3 radar entries. Their names must equal the strings from
        /// GetCurrentClubName and getRadarNameByType for filtering to take effect.
        /// </summary>
        public void IniScreenList()
        {
            clubScreenList.Add(new ALROVO.DropDownListItem("Driver", true, 0, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("3 Wood", true, 0, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("HyBrid", true, 1, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("3 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("4 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("5 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("6 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("7 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("8 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("9 Iron", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("PW", true, 2, false, false));
            clubScreenList.Add(new ALROVO.DropDownListItem("SW", true, 3, false, false));
            
            RadarScreenList.Add(new ALROVO.DropDownListItem("FlightScope", true, 0, false, false));
            RadarScreenList.Add(new ALROVO.DropDownListItem("TrackMan", true, 1, false, false));
            RadarScreenList.Add(new ALROVO.DropDownListItem("None", true, 2, false, false));

        }

        /// <summary>
        /// Sets isShowItem true so every record passes the club and radar filters again. It sets
        /// isEnable false, and the sort handlers set isEnable true again only for clubs or radars
        /// that appear in the selected player's records.
        /// </summary>
        public void RestIniScreenList()
        {
            for (int i = 0; i < clubScreenList.Count; i++)
            {
                clubScreenList[i].isEnable = false;
                clubScreenList[i].isShowItem = true;
            }
            for (int i = 0; i < RadarScreenList.Count; i++)
            {
                RadarScreenList[i].isEnable = false;
                RadarScreenList[i].isShowItem = true;
            }
        }


        /// <summary>
        /// 生成学员分组
        /// </summary>
        void GenerateStudentGroup()
        {
            // With no source list nothing is cleared, so the previous groups and names remain
            // shown.
            if (_swingDataList == null)
            {
                return;
            }
            groupDic.Clear();
            PlayerListName.Clear();
            for (int i = 0; i < _swingDataList.Count; i++)
            {
                HitConfigData t = _swingDataList[i];
                // Records in DELETE state are skipped. AgreeDeleteHistoryData sets that state, so
                // a rebuild drops them even while they are still in the shared list.
                if (t == null || t.swingVersion.state == SyncDataProcesState.DELETE) continue;
                //针对类型筛
                if (t.currentSwingType != MainUIContext.Instance.CurrentOpenDataType)
                {
                    continue;
                }
                // The email is the group key and therefore the identity of a player throughout
                // this window.
                string email = t.userInfo.userBaseInfo.email;
                if (groupDic.ContainsKey(email))
                {
                    groupDic[email].Add(t);
                }
                else
                {
                    groupDic.Add(email, new List<HitConfigData> {t});
                }
            }
            
            // If the remembered key matches no group, for example when that user has no records of
            // this type, it is cleared. RefreshUILayoutPlayerName then selects the first sorted
            // player.
            bool isHasSelect = false;
            foreach (KeyValuePair<string, List<HitConfigData>> item in groupDic)
            {
                // Display data comes from the first record of each group; every group holds at
                // least one record because it is created with one.
                HitConfigData t = item.Value[0];
                string uKey = getUserNameKey(t);
                string uSortKey = getUserNameSortKey(t);
                string uItemName = getUserItemName(t);
                if (currentSelectNameKey == uKey)
                {
                    isHasSelect = true;
                }

                PlayerListName.Add(new PlayerNameShowInternal(uKey, uSortKey, uItemName, true, true));
            }

            if (!isHasSelect)
                currentSelectNameKey = String.Empty;
        }

        /// <summary>
        /// 刷新左侧列表
        /// </summary>
        void RefreshUILayoutPlayerName()
        {
            // Visible rows go back to the pool but stay children of PlayerContent, inactive. Later
            // loops use activeInHierarchy to tell live rows from pooled ones.
            foreach (Transform item in PlayerContent)
            {
                if (item.gameObject.activeInHierarchy)
                    GiveBackGameObject(SwingControlListPoolType.PlayerName, item.gameObject);
            }

            // Records which initial letters already have a header, so only the first row of each
            // letter shows it. For example, sorted names "Adam", "Amy", "Ben" show "A", "", "B".
            Dictionary<string, bool> hadAlbert = new Dictionary<string, bool>();

            PlayerListName.Sort((t1, t2) => t1.nameSortKey.CompareTo(t2.nameSortKey));

            // An empty selection takes the first entry of the full sorted list, even when the
            // search has hidden that row.
            if (currentSelectNameKey == String.Empty && PlayerListName.Count > 0)
                currentSelectNameKey = PlayerListName[0].nameKey;

            for (int i = 0; i < PlayerListName.Count; i++)
            {
                // Rows hidden by the search get no GameObject, yet the selection and groups keep
                // them.
                if(PlayerListName[i].isShowItem == false) continue;
                GameObject go = getNewPrefab(SwingControlListPoolType.PlayerName);
                go.transform.SetParent(PlayerContent);
                go.transform.localScale = Vector3.one;
                go.GetComponent<HLSPlayerItem>().Initialization(PlayerListName[i].nameKey,PlayerListName[i].nameSortKey,PlayerListName[i].name,this);
                go.SetActive(true);

                if (!hadAlbert.ContainsKey(PlayerListName[i].CapitalAlphabet.ToString()))
                {
                    go.GetComponent<HLSPlayerItem>().capitalAlbet.text = PlayerListName[i].CapitalAlphabet.ToString();
                    hadAlbert.Add(PlayerListName[i].CapitalAlphabet.ToString(),true);
                }
                else
                {
                    go.GetComponent<HLSPlayerItem>().capitalAlbet.text = String.Empty;
                    hadAlbert[PlayerListName[i].CapitalAlphabet.ToString()] = false;
                }
                // The sibling index is the position in the full sorted list, so live rows keep the
                // sort order among the pooled children.
                go.transform.SetSiblingIndex(i);
            }

            // Applies the selection highlight and alternating backgrounds after all rows are
            // placed, because it walks the final child order.
            RefreshAllPlayerItemBG();
            hadAlbert.Clear();
            
            // The layout reset is optional here, whereas the swing list requires its
            // EVerticalLayout.
            if (PlayerContent.gameObject.GetComponent<ALROVO.EVerticalLayout>() != null)
            {
                PlayerContent.gameObject.GetComponent<ALROVO.EVerticalLayout>().RestLayout();
            }
        }

        /// <summary>
        /// isDescending defaults to true, which puts the newest record first; OnClickDateSelect
        /// passes the toggle state to choose the order.
        /// </summary>
        void RefreshUILayoutSwingData(bool isDescending = true)
        {
            foreach (Transform tr in SwingContent)
            {
                if (tr.gameObject.activeInHierarchy)
                    GiveBackGameObject(SwingControlListPoolType.SwingData, tr.gameObject);
            }
            
            // With no groups the list ends empty after the rows are returned, and
            // CurrentSelectUserAllSwingsDic keeps its previous content.
            if (groupDic.Count == 0) return;
            Debug.LogError(" currentSelectName " + currentSelectNameKey);
            List<HitConfigData> list = null;
            // A missing key leaves list null, so InitializationShowList returns an empty
            // dictionary and the right pane shows nothing.
            if (groupDic.ContainsKey(currentSelectNameKey))
            {
                list = groupDic[currentSelectNameKey];
            }
            else
            {
                MonoSingleton<LogManager>.Instance.info("dic is not containsKey :" + currentSelectNameKey);
            }

            // The dictionary keeps every record with its pass flag. The sort handlers read all
            // keys, hidden ones included, to decide which drop-down entries are enabled.
            CurrentSelectUserAllSwingsDic = InitializationShowList(list);
            CurrentSwingListDate.Clear();
            List<HitConfigData> showList = new List<HitConfigData>();
            foreach (KeyValuePair<HitConfigData, bool> item in CurrentSelectUserAllSwingsDic)
            {
                if (item.Value)
                {
                    showList.Add(item.Key);
                }
                CurrentSwingListDate.Add(new DateTime(item.Key.time.Year,item.Key.time.Month,item.Key.time.Day));
            }
            //sort list as time
            showList.Sort((HitConfigData h1, HitConfigData h2) =>
            {
                if (isDescending)
                    return h2.time.CompareTo(h1.time);
                return h1.time.CompareTo(h2.time);
            });
            
            

            // Rows alternate between the LeftBg and rightBg skin colours by even and odd index,
            // before RefreshAllSwingBg applies each row's highlight.
            for (int i = 0; i < showList.Count; i++)
            {
                GameObject go = getNewPrefab(SwingControlListPoolType.SwingData);
                go.transform.SetParent(SwingContent);
                go.transform.localScale = Vector3.one;

                go.GetComponent<HLSSwingData>().Initialization(showList[i],this);
                go.SetActive(true);
                go.transform.SetSiblingIndex(i);
                if (i % 2 == 0)
                {
                    go.GetComponent<HLSSwingData>().shadaBg.color = GetColorFromExcel("HistoryListSort.LeftBg");
                }
                else
                {
                    go.GetComponent<HLSSwingData>().shadaBg.color = GetColorFromExcel("HistoryListSort.rightBg");
                }

            }
            RefreshAllSwingBg();
            // Throws if SwingContent has no EVerticalLayout.
            SwingContent.gameObject.GetComponent<ALROVO.EVerticalLayout>().RestLayout();
        }

        /// <summary>
        /// 显示列表初始化判断
        /// </summary>
        /// <returns></returns>
        Dictionary<HitConfigData, bool> InitializationShowList(List<HitConfigData> _tempHitDataConfigList)
        {
            // A record must pass the date range, then the radar filter, then the club filter.
            // Calculate is treated as none before matching. Dictionary.Add throws if the same
            // record object appears twice in the list.
            Dictionary<HitConfigData, bool> resultList = new Dictionary<HitConfigData, bool>();
            if (_tempHitDataConfigList != null)
            {
                for (int i = 0; i < _tempHitDataConfigList.Count; i++)
                {
                    RadarType type = _tempHitDataConfigList[i].radarType;
                    if (type == RadarType.Calculate)
                        type = RadarType.none;
                    string clubName = _tempHitDataConfigList[i].userInfo.bagInfo.GetCurrentClubName();
                    DateTime t1 = _tempHitDataConfigList[i].time;
                    bool isActive = true;

                    // new DateTime() equals DateTime.MinValue, so the range applies only after
                    // both ends have been picked.
                    if (CalendarStartTime != new DateTime() && CalendarEndTime != new DateTime())
                    {
                        if (t1 < CalendarStartTime)
                        {
                            isActive = false;
                        }
                        // The end bound is extended by a day. If CalendarEndTime is a midnight E,
                        // a record at E plus 23 hours passes and one at E plus 25 hours is hidden.
                        if (t1 > CalendarEndTime.AddDays(1))
                        {
                            isActive = false;
                        }
                    }

                    if (isActive)
                        isActive = ScreenRadarSwingData(type);
                    if (isActive)
                        isActive = ScreenClubSwingData(clubName);
                    
                    resultList.Add(_tempHitDataConfigList[i],isActive);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Compares by display name through getRadarNameByType. A name that matches no entry,
        /// including the empty string for unknown types, returns true.
        /// </summary>
        bool ScreenRadarSwingData(RadarType type)
        {
            for (int i = 0; i < RadarScreenList.Count; i++)
            {
                if (RadarScreenList[i].name == getRadarNameByType(type))
                {
                    return RadarScreenList[i].isShowItem;
                }
            }
            return true;
        }

        /// <summary>
        /// A club name outside the 12 entries always passes, so such records cannot be filtered
        /// out.
        /// </summary>
        bool ScreenClubSwingData(string ClubName)
        {
            for (int i = 0; i < clubScreenList.Count; i++)
            {
                if (clubScreenList[i].name == ClubName)
                {
                    return clubScreenList[i].isShowItem;
                }
            }
            return true;
        }

        /// <summary>
        /// refreh the PlayerName list and setting the bg with odd and even
        /// </summary>
        void RefreshAllPlayerItemBG()
        {
            // Also records CurrentSelectHLSPlayerItem; if no child matches the selected key, the
            // previous value stays. j counts every child, pooled inactive ones included.
            int j = 0;
            foreach (Transform item in PlayerContent)
            {
                if (item.GetComponent<HLSPlayerItem>().NameKey() == currentSelectNameKey)
                {
                    item.GetComponent<HLSPlayerItem>().onOnclickToggleChange(true);
                    CurrentSelectHLSPlayerItem = item.GetComponent<HLSPlayerItem>();
                }
                else
                {
                    item.GetComponent<HLSPlayerItem>().onOnclickToggleChange(false);
                }

                // Even rows get rightBg and odd rows LeftBg, the reverse of the pairing used in
                // the swing list.
                if (j % 2 == 0)
                {
                    Color c = GetColorFromExcel("HistoryListSort.rightBg");
                    item.GetComponent<HLSPlayerItem>().shadeImag.color = c;
                }
                else
                {
                    Color c = GetColorFromExcel("HistoryListSort.LeftBg");
                    item.GetComponent<HLSPlayerItem>().shadeImag.color = c;
                }
                j++;
            }
        }

        /// <summary>
        /// SkinManager values are on a 0–255 scale and are divided into Unity's 0–1 range. For
        /// example, [255, 128, 0, 255] gives (1, about 0.502, 0, 1). Any exception, such as a
        /// missing key or fewer than four values, yields black.
        /// </summary>
        public Color GetColorFromExcel(string str)
        {
            try
            {
                List<float> lf = SkinManager.instance.GetValue(str);
                return new Color(lf[0] / 255, lf[1] / 255, lf[2] / 255, lf[3] / 255);
            }
            catch (Exception e)
            {
                return Color.black;
            }
        }
        

        /// <summary>
        ///  refreh the SwingDataList list action
        /// </summary>
        void RefreshAllSwingBg()
        {
            // Visits every child, including pooled inactive rows.
            foreach (Transform item in SwingContent)
            {
                item.gameObject.GetComponent<HLSSwingData>().SetHightLight();
            }
        }
        
        /// <summary>
        /// The email here is the key compared against groupDic, currentSelectNameKey and
        /// HLSPlayerItem.NameKey().
        /// </summary>
        string getUserNameKey(HitConfigData config)
        {
            return config.userInfo.userBaseInfo.email;
        }

        string getUserNameSortKey(HitConfigData config)
        {
            return UsersUIUtils.GetUserSortKeyString(config.userInfo);
        }

        string getUserItemName(HitConfigData config)
        {
            return UsersUIUtils.getUserName(config);
        }
        /// <summary>
        /// 左列表名字点击事件
        /// </summary>
        public void OnClickPlayerName(string name)
        {
            currentSelectNameKey = name;
            //重置右侧筛选菜单
            RestIniScreenList();
            InitializeCalendar();
            RefreshUILayoutSwingData();
            RefreshAllPlayerItemBG();
            
            //重置删除逻辑
            InitializeDeleteLogic();
        }

        /// <summary>
        /// Clears and hides the search state and the keyboard before closing the window, so the
        /// next open starts without a search.
        /// </summary>
        public void OnClickCloseButton()
        {
            selectPlayerNameIpt.text = String.Empty;
            selectPlayerNameIpt.gameObject.GetComponent<Image>().enabled = false;
            KeyBoardManager.instance.callKeyBoardBtn(false,selectPlayerNameIpt.gameObject);
            ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_HISTORYWINDOW_SWING);
        }

        ///// <summary>
        ///// 输入名字回调
        ///// </summary>
        ///// <param name="name"></param>
        public void OnclickSelectuserNameInput(string name)
        {
            SelectPlayerTitleText.gameObject.SetActive(false);
            SelectSearchIcon.gameObject.SetActive(false);
            SelectSearchCancel.gameObject.SetActive(true);
            selectPlayerNameIpt.gameObject.GetComponent<Image>().enabled = true;
            if (String.IsNullOrEmpty(name))
            {
                SelectPlayerTitleText.gameObject.SetActive(true);
                SelectSearchIcon.gameObject.SetActive(true);
                SelectSearchCancel.gameObject.SetActive(false);
                for (int i = 0; i < PlayerListName.Count; i++)
                {
                    PlayerListName[i].isShowItem = true;
                }
                RefreshUILayoutPlayerName();
            }
            else
            {
                for (int i = 0; i < PlayerListName.Count; i++)
                {
                    if (PlayerListName[i].name.ToLower().Contains(name.ToLower()))
                    {
                        PlayerListName[i].isShowItem = true;
                    }
                    else
                    {
                        PlayerListName[i].isShowItem = false;
                    }
                }
                RefreshUILayoutPlayerName();
            }
        }

        /// <summary>
        /// Only raises the keyboard; the filtering happens in OnclickSelectuserNameInput as the
        /// text changes.
        /// </summary>
        public void OnClickSelectInput()
        {
            KeyBoardManager.instance.callKeyBoardBtn(true, selectPlayerNameIpt.gameObject);
        }

        /// <summary>
        /// search input text focus lost callback
        /// </summary>
        public void OnclickDesSelectuserNameInput()
        {
            if (String.IsNullOrEmpty(selectPlayerNameIpt.text))
            {
                OnClickSelectNameCancel();
            }
            selectPlayerNameIpt.gameObject.GetComponent<Image>().enabled = false;
            KeyBoardManager.instance.callKeyBoardBtn(false, selectPlayerNameIpt.gameObject);
        }
        /// <summary>
        /// 取消搜索框
        /// </summary>
        public void OnClickSelectNameCancel()
        {
            SelectPlayerTitleText.gameObject.SetActive(true);
            selectPlayerNameIpt.text = String.Empty;
            SelectSearchIcon.gameObject.SetActive(true);
            SelectSearchCancel.gameObject.SetActive(false);
            for (int i = 0; i < PlayerListName.Count; i++)
            {
                PlayerListName[i].isShowItem = true;
            }
            RefreshUILayoutPlayerName();
            selectPlayerNameIpt.gameObject.GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// Eupdown 按钮回调
        /// </summary>
        /// <param name="go"></param>
        public void OnClickDateSelect(GameObject go)
        {
            RefreshUILayoutSwingData(go.GetComponent<ALROVO.EToggle>().isOn);
        }

        void SetTitleHighlight(GameObject go)
        {
        }


        /// <summary>
        /// club分类列表
        /// </summary>
        public void OnclickClubSort(GameObject go)
        {
            if (go.GetComponent<ALROVO.EToggle>() == null)
            {
                return;
            }
            if (go.GetComponent<ALROVO.EToggle>().isOn == false)
            {
                return;
            }
            ALROVO.EDropDown _dropD = go.gameObject.GetComponent<ALROVO.EDropDown>();

            if (CurrentSelectUserAllSwingsDic != null)
            {
                foreach (KeyValuePair<HitConfigData,bool> item in CurrentSelectUserAllSwingsDic)
                {
                    string clubName = item.Key.userInfo.bagInfo.GetCurrentClubName();
                    ALROVO.DropDownListItem a1 = GetItemByName(clubScreenList, clubName);
                    if (a1 != null)
                    {
                        a1.isEnable = true;
                    }
                }
            }
            Color normalColor = GetColorFromExcel("HistoryListSort.CalendarNormTextColor");
            Color  disableColor = GetColorFromExcel("HistoryListSort.CalendarDisableTextColor");
            Color normalIConColor = GetColorFromExcel("HistoryListSort.ClubIconNormalColor");
            Color disableIConColor = GetColorFromExcel("HistoryListSort.ClubIconDisableColor");
            Debug.Log(normalColor + "  " + disableColor);
            // ID 1 tells DropDownChangeItemCallBack to update clubScreenList.
            _dropD.IniDropDown(clubScreenList, 1/*ID */, DropDownChangeItemCallBack,normalColor,disableColor,normalIConColor,disableIConColor);
            // Moving the drop-down under this window as its last sibling makes it draw above the
            // lists, since later UI siblings render on top.
            _dropD.gameObject.transform.SetParent(transform);
            _dropD.gameObject.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Linear search that returns the first entry with an equal name, or null when none
        /// matches.
        /// </summary>
        ALROVO.DropDownListItem GetItemByName(List<ALROVO.DropDownListItem> list, string key)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].name == key)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// none and Calculate both map to "None". Any other type gives an empty string, which
        /// matches no filter entry and so always passes.
        /// </summary>
        string getRadarNameByType(RadarType type)
        {
            switch (type)
            {
                case RadarType.none:
                case RadarType.Calculate:
                    return "None";
                case RadarType.FilghtScope:
                    return "FlightScope";
                case RadarType.TrackMan:
                    return "TrackMan";
            }
            return string.Empty;
        }

        //--------------------------------radar分类
        public void OnclickRadarSort(GameObject go)
        {
            ALROVO.EDropDown _dropD = go.gameObject.GetComponent<ALROVO.EDropDown>();
            if (_dropD == null)
            {
                _dropD = go.gameObject.AddComponent<ALROVO.EDropDown>();
            }
            if (CurrentSelectUserAllSwingsDic != null)
            {
                foreach (KeyValuePair<HitConfigData, bool> item in CurrentSelectUserAllSwingsDic)
                {
                    RadarType type = item.Key.radarType;
                    string radarName = getRadarNameByType(type);
                    ALROVO.DropDownListItem a1 = GetItemByName(RadarScreenList, radarName);
                    if (a1 != null)
                    {
                        a1.isEnable = true;
                    }
                }
            }
            Color normalColor = GetColorFromExcel("HistoryListSort.CalendarNormTextColor");
            Color disableColor = GetColorFromExcel("HistoryListSort.CalendarDisableTextColor");
            // ID 2 routes changes to RadarScreenList. The disabled text colour is also passed for
            // both icon colours.
            _dropD.IniDropDown(RadarScreenList, 2/*ID */, DropDownChangeItemCallBack,normalColor,disableColor,disableColor,disableColor);
            _dropD.gameObject.transform.SetParent(transform);
            _dropD.gameObject.transform.SetAsLastSibling();
        }
    

        /// <summary>
        /// An EDropDownID of 1 updates a club entry and 2 a radar entry. Any ID, matched or not,
        /// rebuilds the right list with the default descending order.
        /// </summary>
        public void DropDownChangeItemCallBack(int EDropDownID, int gropID, string key,bool IsCheck)
        {
            if (EDropDownID == 1)
            {
                ALROVO.DropDownListItem item = GetItemByName(clubScreenList, key);
                if (item != null)
                {
                    item.isShowItem = IsCheck;
                }
            }
            else if (EDropDownID == 2)
            {
                ALROVO.DropDownListItem item = GetItemByName(RadarScreenList, key);
                if (item != null)
                {
                    item.isShowItem = IsCheck;
                }
            }
            RefreshUILayoutSwingData();
        }

        //日历插件回调函数
        public void InitializeCalendar()
        {
            CalendarShowStr = string.Empty;
            CalendarStartTime = new DateTime();
            CalendarEndTime = new DateTime();
            SelectCalendarState = 0;
            firstStateStr = string.Empty;
        }

        /// <summary>
        /// Picking works in two checks. The first sets the start and moves to state 1. The second
        /// is accepted only if strictly later than the start; otherwise it is ignored and the state
        /// stays 1. Unchecks are ignored.
        /// </summary>
        public void ECalendarCallBack(int wid, DateTime time, bool isChek, GameObject go)
        {
            ALROVO.ECalendar _calendar = go.GetComponent<ALROVO.ECalendar>();
            if (_calendar != null)
            {
                if (isChek == true)
                {
                    if (SelectCalendarState == 0)//开始选中
                    {
                        CalendarStartTime = time;
                        firstStateStr = CalendarStartTime.ToString("ddd,MMM dd", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "-";
                        CalendarShowStr = "Pick end date" + "\n" + "<size=18>" + firstStateStr + "</size>";
                        _calendar.SetG_ShowSelectResult(CalendarShowStr);
                        SelectCalendarState = 1;
                    }
                    else if (SelectCalendarState == 1)//结束选中
                    {
                        // SelectCalendarState stays 1 after an end is chosen, so a later check
                        // after the start replaces the end and refreshes again.
                        if (time > CalendarStartTime)
                        {
                            CalendarEndTime = time;
                            CalendarShowStr = "Pick finished" + "\n" + "<size=18>" + firstStateStr + CalendarEndTime.ToString("ddd,MMM dd", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "</size>";
                            _calendar.SetG_ShowSelectResult(CalendarShowStr);
                            CalendarEndTime = time;
                            RefreshUILayoutSwingData();
                            _calendar.OnClickCloseCalendar(true, go);
                        }

                    }
                }

            }
        }

        #region 列表对象池

        /// <summary>
        /// Reuses the back of the matching pool and reactivates it, or instantiates the prefab.
        /// Callers set the parent, scale and active state themselves. An unknown type returns null.
        /// </summary>
        public GameObject getNewPrefab(SwingControlListPoolType type)
        {
            GameObject go = null;
            if (type == SwingControlListPoolType.PlayerName)
            {
                if (PlayerNamePool.Count >= 1)
                {
                    lock (PlayerNamePool)
                    {
                        go = PlayerNamePool.Last.Value;
                        PlayerNamePool.RemoveLast();
                        go.SetActive(true);

                    }
                }
                else
                {
                    go = Object.Instantiate(itemPlayerPrefab);
                }
            }
            else if (type == SwingControlListPoolType.SwingData)
            {
                if (SwingDataPool.Count >= 1)
                {
                    lock (SwingDataPool)
                    {
                        go = SwingDataPool.Last.Value;
                        SwingDataPool.RemoveLast();
                        go.SetActive(true);

                    }
                }
                else
                {
                    go = Object.Instantiate(SwingHitDataPrefab);
                }
            }

            return go;
        }

        /// <summary>
        /// The object is deactivated before it joins the pool, so the activeInHierarchy checks in
        /// the other loops skip it at once.
        /// </summary>
        public void GiveBackGameObject(SwingControlListPoolType type, GameObject go)
        {
            go.SetActive(false);
            if (type == SwingControlListPoolType.PlayerName)
            {
                lock (PlayerNamePool)
                {
                    PlayerNamePool.AddFirst(go);
                    go.SetActive(false);
                }
            }
            else if (type == SwingControlListPoolType.SwingData)
            {
                lock (SwingDataPool)
                {
                    SwingDataPool.AddFirst(go);
                    go.SetActive(false);
                }
            }
        }

        #endregion

        #region delete logic 删除逻辑,初始化，和进入某种状态

        /// <summary>
        /// 初始化删除功能
        /// </summary>
        public void InitializeDeleteLogic()
        {
            DeleteDetailContent.gameObject.SetActive(false);
            Deletebtn.gameObject.SetActive(true);
            Deletebtn.transform.localScale = Vector3.one;
            
            EnterDeleteNormalMode();
        }
        /// <summary>
        /// 点击小删除按钮事件
        /// </summary>
        public void OnClickDeleteBtn()
        {
            Deletebtn.gameObject.SetActive(false);
            DeleteDetailContent.gameObject.SetActive(true);
            DeleteDetailContent.transform.localScale = new Vector3(0f,1f,1f);
            DeleteDetailContent.transform.DOScale(Vector3.one, 0.2f);
            Deletebtn.transform.DOScale(new Vector3(0f,1f,1f), 0.2f);
            EnterDeleteMode();
        }
        /// <summary>
        /// 点击右侧弹出的删除按钮取消的时间
        /// </summary>
        public void OnclickDeleteCancel()
        {
            Deletebtn.gameObject.SetActive(true);
            DeleteDetailContent.transform.localScale = new Vector3(1f,1f,1f);
            DeleteDetailContent.transform.DOScale(new Vector3(0f,1f,1f), 0.2f).OnComplete(()=>DeleteDetailContent.gameObject.SetActive(false));
            Deletebtn.transform.DOScale(new Vector3(1f,1f,1f), 0.2f);
            EnterDeleteNormalMode();
        }

        /// <summary>
        /// 点击右侧弹出的删除按钮确定事件
        /// </summary>
        public void OnclickDeleteConfirm()
        {
            DeleteAllCheckSwingData();
        }

        /// <summary>
        /// 删除右侧被选中的删除物
        /// </summary>
        private void DeleteAllCheckSwingData()
        {
            _deleteList.Clear();
            foreach (Transform tr in SwingContent)
            {
                if(tr.gameObject.activeInHierarchy == false)continue;
                if (tr.GetComponent<HLSSwingData>().deletePattern.isOn)
                {
                    _deleteList.Add(tr.GetComponent<HLSSwingData>().HitDateConfig); 
                }
            }

            foreach (Transform tr in PlayerContent)
            {
                if(tr.gameObject.activeInHierarchy == false)continue;
                if (tr.gameObject.GetComponent<HLSPlayerItem>().deletePattern.isOn && tr.gameObject.GetComponent<HLSPlayerItem>().NameKey()!= currentSelectNameKey)
                {
                    _deleteList.AddRange(groupDic[tr.gameObject.GetComponent<HLSPlayerItem>().NameKey()]);
                }
            }
            
            Debug.Log(_deleteList.Count);
            PromptManager.Instance.ShowPrompt(5000, AgreeDeleteHistoryData,NotAgreeDeleteHistoryData,null);
        }

        /// <summary>
        /// For each record it increments the version, marks it DELETE and writes the mapping, then
        /// deletes its directory recursively. DirectoryInfo.Delete throws if the directory is
        /// missing, which ends the coroutine before the refresh and the panel close. The panel
        /// closes and normal mode resumes whether or not anything was deleted.
        /// </summary>
        private IEnumerator AgreeDeleteHistoryData(object o)
        {
            if (_deleteList.Count > 0)
            {
                for (int i = 0; i < _deleteList.Count; i++)
                {
                    HitConfigData data = _deleteList[i];
                    
                    data.swingVersion.IncreaseVersionNumber();
                    data.swingVersion.state = SyncDataProcesState.DELETE;
                    DataManager.Instance.WriteSwingMapping(data);
                    
                    string dir=data.GetHitConfigDataDir();
                    DirectoryInfo root = new DirectoryInfo(dir);
                    root.Delete(true);
                }
                ResetGlobalListAfterDelete();
            }

            OnclickDeleteCancel();
            EnterDeleteNormalMode();
            yield break;
        }

        /// <summary>
        /// A refusal closes the panel and leaves the checked records untouched.
        /// </summary>
        private  IEnumerator  NotAgreeDeleteHistoryData(object o)
        {
            OnclickDeleteCancel();
            EnterDeleteNormalMode();
            yield break;
        }

        /// <summary>
        /// 在重新刷新之前，先将内存中的global list中删除已经不使用的数据结构
        /// </summary>
        public void ResetGlobalListAfterDelete()
        {
            _swingDataList = DataManager.Instance.HitConfigDataList;
            GenerateStudentGroup();
            RefreshUILayoutPlayerName();
            RefreshUILayoutSwingData();
        }
        
        /// <summary>
        /// 进入删除模式下的状态
        /// </summary>
        public void EnterDeleteMode()
        {
            swingHistroyModel = SwingHistoryModel.delete;
            foreach (Transform tr in PlayerContent)
            {
                if (tr.gameObject.activeInHierarchy)
                {
                    tr.gameObject.GetComponent<HLSPlayerItem>().deletePattern.gameObject.SetActive(true);
                    tr.gameObject.GetComponent<HLSPlayerItem>().deletePattern.isOn = false;
                    tr.gameObject.GetComponent<HLSPlayerItem>().capitalAlbet.gameObject.SetActive(false);
                }

            }

            foreach (Transform tr in SwingContent)
            {
                if (tr.gameObject.activeInHierarchy)
                {
                    tr.gameObject.GetComponent<HLSSwingData>().deletePattern.gameObject.SetActive(true);
                    tr.gameObject.GetComponent<HLSSwingData>().deletePattern.isOn = false;
                }

            }
        }
        /// <summary>
        /// 进入正常浏览模式下的状态
        /// </summary>
        public void EnterDeleteNormalMode()
        {
            swingHistroyModel = SwingHistoryModel.normal;
            foreach (Transform tr in PlayerContent)
            {
                if (tr.gameObject.activeInHierarchy)
                {
                    tr.gameObject.GetComponent<HLSPlayerItem>().deletePattern.gameObject.SetActive(false);
                    tr.gameObject.GetComponent<HLSPlayerItem>().capitalAlbet.gameObject.SetActive(true);
                }

            }

            foreach (Transform tr in SwingContent)
            {
                if (tr.gameObject.activeInHierarchy)
                {
                    tr.gameObject.GetComponent<HLSSwingData>().deletePattern.gameObject.SetActive(false);
                }
            }
        }
    
        /// <summary>
        /// 当左侧名字的toggle变化时候，检查右侧的list是否有未check的，有则设左侧false，否则设左侧True
        /// </summary>
        public void ExaminePlayerNameDeletTog()
        {
            foreach (Transform tr in SwingContent)
            {
                if (tr.gameObject.GetComponent<HLSSwingData>().deletePattern.isOn == false &&
                    tr.gameObject.activeInHierarchy == true)
                {
                    if (CurrentSelectHLSPlayerItem != null)
                    {
                        CurrentSelectHLSPlayerItem.deletePattern.SetValueNotCallback(false);
                    }
                    return;
                }
            }

            if (CurrentSelectHLSPlayerItem != null)
            {
                CurrentSelectHLSPlayerItem.deletePattern.SetValueNotCallback(true);
            }
        }
    
        /// <summary>
        /// 左侧toggle check或者不check的时候调用，来修改右侧list内的状态
        /// </summary>
        /// <param name="isChek"></param>
        public void OnclcikPlayerItemToggle(bool isChek,string name)
        {
            if (name != currentSelectNameKey) return;
            foreach (Transform tr in SwingContent)
            {
                if (tr.gameObject.GetComponent<HLSSwingData>().deletePattern.isOn != isChek)
                {
                    tr.gameObject.GetComponent<HLSSwingData>().deletePattern.SetValueNotCallback(isChek);
                }
            }
        }
        
        #endregion
    
        /// <summary>
        /// Ignored in delete mode. LastOpenHitConfigData is stored so OnEnable can reselect this
        /// player on the next open.
        /// </summary>
        public void PlayThisData(HitConfigData config)
        {
            if (swingHistroyModel != SwingHistoryModel.normal)
            {
                return;
            }
            Common.StartCoroutine(ReadSwingData(config));
            MainUIContext.Instance.LastOpenHitConfigData = config;
            ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.PROGRESSWINDOW, SHOW_EFFECT.ZOOM,true,false);
        }

        /// <summary>
        /// Calls HistoryPlay and then closes this window before yielding.
        /// </summary>
        IEnumerator  ReadSwingData(HitConfigData data)
        {
            PeopleMag.Instance.HistoryPlay(data);
            OnClickCloseButton();
            yield break;
        }

        void lk()
        {
            DeleteDetailContent.gameObject.SetActive(false);
        }

    }
}
