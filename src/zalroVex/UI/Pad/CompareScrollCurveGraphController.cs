/*
 * Builds and drives a scrollable list of comparison graphs. init filters the graph table by chart
 * mode, data type and the settings window's toggles, sorts the result by Sort, and creates one
 * CompareScrollCurveGraphItem per entry, one per frame. Each item has two curve slots, 0 and 1,
 * drawn from _swingClubData and _swingClubData2, which updateData replaces. A refresh rebuilds
 * only the item at currentOrderNumber and its neighbours; the rest keep their prior state, and
 * SetLoaingVis shows a loading overlay on any whose widget is not initialised. Drag, pointer and
 * wheel events snap the list to whole cells through MoveItem and CenterOnItem, and isMove blocks
 * new moves until the tween's completion callback refreshes the list and clears it.
 */
using System.Collections;
using UnityEngine;
using zalroVex.Data;
using System.Collections.Generic;
using zalroVex.UI.Pad;
using Client.TableConversion;
using System.Linq;
using DG.Tweening;
using Client.Utils;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{ 
    public class CompareScrollCurveGraphController : MonoBehaviour
    {
        /// <summary>
        /// Data drawn into slot 0 of every item; set by updateData with people ID 0 and redrawn on
        /// each refresh when not null.
        /// </summary>
        public SwingClubData _swingClubData;
        /// <summary>
        /// Data drawn into slot 1 of every item; set by updateData with any people ID other than 0.
        /// </summary>
        public SwingClubData _swingClubData2;
        public GridLayoutGroup scrollGrid;
        public RectTransform viewPortTrans;
        public ScrollRect scrollView;

        public Scrollbar scrollBar;
        /// <summary>
        /// Table entries that passed init's filters, ordered by Sort; position i here matches item
        /// order number i.
        /// </summary>
        private List<MT_Data_Graph> dicSort;
        public int graphCount;
        /// <summary>
        /// Index into _grapIdList of the item the list is snapped to, and the centre of the
        /// three-item window that RefreashCurrentOrderCurve rebuilds.
        /// </summary>
        public int currentOrderNumber = 0;
        public int lastOrderNumber = 0;
        public GameObject cloneItemObject;
        /// <summary>
        /// Items keyed by graph ID cast to TableType; filled together with _grapIdList and cleared
        /// with it in DestroyAll.
        /// </summary>
        private Dictionary <TableType, CompareScrollCurveGraphItem> _graphItemDic = new Dictionary<TableType, CompareScrollCurveGraphItem>();
        /// <summary>
        /// Graph IDs in display order. A position in this list is the order number used for
        /// snapping and for the refresh window, and the list also keeps one init from adding the
        /// same ID twice.
        /// </summary>
        private List<int> _grapIdList = new List<int>();
        private GraphGridType graphGridType = GraphGridType.CompareVec;
        public GraphType graphType;
        private OpenDataType dataType = OpenDataType.Swing;
        /// <summary>
        /// Last play-progress index per person, reapplied to every item after each rebuild.
        /// </summary>
        public int progressIndex1 = 0;
        public int progressIndex2 = 0;
        public int inited = 0;
        /// <summary>
        /// Set when MoveItem starts and cleared only in OnItemMoveComplete, so drag ends,
        /// pointer-ups and wheel events are ignored while a snap tween runs.
        /// </summary>
        private bool isMove = false;
        private int currentTopIndex = 0;
        private int initCount = 3;
        /// <summary>
        /// Content offset that a wheel step uses in place of a measured drag; it is rounded to
        /// cells the same way, so a value equal to one cell size moves exactly one item.
        /// </summary>
        public float ScrollDelta = 0;
        public ScrollGraphInitArgs initArgs = new ScrollGraphInitArgs();
        /// <summary>
        /// Content localPosition at drag start or after the last snap; MoveItem subtracts it from
        /// the current position to measure how far the content moved.
        /// </summary>
        private Vector3 difference1 = Vector3.zero;
        private Vector3 difference2 = Vector3.zero;
        private bool isMoveT = true;
        /// <summary>
        /// True when initArgs records an init for this same data type; init_impl sets both fields
        /// at its start, before any item exists.
        /// </summary>
        public bool IsInit(OpenDataType _openDataType)
        {
            if (initArgs.isInit && initArgs.openData == _openDataType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Switches grid and graph type without recreating items: each item's graphs are torn down,
        /// then both datasets are re-sent through updateData, which rebuilds the window around
        /// currentOrderNumber with the new types.
        /// </summary>
        public void Refresh(GraphGridType _graphGridType, GraphType graphType)
        {
            graphGridType = _graphGridType;
            this.graphType = graphType;
            foreach (KeyValuePair<TableType, CompareScrollCurveGraphItem> dic in _graphItemDic)
            {
                CompareScrollCurveGraphItem item = dic.Value;
                item.Destroy();
            }
            updateData(0, _swingClubData);
            updateData(1, _swingClubData2);
        }

        public void MoveCurrentItemCenter()
        {
            MoveOneItemCenter(currentOrderNumber);
        }
        /// <summary>
        /// Resets snap state to the first item and moves the scrollbar to its start (1 for a
        /// vertical list, 0 for a horizontal one); it neither recentres nor refreshes curves.
        /// </summary>
        public void ClearMoveArg()
        {
            currentTopIndex = 0;
            currentOrderNumber = 0;
            if (scrollView.vertical)
            {
                scrollBar.value = 1;
            }
            else if (scrollView.horizontal)
            {
                scrollBar.value = 0;
            }
        }

        public void init(GraphGridType _graphGridType, GraphType graphType, SwingClubData _swingClubData1, SwingClubData _swingClubData2, OpenDataType _dataType = OpenDataType.Swing)
        {
            StartCoroutine(init_impl(_graphGridType, graphType, _swingClubData1, _swingClubData2, _dataType));
        }
        /// <summary>
        /// Re-runs the full init with one side's data replaced: pid 0 replaces slot 0, pid 1
        /// replaces slot 1, and the other side keeps its current data. Grid type, graph type and
        /// data type are the ones stored by the last init.
        /// </summary>
        public void init(int pid, SwingClubData data)
        {
            StartCoroutine(init_impl(this.graphGridType, graphType, pid == 0? data: _swingClubData, pid == 1 ? data : _swingClubData2, dataType));
        }
        public IEnumerator init_impl(GraphGridType _graphGridType, GraphType graphType, SwingClubData _swingClubData1, SwingClubData _swingClubData2, OpenDataType _dataType = OpenDataType.Swing)
        {
            graphGridType = _graphGridType;
            this.graphType = graphType;
            this.dataType = _dataType;
            // Runs first so _grapIdList and _graphItemDic start empty; otherwise the duplicate-ID
            // check below would skip every graph already shown.
            DestroyAll();

            initArgs.isInit = true;
            initArgs.openData = _dataType;
            MT_Table_Graph tableGraph = TableManager.Instance.TableGraph;
            graphCount = tableGraph.Datas().Count;
            ChartShowMode _chartShowMode = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentChartShowMode;
            Dictionary<int, MT_Data_Graph> showGraphDic = new Dictionary<int, MT_Data_Graph>();

            // The body settings window holds the per-graph toggles. If it is not open, it is
            // opened and closed at once, and the returned controller is kept for reading the
            // toggles. If ssc stays null, no graph passes the filter and the list is empty.
            var ssc = ApplicationUI.Instance.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
            if (ssc == null)
            {
                ssc = ApplicationUI.Instance.openWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.NONE, false, true);
                ApplicationUI.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.NONE, false);
            }

            // Swing types keep entries whose ShowMode contains the current chart mode. Pitching
            // types always test ChartShowMode.Pitcher and also drop Type 5. Any other data type
            // leaves showGraphDic empty.
            if (_dataType == OpenDataType.Swing || _dataType == OpenDataType.Swing_Softball)
            {
                foreach (KeyValuePair<int, MT_Data_Graph> dic in tableGraph.Datas())
                {
                    MT_Data_Graph _data = dic.Value;
                    if (!dic.Value.ShowMode.Contains((int)_chartShowMode))
                    { continue; }
                    
                    if( ssc != null && ssc.GetGraphsTglOnOff(dic.Value.Type))
                    {
                        showGraphDic.Add(dic.Key, dic.Value);
                    }
                }
            }
            else if (_dataType == OpenDataType.Pitcher || _dataType == OpenDataType.Pitching_Softball)
            {
                foreach (KeyValuePair<int, MT_Data_Graph> dic in tableGraph.Datas())
                {
                    MT_Data_Graph _data = dic.Value;
                    if (!dic.Value.ShowMode.Contains((int)ChartShowMode.Pitcher))
                    { continue; }
                    if (dic.Value.Type == 5 ) {
                        continue;
                    }
                    
                    if( ssc != null && ssc.GetGraphsTglOnOff(dic.Value.Type))
                    {
                        showGraphDic.Add(dic.Key, dic.Value);
                    }                 
                }
            }

            // Ordered by each entry's Sort value; the table key is dropped, so list position
            // becomes the order number.
            dicSort = showGraphDic.OrderBy(objDic => objDic.Value.Sort).Select(objDic => objDic.Value).ToList();

            for (int i = 0; i < dicSort.Count; i++)
            {
                MT_Data_Graph graphData = dicSort[i];
                // An ID already placed in this run is skipped, and no frame is yielded for it.
                if (!_grapIdList.Contains(graphData.ID))
                {
                    _grapIdList.Add(graphData.ID);
                    GameObject _itemObject = GameObject.Instantiate(cloneItemObject) as GameObject;
                    _itemObject.SetActive(true);
                    if (_itemObject != null)
                    {
                        CompareScrollCurveGraphItem _item = _itemObject.GetComponet<CompareScrollCurveGraphItem>();
                        if (_item != null)
                        {
                            // Naming comes before LoadGraphItem because the two sub-graphs copy
                            // this name with _0 and _1 appended; e.g. grid CompareVec at i = 3
                            // gives CompareVec_item0003, CompareVec_item0003_0 and
                            // CompareVec_item0003_1.
                            _item.name = string.Format("{0}_item{1:D4}", graphGridType.ToString(), i);
                            _item.LoadGraphItem();
                            _graphItemDic.Add((TableType)graphData.ID, _item);
                            scrollGrid.transform.AddChildRecTransform(_itemObject.transform);
                            _item.initUI(i, graphData, graphGridType, graphType);
                            // Only the first item gets its widget, camera settings and curves
                            // here; the others wait for the refresh at the end.
                            if (i == 0)
                            {
                                _item.initGraphWidget();
                                _item.RefreashCamreaSettings();
                                if (_swingClubData1 != null)
                                _item.UpdateCurve(0, _swingClubData1);
                                if (_swingClubData2 != null)
                                _item.UpdateCurve(1, _swingClubData2);
                            }
                        }
                    }
                    // Yields one frame per created item, spreading instantiation across frames;
                    // the updateData calls below run only after the last item exists.
                    yield return null;
                }
                initArgs.isInit = true;
                initArgs.openData = _dataType;
            }
            // Stores both datasets and rebuilds the items around currentOrderNumber, item 0
            // included again.
            updateData(0, _swingClubData1);
            updateData(1, _swingClubData2);
        }

        public void updateData(int peopleID, SwingClubData _fswingClubData)
        {
            StartCoroutine(updateData_impl(peopleID, _fswingClubData));
        }
        /// <summary>
        /// peopleID 0 replaces slot 0's data and any other value replaces slot 1's. Null is stored
        /// too, and the refresh then skips drawing that side.
        /// </summary>
        public IEnumerator updateData_impl(int peopleID, SwingClubData _fswingClubData)
        {
            if (peopleID == 0)
            {
                _swingClubData = _fswingClubData;
            }
            else
            {
                _swingClubData2 = _fswingClubData;
            }
            RefreashCurrentOrderCurve(graphGridType);
            yield break;
        }


        /// <summary>
        /// Records where the content starts, so the drag end can measure the distance moved.
        /// </summary>
        public void OnScrollRectDragStart()
        {
            difference1 = scrollGrid.GetComponent<RectTransform>().localPosition;
        }
       /// <summary>
       /// Snaps to the nearest cell unless a snap is already running.
       /// </summary>
       public void OnScrollRectDragEnd()
       {
            if (isMove)
            {
                return;
            }
            StartCoroutine(MoveItem());
        }

        public void OnScrollBarDragStart()
        {
            difference1 = scrollGrid.GetComponent<RectTransform>().localPosition;
        }
        public void OnScrollBarDragEnd()
        {
            if (isMove)
            {
                return;
            }
            StartCoroutine(MoveItem());
        }

        /// <summary>
        /// マウススクロールイベント
        /// </summary>
        public void OnScrollMouse(UnityEngine.EventSystems.BaseEventData delt)
        {
            UnityEngine.EventSystems.PointerEventData data = delt as UnityEngine.EventSystems.PointerEventData;

            if (isMove)
            {
                return;
            }
            // isMoveT is cleared and then tested in the same call, so each event that arrives
            // while no move runs starts exactly one step and leaves isMoveT true.
            if (!isMove && isMoveT)
            {
                isMoveT = false;
            }
            if (!isMove && !isMoveT)
            {
                // Wheel up (positive y) steps with a negative ScrollDelta, towards lower indexes;
                // wheel down steps with a positive one.
                if (data.scrollDelta.y > 0)
                {
                    StartCoroutine(MoveItem(true, false));
                }
                else
                {
                    StartCoroutine(MoveItem(true));
                }
                isMoveT = true;
            }
        }

        public void OnPointerDown()
        {

        }
        /// <summary>
        /// Pointer release snaps the same way a drag end does.
        /// </summary>
        public void OnPointerUp()
        {
            if (isMove)
            {
                return;
            }
            StartCoroutine(MoveItem());
        }

        public void MoveOneItemCenter(int index)
        {
            // An index past the end is pulled back to the last item. The tweened path is used, so
            // OnItemMoveComplete refreshes curves afterwards. currentOrderNumber is not changed
            // here.
            int _orderNumber = index >= _grapIdList.Count ? _grapIdList.Count - 1 : index;
            if (_grapIdList != null && _orderNumber < _grapIdList.Count)
            {
                TableType _tableType = (TableType)_grapIdList[_orderNumber];
                if (_graphItemDic.ContainsKey(_tableType))
                {
                    GameObject gameObject = _graphItemDic[_tableType].gameObject;
                    CenterOnItem(gameObject.GetComponent<RectTransform>(), false);
                }
            }
        }
        /// <summary>
        /// Rounds the content's displacement since difference1 to a whole number of cells, adds it
        /// to currentTopIndex and tweens to that item; isMove stays set until the tween completes.
        /// </summary>
        IEnumerator MoveItem(bool isMouseScroll = false, bool isDown = true)
        {
            isMove = true;
            int _orderNmber = 0;

            difference2 = scrollGrid.GetComponent<RectTransform>().localPosition;

            Vector3 diff = difference2 - difference1;
            if (isMouseScroll)
            {
                if (isDown)
                {
                    diff = new Vector3(ScrollDelta, ScrollDelta, 0);
                }
                else
                {
                    diff = new Vector3(-ScrollDelta, -ScrollDelta, 0);
                }
            }
            // Vertical lists measure along y with cell height; other lists measure along x with
            // cell width.
            float _value = scrollView.vertical ? diff.y : diff.x;
            float _scaleSize = scrollView.vertical ? scrollGrid.cellSize.y : scrollGrid.cellSize.x;

            // C# % keeps the sign of the dividend, so the remainder and the truncated quotient
            // split the offset into whole cells plus a partial cell. A partial cell of half a cell
            // or more rounds away from zero. With cell 200: 330 gives 130 and 1, so 2; -330 gives
            // -130 and -1, so -2; 90 gives 0.
            float move = _value % _scaleSize;
            int moveInt = (int)(_value / _scaleSize);
            int moveIndex = 0;
            if (move >= 0)
            {
                if ((move) >= (_scaleSize / 2))
                {
                    moveIndex = moveInt + 1;
                }
                else if ((move) < (_scaleSize / 2))
                {
                    moveIndex = moveInt;
                }
            }
            else
            {
                if (Mathf.Abs((move)) >= (_scaleSize / 2))
                {
                    moveIndex = moveInt - 1;
                }
                else if (Mathf.Abs((move)) < (_scaleSize / 2))
                {
                    moveIndex = moveInt;
                }
            }
            // Negative results become 0, then the index is capped at the last item; e.g. top 3
            // with move -5 gives 0, and with 10 items top 8 with move 4 gives 9.
            currentTopIndex = (currentTopIndex + moveIndex) <= 0 ? 0 : (currentTopIndex + moveIndex);
            currentTopIndex = Mathf.Clamp(currentTopIndex, 0, _grapIdList.Count - 1);
            currentOrderNumber = currentTopIndex;
            // With no items, the clamp's upper bound is -1, so the index becomes -1, the range
            // check fails and only an error is logged.
            _orderNmber = Mathf.Clamp(currentTopIndex, 0, _grapIdList.Count - 1);

            if (_orderNmber >= 0 && _orderNmber < _grapIdList.Count)
            {
                TableType _tableType = (TableType)_grapIdList[_orderNmber];
                CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                CenterOnItem(_item.GetComponent<RectTransform>(), false);
            }
            else
            {
                MonoSingleton<LogManager>.Instance.error(this.gameObject.name + " ArgumentOutOfRangeException:" + _orderNmber + " count:" + _grapIdList.Count);
            }
            yield break;
        }     
        /// <summary>
        /// Works in the scroll view's local space. The centres of the target and of the viewport
        /// are both converted there, and their gap divided by the scrollable range (content size
        /// minus viewport size) gives the change in normalizedPosition. E.g. a 160-unit gap with
        /// content 2000 and viewport 400 tall shifts y by 0.1.
        /// </summary>
        public void CenterOnItem(RectTransform target, bool isMouseScroll = false)
        {
            var itemCenterPositionInScroll = this.GetWorldPointInWidget(scrollView.GetComponent<RectTransform>(), this.GetWidgetWorldPoint(target));
            var targetWorldPosition = this.GetWorldPointInWidget(scrollView.GetComponent<RectTransform>(), this.GetWidgetWorldPoint(this.viewPortTrans));
            RectTransform content = scrollGrid.GetComponent<RectTransform>();

            Vector3 difference = targetWorldPosition - itemCenterPositionInScroll;
            difference.z = 0.0f;

            var normalizedDifference = new Vector2(
                difference.x / (content.rect.width - viewPortTrans.rect.width),
                difference.y / (content.rect.height - viewPortTrans.rect.height)
            );
            var normalizedPosition = scrollView.normalizedPosition - normalizedDifference;
            // Clamped so a target near either end stops at the edge instead of overscrolling.
            normalizedPosition.x = Mathf.Clamp01(normalizedPosition.x);
            normalizedPosition.y = Mathf.Clamp01(normalizedPosition.y);
            // True jumps at once and completes synchronously; false runs a 0.5 s DOTween on
            // normalizedPosition and calls OnItemMoveComplete when it ends. MoveItem and
            // MoveOneItemCenter both pass false.
            if (isMouseScroll)
            {
                scrollView.normalizedPosition = normalizedPosition;
                OnItemMoveComplete();
            }
            else
            {
                DG.Tweening.Tweener tween = DOTween.To(() => { return scrollView.normalizedPosition; },
                         (Vector2 y) =>
                         {
                             scrollView.normalizedPosition = y;
                         },
                         normalizedPosition, 0.5f);
                TweenCallback complete = OnItemMoveComplete;
                tween.OnComplete(complete);
            }
        }
        /// <summary>
        /// Re-bases difference1 on the settled position so the next drag measures from here,
        /// rebuilds the window around currentOrderNumber and then accepts input again.
        /// </summary>
        public void OnItemMoveComplete()
        {
            difference1 = scrollGrid.GetComponent<RectTransform>().localPosition;
            RefreashCurrentOrderCurve(graphGridType);
            isMove = false;
        }
        /// <summary>
        /// Pivot (0, 1) on a 200×100 rect gives an offset of (100, -50), moving the top-left pivot
        /// to the centre; the point is converted to world space through the parent, so target must
        /// have one.
        /// </summary>
        private Vector3 GetWidgetWorldPoint(RectTransform target)
        {
            //pivotをキャンセルした位置を求める
            Vector3 pivotOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0.0f);
            //ローカル座標を求める
            Vector3 localPosition = target.localPosition + pivotOffset;
            //ワールド座標
            return target.parent.TransformPoint(localPosition);
        }
        private Vector3 GetWorldPointInWidget(RectTransform rectTrans, Vector3 worldPoint)
        {
            return rectTrans.InverseTransformPoint(worldPoint);
        }

        public void Clear()
        {
            ClearPeople1();
            ClearPeople2();
        }
        /// <summary>
        /// For items whose first sub-graph has order number 0, destroys that slot's graph and shows
        /// its loading overlay; the item and its slot 1 stay. ClearPeople2 does the same for slot
        /// 1.
        /// </summary>
        public void ClearPeople1()
        {
            foreach(KeyValuePair<TableType, CompareScrollCurveGraphItem> dic in _graphItemDic)
            {
                if(dic.Value.items[0].orderNumber == 0)
                {
                    CompareScrollCurveGraphItem item = dic.Value;
                    item.items[0].Destroy();
                    item.items[0].loadingUI.gameObject.SetActive(true);
                }
            }
        }
        public void ClearPeople2()
        {
            foreach (KeyValuePair<TableType, CompareScrollCurveGraphItem> dic in _graphItemDic)
            {
                if (dic.Value.items[1].orderNumber == 1)
                {
                    CompareScrollCurveGraphItem item = dic.Value;
                    item.items[1].Destroy();
                    item.items[1].loadingUI.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Destroys every item GameObject, clears the grid's children and resets lists, progress
        /// and initArgs. Datasets are dropped only when isflag is true; Destroy passes false, so a
        /// later init redraws the same data.
        /// </summary>
        private void DestroyAll(bool isflag = false)
        {
            foreach (KeyValuePair<TableType, CompareScrollCurveGraphItem> dic in _graphItemDic)
            {
                CompareScrollCurveGraphItem item = dic.Value;
                item.Destroy();
                GameObject.Destroy(item.gameObject);
            }
            scrollGrid.transform.ClearChildren();
            if (isflag)
            {
                _swingClubData = null;
                _swingClubData2 = null;
            }
            inited = 0;
            progressIndex1 = 0;
            progressIndex2 = 0;
            _grapIdList.Clear();
            _graphItemDic.Clear();
            initArgs.Clear();
            initArgs.Clear();
        } 
        public void Destroy()
        {
            DestroyAll();
        }

        public void RefreashAllCurve()
        {
        }
        /// <summary>
        /// Rebuilds every item regardless of the window. Each sub-graph's init and widget flags are
        /// cleared first, then both datasets and the stored progress are reapplied. The graph type
        /// comes from GraphContext, not from the graphType field.
        /// </summary>
        public void RefreashAllCurve_impl()
        {
            for (int i = 0; i < _grapIdList.Count; i++)
            {
                TableType _tableType = (TableType)_grapIdList[i];
                if (_graphItemDic.ContainsKey(_tableType))
                {
                    CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                    if (_item != null)
                    {
                        MT_Data_Graph _data_Graph = TableManager.Instance.TableGraph.GetElement((int)_tableType);
                        _item.SetinitArg(false);
                        _item.init(_data_Graph, graphGridType, Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphType);
                        _item.SetGraphWidgetArg(false);
                        _item.initGraphWidget();
                        _item.RefreashCamreaSettings();
                        if (_swingClubData != null)
                        _item.UpdateCurve(0, _swingClubData);
                        if (_swingClubData2 != null)
                        _item.UpdateCurve(1, _swingClubData2);
                    }
                }
            }
            UpdateProgress(0, progressIndex1);
            UpdateProgress(1, progressIndex2);
        }
        /// <summary>
        /// Rebuilds only items within one place of currentOrderNumber; e.g. order 4 rebuilds 3, 4
        /// and 5, and order 0 rebuilds 0 and 1. Every item, rebuilt or not, then updates its
        /// loading overlay, and the stored progress is reapplied.
        /// </summary>
        public void RefreashCurrentOrderCurve(GraphGridType itemType)
        {
            int Width = 1;
            int realityOrderNumberLowerLimit = currentOrderNumber - Width;
            int realityOrderNumberUpperLimit = currentOrderNumber + Width > _grapIdList.Count ? _grapIdList.Count - 1: currentOrderNumber + Width;
            for (int i = 0; i < _grapIdList.Count; i++)
            {
                TableType _tableType = (TableType)_grapIdList[i];
                if (_graphItemDic.ContainsKey(_tableType))
                {
                    CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                   
                    if(i >= realityOrderNumberLowerLimit && i <= realityOrderNumberUpperLimit)
                    {
                        MT_Data_Graph _data_Graph = TableManager.Instance.TableGraph.GetElement((int)_tableType);
                        _item.Destroy();

                        _item.init(_data_Graph, itemType, Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphType);
                        _item.initGraphWidget();
                        _item.RefreashCamreaSettings();
                        if (_swingClubData != null)
                            _item.UpdateCurve(0, _swingClubData);
                        if (_swingClubData2 != null)
                            _item.UpdateCurve(1, _swingClubData2);
                    }
                    _item.SetLoaingVis();
                }
            }
            UpdateProgress(0, progressIndex1);
            UpdateProgress(1, progressIndex2);
            if (graphGridType == GraphGridType.CompareVec)
            {
                // The CompareVec layout gets a fixed handle size after each refresh.
                scrollBar.size = 0.083f;
            }
        }

        /// <summary>
        /// Works like RefreashCurrentOrderCurve but rebuilds every item and leaves the scrollbar
        /// size unchanged.
        /// </summary>
        public void RefreashCurrentOrderCurveAll(GraphGridType itemType)
        {
            int Width = 1;
            int realityOrderNumberLowerLimit = currentOrderNumber - Width;
            int realityOrderNumberUpperLimit = currentOrderNumber + Width > _grapIdList.Count ? _grapIdList.Count - 1 : currentOrderNumber + Width;
            for (int i = 0; i < _grapIdList.Count; i++)
            {
                TableType _tableType = (TableType)_grapIdList[i];
                if (_graphItemDic.ContainsKey(_tableType))
                {
                    CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                    MT_Data_Graph _data_Graph = TableManager.Instance.TableGraph.GetElement((int)_tableType);
                    _item.Destroy();

                    _item.init(_data_Graph, itemType, Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentGraphType);
                    _item.initGraphWidget();
                    _item.RefreashCamreaSettings();
                    if (_swingClubData != null)
                        _item.UpdateCurve(0, _swingClubData);
                    if (_swingClubData2 != null)
                        _item.UpdateCurve(1, _swingClubData2);
                    _item.SetLoaingVis();
                }
            }
            UpdateProgress(0, progressIndex1);
            UpdateProgress(1, progressIndex2);
        }

        /// <summary>
        /// Forwards the Id of the People to the int overload.
        /// </summary>
        public void UpdateProgress(People people, int progress)
        {
            UpdateProgress(people.Id, progress);
        }
        /// <summary>
        /// Sends the index to the matching slot of every item and stores it for later rebuilds;
        /// when the dictionary holds no listed item, the stored value is not updated.
        /// </summary>
        public void UpdateProgress(int peopleID, int progress)
        {
            if (peopleID == 0)
            {
                for (int i = 0; i < _grapIdList.Count; i++)
                {
                    TableType _tableType = (TableType)_grapIdList[i];
                    if (_graphItemDic.ContainsKey(_tableType))
                    {
                        CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                        progressIndex1 = progress;
                        _item.UpdatePlayProgress(0, progress);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _grapIdList.Count; i++)
                {
                    TableType _tableType = (TableType)_grapIdList[i];
                    if (_graphItemDic.ContainsKey(_tableType))
                    {
                        CompareScrollCurveGraphItem _item = _graphItemDic[_tableType];
                        progressIndex2 = progress;
                        _item.UpdatePlayProgress(1, progress);
                    }
                }
            }
        }
    }
}
