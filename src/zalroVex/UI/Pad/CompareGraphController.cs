/*
 * Drives a two-player swing comparison panel that shows either a key-data view or a scrolling
 * curve graph, in a small vertical layout or a big layout. Awake subscribes two Messenger events
 * and OnDestroy removes them. The view-change event resizes and refreshes the existing grid
 * through a coroutine, while the show-type event rebuilds the graph through SetShowType. Player
 * data is cached in two slots, chosen by People.IsMain, and each rebuild passes both slots to the
 * active view, so callers should fill them before refreshing.
 */
namespace zalroVex.UI.Pad
{
    using Client.Utils;
    using zalroVex.Data;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Holds the cached data for both players and chooses which child view is active from
    /// GraphContext's current menu type and show type.
    /// </summary>
    public class CompareGraphController : MonoBehaviour
    {
        /// <summary>
        /// Curve graph used whenever the menu type is not Key; its scrollGrid cell size and
        /// alignment are rewritten on each layout switch.
        /// </summary>
        public CompareScrollCurveGraphController verticelGraph;
        public CompareScrollGraphKeyDataController keyDataGraph;
        /// <summary>
        /// Data of the People whose IsMain is true; the second slot holds the other player's data.
        /// </summary>
        public SwingClubData _p1SwingClubData;
        public SwingClubData _p2SwingClubData;

        /// <summary>
        /// Each subscription here is paired with a removal in OnDestroy; removal with a new
        /// Callback still matches, because C# delegates compare equal when target and method are
        /// the same.
        /// </summary>
        private void Awake()
        {
            Messenger.AddListener("m_evt_compare_sendrefreshUI_change", new Callback(this.OnViewChange));
            Messenger.AddListener("m_evt_compare_showtype_change", new Callback(this.OnShowTypeChange));
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener("m_evt_compare_sendrefreshUI_change", new Callback(this.OnViewChange));
            Messenger.RemoveListener("m_evt_compare_showtype_change", new Callback(this.OnShowTypeChange));
        }

        /// <summary>
        /// Runs as a coroutine because the grid refresh must be spread over frames.
        /// </summary>
        private void OnViewChange()
        {
            base.StartCoroutine(this.OnViewChange_impl());
        }

        private IEnumerator OnViewChange_impl()
        {
            // Only Verticel and Big are handled; any other show type leaves both views unchanged.
            CompareShowType currentCompareShowType = GraphContext.Instance.CurrentCompareShowType;
            if (currentCompareShowType == CompareShowType.Verticel)
            {
                if (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key)
                {
                    this.keyDataGraph.gameObject.SetActive(true);
                    this.verticelGraph.gameObject.SetActive(false);
                }
                else
                {
                    this.keyDataGraph.gameObject.SetActive(false);
                    this.verticelGraph.gameObject.SetActive(true);
                    // Small vertical layout uses 540 by 580 cells, matching ShowSmallVerticelView.
                    this.verticelGraph.scrollGrid.cellSize = new Vector2(540f, 580f);
                    // The grid is switched off, and the yield lets a frame pass before it is
                    // switched back on and refreshed with the new cell size.
                    this.verticelGraph.scrollGrid.gameObject.SetActive(false);
                    yield return 5;
                    this.verticelGraph.scrollGrid.gameObject.SetActive(true);
                    this.verticelGraph.Refresh(GraphGridType.CompareVec, GraphContext.Instance.CurrentGraphType);
                    // Yields once more so the refreshed grid is laid out before the current item
                    // is centered.
                    yield return 1;
                    this.verticelGraph.MoveCurrentItemCenter();
                }
            }
            else if (currentCompareShowType == CompareShowType.Big)
            {
                if (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key)
                {
                    this.keyDataGraph.gameObject.SetActive(true);
                    this.verticelGraph.gameObject.SetActive(false);
                }
                else
                {
                    this.keyDataGraph.gameObject.SetActive(false);
                    this.verticelGraph.gameObject.SetActive(true);
                    // Big layout uses 1280 by 630 cells, matching ShowBigAndHorizontalView.
                    this.verticelGraph.scrollGrid.cellSize = new Vector2(1280f, 630f);
                    this.verticelGraph.scrollGrid.gameObject.SetActive(false);
                    yield return 5;
                    this.verticelGraph.scrollGrid.gameObject.SetActive(true);
                    this.verticelGraph.Refresh(GraphGridType.CompareVecBig, GraphContext.Instance.CurrentGraphType);
                    yield return 1;
                    this.verticelGraph.MoveCurrentItemCenter();
                }
            }
        }

