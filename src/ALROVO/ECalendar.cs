/*
 * Builds and drives a month-view date picker in Unity UI: a coloured navigation bar with a month
 * title, previous and next buttons and a result label, a row of seven weekday headers, and a grid
 * of 42 day cells. Initialize creates this hierarchy once, while CalendarOuterImage is unset, and
 * GenerateGivenDayCalendar builds the cells and hands off to SetSpecificMonth. SetSpecificMonth
 * relabels, recolours and rewires every cell each time the shown month changes.
 * currentShowDateTime is the shared state: the month buttons step from it, and
 * OnClickSelectDateTog combines it with the clicked day before calling eCalendarCallBack. Callers
 * go through IniCanlendar, and the panel is hidden by OnClickCloseCalendar, which a large, almost
 * transparent backdrop also triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace ALROVO
{
    /// <summary>
    /// ExecuteInEditMode makes Start run in the editor too, so refreTransform and
    /// currentShowDateTime are filled before the "Generate Calendar" context menu is used.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ECalendar : UIBehaviour
    {
        public Font defaultFont;                                                //修改默认显示字体
        /// <summary>
        /// Parent of the generated panel and the place it is put back under when it closes; it
        /// defaults to this object's own RectTransform.
        /// </summary>
        public RectTransform refreTransform;                                    //reference rectTransform
        /// <summary>
        /// Width and height of the panel. The width also sets the cell width: 310 / 7 - 2 ≈ 42.29
        /// per cell plus 2 spacing gives 7 × 44.29 ≈ 310, so one row fills the panel width.
        /// </summary>
        public Vector2 CalendarSize = new Vector2(310, 326);                                   //the size about calendar-x,y
        /// <summary>
        /// Backdrop button created by AddBoxCollidereBg; a click on it closes the calendar.
        /// </summary>
        public Image G_CalendarBoxCollider;                                     //the collider bg of the calendar
        public Image CalendarOuterImage;                                        //the collection of the whole calendar
        public GameObject SelectDateCalendarDateItem;                           //the date item,you can customize your own
        /// <summary>
        /// Month shown in the grid. SetSpecificMonth sets it, the previous and next buttons step
        /// from it, and OnClickSelectDateTog takes its year and month for the picked date.
        /// </summary>
        public DateTime currentShowDateTime;
        public DateTime currentSystemDateTime;
        /// <summary>
        /// Grey area below the navigation bar that holds the weekday title row and the day cells;
        /// ResetDateContent rebuilds its children.
        /// </summary>
        public GameObject DateSelectContent;                                    //the title,you can customize your own

        private GameObject SelectDateCalendarTitle;
        public GameObject navigationTitle;                                      //Navigation title,including year,classes, months
        public GameObject G_ShowSelectResult;                                   //Show The Select Result
        public Image navigationPreviousMonthImageGlobal;                        //Navigation previous button
        public Image navigationNextMonthImageGlobal;                            //Navigation next button
        public GameObject dateItemPrefab;                                       //the prefab of the date item
        /// <summary>
        /// When true, every in-month cell joins one ToggleGroup so at most one date is on; when
        /// false the cells have no group and several can be on at once.
        /// </summary>
        public bool isNotAllowMultiple = true;                         //can not select multiple dates
        [Space(50)]
        [Header("the sprite of check sprite")]
        public Image dateSelectCheck;
        /// <summary>
        /// A single image that SetSpecificMonth moves into today's cell; it is hidden whenever the
        /// shown month is not the current one.
        /// </summary>
        public Image currentSysDateImg;
        /// <summary>
        /// Passed unchanged as the first argument of every callback; IniCanlendar sets it.
        /// </summary>
        public int widGlobal = -1;

        /// <summary>
        /// Dates whose optional "dot" child gets the accent colour. Matching uses exact DateTime
        /// equality, so entries must carry no time of day; IniCanlendar strips the time when it
        /// copies them in.
        /// </summary>
        public List<DateTime> listLightDate = new List<DateTime>();             //the List of the lighten Date
        /// <summary>
        /// SetSpecificMonth applies this to day numbers of the shown month and FontDisableColor to
        /// the spill-over days; the first IniCanlendar overload replaces both.
        /// </summary>
        private Color FontNormalColor = Color.black;                            //正常时颜色
        private Color FontDisableColor = Color.gray;                            //失效时颜色
        public ECalendarCallBack eCalendarCallBack;


        /// <summary>
        /// The order matches DayOfWeek numbering, with Sunday = 0, so the header in column k sits
        /// above the days whose DayOfWeek is k.
        /// </summary>
        private string[] dayName = new[]{   //the title name of the date
                    "Sun",
            "Mon",
            "Tue",
            "Wed",
            "Thu",
            "Fri",
            "Sat"
        };

        protected override void Start()
        {
            if (refreTransform == null)
            {
                // Defaults the parent to this object's RectTransform when none is assigned in the
                // inspector.
                refreTransform = gameObject.GetComponent<RectTransform>();
            }
            currentShowDateTime = DateTime.Now;
        }

        [ContextMenu("Generate Calendar")]
        protected void Initialize()   //generate the collection of the calendar
        {
            // Assigned here when missing, because a ContextMenu call in the editor may run before Start.
            if (refreTransform == null)
            {
                refreTransform = gameObject.GetComponent<RectTransform>();
            }
            // The whole hierarchy is built only once; after that, later calls only make sure the
            // backdrop exists.
            if (CalendarOuterImage == null)
            {
                var CalendarOuterImageGo = new GameObject("ECalendar");         //calendar
                CalendarOuterImage = CalendarOuterImageGo.AddComponent<Image>();
                CalendarOuterImageGo.transform.SetParent(refreTransform);
                CalendarOuterImageGo.transform.localScale = Vector3.one;
                // The panel is inset from the parent's top edge by the height of the reference
                // bounds and from the left edge by 0, with a size of CalendarSize.
                Bounds box = ALROVOTools.getWorldBounds(refreTransform);
                CalendarOuterImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, box.size.y, CalendarSize.y);
                CalendarOuterImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, CalendarSize.x);

                var upNavigation = new GameObject("upNavigation");              //upNavigation
                Image upNavigationImageGo = upNavigation.AddComponent<Image>();               //upNavigation Image
                upNavigationImageGo.color = new Color(31f / 255f, 181f / 255f, 172f / 255f, 1);
                upNavigation.transform.SetParent(CalendarOuterImageGo.transform);
                upNavigation.transform.localScale = Vector3.one;
                upNavigationImageGo.rectTransform.pivot = new Vector2(0, 1);
                // Navigation bar, 120.6 units tall and pinned to the top of the panel;
                // DateSelectContent starts at the same 120.6 inset, directly below it.
                upNavigationImageGo.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 120.6f);
                upNavigationImageGo.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, CalendarSize.x);
                Bounds navigationTitleBox = ALROVOTools.getWorldBounds(upNavigationImageGo.rectTransform);

                navigationTitle = new GameObject("navigationTitle");              //navigation Title
                Text navigationTitleText = navigationTitle.AddComponent<Text>();
                navigationTitleText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                navigationTitleText.text = "Show The Date";
                navigationTitleText.color = Color.white;
                navigationTitleText.alignment = TextAnchor.MiddleCenter;
                navigationTitle.transform.SetParent(upNavigationImageGo.transform);
                navigationTitle.transform.localScale = Vector3.one;
                navigationTitleText.rectTransform.anchorMin = new Vector2(0.5f, 1.0f);
                navigationTitleText.rectTransform.anchorMax = new Vector2(0.5f, 1.0f);
                navigationTitleText.rectTransform.pivot = new Vector2(0.5f, 1.0f);
                navigationTitleText.rectTransform.anchoredPosition3D = new Vector3(0, 0.0f, 0);
                // The title is half the bar's width and a third of its height, and hangs from the
                // bar's top centre.
                navigationTitleText.rectTransform.sizeDelta = new Vector2(navigationTitleBox.size.x / 2, navigationTitleBox.size.y / 3);
              
                var nextMonth = new GameObject("nextMonth");                    //nextMonth
                navigationNextMonthImageGlobal = nextMonth.AddComponent<Image>();
                navigationNextMonthImageGlobal.color = Color.white;
                navigationNextMonthImageGlobal.transform.SetParent(upNavigationImageGo.transform);
                navigationNextMonthImageGlobal.transform.localScale = Vector3.one;
                navigationNextMonthImageGlobal.gameObject.AddComponent<UnityEngine.UI.Button>();
                // The listener is added here at build time; IniCanlendar later removes and re-adds
                // it on every reuse, so repeated calls do not stack handlers.
                navigationNextMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickNextMonth);

                var previousMonth = new GameObject("PreviousMonth");             //previousMonth
                navigationPreviousMonthImageGlobal = previousMonth.AddComponent<Image>();
                navigationPreviousMonthImageGlobal.color = Color.white;
                navigationPreviousMonthImageGlobal.transform.SetParent(upNavigationImageGo.transform);
                navigationPreviousMonthImageGlobal.transform.localScale = Vector3.one;
                navigationPreviousMonthImageGlobal.gameObject.AddComponent<UnityEngine.UI.Button>();
                navigationPreviousMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickPreviousMonth);

                // Both buttons are squares with a side of one third of the bar height, placed in
                // the bar's top-left (previous) and top-right (next) corners.
                navigationPreviousMonthImageGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, (navigationTitleBox.size.y / 3));
                navigationPreviousMonthImageGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, (navigationTitleBox.size.y / 3));

                navigationNextMonthImageGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, (navigationTitleBox.size.y / 3));
                navigationNextMonthImageGlobal.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, (navigationTitleBox.size.y / 3));

                G_ShowSelectResult = new GameObject ("G_ShowSelectResult");
                G_ShowSelectResult.AddComponent<Text>();
                G_ShowSelectResult.transform.SetParent(upNavigationImageGo.transform);
				G_ShowSelectResult.transform.localScale = Vector3.one;
                G_ShowSelectResult.GetComponent<RectTransform>().anchoredPosition = Vector3.one;
                // Result label, 75% of the calendar width and 60 units tall, with its text set
                // through SetG_ShowSelectResult.
                G_ShowSelectResult.GetComponent<RectTransform>().sizeDelta = new Vector2(CalendarSize.x * 0.75f, 60);
                G_ShowSelectResult.GetComponent<Text>().text = "Show Content";
                G_ShowSelectResult.GetComponent<Text>().color = Color.white;
                G_ShowSelectResult.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                G_ShowSelectResult.GetComponent<Text>().font = defaultFont != null ? defaultFont : Resources.GetBuiltinResource<Font>("Arial.ttf");

                DateSelectContent = new GameObject("DateSelectContent");             //DateSelectContent
                DateSelectContent.AddComponent<Image>();
                DateSelectContent.transform.SetParent(CalendarOuterImage.transform);
                DateSelectContent.transform.localScale = Vector3.one;
                DateSelectContent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
                DateSelectContent.GetComponent<Image>().color = new Color(230f / 255f, 230f / 255f, 230f / 255f);
                // The content area takes the 276.8 units below the 120.6-unit bar.
                DateSelectContent.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 120.6f, 276.8f);
                DateSelectContent.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, CalendarSize.x);

                // The first build always shows the month of DateTime.Now, whatever date the caller
                // passed to IniCanlendar.
                GenerateGivenDayCalendar(System.DateTime.Now, DateSelectContent.GetComponent<RectTransform>());            //defaultTime is current time
            }
            // Runs even when the panel already existed; AddBoxCollidereBg checks its own field, so
            // the backdrop is made once.
            AddBoxCollidereBg();
        }

        /*--------------------------- add BG below----------------------*/
        private void AddBoxCollidereBg()
        {
            if (G_CalendarBoxCollider == null)
            {
                // The backdrop is a child of the panel, 4000×4000 and centred. SetAsFirstSibling
                // draws it behind the panel content, so clicks on the calendar reach its own
                // controls, while clicks elsewhere land on the backdrop and close the calendar.
                G_CalendarBoxCollider = new GameObject("G_CalendarBoxCollider").AddComponent<Image>();
                G_CalendarBoxCollider.gameObject.AddComponent<Button>();

                G_CalendarBoxCollider.transform.SetParent(CalendarOuterImage.transform);
                G_CalendarBoxCollider.transform.localScale = Vector3.one;
                G_CalendarBoxCollider.transform.SetAsFirstSibling();

                // Alpha 0.01 keeps the backdrop close to invisible, and Transition.None stops the
                // button from tinting it on click.
                G_CalendarBoxCollider.color = new Color(1f, 1f, 1f, 0.01f);
                G_CalendarBoxCollider.rectTransform.anchoredPosition = Vector3.zero;
                G_CalendarBoxCollider.rectTransform.anchorMin = Vector2.one * 0.5f;
                G_CalendarBoxCollider.rectTransform.anchorMax = Vector2.one * 0.5f;
                G_CalendarBoxCollider.rectTransform.sizeDelta = new Vector2(4000, 4000);

                G_CalendarBoxCollider.GetComponent<Button>().transition = UnityEngine.UI.Selectable.Transition.None;
                // Clears any listeners before adding the close handler, so the button carries
                // exactly one.
                G_CalendarBoxCollider.GetComponent<Button>().onClick.RemoveAllListeners();
                G_CalendarBoxCollider.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickCloseCalendar(false, gameObject);
                });
            }
        }


        /// <summary>
        /// Builds the weekday header row and 42 day cells inside content, then fills them for the
        /// month of time. Each call creates new objects and reassigns SelectDateCalendarTitle and
        /// SelectDateCalendarDateItem to them, which is why ResetDateContent clears the old
        /// children first.
        /// </summary>
        private void GenerateGivenDayCalendar(DateTime time, RectTransform content)    //time is the defaultShowTime
        {
            if (content == null)
            {
                Debug.Log("cannot generate current calendar,the content is null");
                return;
            }
            // Needs all seven weekday names, because the header row and the day-of-week offset
            // assume seven columns.
            if (dayName.Length < 7)
            {
                Debug.Log("cannot generate current calendar,the title is not completely");
                return;
            }
            Debug.Log("cannot generate current calendar,the title is not completely-----------------");
            Bounds content_box = ALROVOTools.getWorldBounds(content);

            SelectDateCalendarTitle = new GameObject("Title");           //title
            SelectDateCalendarTitle.transform.SetParent(content);
            SelectDateCalendarTitle.transform.localScale = Vector3.one;
            SelectDateCalendarTitle.AddComponent<RectTransform>();       //title Text
            SelectDateCalendarTitle.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, content_box.size.x);
            // The header row spans the content width and its top 15% of the height.
            SelectDateCalendarTitle.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, content_box.size.y * 0.15f);

            //generate title
            for (int i = 0; i < dayName.Length; i++)
            {
                GameObject titleTextGo = new GameObject(dayName[i]);
                titleTextGo.AddComponent<Text>().font = (defaultFont != null ? defaultFont : Resources.GetBuiltinResource<Font>("Arial.ttf"));
                titleTextGo.GetComponent<Text>().fontSize = 16;
                titleTextGo.GetComponent<Text>().text = dayName[i];
                titleTextGo.GetComponent<Text>().color = Color.black;
                titleTextGo.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                titleTextGo.gameObject.transform.SetParent(SelectDateCalendarTitle.transform);
                titleTextGo.gameObject.transform.localScale = Vector3.one;
            }
            Bounds row_box = ALROVOTools.getWorldBounds(SelectDateCalendarTitle.GetComponent<RectTransform>());
            //*horizontal
            SelectDateCalendarTitle.gameObject.AddComponent<EHorizontalLayout>();
            // One row of seven headers, 35 units tall, using the same cell width and spacing as
            // the date grid so the columns line up.
            SelectDateCalendarTitle.gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(row: 1,
                                                                                                    col: 7,
                                                                                                    itemWidth: (CalendarSize.x / 7 - 2),
                                                                                                    itemHeight: 35,
                                                                                                    xSpace: 2 ,
                                                                                                    ySpace: 2);

            //generate calendar
            SelectDateCalendarDateItem = new GameObject("Content");                  //generate date content for your customization.
            SelectDateCalendarDateItem.transform.SetParent(content);
            SelectDateCalendarDateItem.transform.localScale = Vector3.one;
            SelectDateCalendarDateItem.AddComponent<RectTransform>();                 //generate date content
            SelectDateCalendarDateItem.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, content_box.size.x);
            // The date grid starts 17% down the content area and is 85% of its height tall.
            SelectDateCalendarDateItem.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, content_box.size.y * 0.17f, content_box.size.y * 0.85f);

            // Six rows of seven is enough for any month: a 31-day month whose first day is a
            // Saturday needs 6 + 31 = 37 cells, more than five rows of seven.
            for (int i = 0; i < (6 * 7); i++)             //generate 42 items because the row of the calendar is six and col is seven
            {
                GameObject itemDetail =null;               //can customize the date item
                // Without a prefab each cell gets two children: an Image named "check" and a Text.
                // SetSpecificMonth finds them by name and by GetComponentInChildren<Text>.
                if (dateItemPrefab == null)
                {
                    itemDetail = new GameObject("day_" + i);
                    itemDetail.AddComponent<RectTransform>();

                    GameObject checkOn = null;
                    if (dateSelectCheck==null)
                    {
                        checkOn = new GameObject("check");
                        checkOn.AddComponent<Image>();
                    }
                    else
                    {
                        // The clone is renamed to "check" because SetSpecificMonth looks the child
                        // up by that exact name.
                        checkOn =Instantiate(dateSelectCheck.gameObject);
                        checkOn.name = "check";
                    }               
                    checkOn.gameObject.transform.SetParent(itemDetail.transform);
                    checkOn.transform.localScale = Vector3.one;
                    // Stretch anchors plus a size equal to the cell's own sizeDelta leave no
                    // offsets, so the child exactly fills the cell and follows it when the layout
                    // resizes the cell.
                    checkOn.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f); ;
                    checkOn.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 1.0f);
                    checkOn.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
                    checkOn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemDetail.GetComponent<RectTransform>().sizeDelta.x);
                    checkOn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemDetail.GetComponent<RectTransform>().sizeDelta.y);

                    GameObject textDate = new GameObject(i + "");
                    textDate.AddComponent<Text>().font = (defaultFont != null ? defaultFont : Resources.GetBuiltinResource<Font>("Arial.ttf"));
                    // The index is only a placeholder; SetSpecificMonth overwrites every label
                    // with a day number.
                    textDate.GetComponent<Text>().text = i + "";                
                    textDate.GetComponent<Text>().fontSize = 16; 
                    textDate.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                    textDate.gameObject.transform.SetParent(itemDetail.transform);
                    textDate.gameObject.transform.localScale = Vector3.one;
                    textDate.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f); ;
                    textDate.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 1.0f);
                    textDate.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                    textDate.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemDetail.GetComponent<RectTransform>().sizeDelta.x);
                    textDate.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemDetail.GetComponent<RectTransform>().sizeDelta.y);
                }
                else // you select your own prefab
                {
                    // A custom prefab needs a child named "check" and a Text somewhere in its
                    // hierarchy, because SetSpecificMonth uses both without a null check; "dot"
                    // and "dotLine" children are optional.
                    itemDetail = Instantiate(dateItemPrefab);
                    itemDetail.name = "day_" + i;
                }
                itemDetail.transform.SetParent(SelectDateCalendarDateItem.transform);
                itemDetail.transform.localScale = Vector3.one;
            }
            Bounds box = ALROVOTools.getWorldBounds(SelectDateCalendarTitle.GetComponent<RectTransform>());
            //* horizontal
            SelectDateCalendarDateItem.gameObject.AddComponent<EHorizontalLayout>();
            // Six rows by seven columns, 30 units tall, with the same column width as the header
            // row.
            SelectDateCalendarDateItem.gameObject.GetComponent<EHorizontalLayout>().ResetLayoutParams(row: 6,
                                                                                                        col: 7, 
                                                                                                        itemWidth: (CalendarSize.x / 7 - 2), 
                                                                                                        itemHeight: 30,
                                                                                                        xSpace: 2, 
                                                                                                        ySpace: 2);

            SetSpecificMonth(time, SelectDateCalendarDateItem.transform);
        }
        /// <summary>
        /// Relabels every child of dateCollection, in order, for the month containing time. Cells
        /// before the first weekday show the end of the previous month, then come the month's days,
        /// then the next month starting at 1. Only in-month cells get an enabled Toggle with a
        /// fresh callback.
        /// </summary>
        private void SetSpecificMonth(DateTime time, Transform dateCollection)    //set the month according given datetime
        {
            currentSystemDateTime = System.DateTime.Now;
            // Stores the caller's date as given, before it is moved to the 1st, so
            // OnClickSelectDateTog and the month buttons work from its year and month.
            currentShowDateTime = time;
            time = getSpecificMonthFirstDay(time);
            int yearNumSpecific = time.Year;
            int monthNumSpecific = time.Month;
            int yearNumSys = currentSystemDateTime.Year;
            int monthNumSys = currentSystemDateTime.Month;
            int dayNumSys = currentSystemDateTime.Day;
            bool isCurrentMont = false;
            // Today's marker and the "dotLine" are shown only when the shown month is the system's
            // current month.
            if ((yearNumSys == yearNumSpecific) && (monthNumSys == monthNumSpecific))
            {
                isCurrentMont = true;
            }
            DayOfWeek firstDayWeek = time.DayOfWeek;              // the first day of the week in the month
            int dayNum = time.Day;                                 // the first day of the month
            // Sets the navigation title before the cells are filled, for example "March 2024".
            SetCurrentCalendarTitle(time);
            int daysOfMonthGiven = getSpecificMonthDaysNum(time);  //the days of the month given
            int daysOfPreviousMonth = getSpecificPreviousMonthDaysNum(time); //the days of the previous month

            // The ToggleGroup is created once and reused across month changes; allowSwitchOff lets
            // the selected date be clicked off again, which reaches the callback with isCheck
            // false.
            if (dateCollection.gameObject.GetComponent<ToggleGroup>()==null)
            {
                dateCollection.gameObject.AddComponent<ToggleGroup>();
            }
            dateCollection.gameObject.GetComponent<ToggleGroup>().allowSwitchOff = true;

            if (currentSysDateImg!=null)
            {
                // Hidden first, so the marker stays hidden unless the loop finds today's cell in
                // the shown month.
                currentSysDateImg.gameObject.SetActive(false);
            }
            int i = 0;
            foreach (Transform ItemGo in dateCollection)
            {
                // Cell i shows day i - firstDayWeek + 1. For a 31-day month starting on Wednesday
                // (3): cells 0–2 are in the previous month, cells 3–33 show days 1–31, and cells
                // 34–41 are in the next month.
                int dateDayName = i - (int)firstDayWeek + 1;
                ItemGo.gameObject.SetActive(true);
                //the days of the current month
                if (i >= (int)firstDayWeek && dateDayName <= daysOfMonthGiven)
                {
                    // In-month days are shown with two digits, for example "05", while the
                    // callback gets the day without padding.
                    ItemGo.gameObject.GetComponentInChildren<Text>().text = dateDayName < 10 ? "0" + dateDayName : dateDayName + "";
                    ItemGo.gameObject.GetComponentInChildren<Text>().color = FontNormalColor;
                    if (ItemGo.gameObject.GetComponent<Toggle>() == null)
                    {
                        // The Toggle is added the first time a cell falls inside a shown month and
                        // is kept; out-of-month passes only disable it.
                        ItemGo.gameObject.AddComponent<Toggle>();
                    }
                    ItemGo.gameObject.GetComponent<Toggle>().enabled = true;
                    if (isNotAllowMultiple)
                    {
                        ItemGo.gameObject.GetComponent<Toggle>().group = dateCollection.gameObject.GetComponent<ToggleGroup>();
                    }
                    else
                    {
                        ItemGo.gameObject.GetComponent<Toggle>().group = null;
                    }
                
                    //* check imge selected
                    ItemGo.gameObject.transform.Find("check").gameObject.SetActive(true);
                    //* point mark
                    ItemGo.gameObject.transform.Find("dot")?.gameObject.SetActive(true);

                    // Listeners are removed before isOn is reset, so clearing the previous month's
                    // selection does not fire the old callback with stale dates.
                    ItemGo.gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
                    ItemGo.gameObject.GetComponent<Toggle>().isOn = false;
                    // dateDayName is declared inside the loop body, so each lambda captures its
                    // own cell's day number.
                    ItemGo.gameObject.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool ischeck)
                     {
                         OnClickSelectDateTog(dateDayName + "", ischeck);
                     });

                    if (isCurrentMont)
                    {
                        if (dateDayName == dayNumSys)
                        {
                            if (currentSysDateImg!=null)
                            {
                                currentSysDateImg.gameObject.SetActive(true);
                                // The single marker image moves into today's cell at sibling index
                                // 0, so it is drawn beneath the cell's other children and centred
                                // on the cell.
                                currentSysDateImg.rectTransform.SetParent(ItemGo);
                                currentSysDateImg.transform.SetSiblingIndex(0);
                                currentSysDateImg.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                                currentSysDateImg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                                currentSysDateImg.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                                currentSysDateImg.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;                           
                            }
                            ItemGo.gameObject.transform.Find("dotLine")?.gameObject.SetActive(true);
                        }
                        else
                        {
                            ItemGo.gameObject.transform.Find("dotLine")?.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        ItemGo.gameObject.transform.Find("dotLine")?.gameObject.SetActive(false);
                    }

                    //* whether today belongs to the light date
                    if (ItemGo.gameObject.transform.Find("dot") != null && isTodayBelongLightDay(new DateTime(yearNumSpecific, monthNumSpecific, dateDayName)))
                    {
                        // The dot gets the navigation bar's accent colour for highlighted dates
                        // and a translucent grey otherwise; the date is built from the shown year
                        // and month and this cell's day.
                        ItemGo.gameObject.transform.Find("dot").GetComponent<Image>().color = new Color(31f / 255f, 181f / 255f, 172f / 255f, 1);
                    }
                    else if (ItemGo.gameObject.transform.Find("dot") != null)
                    {
                        ItemGo.gameObject.transform.Find("dot").GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.5f);
                    }
                }
                //the days of the next month
                else if (i >= (int)firstDayWeek && dateDayName > daysOfMonthGiven)             
                {
                    // Counts on from the end of the month: with 31 days starting on Wednesday,
                    // cell 34 gives 34 - 31 - 3 + 1 = 1.
                    int nextMonthDay = i - daysOfMonthGiven - (int)firstDayWeek + 1;
                    ItemGo.gameObject.GetComponentInChildren<Text>().text = nextMonthDay < 10 ? "0" + nextMonthDay : nextMonthDay + "";
                    ItemGo.gameObject.GetComponentInChildren<Text>().color = FontDisableColor;
                    if (ItemGo.gameObject.GetComponent<Toggle>() != null)
                    {
                        // Out-of-month cells keep any Toggle from an earlier month but have it
                        // disabled, and their check and dots are hidden.
                        ItemGo.gameObject.GetComponent<Toggle>().enabled = false;
                    }           
                    ItemGo.gameObject.transform.Find("check").gameObject.SetActive(false);
                    ItemGo.gameObject.transform.Find("dot")?.gameObject.SetActive(false);
                    ItemGo.gameObject.transform.Find("dotLine")?.gameObject.SetActive(false);
                }

                //the days of the previous month
                else if (i < (int)firstDayWeek)
                {
                    // Counts back from the previous month's length: with 30 days and a first
                    // weekday of 3, cells 0, 1 and 2 show 28, 29 and 30.
                    int previousMonthDay = daysOfPreviousMonth - (int)firstDayWeek + i + 1;
                    ItemGo.gameObject.GetComponentInChildren<Text>().text = previousMonthDay < 10 ? string.Empty + previousMonthDay : previousMonthDay + "";
                    ItemGo.gameObject.GetComponentInChildren<Text>().color = FontDisableColor;

                    if (ItemGo.gameObject.GetComponent<Toggle>() != null)
                    {
                        ItemGo.gameObject.GetComponent<Toggle>().enabled = false;
                    }
                    ItemGo.gameObject.transform.Find("check").gameObject.SetActive(false);
                    ItemGo.gameObject.transform.Find("dot")?.gameObject.SetActive(false);
                    ItemGo.gameObject.transform.Find("dotLine")?.gameObject.SetActive(false);
                }
                i++;
            }
        }


        /// <summary>
        /// Compares the full DateTime values, so two dates on the same day with different times of
        /// day are not equal.
        /// </summary>
        public bool isToday(DateTime Systime, DateTime today)
        {
            if (Systime == today)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear scan with exact equality; an empty list means no day is highlighted.
        /// </summary>
        public bool isTodayBelongLightDay(DateTime time)
        {
            if (listLightDate == null || listLightDate.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < listLightDate.Count; i++)
            {
                if (time == listLightDate[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// txt is the unpadded day number captured when the cell was wired. Combined with
        /// currentShowDateTime's year and month, it gives the picked date at midnight. Nothing
        /// happens when no callback is set.
        /// </summary>
        public void OnClickSelectDateTog(string txt, bool isCheck)
        {
            if (eCalendarCallBack!=null)
            {
                // Because currentShowDateTime is replaced on every month change, the year and
                // month here are those of the month currently shown.
                DateTime select_dateTime = new System.DateTime(currentShowDateTime.Year, currentShowDateTime.Month, int.Parse(txt));
                eCalendarCallBack(widGlobal, select_dateTime, isCheck,gameObject);
            }
        }

        /// <summary>
        /// Steps back one month, wrapping January to December of the previous year, then asks for
        /// that month's length. The only caller passes the 1st of a month, so the day used to build
        /// the date is always valid.
        /// </summary>
        private int getSpecificPreviousMonthDaysNum(DateTime time) //the days of the previous month
        {
            int yearNum = time.Year;
            int monthNum = time.Month;
            monthNum = monthNum - 1;

            if (monthNum == 0)
            {
                monthNum = 12;
                yearNum = yearNum - 1;
            }
            return getSpecificMonthDaysNum(new DateTime(yearNum, monthNum, time.Day));
        }

        private DateTime getSpecificMonthFirstDay(DateTime time) //the first day of the given day
        {
            int yearNum = time.Year;
            int monthNum = time.Month;
            int dayNum = time.Day;
            // Keeps the year and month of time and moves the day to 1; SetSpecificMonth takes the
            // first cell offset from this date's DayOfWeek.
            return new DateTime(yearNum, monthNum, 1);
        }

        private int getSpecificMonthDaysNum(DateTime time)       //the days of the months
        {
            int monthNum = time.Month;
            int yearNum = time.Year;
            switch (monthNum)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12: return 31;

                // Gregorian leap-year rule: 2000 and 2024 give 29, 1900 and 2023 give 28.
                case 2: if (((yearNum % 400 == 0) || ((yearNum % 100 != 0) && (yearNum % 4 == 0))))
                    {
                        return 29;
                    }
                    else
                    {
                        return 28;
                    }
                // Covers April, June, September and November; the month of a DateTime is always
                // 1–12, so no other value reaches this case.
                default: return 30;
            }
        }

        //-------------------------some click operation below------------------------
        /// <summary>
        /// the close operation by click the collection and you can set delay or not.
        /// </summary>
        /// <param name="isDelay"></param>
        public void OnClickCloseCalendar(bool isDelay, GameObject go)
        {
            // In the shown calls go is this calendar's own object, so an EToggle on it is switched
            // off whenever the calendar closes.
            if (go.GetComponent<EToggle>()!=null)
            {
                go.GetComponent<EToggle>().isOn = false;
            }
            if (CalendarOuterImage)
            {
                if (isDelay)
                {
                    StartCoroutine(DelayColseCalendar());
                }
                else
                {
                    // The panel is squashed vertically to zero height over 0.2 s. When the tween
                    // completes it is put back under refreTransform, its scale is restored and it
                    // is deactivated, so the next IniCanlendar shows it at full size.
                    CalendarOuterImage.transform.DOScale(new Vector3(1, 0, 1), 0.2f).OnComplete(() =>
                    {
                        CalendarOuterImage.transform.SetParent(refreTransform);
                        CalendarOuterImage.transform.localScale = Vector3.one;
                        CalendarOuterImage.gameObject.SetActive(false);
                    });
                }
            }
        }

        /// <summary>
        /// CO for the operation of the delay closing of the calendar
        /// </summary>
        /// <returns></returns>
        public IEnumerator DelayColseCalendar()
        {
            // Waits one second, then runs the same close animation as the immediate path.
            yield return new WaitForSeconds(1);
            CalendarOuterImage.transform.DOScale(new Vector3(1, 0, 1), 0.2f).OnComplete(() =>
            {
                CalendarOuterImage.transform.SetParent(refreTransform);
                CalendarOuterImage.transform.localScale = Vector3.one;
                CalendarOuterImage.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// the previous month operation,just minus one for the month
        /// </summary>
        public void OnClickPreviousMonth()
        {
            int yearNum = currentShowDateTime.Year;
            int monthNum = currentShowDateTime.Month;
            monthNum = monthNum - 1;
            // Wraps from January to December of the previous year; day 1 keeps the new date valid
            // for any month.
            if (monthNum <= 0)
            {
                monthNum = 12;
                yearNum = yearNum - 1;
            }
            SetSpecificMonth(new System.DateTime(yearNum, monthNum, 1), SelectDateCalendarDateItem.transform);
        }
        /// <summary>
        /// the next month operation,just add one for the month
        /// </summary>
        public void OnClickNextMonth()
        {
            int yearNum = currentShowDateTime.Year;
            int monthNum = currentShowDateTime.Month;
            monthNum = monthNum + 1;
            // Wraps from December to January of the next year.
            if (monthNum >= 13)
            {
                monthNum = 1;
                yearNum = yearNum + 1;
            }
            SetSpecificMonth(new System.DateTime(yearNum, monthNum, 1), SelectDateCalendarDateItem.transform);
        }

        /// <summary>
        /// init the calendar with the given parameters
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public void IniCanlendar(DateTime time,int wid, ECalendarCallBack callback,List<DateTime> listLight, Color normal_color, Color disable_color  )
        {
			// Clears the list so the new dates replace the old ones, and copies only the year,
			// month and day, because isTodayBelongLightDay matches against dates at midnight.
			listLightDate.Clear ();
            for (int i=0;i< listLight.Count;i++)
            {
                listLightDate.Add(new DateTime(listLight[i].Year, listLight[i].Month, listLight[i].Day));
            }
            FontNormalColor = normal_color;
            // Colours are stored before the call below, so the cell refresh it triggers already
            // uses them.
            FontDisableColor = disable_color;
			IniCanlendar (time,wid, callback);
        }

        /// <summary>
        /// init the calendar with the given parameters
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public void IniCanlendar(DateTime time,int wid, ECalendarCallBack callback)
        {
            // First use builds the whole panel, which shows the current month instead of time.
            // Later calls reactivate the panel, show the month of time and rebind the buttons.
            if (CalendarOuterImage == null)                 // generate according the given params,then you should init calendar by yourself
            {
                Initialize();
            }
            else
            {
                if (!CalendarOuterImage.gameObject.activeInHierarchy)
                {
                    CalendarOuterImage.gameObject.SetActive(true);
                }

                SetSpecificMonth(time, SelectDateCalendarDateItem.transform);         //set special month to show

                // Listeners are removed, then each button gets a single handler again.
                navigationPreviousMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                navigationNextMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                navigationNextMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickNextMonth);
                navigationPreviousMonthImageGlobal.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickPreviousMonth);
                if (G_CalendarBoxCollider)
                {
                    G_CalendarBoxCollider.GetComponent<Button>().onClick.RemoveAllListeners();
                    G_CalendarBoxCollider.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnClickCloseCalendar(false, gameObject);
                    });
                }
            }
            // Set after the panel is built or refreshed; they take effect for the next date click.
            widGlobal = wid;
            eCalendarCallBack = callback;
        }

        public void ResetCalendarPos(int x, int y)
        {
            // x and y are insets from the parent's left and top edges; the size stays
            // CalendarSize.
            CalendarOuterImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, CalendarSize.y);
            CalendarOuterImage.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x, CalendarSize.x);
        }

        public void SetCurrentCalendarTitle(DateTime time)
        {
            // A new DateTimeFormatInfo is culture-invariant, so month names are in English
            // whatever the device culture.
            navigationTitle.gameObject.GetComponent<Text>().text = time.ToString("MMMM yyyy", new System.Globalization.DateTimeFormatInfo());
        }

        public void SetG_ShowSelectResult(string str)
        {
            G_ShowSelectResult.GetComponent<Text>().text = str;
        }

        [ContextMenu("FontSize")]
        public void ResetFontSize()
        {
            // Changes only the first Text found in each cell, and only for the grid as it stands;
            // newly generated cells start at size 16 again.
            foreach(Transform child in SelectDateCalendarDateItem.transform)
            {
                child.GetComponentInChildren<Text>().fontSize = 18;
            }
        }

        [ContextMenu("ResetDateContent")]
        public void ResetDateContent()
        {
            // Destroy is deferred, so the old children are still present for the rest of this
            // frame while the new title and grid are created next to them.
            foreach(Transform child in DateSelectContent.transform)
            {
                Destroy(child.gameObject);
            }
            GenerateGivenDayCalendar(DateTime.Now, DateSelectContent.GetComponent<RectTransform>());
        }

        public void SetDateItemFontColor(Color c) {
            // The colour lasts until the next SetSpecificMonth, which recolours every label with
            // FontNormalColor or FontDisableColor.
            foreach (Transform child in SelectDateCalendarDateItem.transform)
            {
                child.GetComponentInChildren<Text>().color = c;
            }
        }

    }
}
