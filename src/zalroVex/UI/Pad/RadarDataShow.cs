/*
 * Shows radar shot measurements as a horizontal strip of cards that pages sideways and can fold
 * away. At Awake, copies of a template card are placed under a UIGrid, the visible panel is sized
 * for ShowItemCount cards, and each card's PosNum records its slot relative to the visible window,
 * with 0 as the leftmost card shown. A page turn comes from a button or a drag. It first moves
 * cards from the far end to the near end when too few lie on the side being revealed, then slides
 * the grid, and when the slide ends it shifts every PosNum and both side counters.
 * RefreshRadarIcon sets the icon and name for a radar type and passes its data to
 * RefreshRadarDataUI, which opens or folds the panel and writes one data entry into each card.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Client.Utils;
using Client.Language;
using Client;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Page slides go through Utils2's AnimationMove and are gated by its isRunAnimation_move flag.
    /// Every grid child is read through its RadarDetailItem component by the scans below.
    /// </summary>
    public class RadarDataShow : MonoBehaviour
    {
        /// <summary>
        /// Template card. Its RectTransform size sets the cell width and height, and it must carry
        /// a RadarDetailItem, because InitialItem sets up each copy through that component.
        /// </summary>
        public GameObject PrefabItem;
        /// <summary>
        /// Card size in pixels, truncated to int from the template's sizeDelta in InitialItem; it
        /// is zero until then.
        /// </summary>
        private int prefabItemWidth = 0;
        private int prefabItemHeight = 0;

        public GameObject PreviousBtn;
        public GameObject NextBtn;
        public Image TestIndexSignal;
        public Button TestRadarButon;

        /// <summary>
        /// Number of cards parked to the left of the visible window; InitialPos sets it to 0. The
        /// page moves keep previousNumCount + nextNumCount equal to TotalItemCount - ShowItemCount,
        /// because each recycled card moves one count from one side to the other and each finished
        /// slide moves MoveCountEveryTap the same way.
        /// </summary>
        public int previousNumCount = 0;
        /// <summary>
        /// PosNum of the leftmost visible slot, used as the anchor when cards are brought in on the
        /// left.
        /// </summary>
        public int previousNum = 0;

        /// <summary>
        /// Number of cards parked to the right of the visible window; it starts at TotalItemCount -
        /// ShowItemCount, for example 12 - 4 = 8.
        /// </summary>
        public int nextNumCount = 0;
        /// <summary>
        /// PosNum of the rightmost visible slot, ShowItemCount - 1, used as the anchor when cards
        /// are brought in on the right.
        /// </summary>
        public int nextNum = 0;

        /// <summary>
        /// RefreshRadarDataUI overwrites both type fields from the data. OpenRadarSettingPanel
        /// reads radarType2 to decide whether the Compare page may unfold the list.
        /// </summary>
        public RadarType radarType = RadarType.Calculate;
        public RadarType radarType2 = RadarType.Calculate;

        public UIGrid gridList;

        /// <summary>
        /// The visible window. Changing its width is what folds and unfolds the list, and its width
        /// plus 140 positions this object in ResizeRadarPos.
        /// </summary>
        public Image FirstLevelPanel;

        public Image RadarIcon;
        public Text RadarName;

        /// <summary>
        /// Becomes true only when an unfold finishes and false only when a fold finishes, because
        /// the resize callbacks set it. During a stepped resize it still holds the old state.
        /// </summary>
        public bool isListOpen = false;
        /// <summary>
        /// Gap in pixels between cards; card width plus this gap is one cell step everywhere below.
        /// </summary>
        private int intervalItem = 2;

        /// <summary>
        /// Cards visible at once, total cards built, and cards moved per page turn; the
        /// RestDataList overloads replace these values.
        /// </summary>
        private int ShowItemCount = 4;
        private int TotalItemCount = 12;
        private int MoveCountEveryTap = 4;

        /// <summary>
        /// Extra width added to the panel beyond its cards while open; the folded width of 0 leaves
        /// it out.
        /// </summary>
        public int offsetValue = 52;
        private Vector3 oldMousePos = Vector3.zero;
        void OnDestory()
        {
        }
        /// <summary>
        /// InitialPos uses the card width that InitialItem measures, so the cards must be built
        /// first.
        /// </summary>
        void Awake()
        {
            InitialItem();
            InitialPos();
        }
        private void InitialItem()
        {
            DelteAllChild(gridList.transform);
            // The template size is read once, and cellWidth is then card width plus gap, for
            // example 100 + 2 = 102.
            prefabItemWidth = (int)PrefabItem.GetComponent<RectTransform>().sizeDelta.x;
            prefabItemHeight = (int)PrefabItem.GetComponent<RectTransform>().sizeDelta.y;
            gridList.cellWidth = prefabItemWidth + intervalItem;
            for (int i = 0; i < TotalItemCount; i++)
            {
                GameObject GoItem = GameObject.Instantiate(PrefabItem) as GameObject;
                GoItem.SetActive(true);
                // setContent(string) puts this name in the card's title until RefreshRadarDataUI
                // writes real data.
                GoItem.name = "Item_" + i;
                GoItem.transform.SetParent(gridList.transform);
                GoItem.transform.localScale = Vector3.one;
                GoItem.GetComponent<RadarDetailItem>().setContent(GoItem.name);
                // PosNum starts equal to the build index, so Item_0 to Item_3 fill visible slots
                // 0..3 and the rest lie to the right. PosNumOriginal keeps that index for
                // InitialPos to restore.
                GoItem.GetComponent<RadarDetailItem>().PosNum = i;
                GoItem.GetComponent<RadarDetailItem>().PosNumOriginal = i;
            }
            // Invoke calls the method by name, so renaming RefreshGrildList breaks this call
            // without a compile error. The 0.2 s delay runs the grid reposition after the children
            // destroyed above have been removed.
            Invoke("RefreshGrildList", 0.2f);
            // Assigned with =, so rebuilding the cards replaces the icon's click handler instead
            // of adding a second one.
            EventTriggerListener.Get(RadarIcon.gameObject).onClick = OpenRadarSettingPanel;
        }
        private void InitialPos()
        {
            // Restores each card's build index as its PosNum, so the counters set below describe
            // the layout again.
            foreach (Transform childRect in gridList.transform)
            {
                childRect.gameObject.GetComponent<RadarDetailItem>().PosNum = childRect.GetComponent<RadarDetailItem>().PosNumOriginal;
            }
            // Open panel width is one cell per visible card plus offsetValue: with 100-pixel
            // cards, 4 shown and offsetValue 52, that gives 102 * 4 + 52 = 460.
            FirstLevelPanel.rectTransform.sizeDelta = new Vector2((prefabItemWidth + intervalItem) * ShowItemCount + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
            // Returns the grid to its start position, half a cell in and half a card height up,
            // which also removes any x offset left by page slides. prefabItemHeight / 2 is integer
            // division.
            gridList.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(gridList.cellWidth / 2.0f, prefabItemHeight / 2);


            // Counters for the first page: no cards to the left, TotalItemCount - ShowItemCount to
            // the right.
            nextNum = ShowItemCount - 1;
            nextNumCount = TotalItemCount - ShowItemCount;

            previousNum = 0;
            previousNumCount = 0;
            Invoke("RefreshGrildList", 0.2f);
            // Re-centres this object for the panel width just set.
            ResizeRadarPos();
        }

        /// <summary>
        /// Centres this object horizontally over the panel plus a 140-pixel margin, with the pivot
        /// at bottom centre. With a 460 panel the width is 600, so the anchored x is -300 and y is
        /// -70.
        /// </summary>
        public void ResizeRadarPos()
        {
            var cs = this.gameObject.GetComponent<ContentSizeFitter>();
            if (cs == null)
            {
                // Added on first use, so later calls reuse the same fitter.
                cs = gameObject.AddComponent<ContentSizeFitter>();
            }
            // With preferred-size fitting the fitter drives the width, so the 0 width written into
            // sizeDelta below is replaced, while the height stays at 140.
            cs.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            var width = FirstLevelPanel.rectTransform.sizeDelta.x + 140;


            var rect = this.gameObject.GetComponent<RectTransform>();
            rect.anchorMax = Vector2.one * 0.5f;
            rect.anchorMin = Vector2.one * 0.5f;
            rect.pivot = new Vector2(0.5f, 0f);
            rect.anchoredPosition3D = new Vector3(-width / 2f, -70f, 0f);
            rect.sizeDelta = new Vector2(0, 140);
        }
        /// <summary>
        /// Only raises the grid's repositionNow flag. It is reached through Invoke by name, so it
        /// must keep this name and take no parameters.
        /// </summary>
        public void RefreshGrildList()
        {
            gridList.repositionNow = true;
        }
        void Start()
        {
        }

        /// <summary>
        /// Drag hook that takes a raw delta and feeds it to the same paging logic as the
        /// pointer-event overload.
        /// </summary>
        void OnDrag(Vector2 delta)
        {
            ResposeSlide(delta);
        }
        public void OnDrag(BaseEventData arg0)
        {
            // Uses the per-event pointer delta in pixels, so one long drag can turn several pages,
            // each once the previous slide has ended.
            PointerEventData Ped = arg0 as PointerEventData;
            ResposeSlide(Ped.delta);
        }

        /// <summary>
        /// Reveals the previous MoveCountEveryTap cards by sliding the grid right. If fewer than
        /// that many are parked on the left, the cards with the highest PosNum are moved one at a
        /// time to just left of slot previousNum until enough are parked, which keeps the strip
        /// endless.
        /// </summary>
        public void OnClickPrevious()
        {
            // While a page slides its counters are not yet updated, so a second turn would
            // recycle cards against stale counts; it waits for the move to end.
            if (MonoSingleton<Utils2>.Instance.isRunAnimation_move)
            {
                return;
            }
            // A negative remainCount is the shortage of parked cards on the left. offset is how
            // many cells left of slot previousNum the next moved card goes, one past the cards
            // already parked there.
            int remainCount = previousNumCount - MoveCountEveryTap;
            int offset = previousNumCount + 1;
            Transform masterPosItem = getPosNum(previousNum);
            // From the first page (previousNumCount 0, four per turn) this loop runs four times.
            // It moves the cards with PosNum 11, 10, 9 and 8 to PosNum -1, -2, -3 and -4, leaving
            // 4 cards parked on each side.
            while (remainCount < 0)
            {
                Transform tar = getMaxPosNum();
                // Placed relative to the anchor card, not the grid: offset cells to its left, each
                // prefabItemWidth + intervalItem wide.
                tar.transform.localPosition = masterPosItem.transform.localPosition + new Vector3((-(prefabItemWidth + intervalItem) * offset), 0, 0);
                tar.gameObject.GetComponent<RadarDetailItem>().PosNum = previousNum - offset;
                previousNumCount++;
                nextNumCount--;
                offset++;
                remainCount = previousNumCount - MoveCountEveryTap;

            }
            //向左移动(MoveCountEveryTap)项
            var pos = gridList.transform.localPosition;
            // Slides the grid right by MoveCountEveryTap cells over 0.5 s. The PosNums and
            // counters change only in the completion callback, after the slide.
            MonoSingleton<Utils2>.Instance.AnimationMove(gridList.gameObject, 0.5F, pos.x, (pos.x + (prefabItemWidth + intervalItem) * MoveCountEveryTap), delegate ()
            {
                // Adding MoveCountEveryTap to every PosNum makes the cards now in view read
                // 0..ShowItemCount-1 again. In the example above, the card at -4 becomes 0.
                RefreshItemPosNum(MoveCountEveryTap);
                previousNumCount = previousNumCount - MoveCountEveryTap;
                nextNumCount = nextNumCount + MoveCountEveryTap;
            });
        }
        // 点击下一组
        public void OnClikNextBtn()
        {
            // Mirror of OnClickPrevious. When too few cards are parked on the right, it moves the
            // cards with the lowest PosNum to the right of slot nextNum, then slides the grid
            // left, and the same running-slide guard applies.
            if (MonoSingleton<Utils2>.Instance.isRunAnimation_move)
            {
                return;
            }
            int remainCount = nextNumCount - MoveCountEveryTap;
            int offset = nextNumCount + 1; //偏移量
            Transform masterPosItem = getPosNum(nextNum);

            // With 12 cards, 4 shown and 4 per turn, the third turn from the start finds
            // nextNumCount 0. The cards with PosNum -8 to -5 then move to PosNum 4 to 7, past the
            // anchor at 3, and both counts become 4.
            while (remainCount < 0)
            {
                Transform tar = getMinPosNum();
                tar.transform.localPosition = masterPosItem.transform.localPosition + new Vector3(((prefabItemWidth + intervalItem) * offset), 0, 0);
                tar.gameObject.GetComponent<RadarDetailItem>().PosNum = nextNum + offset;
                nextNumCount++;
                previousNumCount--;
                offset++;
                remainCount = nextNumCount - MoveCountEveryTap;
            }
            //向右移动(MoveCountEveryTap)项
            var pos = gridList.transform.localPosition;
            MonoSingleton<Utils2>.Instance.AnimationMove(gridList.gameObject, 0.5F, pos.x, (pos.x - (prefabItemWidth + intervalItem) * MoveCountEveryTap), delegate ()
            {
                // Subtracting MoveCountEveryTap from every PosNum makes the cards that slid into
                // view read 0..ShowItemCount-1.
                RefreshItemPosNum(-MoveCountEveryTap);
                previousNumCount = previousNumCount + MoveCountEveryTap;
                nextNumCount = nextNumCount - MoveCountEveryTap;

            });
        }

        public void OnClikTestRadarBtn()
        {
            RadarMonitor.Instance.startConnentRadar();
        }

        /// <summary>
        /// Runs after each finished slide so that PosNum stays relative to the visible window.
        /// </summary>
        private void RefreshItemPosNum(int offset)
        {
            foreach (Transform childRect in gridList.transform)
            {
                childRect.gameObject.GetComponent<RadarDetailItem>().PosNum = childRect.gameObject.GetComponent<RadarDetailItem>().PosNum + offset;
            }
        }


        /// <summary>
        /// Linear scan of the grid's children. On a tie, the strict comparison keeps the first card
        /// in sibling order, and an empty grid returns null.
        /// </summary>
        private Transform getMinPosNum()
        {
            Transform retRect = null;
            int PosNum = int.MaxValue;
            foreach (Transform childRect in gridList.transform)
            {

                if (childRect.gameObject.GetComponent<RadarDetailItem>().PosNum < PosNum)
                {
                    PosNum = childRect.gameObject.GetComponent<RadarDetailItem>().PosNum;
                    retRect = childRect;
                }

            }
            return retRect;
        }
        /// <summary>
        /// Same scan for the highest PosNum; OnClickPrevious uses it to pick the card moved to the
        /// left end.
        /// </summary>
        private Transform getMaxPosNum()
        {
            Transform retRect = null;
            int PosNum = int.MinValue;
            foreach (Transform childRect in gridList.transform)
            {

                if (childRect.gameObject.GetComponent<RadarDetailItem>().PosNum > PosNum)
                {
                    PosNum = childRect.gameObject.GetComponent<RadarDetailItem>().PosNum;
                    retRect = childRect;
                }

            }
            return retRect;
        }
        /// <summary>
        /// 查找
        /// </summary>
        private Transform getPosNum(int k)
        {
            // The loop has no break, so a later match in sibling order replaces an earlier one;
            // null is returned if no card holds k.
            Transform retRect = null;
            int PosNum = int.MinValue;
            foreach (Transform childRect in gridList.transform)
            {
                if (childRect.gameObject.GetComponent<RadarDetailItem>().PosNum == k)
                {
                    PosNum = childRect.gameObject.GetComponent<RadarDetailItem>().PosNum;
                    retRect = childRect;
                }

            }
            return retRect;
        }
        private void DelteAllChild(UnityEngine.Transform parent)
        {
            foreach (Transform child in parent)
            {
                // Object.Destroy takes effect at the end of the frame, so the children can be
                // destroyed while the parent is being enumerated, and they stay under the parent
                // for the rest of this frame.
                GameObject.Destroy(child.gameObject);
            }
        }
        /// <summary>
        /// Same width steps as AsyChangeListSie, but all run in one call with no waits, so only the
        /// end width is ever drawn: 0 when folding, or the full cell width plus offsetValue when
        /// unfolding. ac runs once, at the last step.
        /// </summary>
        private void AsyChangeListSie2(bool isShrink, Action ac)
        {
            int frameCount = 10;
            // Full width of the visible cards without offsetValue, split into ten steps: with a
            // 102 cell and 4 cards, 408 / 10 = 40.8 per step.
            float enlargeSize = (prefabItemWidth + intervalItem) * ShowItemCount;
            float shrinkSize = 0;

            float frameCountSize = enlargeSize / frameCount;
            if (isShrink)    //缩小
            {
                // The loop runs i = 1..9. At i = 9 the stepped width is replaced by the end width,
                // and then ac is called.
                for (int i = 1; i < frameCount; i++)
                {
                    // A fold starts one step below the open width: at i = 1, with the numbers
                    // above, 408 - 40.8 + 52 = 419.2.
                    FirstLevelPanel.rectTransform.sizeDelta = new Vector2(enlargeSize - i * frameCountSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                    if (i == (frameCount - 1)) //最后一次
                    {
                        // The folded end width is 0, without offsetValue, which matches what
                        // unfolding starts from.
                        FirstLevelPanel.rectTransform.sizeDelta = new Vector2(shrinkSize, FirstLevelPanel.rectTransform.sizeDelta.y);
                        if (ac != null)
                        {
                            ac();//动作执行
                        }
                    }
                }
            }
            else   //增大
            {
                for (int i = 1; i < frameCount; i++)
                {
                    // An unfold starts one step above zero plus offsetValue: at i = 1, 0 + 40.8 +
                    // 52 = 92.8.
                    FirstLevelPanel.rectTransform.sizeDelta = new Vector2(shrinkSize + i * frameCountSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                    if (i == (frameCount - 1)) //最后一次
                    {
                        FirstLevelPanel.rectTransform.sizeDelta = new Vector2(enlargeSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                        if (ac != null)
                        {
                            ac();//动作执行
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resizes the panel in nine steps with a 0.01 s wait after each, so it takes at least nine
        /// frames. It starts from a computed width, not the panel's current width. ac runs at step
        /// nine, before the final wait, and the coroutine must be started on an active object.
        /// </summary>
        private IEnumerator AsyChangeListSie(bool isShrink, Action ac)
        {
            int frameCount = 10;
            float enlargeSize = (prefabItemWidth + intervalItem) * ShowItemCount;
            float shrinkSize = 0;

            float frameCountSize = enlargeSize / frameCount;
            if (isShrink)    //缩小
            {
                for (int i = 1; i < frameCount; i++)
                {
                    FirstLevelPanel.rectTransform.sizeDelta = new Vector2(enlargeSize - i * frameCountSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                    if (i == (frameCount - 1)) //最后一次
                    {
                        FirstLevelPanel.rectTransform.sizeDelta = new Vector2(shrinkSize, FirstLevelPanel.rectTransform.sizeDelta.y);
                        if (ac != null)
                        {
                            ac();//动作执行
                        }
                    }
                    // WaitForSeconds uses scaled time, so a time scale of 0 halts the resize and
                    // holds back its callback.
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else   //增大
            {
                for (int i = 1; i < frameCount; i++)
                {
                    FirstLevelPanel.rectTransform.sizeDelta = new Vector2(shrinkSize + i * frameCountSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                    if (i == (frameCount - 1)) //最后一次
                    {
                        FirstLevelPanel.rectTransform.sizeDelta = new Vector2(enlargeSize + offsetValue, FirstLevelPanel.rectTransform.sizeDelta.y);
                        if (ac != null)
                        {
                            ac();//动作执行
                        }
                    }
                    yield return new WaitForSeconds(0.01f);
                }
            }

        }

        /// <summary>
        /// Drags under 2 px sideways are ignored; a right drag pages back and a left drag pages
        /// forward, so each drag event turns one page once the last page move has ended.
        /// </summary>
        public void ResposeSlide(Vector2 delta)
        {
            if (Mathf.Abs(delta.x) < 2)
            {
                return;
            }
            // Past the guard above, every delta is at least 2 in size, so this test only splits by
            // sign: for example, -3 pages forward.
            if (delta.x > 1)
            {
                OnClickPrevious();
            }
            else
            {
                OnClikNextBtn();
            }
        }

        /// <summary>
        /// Changes the visible and per-turn counts without rebuilding the cards. Both buttons are
        /// shown only if the list is open, and InitialPos returns the window to the first page.
        /// </summary>
        public void RestDataList(int showItemCount, int MoveCount)
        {
            PreviousBtn.gameObject.SetActive(isListOpen);
            NextBtn.gameObject.SetActive(isListOpen);
            ShowItemCount = showItemCount;
            MoveCountEveryTap = MoveCount;
            InitialPos();
        }

        /// <summary>
        /// Also changes the card total, so every card is rebuilt; the new cards show their build
        /// names until data is written again.
        /// </summary>
        public void RestDataList(int showItemCount, int MoveCount, int totalItem)
        {
            ShowItemCount = showItemCount;
            MoveCountEveryTap = MoveCount;
            TotalItemCount = totalItem;
            InitialItem();
            InitialPos();
        }

        /// <summary>
        /// Folds only an open list on an active object, because StartCoroutine cannot start a
        /// coroutine on an inactive GameObject. isListOpen changes only when the fold ends, so a
        /// second call during a stepped fold still passes this check.
        /// </summary>
        public void ShrinkList(bool isDelay = true)
        {
            if (isListOpen && gameObject.activeInHierarchy)
            {
                ShrinkListAtOnce(isDelay);
            }
        }
        //伸展列表
        public void enlargeList(bool isDelay = true)
        {
            // Unfolds only a folded list on an active object, with the same timing of isListOpen
            // as ShrinkList.
            if (!isListOpen && gameObject.activeInHierarchy)
            {
                enlargeListAtOnce(isDelay);
            }
        }
        //直接收缩列表
        public void ShrinkListAtOnce(bool isDelay = true)
        {
            // isDelay picks the stepped coroutine or the one-call resize. Either way, the end
            // callback hides both buttons and the panel and clears isListOpen; this method does
            // not check the open state itself.
            if (isDelay)
            {
                StartCoroutine(AsyChangeListSie(true, () =>
                {
                    NextBtn.SetActive(false);
                    PreviousBtn.SetActive(false);
                    FirstLevelPanel.gameObject.SetActive(false);
                    isListOpen = false;
                }));
            }
            else
            {
                AsyChangeListSie2(true, () =>
                {
                    NextBtn.SetActive(false);
                    PreviousBtn.SetActive(false);
                    FirstLevelPanel.gameObject.SetActive(false);
                    isListOpen = false;
                });
            }
        }
        //直接伸长列表
        public void enlargeListAtOnce(bool isDelay = true)
        {
            // The panel is shown before it grows so the steps are visible. The end callback shows
            // the buttons, marks the list open and re-centres this object for the wider panel.
            if (isDelay)
            {
                FirstLevelPanel.gameObject.SetActive(true);
                StartCoroutine(AsyChangeListSie(false, () =>
                {
                    NextBtn.SetActive(true);
                    PreviousBtn.SetActive(true);
                    isListOpen = true;
                    ResizeRadarPos();

                }));
            }
            else
            {
                FirstLevelPanel.gameObject.SetActive(true);
                AsyChangeListSie2(false, () =>
                {
                    NextBtn.SetActive(true);
                    PreviousBtn.SetActive(true);
                    isListOpen = true;
                    ResizeRadarPos();
                });
            }
        }

        /// <summary>
        /// Click handler for the radar icon, with behaviour set by the current page. On Swing it
        /// opens the radar selection window unless the current person has swing club data, on
        /// Review it does nothing, and on Compare it toggles the list.
        /// </summary>
        public void OpenRadarSettingPanel(GameObject go)
        {
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (MainUIContext.Instance.currentPage == PageType.Swing && PeopleMag.CurrentPeolpe.CurrentSwingClubData != null)
                {
                    return;
                }
                ApplicationUI.Instance.openWindowObject(WINDOWOBJECT_TYPE.IP_SELECTRADARWINDOW, SHOW_EFFECT.ZOOM, true, true);
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review)
            { }

            else if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                #region 伸展变换
                // ShrinkList's default stepped fold leaves isListOpen true until the fold ends, so
                // the next check fails and clicking an open list only folds it.
                if (isListOpen)
                {
                    if (!isListOpen) return;
                    ShrinkList();
                }
                // A folded list unfolds only for a real radar, meaning radarType2 is neither
                // Calculate nor None.
                if (!isListOpen && radarType2 != RadarType.Calculate && radarType2 != RadarType.None)
                {
                    if (isListOpen) return;
                    enlargeList();
                }

                #endregion
            }

        }
        /// <summary>
        /// Picks the icon, caption and tint for the radar type, then shows the data. When data is
        /// null, an empty result object is obtained through RadarMonitor.saveFlightData and tagged
        /// with this type, so the cards are still filled. A type not handled below changes nothing.
        /// </summary>
        public void RefreshRadarIcon(RadarType radarType, RadarRealData data = null, bool isDelay = true)
        {
            if (radarType == RadarType.FilghtScope)
            {
                RadarIcon.sprite = getSprite("FlightScope");
                RadarName.text = "FlightScope";
                // Full white, which leaves the sprite's own colours unchanged.
                RadarIcon.color = new Color(255f / 255f, 255f / 255, 255f / 255);
                if (data == null)
                {
                    data = RadarMonitor.Instance.saveFlightData(new FlightScopeResultData());
                    data.radarType = radarType;
                    RefreshRadarDataUI(data, isDelay);
                }
                else
                {
                    RefreshRadarDataUI(data, isDelay);
                }
            }
            else if (radarType == RadarType.TrackMan)
            {
                RadarIcon.sprite = getSprite("TrackMan");
                RadarName.text = "TrackMan";
                RadarIcon.color = new Color(255f / 255f, 255f / 255, 255f / 255);
                if (data == null)
                {
                    data = RadarMonitor.Instance.saveFlightData(new TrackManData());
                    data.radarType = radarType;
                    RefreshRadarDataUI(data, isDelay);
                }
                else
                {
                    RefreshRadarDataUI(data, isDelay);
                }

            }
            else if (radarType == RadarType.None || radarType == RadarType.Calculate)
            {
                // Calculate and None share the sprite, caption and empty data here; they differ
                // only later, in how many data entries the cards cycle through.
                RadarIcon.sprite = getSprite("None");
                if (radarType == RadarType.Calculate)
                {
                    RadarName.text = "No Radar";
                }
                else
                {
                    RadarName.text = "No Radar";
                }
                // RGB 75, 138, 147 out of 255 tints the icon for the no-radar state.
                RadarIcon.color = new Color(75f / 255, 138f / 255, 147f / 255);
                if (data == null)
                {
                    data = RadarMonitor.Instance.saveFlightData(new FlightScopeResultData());
                    data.radarType = radarType;
                    RefreshRadarDataUI(data, isDelay);
                }
                else
                {
                    RefreshRadarDataUI(data, isDelay);
                }
            }
        }

        /// <summary>
        /// Loads from Resources under Pad/UI/Tutorial2. The as cast yields null if the asset is
        /// missing or is not a Sprite.
        /// </summary>
        private Sprite getSprite(string name)
        {
            return Resources.Load("Pad/UI/Tutorial2/" + name, typeof(Sprite)) as Sprite;
        }
        /// <summary>
        /// Copies the data's type into both type fields, opens or folds the list, then fills every
        /// card.
        /// </summary>
        private void RefreshRadarDataUI(RadarRealData data, bool isDelay = true)
        {
            if (data == null) return;
            // Number of distinct data entries spread across the cards; Calculate data lowers it to
            // 2.
            int count = 12;
            radarType2 = data.radarType;
            radarType = data.radarType;
            // Swing, Review and Compare apply the same rule: Calculate and None fold an open list,
            // and TrackMan and FlightScope unfold a folded one. On any other page the list is left
            // as it is, but the cards are still filled.
            if (MainUIContext.Instance.currentPage == PageType.Swing)
            {
                if (data.radarType == RadarType.Calculate)
                {
                    count = 2;
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }

                }
                else if (data.radarType == RadarType.None)
                {
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }
                }
                else if (data.radarType == RadarType.TrackMan || data.radarType == RadarType.FilghtScope)
                {
                    if (!isListOpen)
                    {
                        enlargeList(isDelay);
                    }
                }
            }
            else if (MainUIContext.Instance.currentPage == PageType.Review)
            {
                if (data.radarType == RadarType.Calculate)
                {
                    count = 2;
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }

                }
                else if (data.radarType == RadarType.None)
                {
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }
                }
                else if (data.radarType == RadarType.TrackMan || data.radarType == RadarType.FilghtScope)
                {
                    if (!isListOpen)
                    {
                        enlargeList(isDelay);
                    }
                }
            }
            else if (MainUIContext.Instance.currentPage == PageType.Compare)
            {
                if (data.radarType == RadarType.Calculate)
                {
                    count = 2;
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }

                }
                else if (data.radarType == RadarType.None)
                {
                    if (isListOpen)
                    {
                        ShrinkList(isDelay);
                    }
                }
                else if (data.radarType == RadarType.TrackMan || data.radarType == RadarType.FilghtScope)
                {
                    if (!isListOpen)
                    {
                        enlargeList(isDelay);
                    }
                }
            }
            int i = 0;
            int counti = 0;
            // Card i gets entry i % count. With count 2, the 12 cards show entries 0, 1, 0, 1 and
            // so on; with count 12 each card gets its own entry, so the child list needs at least
            // count entries.
            foreach (Transform childRect in gridList.transform)
            {
                counti = i % count;
                FlightScopeDataItem item1 = data.getChildList()[counti];
                // Translation, unit conversion and the zero placeholder are all applied by the
                // card itself.
                childRect.gameObject.GetComponent<RadarDetailItem>().setContent(item1, Base.It.ConfigData.isMetricUnit);
                i++;
            }
        }
    }
}
