/*
 * Switches a pad panel among graph layouts (a vertical list, a big curve above a horizontal list,
 * a full-screen curve, or a key-data view) and feeds the current swing data and playback position
 * into whichever graphs are shown. Layout, menu and selected graph come from the GraphContext and
 * MainUIContext singletons, and messenger events trigger re-layout, a big-curve rebuild or a
 * camera refresh. The cached swing data and progress index are shared by every rebuild path, so
 * each Destroy, init and update sequence restores the same data and frame. Most calls touch only
 * child graphs that are enabled and active, so hidden graphs keep their old content until they are
 * shown again.
 */
using Client.TableConversion;
using Client.Utils;
using zalroVex.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
	public class SimpleGraphController : MonoBehaviour
	{
		public ScrollGraphController horizontalGraph;

		public ScrollGraphController verticelGraph;

		public SwingCurveGraphItem bigCurveItem;

		public ScrollGraphKeyDataController keyDataGraph;

		public RectTransform bigItemParent;

		/// <summary>
		/// Cached data used by every rebuild path; set by OnCurrentSwingClubDataChange or
		/// SetCurrentSwingData and set to null by Clear and Destroy.
		/// </summary>
		private SwingClubData _swingClubData;

		/// <summary>
		/// Last playback position from UpdatePlayProgress, reapplied after each rebuild so a new
		/// layout shows the same frame; reset to 0 by Clear and Destroy.
		/// </summary>
		private int progressIndex = 0;

		/// <summary>
		/// The three subscriptions here must stay paired with the removals in OnDestroy, using the
		/// same handler methods, or the messenger would keep calling a destroyed component.
		/// </summary>
		private void Awake()
		{
			Messenger.AddListener("m_evt_select_graph_tableId_change", OnSelectGraphChange);
			Messenger.AddListener("m_evt_simpleshowtype_change", OnSimpleLayoutChange);
			Messenger.AddListener("m_evt_refesh_center_graph_over", OnCenterRefreashOver);
		}

		private void OnDestroy()
		{
			Messenger.RemoveListener("m_evt_select_graph_tableId_change", OnSelectGraphChange);
			Messenger.RemoveListener("m_evt_simpleshowtype_change", OnSimpleLayoutChange);
			Messenger.RemoveListener("m_evt_refesh_center_graph_over", OnCenterRefreashOver);
		}

		/// <summary>
		/// Runs only in BigAndHorizontal layout while this object is active, so the camera refresh
		/// never reaches a hidden curve.
		/// </summary>
		private void OnCenterRefreashOver()
		{
			if (MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.BigAndHorizontal)
			{
				if (base.gameObject.activeSelf && bigCurveItem != null)
				{
					bigCurveItem.RefreashCamreaSettings();
				}
			}
		}

		/// <summary>
		/// This handler does nothing in the vertical or full-screen layouts.
		/// </summary>
		private void OnSelectGraphChange()
		{
			if (MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.BigAndHorizontal)
			{
				ShowBigItem();
			}
		}

		private void OnSimpleLayoutChange()
		{
			SetShowType(MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType);
		}

		/// <summary>
		/// Events for non-main people are ignored. The data is cached before the active check, so
		/// an inactive panel still draws the new data when it is later laid out. In the Key menu
		/// only the key-data view is updated; otherwise each visible graph is cleared, destroyed
		/// and refilled.
		/// </summary>
		public void OnCurrentSwingClubDataChange(People _people)
		{
			if (!(_people != null) || !_people.IsMain)
			{
				return;
			}
			_swingClubData = _people.CurrentSwingClubData;
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			GraphMenuType currentGraphMenuType = MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType;
			if (currentGraphMenuType != GraphMenuType.Key)
			{
				_swingClubData = _people.CurrentSwingClubData;
				if (verticelGraph.enabled && verticelGraph.gameObject.activeSelf)
				{
					verticelGraph.Clear();
					verticelGraph.Destroy();
					verticelGraph.updateData(_swingClubData);
				}
				if (horizontalGraph.enabled && horizontalGraph.gameObject.activeSelf)
				{
					horizontalGraph.Clear();
					horizontalGraph.Destroy();
					horizontalGraph.updateData(_swingClubData);
				}
				if (bigCurveItem != null && bigCurveItem.enabled && bigCurveItem.gameObject.activeSelf)
				{
					// The curve is rebuilt from the graph table row for the selected table id; if
					// no row is found, the old curve is left as it is.
					TableType selectGraphTableId = MonoSingleton<GraphContext>.Instance.SelectGraphTableId;
					MT_Data_Graph element = TableManager.Instance.TableGraph.GetElement((int)selectGraphTableId);
					if (element != null)
					{
						bigCurveItem.Destroy();
						// The grid type follows the current layout: SimpleBig in
						// big-plus-horizontal mode, otherwise SimpleFull.
						bigCurveItem.init(element, (MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType == SimpleShowType.BigAndHorizontal) ? GraphGridType.SimpleBig : GraphGridType.SimpleFull, MonoSingleton<GraphContext>.Instance.CurrentGraphType);
						// The steps run in the same order as in ShowBigItem and ShowFullView:
						// destroy, init, widget setup, camera refresh, data, then progress, so the
						// last frame is drawn on the new graph.
						bigCurveItem.initGraphWidget();
						bigCurveItem.RefreashCamreaSettings();
						bigCurveItem.UpdateGraph(_swingClubData);
						bigCurveItem.UpdatePlayProgress(progressIndex);
					}
				}
			}
			else if (keyDataGraph != null && keyDataGraph.enabled)
			{
				keyDataGraph.UpdateUI(_swingClubData);
			}
		}

		/// <summary>
		/// Only caches the data; nothing is redrawn until a layout, refresh or reload call.
		/// </summary>
		public void SetCurrentSwingData(SwingClubData data)
		{
			_swingClubData = data;
		}

		/// <summary>
		/// StartCoroutine needs this GameObject to be active, so a refresh requested while the
		/// panel is hidden does not run.
		/// </summary>
		public void RefreshUI()
		{
			StartCoroutine(RefreshUI_impl());
		}

		private IEnumerator RefreshUI_impl()
		{
			// In the Key menu the other graphs are only hidden, not destroyed.
			if (MonoSingleton<GraphContext>.Instance.CurrentGraphMenuType == GraphMenuType.Key)
			{
				keyDataGraph.gameObject.SetActive(true);
				verticelGraph.gameObject.SetActive(false);
				horizontalGraph.gameObject.SetActive(false);
				if (bigCurveItem != null)
				{
					bigCurveItem.gameObject.SetActive(false);
				}
				if (keyDataGraph != null && (bool) keyDataGraph)
				{
					keyDataGraph.UpdateUI(_swingClubData);
				}
			}
			else
			{
				if (keyDataGraph != null && keyDataGraph.enabled)
				{
					keyDataGraph.gameObject.SetActive(false);
				}
				// Waits 0.1 seconds of scaled time before applying the layout, so the rebuild
				// happens after this call has returned.
				yield return new WaitForSeconds(0.1f);
				SetShowType(MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType);
			}
		}

		/// <summary>
		/// Progress is stored even when no graph is visible, so later rebuilds start at this frame.
		/// The big curve is checked only for enabled, not for active.
		/// </summary>
		public void UpdatePlayProgress(int progress)
		{
			progressIndex = progress;
			if (verticelGraph.enabled && verticelGraph.gameObject.activeSelf)
			{
				verticelGraph.UpdateProgress(progress);
			}
			if (horizontalGraph.enabled && horizontalGraph.gameObject.activeSelf)
			{
				horizontalGraph.UpdateProgress(progress);
			}
			if (bigCurveItem != null && bigCurveItem.enabled)
			{
				bigCurveItem.UpdatePlayProgress(progress);
			}
		}

		/// <summary>
		/// The index is forwarded but not cached, so a graph rebuilt later does not get it back.
		/// </summary>
		public void UpdateP7Line(int index)
		{
			if (verticelGraph.enabled && verticelGraph.gameObject.activeSelf)
			{
				verticelGraph.UpdateP7Line(index);
			}
			if (horizontalGraph.enabled && horizontalGraph.gameObject.activeSelf)
			{
				horizontalGraph.UpdateP7Line(index);
			}
			if (bigCurveItem != null && bigCurveItem.enabled)
			{
				bigCurveItem.UpdateP7Line(index);
			}
		}

		/// <summary>
		/// Any other show type leaves the current layout unchanged.
		/// </summary>
		private void SetShowType(SimpleShowType _fShowType)
		{
			if (_fShowType == SimpleShowType.Verticel)
			{
				ShowVerticelView();
			}
			else if (_fShowType == SimpleShowType.BigAndHorizontal)
			{
				ShowBigAndHorizontalView();
			}
			else if (_fShowType == SimpleShowType.FullScreen)
			{
				ShowFullView();
			}
		}

		/// <summary>
		/// Only the two list graphs are reset; the big curve is not touched.
		/// </summary>
		public void ClearMoveArg()
		{
			if (verticelGraph.enabled && verticelGraph.gameObject.activeSelf)
			{
				verticelGraph.ClearMoveArg();
			}
			if (horizontalGraph.enabled && horizontalGraph.gameObject.activeSelf)
			{
				horizontalGraph.ClearMoveArg();
			}
		}

		/// <summary>
		/// The big curve is destroyed only while it is active, and its loading UI is then shown in
		/// its place.
		/// </summary>
		public void Clear()
		{
			_swingClubData = null;
			progressIndex = 0;
			verticelGraph.Clear();
			if (bigCurveItem != null && bigCurveItem.gameObject.activeSelf)
			{
				bigCurveItem.Destroy();
				bigCurveItem.loadingUI.gameObject.SetActive(true);
			}
			horizontalGraph.Clear();
		}

		/// <summary>
		/// Unlike Clear, this destroys all three graphs whatever their active state and shows no
		/// loading UI.
		/// </summary>
		public void Destroy()
		{
			_swingClubData = null;
			progressIndex = 0;
			verticelGraph.Destroy();
			if (bigCurveItem != null)
			{
				bigCurveItem.Destroy();
			}
			horizontalGraph.Destroy();
		}

		/// <summary>
		/// The big curve and the horizontal list are torn down and hidden before the vertical list
		/// is rebuilt with the SimpleVec grid from the cached data and progress.
		/// </summary>
		private void ShowVerticelView()
		{
			if (bigCurveItem != null)
			{
				bigCurveItem.Destroy();
				bigCurveItem.gameObject.SetActive(false);
			}
			if (horizontalGraph != null)
			{
				horizontalGraph.Clear();
				horizontalGraph.gameObject.SetActive(false);
			}
			keyDataGraph.gameObject.SetActive(false);
			verticelGraph.gameObject.SetActive(true);
			GraphType currentGraphType = MonoSingleton<GraphContext>.Instance.CurrentGraphType;
			OpenDataType currentOpenDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
			verticelGraph.Destroy();
			verticelGraph.init(GraphGridType.SimpleVec, currentGraphType, _swingClubData, currentOpenDataType);
			verticelGraph.UpdateProgress(progressIndex);
		}

		/// <summary>
		/// Rebuilds both list graphs whether or not they are visible; the big curve and the
		/// progress are left unchanged.
		/// </summary>
		public void ReLoadAllGraphs()
		{
			GraphType currentGraphType = MonoSingleton<GraphContext>.Instance.CurrentGraphType;
			OpenDataType currentOpenDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
			verticelGraph.Clear();
			verticelGraph.Destroy();
			verticelGraph.init(GraphGridType.SimpleVec, currentGraphType, _swingClubData, currentOpenDataType);
			horizontalGraph.Clear();
			horizontalGraph.Destroy();
			horizontalGraph.init(GraphGridType.SimpleHorizontal, currentGraphType, _swingClubData, currentOpenDataType);
		}

		private void ShowBigAndHorizontalView()
		{
			ShowHorizontalItemList();
			ShowBigItem();
		}

		/// <summary>
		/// The big curve is created lazily from the resource prefab and parented under
		/// bigItemParent the first time it is needed.
		/// </summary>
		private void ShowBigItem()
		{
			if (bigCurveItem == null)
			{
				GameObject original = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_ScrollVerticelGraphItem);
				original.SetActive(true);
				if (original != null)
				{
                    RectTransform rtrans = original.GetComponent <RectTransform>();
					Common.AddChildRecTransform(bigItemParent, rtrans);
					bigCurveItem = Common.GetComponet<ScrollCurveGraphItem>(rtrans.gameObject);
				}
			}
			bigCurveItem.gameObject.SetActive(true);
			TableType selectGraphTableId = MonoSingleton<GraphContext>.Instance.SelectGraphTableId;
			MT_Data_Graph element = TableManager.Instance.TableGraph.GetElement((int)selectGraphTableId);
			if (element != null)
			{
				// The parent stretches over the whole area except 176 units at the bottom, which
				// leaves room below the curve in this layout.
				bigItemParent.anchorMin = new Vector2(0f, 0f);
				bigItemParent.anchorMax = new Vector2(1f, 1f);
				bigItemParent.pivot = new Vector2(0.5f, 0.5f);
				bigItemParent.offsetMax = new Vector2(0f, 0f);
				bigItemParent.offsetMin = new Vector2(0f, 176f);
				// The curve itself is stretched to fill its parent exactly, with zero offsets.
				bigCurveItem.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
				bigCurveItem.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
				bigCurveItem.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
				bigCurveItem.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
				bigCurveItem.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
				bigCurveItem.Destroy();
				bigCurveItem.init(element, GraphGridType.SimpleBig, MonoSingleton<GraphContext>.Instance.CurrentGraphType);
				bigCurveItem.initGraphWidget();
				bigCurveItem.RefreashCamreaSettings();
				bigCurveItem.UpdateGraph(_swingClubData);
				bigCurveItem.UpdatePlayProgress(progressIndex);
			}
		}

		/// <summary>
		/// The vertical list is cleared and hidden, and the horizontal list is rebuilt with the
		/// SimpleHorizontal grid at the cached progress.
		/// </summary>
		private void ShowHorizontalItemList()
		{
			if (verticelGraph != null)
			{
				verticelGraph.Clear();
			}
			verticelGraph.gameObject.SetActive(false);
			horizontalGraph.gameObject.SetActive(true);
			OpenDataType currentOpenDataType = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
			horizontalGraph.Destroy();
			horizontalGraph.init(GraphGridType.SimpleHorizontal, MonoSingleton<GraphContext>.Instance.CurrentGraphType, _swingClubData, currentOpenDataType);
			horizontalGraph.UpdateProgress(progressIndex);
		}

		private void ShowFullView()
		{
			verticelGraph.gameObject.SetActive(false);
			bigCurveItem.gameObject.SetActive(true);
			horizontalGraph.gameObject.SetActive(false);
			TableType selectGraphTableId = MonoSingleton<GraphContext>.Instance.SelectGraphTableId;
			MT_Data_Graph element = TableManager.Instance.TableGraph.GetElement((int)selectGraphTableId);
			if (element != null)
			{
				// Zero offsets on every side let the curve fill the whole area, unlike the
				// 176-unit bottom strip set in ShowBigItem.
				bigItemParent.anchorMin = new Vector2(0f, 0f);
				bigItemParent.anchorMax = new Vector2(1f, 1f);
				bigItemParent.pivot = new Vector2(0.5f, 0.5f);
				bigItemParent.offsetMax = new Vector2(0f, 0f);
				bigItemParent.offsetMin = new Vector2(0f, 0f);
				bigCurveItem.Destroy();
				bigCurveItem.init(element, GraphGridType.SimpleFull, MonoSingleton<GraphContext>.Instance.CurrentGraphType);
				bigCurveItem.initGraphWidget();
				bigCurveItem.RefreashCamreaSettings();
				bigCurveItem.UpdateGraph(_swingClubData);
				bigCurveItem.UpdatePlayProgress(progressIndex);
			}
		}

		/// <summary>
		/// Destroys only the curve's content; its GameObject stays active.
		/// </summary>
		public void OnTestDestoryClick()
		{
			bigCurveItem.Destroy();
		}
	}
}