        private void OnShowTypeChange()
        {
            // Performs a full rebuild for the new show type, unlike OnViewChange, which only
            // refreshes the existing grid.
            this.SetShowType(GraphContext.Instance.CurrentCompareShowType, false);
        }

        private void OnSelectCompareOrderNumberChanger()
        {
            int selectCompareOrderNumber = GraphContext.Instance.SelectCompareOrderNumber;
        }

        /// <summary>
        /// Only caches the data without redrawing. A null person is ignored, and IsMain picks the
        /// first or the second slot.
        /// </summary>
        public void SetCurrentSwingData(People _people)
        {
            if (_people != null)
            {
                if (_people.IsMain)
                {
                    this._p1SwingClubData = _people.CurrentSwingClubData;
                }
                else
                {
                    this._p2SwingClubData = _people.CurrentSwingClubData;
                }
            }
        }

        /// <summary>
        /// Updates one player's slot and redraws only that player. When the panel is active and the
        /// menu is Key, the key view gets the data if it exists and is enabled. Otherwise,
        /// including when the panel is inactive, the curve graph clears that player and the move
        /// state, then re-inits with index 0 for the main player or 1 for the other. For example, a
        /// non-main player with the menu set to Curve leads to ClearPeople2, ClearMoveArg and
        /// init(1, data).
        /// </summary>
        public void OnCurrentSwingClubDataChange(People _people)
        {
            if (_people != null)
            {
                if (_people.IsMain)
                {
                    this._p1SwingClubData = _people.CurrentSwingClubData;
                    if (base.gameObject.activeSelf && (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key))
                    {
                        if ((this.keyDataGraph != null) && this.keyDataGraph.enabled)
                        {
                            this.keyDataGraph.UpdatePeople1UI(this._p1SwingClubData);
                        }
                    }
                    else
                    {
                        this.verticelGraph.ClearPeople1();
                        this.verticelGraph.ClearMoveArg();
                        this.verticelGraph.init(0, this._p1SwingClubData);
                    }
                }
                else
                {
                    this._p2SwingClubData = _people.CurrentSwingClubData;
                    if (base.gameObject.activeSelf && (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key))
                    {
                        if ((this.keyDataGraph != null) && this.keyDataGraph.enabled)
                        {
                            this.keyDataGraph.UpdatePeople2UI(this._p2SwingClubData);
                        }
                    }
                    else
                    {
                        this.verticelGraph.ClearPeople2();
                        this.verticelGraph.ClearMoveArg();
                        this.verticelGraph.init(1, this._p2SwingClubData);
                    }
                }
            }
        }

        public void RefreshUI(bool isDestroy = false)
        {
            // StartCoroutine runs the enumerator up to its first yield at once, so SetShowType has
            // finished before this call returns.
            base.StartCoroutine(this.RefreshUI_impl(false));
        }

        private IEnumerator RefreshUI_impl(bool isDestroy = false)
        {
            this.SetShowType(GraphContext.Instance.CurrentCompareShowType, isDestroy);
            yield break;
        }

        /// <summary>
        /// Dispatches on the show type; values other than Verticel and Big do nothing.
        /// </summary>
        public void SetShowType(CompareShowType _showType, bool isDestroy = false)
        {
            if (_showType == CompareShowType.Verticel)
            {
                this.ShowSmallVerticelView(isDestroy);
            }
            else if (_showType == CompareShowType.Big)
            {
                this.ShowBigAndHorizontalView(isDestroy);
            }
        }

        /// <summary>
        /// Skipped when the curve graph is disabled or inactive.
        /// </summary>
        public void ClearMoveArg()
        {
            if (this.verticelGraph.enabled && this.verticelGraph.gameObject.activeSelf)
            {
                this.verticelGraph.ClearMoveArg();
            }
        }

        /// <summary>
        /// Calls Clear on the curve graph whether or not it is active, then empties both player
        /// slots.
        /// </summary>
        public void Clear()
        {
            this.verticelGraph.Clear();
            this._p1SwingClubData = null;
            this._p2SwingClubData = null;
        }

