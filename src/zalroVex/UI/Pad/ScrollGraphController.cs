/*
 * Builds a scrollable grid of curve-graph items from the graph table and keeps the items near the
 * visible position loaded with swing data and playback progress. init runs a coroutine that
 * filters table rows by show mode and by the settings window's per-type toggles, sorts them by
 * Sort, and creates one item per row, one per frame, fully initializing only the first few. After
 * that build, and on every later updateData, updateData_impl refreshes a small window of items
 * around currentOrderNumber. Drag, scrollbar, pointer-up and mouse-wheel events start MoveItem,
 * which turns the grid's displacement into a whole number of cells and tweens the scroll view to
 * center the chosen item. When the tween ends, the drag baseline is reset and the window is
 * refreshed. isMove keeps these moves from overlapping, and difference1 holds the grid position
 * that each move is measured from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Client.Utils;
using DG.Tweening;
using Client.TableConversion;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace zalroVex.UI.Pad
{
	/// <summary>
	/// 滑动曲线Grid
	/// </summary>
	public class ScrollGraphController : MonoBehaviour
	{
		/// <summary>
		/// Swing data last handed to updateData_impl and pushed into items whenever they are
		/// refreshed; null until then and after Clear or Destroy.
		/// </summary>
		SwingClubData _swingClubData = null;
		/// <summary>
		/// Items keyed by graph ID cast to TableType; every key here also appears in _grapIdList,
		/// whose checks keep Add from meeting a duplicate key.
		/// </summary>
		Dictionary<TableType, ScrollCurveGraphItem> _graphItemDic = new Dictionary<TableType, ScrollCurveGraphItem>();

		public GridLayoutGroup scrollGrid;
		public ScrollRect scrollView;
		public RectTransform viewPortTrans;
		public Scrollbar scrollBar;
		public GameObject cloneItemObject;
		public int graphCount = 0;
		[HideInInspector]
		public int currentOrderNumber = 0;
		[HideInInspector]
		public int lastOrderNumber = 0;
		/// <summary>
		/// Last progress passed to UpdateProgress, reapplied after every refresh and reset to 0 by
		/// Clear and Destroy.
		/// </summary>
		private int _progressIndex = 0;
		/// <summary>
		/// Only this many leading items get widgets and data while the grid is being built.
		/// </summary>
		int initCount = 3;

		/// <summary>
		/// Graph IDs in sorted order; list positions are the scroll positions used by MoveItem and
		/// the refresh window.
		/// </summary>
		List<int> _grapIdList = new List<int> ();
		List<MT_Data_Graph> dicSort;

		/// <summary>
		/// Records a finished build and the data type it was built for, which IsInit compares
		/// against.
		/// </summary>
		public ScrollGraphInitArgs initArgs = new ScrollGraphInitArgs();
		public bool isInit = false;
		private GraphGridType graphGridType;
		private GraphType graphType;
		private OpenDataType dataType;

		/// <summary>
		/// Cell offset accumulated across moves, never below 0.
		/// </summary>
		int currentTopIndex = 0;

		/// <summary>
		/// Wheel step in grid units, set to 200 on each wheel event before MoveItem reads it.
		/// </summary>
		public float ScrollDelta = 0;
		bool isMove = false;

		/// <summary>
		/// True only when a build has finished for the same data type that is asked about.
		/// </summary>
		public bool IsInit(OpenDataType _openDataType)
		{
			if (initArgs.isInit && initArgs.openData == _openDataType)
			{
				return true;
			}
			return false;
		}

		public void init(GraphGridType _graphGridType, GraphType _graphType, SwingClubData _swingClubData, OpenDataType _dataType = OpenDataType.Swing)
		{
			StartCoroutine (init_impl(_graphGridType, _graphType, _swingClubData, _dataType));
		}

		IEnumerator init_impl(GraphGridType _graphGridType, GraphType _graphType, SwingClubData _swingClubData, OpenDataType _dataType = OpenDataType.Swing)
		{
			// Once built, waits one frame and skips the build below, so the call only stores the
			// types and runs the update.
			if (isInit) {
				yield return null;
			}

			graphGridType = _graphGridType;
			graphType = _graphType;
			dataType = _dataType;

			if (!isInit) {
				MT_Table_Graph tableGraph = TableManager.Instance.TableGraph;
				ChartShowMode _chartShowMode = MonoSingleton<GraphContext>.Instance.CurrentChartShowMode;

				Dictionary<int,MT_Data_Graph> showGraphDic = new Dictionary<int, MT_Data_Graph> ();

				// If the settings window is not open, it is opened without effect and closed
				// again, and the returned reference is kept for the toggle queries below; when ssc
				// stays null, no graph is added.
				ShowBodySettingController ssc = Singleton<ApplicationUI>.Instance.getWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW);
				if (null == ssc)
				{
					ssc = Singleton<ApplicationUI>.Instance.openWindowObject<ShowBodySettingController>(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.NONE, false, true);
					Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SETTINGSWINDOW, SHOW_EFFECT.NONE, false);
				}

				// Swing modes keep rows matching the current chart show mode, and pitching modes
				// keep rows with show mode 4 except type 5.
				if (_dataType == OpenDataType.Swing || _dataType == OpenDataType.Swing_Softball) {
					foreach (var item in tableGraph.Datas ()) {
						if (!item.Value.ShowMode.Contains ((int)_chartShowMode)) {
							continue;
						}
						if (null != ssc && ssc.GetGraphsTglOnOff (item.Value.Type)) {
							showGraphDic.Add (item.Key, item.Value);
						}
					}
				} else if (_dataType == OpenDataType.Pitcher || _dataType == OpenDataType.Pitching_Softball) {
					foreach (var item in tableGraph.Datas ()) {
						if (!item.Value.ShowMode.Contains (4)) {
							continue;
						}
						if(item.Value.Type == 5)
						{
							continue;
						}
						if (null != ssc && ssc.GetGraphsTglOnOff (item.Value.Type)) {
							showGraphDic.Add (item.Key, item.Value);
						}
					}
				}

				// 对需要显示的曲线表进行排序
				dicSort = showGraphDic.OrderBy (objDic => objDic.Value.Sort).Select (objDic => objDic.Value).ToList ();

				for (int index = 0; index < dicSort.Count; index++) {
					MT_Data_Graph graphData = dicSort [index];
					// IDs already in the list are skipped, so running the build again adds no
					// duplicate items.
					if (!_grapIdList.Contains (graphData.ID)) {
						_grapIdList.Add (graphData.ID);

						GameObject goCurve = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_ScrollVerticelGraphItem);
						if (null != goCurve)
						{
							ScrollCurveGraphItem curveItem = Common.GetComponet<ScrollCurveGraphItem>(goCurve);
							curveItem.Clear();
							if (null != curveItem)
							{
								// Zero-padded to four digits, e.g. index 7 gives the suffix
								// "_item0007".
								curveItem.name = string.Format("{0}_item{1:D4}", graphGridType.ToString(), index);
								_graphItemDic.Add((TableType)graphData.ID, curveItem);
								Common.AddChildRecTransform(scrollGrid.transform, goCurve.transform);
								curveItem.initUI(index, graphData, graphGridType, graphType);
							}

							// Later items stay uninitialized until the refresh window reaches
							// them.
							if (index < initCount)
							{
								curveItem.initGraphWidget();
								curveItem.RefreashCamreaSettings();

								if (null != _swingClubData)
								{
									curveItem.UpdateGraph(_swingClubData);
								}
							}
						}
					}
					// Yielding a plain value makes Unity resume on the next frame, so one item is
					// created per frame.
					yield return 1;
				}

				// The build counts as complete only if every sorted graph has an ID entry.
				if (_grapIdList.Count == dicSort.Count)
				{
					initArgs.isInit = true;
					initArgs.openData = _dataType;
				}
			}
			StartCoroutine (updateData_impl (_swingClubData));
		}

		public void ClearMoveArg()
		{
		}

		/// <summary>
		/// Reuses the stored grid, graph and data types; after the first build this only reruns
		/// updateData_impl one frame later.
		/// </summary>
		public void updateData(SwingClubData _swingClubData)
		{
			init (graphGridType, graphType, _swingClubData, dataType);
		}

		IEnumerator updateData_impl(SwingClubData _fswingClubData)
		{
			isInit = true;
			_swingClubData = _fswingClubData;

			RefreashCurrentOrderCurve (graphGridType);

			UpdateProgress (_progressIndex);
			yield break;
		}

		/// <summary>
		/// difference1 is the grid position when a drag starts or a move completes; difference2 is
		/// the position MoveItem samples.
		/// </summary>
		Vector3 difference1 = Vector3.zero;
		Vector3 difference2 = Vector3.zero;

		public void OnScrollRectDragStart()
		{
			difference1 = scrollGrid.GetComponent<RectTransform> ().localPosition;
			Debug.LogError ("OnScrollRectDrag Start..."+difference1);
		}

		public void OnScrollRectDragEnd()
		{
			Debug.LogError ("OnScrollRectDrag End..." + scrollView.normalizedPosition);

			if (isMove) {
				return;
			}
			StartCoroutine (MoveItem (false, true));
		}

		bool isMoveT = true;
		/// <summary>
		/// isMoveT goes false and back to true within one call, so each wheel event that arrives
		/// while no move is running triggers one move; a positive scroll delta moves the view by
		/// -ScrollDelta.
		/// </summary>
		public void OnScrollMouse(BaseEventData delt)
		{
			Debug.LogError ("OnScroll Mouse..." + scrollView.normalizedPosition);

			ScrollDelta = 200;
			PointerEventData ped = delt as PointerEventData;
			if (isMove) {
				return;
			}

			if (!isMove && isMoveT) {
				isMoveT = false;
			}
			if(!isMove && !isMoveT){
				if (ped.scrollDelta.y >= 0) {
					StartCoroutine (MoveItem (true, false));
				} else {
					StartCoroutine (MoveItem (true, true));
				}
				isMoveT = true;
			}
		}

		public void OnScrollBarDragStart()
		{
			difference1 = scrollGrid.GetComponent<RectTransform> ().localPosition;
		}

		public void OnScrollBarDragEnd()
		{
			Debug.LogError ("OnScrollBarDragEnd...");

			if (isMove) {
				return;
			}
			StartCoroutine (MoveItem (false, true));
		}

		public void OnPointerDown()
		{
			Debug.LogError ("OnPointerDown..." + difference1);
		}

		public void OnPointerUp()
		{
			Debug.LogError ("OnPointerUp...");

			if (isMove) {
				return;
			}
			StartCoroutine (MoveItem (false, true));
		}

		/// <summary>
		/// Calls each item's Destroy and shows its loading overlay but keeps the objects and lists,
		/// so the next update refreshes them in place.
		/// </summary>
		public void Clear()
		{
			foreach (KeyValuePair<TableType, ScrollCurveGraphItem> pair in _graphItemDic) {
				pair.Value.Destroy ();
				pair.Value.loadingUI.gameObject.SetActive (true);
			}
			_swingClubData = null;
			_progressIndex = 0;
		}

		/// <summary>
		/// Removes every item and resets the lists and both init flags, so the next init rebuilds
		/// the grid from the table.
		/// </summary>
		public void Destroy()
		{
			foreach (KeyValuePair<TableType, ScrollCurveGraphItem> pair in _graphItemDic) {
				pair.Value.Destroy ();
				Destroy (pair.Value.gameObject);
			}
			Common.ClearChildren (scrollGrid.transform);

			_swingClubData = null;
			_progressIndex = 0;
			_grapIdList.Clear ();
			_graphItemDic.Clear ();
			isInit = false;
			initArgs.Clear ();
		}

		IEnumerator MoveItem(bool isMouseScroll = false, bool isDown = true)
		{
			isMove = true;
			// Waits one frame before sampling the grid position.
			yield return 2;

			int ItemIndex = 0;
			difference2 = scrollGrid.GetComponent<RectTransform> ().localPosition;

			Vector3 differenceCell = difference2 - difference1;
			if (isMouseScroll) {
				if (isDown) {
					differenceCell = new Vector3 (ScrollDelta, ScrollDelta, 0);
				} else {
					differenceCell = new Vector3 (-ScrollDelta, -ScrollDelta, 0);
				}
			}

			// Example, vertical with cell height 300 and offset 470: yu is 170 and i is 1, and 170
			// is at least 150, so o is 2. An offset of -470 gives yu -170 (C# % keeps the sign), i
			// -1, o -2. For a horizontal view the sign is flipped: 470 gives o -2.
			float rows = scrollView.vertical ? differenceCell.y : differenceCell.x;
			float rows_height = scrollView.vertical ? scrollGrid.cellSize.y : scrollGrid.cellSize.x;
			float yu = rows % rows_height;
			int i = (int)(rows / rows_height);
			int o = 0;
			if (scrollView.vertical) {
				if (yu >= 0) {
					if (yu >= rows_height / 2) {
						o = i + 1;
					} else if (yu < rows_height / 2) {
						o = i;
					}
				} else if(Mathf.Abs (yu) >= rows_height / 2) {
					o = i - 1;
				}else if(Mathf.Abs (yu) < rows_height / 2) {
					o = i;
				}
			} else {
				if (rows >= 0) {
					if (Mathf.Abs (yu) >= rows_height / 2) {
						o = -1 - i;
					} else if (Mathf.Abs (yu) < rows_height / 2) {
						o = -i;
					}
				} else {
					if (Mathf.Abs (yu) >= rows_height / 2) {
						o = -i + 1;
					} else if (Mathf.Abs (yu) < rows_height / 2) {
						o = -i;
					}
				}
			}

			currentTopIndex = currentTopIndex + o <= 0 ? 0 : currentTopIndex + o;
			currentOrderNumber = currentTopIndex;
			// With value fixed at 1, the result is currentTopIndex + 1 when currentTopIndex is
			// above 0, otherwise 1 or Count - 1 if that is smaller. An empty list gives -1 and
			// takes the error branch, which releases isMove.
			ItemIndex = Mathf.Clamp (1, currentTopIndex + 1, _grapIdList.Count - 1);
			// Past the end the window is pulled back: with Count 6 and currentTopIndex 5,
			// ItemIndex 6 becomes 4 and the top becomes 3.
			if (ItemIndex >= _grapIdList.Count) {
				currentTopIndex = _grapIdList.Count - 3;
				currentOrderNumber = currentTopIndex;
				ItemIndex = _grapIdList.Count -2;
			}

			//拖动
			if (ItemIndex >= 0 && ItemIndex < _grapIdList.Count) {
				TableType _type = (TableType)_grapIdList[ItemIndex];
				ScrollCurveGraphItem moveItem = _graphItemDic[_type];
				CenterOnItem (moveItem.GetComponent<RectTransform> (), false);
			} else {
				MonoSingleton<LogManager>.Instance.error (gameObject.name +" ArgumentOutOfRangeException:" + ItemIndex +" count:"+_grapIdList.Count);
				isMove = false;
			}
		}

		/// <summary>
		/// Converts both centers into scroll-view space and divides their offset by the scrollable
		/// range (content size minus viewport size). E.g. an offset of 240 with content 2000 and
		/// viewport 800 shifts the normalized position by 0.2, clamped to 0..1. Without
		/// isMouseScroll it tweens for 0.5 s and calls OnItemMoveComplete at the end.
		/// </summary>
		private void CenterOnItem(RectTransform target, bool isMouseScroll = false)
		{
			Vector3 itemCeter = GetWorldPointInWidget (scrollView.GetComponent<RectTransform>(), GetWidgetWorldPoint (target));
			Vector3 viewCenter = GetWorldPointInWidget (scrollView.GetComponent<RectTransform>(), GetWidgetWorldPoint (viewPortTrans));
			RectTransform view = scrollGrid.GetComponent<RectTransform> ();

			Vector3 difference = viewCenter - itemCeter;
			difference.z = 0.0f;

			var normalizedDifference = new Vector2 (difference.x / (view.rect.width - viewPortTrans.rect.width),
				difference.y / (view.rect.height - viewPortTrans.rect.height));
			Vector2 new_Pos = scrollView.normalizedPosition - normalizedDifference;
			new_Pos.x = Mathf.Clamp01 (new_Pos.x);
			new_Pos.y = Mathf.Clamp01 (new_Pos.y);

			if (isMouseScroll) {
				scrollView.normalizedPosition = new_Pos;
				OnItemMoveComplete ();
			} else {
				scrollView.DONormalizedPos (new_Pos, 0.5f).OnComplete (OnItemMoveComplete);
			}
		}

		/// <summary>
		/// Moving the baseline to the snapped position makes the next drag measure only its own
		/// displacement.
		/// </summary>
		private void OnItemMoveComplete()
		{
			difference1 = scrollGrid.GetComponent<RectTransform> ().localPosition;

			RefreashCurrentOrderCurve (graphGridType);
			isMove = false;
		}

		public void MoveOneItemCenter(int index)
		{
			// An index past the end is reduced to the last item.
			int _index = index >= _grapIdList.Count ? _grapIdList.Count-1 : index;
			if (null != _grapIdList && _index < _grapIdList.Count) {
				TableType _type = (TableType)_grapIdList [_index];
				if (_graphItemDic.ContainsKey (_type)) {
					GameObject goNow = _graphItemDic [_type].gameObject;
					CenterOnItem (goNow.GetComponent<RectTransform> ());
				}
			}
		}

		public void MoveCurrentItemCenter()
		{
			MoveOneItemCenter (currentOrderNumber);
		}

		/// <summary>
		/// 获取WidgetWorld四角左下角坐标（左下，左上，右上，右下）
		/// </summary>
		/// <returns>The widget world point.</returns>
		/// <param name="target">Target.</param>
		private Vector3 GetWidgetWorldPoint(RectTransform target)
		{
			// Shifts the pivot-based local position to the rect's center, e.g. pivot (0,1) with
			// size (100,50) adds (50,-25), then converts it to world space through the parent.
			Vector3 pivotOffset = new Vector3 (
				(0.5f - target.pivot.x) * target.rect.size.x,
				(0.5f - target.pivot.y) * target.rect.size.y,
				0f);
			Vector3 localPosition = target.localPosition + pivotOffset;
			return target.parent.TransformPoint (localPosition);
		}

		/// <summary>
		/// 求出物理世界某点在WidgetLocalRect系，的位置
		/// </summary>
		/// <returns>The world point in widget.</returns>
		/// <param name="rectTrans">Rect.</param>
		/// <param name="worldPoint">World point.</param>
		private Vector3 GetWorldPointInWidget(RectTransform rectTrans, Vector3 worldPoint)
		{
			return rectTrans.InverseTransformPoint (worldPoint);
		}

		/// <summary>
		/// With currentOrderNumber 2 and Count 10, items 1 to 5 are refreshed; with Count 4 the end
		/// is capped at 3. Items outside the window keep their state, and any item without an
		/// initialized widget shows its loading overlay.
		/// </summary>
		private void RefreashCurrentOrderCurve(GraphGridType itemType)
		{
			int showCount = 3;

			//刷新中心
			int _start = currentOrderNumber - 1;
			int _end = currentOrderNumber + showCount > _grapIdList.Count ? _grapIdList.Count - 1 : currentOrderNumber + showCount;

			for (int i = 0; i < _grapIdList.Count; i++)
			{
				TableType _type = (TableType)_grapIdList [i];
				if (_graphItemDic.ContainsKey (_type))
				{
					ScrollCurveGraphItem _item = _graphItemDic [_type];
					if (null == _item) {
						continue;
					}

					if (i >= _start && i <= _end)
					{
						MT_Data_Graph graphData = TableManager.Instance.TableGraph.GetElement ((int)_type);
						// The graph type comes from the shared GraphContext, not the stored
						// graphType field.
						_item.init (graphData, itemType, MonoSingleton<GraphContext>.Instance.CurrentGraphType);
						_item.initGraphWidget ();
						_item.RefreashCamreaSettings ();
						if (null != _swingClubData) {
							_item.UpdateGraph (_swingClubData);
						}
					}

					if (_item.IsInitedWidget ()) {
						_item.loadingUI.gameObject.SetActive (false);
					} else {
						_item.loadingUI.gameObject.SetActive (true);
					}
				}
			}

			MonoSingleton<GraphContext>.Instance.SendCenterGraphRefeashOverEnvet ();
			UpdateProgress (_progressIndex);
		}

		/// <summary>
		/// Same refresh as above but for every item, without the window.
		/// </summary>
		private void RefreashCurrentOrderCurveAll(GraphGridType itemType)
		{
			for (int i = 0; i < _grapIdList.Count; i++)
			{
				TableType _type = (TableType)_grapIdList [i];
				if (_graphItemDic.ContainsKey (_type))
				{
					ScrollCurveGraphItem _item = _graphItemDic [_type];
					if (null == _item) {
						continue;
					}

					MT_Data_Graph graphData = TableManager.Instance.TableGraph.GetElement ((int)_type);
					_item.init (graphData, itemType, MonoSingleton<GraphContext>.Instance.CurrentGraphType);
					_item.initGraphWidget ();
					_item.RefreashCamreaSettings ();

					if (null != _swingClubData) {
						_item.UpdateGraph (_swingClubData);
					}

					if (_item.IsInitedWidget ()) {
						_item.loadingUI.gameObject.SetActive (false);
					} else {
						_item.loadingUI.gameObject.SetActive (true);
					}
				}
			}
			MonoSingleton<GraphContext>.Instance.SendCenterGraphRefeashOverEnvet ();
			UpdateProgress (_progressIndex);
		}

		/// <summary>
		/// Stored so refreshed items get it again; sent to every item, initialized or not.
		/// </summary>
		public void UpdateProgress(int progress)
		{
			_progressIndex = progress;
			foreach (KeyValuePair<TableType, ScrollCurveGraphItem> pair in _graphItemDic) {
				ScrollCurveGraphItem item = pair.Value;
				item.UpdatePlayProgress (progress);
			}
		}

		/// <summary>
		/// Unlike progress, this index is not stored, so later refreshes do not reapply it.
		/// </summary>
		public void UpdateP7Line(int p7_index)
		{
			foreach (KeyValuePair<TableType, ScrollCurveGraphItem> pair in _graphItemDic) {
				ScrollCurveGraphItem item = pair.Value;
				item.UpdateP7Line (p7_index);
			}
		}
	}
}