        /// <summary>
        /// Destroys the curve graph only when its object is active; both player slots are emptied
        /// in either case.
        /// </summary>
        public void Destroy()
        {
            if (this.verticelGraph.gameObject.activeSelf)
            {
                this.verticelGraph.Destroy();
            }
            this._p1SwingClubData = null;
            this._p2SwingClubData = null;
        }

        /// <summary>
        /// In Key mode, activates the key view and pushes both players to it. Otherwise it
        /// activates the curve graph, sets 540 by 580 cells aligned upper left, tears down the
        /// current graph and re-inits it as CompareVec with both cached players and the current
        /// open data type.
        /// </summary>
        private void ShowSmallVerticelView(bool isDestroy = false)
        {
            if (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key)
            {
                this.keyDataGraph.gameObject.SetActive(true);
                this.verticelGraph.gameObject.SetActive(false);
                if ((this.keyDataGraph != null) && this.keyDataGraph.enabled)
                {
                    this.keyDataGraph.UpdatePeople1UI(this._p1SwingClubData);
                    this.keyDataGraph.UpdatePeople2UI(this._p2SwingClubData);
                }
            }
            else
            {
                this.keyDataGraph.gameObject.SetActive(false);
                this.verticelGraph.gameObject.SetActive(true);
                this.verticelGraph.scrollGrid.cellSize = new Vector2(540f, 580f);
                this.verticelGraph.scrollGrid.childAlignment = TextAnchor.UpperLeft;
                // The open data type is read from MainUIContext just before init, so the rebuild
                // reflects whatever is selected at that moment.
                OpenDataType currentOpenDataType = MainUIContext.Instance.CurrentOpenDataType;
                this.verticelGraph.Destroy();
                this.verticelGraph.init(GraphGridType.CompareVec, GraphContext.Instance.CurrentGraphType, this._p1SwingClubData, this._p2SwingClubData, currentOpenDataType);
            }
        }

        /// <summary>
        /// Same flow as ShowSmallVerticelView, except the cells are 1280 by 630, aligned upper
        /// center, and the graph type is CompareVecBig.
        /// </summary>
        private void ShowBigAndHorizontalView(bool isDestroy = false)
        {
            if (GraphContext.Instance.CurrentGraphMenuType == GraphMenuType.Key)
            {
                this.keyDataGraph.gameObject.SetActive(true);
                this.verticelGraph.gameObject.SetActive(false);
                if ((this.keyDataGraph != null) && this.keyDataGraph.enabled)
                {
                    this.keyDataGraph.UpdatePeople1UI(this._p1SwingClubData);
                    this.keyDataGraph.UpdatePeople2UI(this._p2SwingClubData);
                }
            }
            else
            {
                this.keyDataGraph.gameObject.SetActive(false);
                this.verticelGraph.gameObject.SetActive(true);
                this.verticelGraph.scrollGrid.cellSize = new Vector2(1280f, 630f);
                this.verticelGraph.scrollGrid.childAlignment = TextAnchor.UpperCenter;
                OpenDataType currentOpenDataType = MainUIContext.Instance.CurrentOpenDataType;
                this.verticelGraph.Destroy();
                this.verticelGraph.init(GraphGridType.CompareVecBig, GraphContext.Instance.CurrentGraphType, this._p1SwingClubData, this._p2SwingClubData, currentOpenDataType);
            }
        }

        /// <summary>
        /// Progress is forwarded only while the curve graph component is enabled.
        /// </summary>
        public void UpdatePlayProgress(People people, int progress)
        {
            if (this.verticelGraph.enabled)
            {
                this.verticelGraph.UpdateProgress(people, progress);
            }
        }

        /// <summary>
        /// Re-inits as CompareVec whatever the current show type is, and calls no Destroy first,
        /// with the cached players and the current graph and open data types.
        /// </summary>
        public void ReLoadVerticelGraphs()
        {
            GraphType currentGraphType = GraphContext.Instance.CurrentGraphType;
            OpenDataType currentOpenDataType = MainUIContext.Instance.CurrentOpenDataType;
            this.verticelGraph.init(GraphGridType.CompareVec, currentGraphType, this._p1SwingClubData, this._p2SwingClubData, currentOpenDataType);
        }
    }
}
