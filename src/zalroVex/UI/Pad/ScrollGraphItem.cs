/*
 * A graph grid cell that remembers its place in a list and turns clicks into changes on the shared
 * GraphContext singleton. A click can set the selected table id, the simple-graph layout or the
 * compare-graph layout. initUI stores the order number and then hands the graph data, grid type
 * and graph type to the inherited init. The click handlers read itemType, graphData and
 * swingClubData, which initUI does not set itself.
 */
using UnityEngine;
using zalroVex.Data;
using DG.Tweening;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 格子对象
    /// </summary>
    public class ScrollGraphItem : SwingCurveGraphItem
    {

        #region 变量

        /// <summary>
        /// 当前列表顺序号
        /// </summary>
        public int orderNumber;

        #endregion

        #region initUI

        /// <summary>
        /// The order number is stored before the inherited init runs.
        /// </summary>
        public void initUI(int _orderNumber, MT_Data_Graph _graphGrap, GraphGridType isVerticl, GraphType type)
        {
            orderNumber = _orderNumber;

            init(_graphGrap, isVerticl, type);
        }

        /// <summary>
        /// 双击图标的事件
        /// </summary>
        public void OnDoubleClickSelectGraph()
        {
            // 如果（X，Y，Z，XY，XZ，XYZ的合速度者 ）,或者（合速度比较显示方式(通过上面参数控制） ) 。
            if (itemType == GraphGridType.SimpleVec)
            {
                //  If：   合速度图形未显示时，点击。
                if (swingClubData == null)
                    return;

                // graphData.ID is cast directly to TableType, so graph IDs are treated as table
                // values. The swingClubData null check above makes the double-click a no-op when
                // there is no club data.
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;

                // 如果关闭左右按照钮后，在这里打开简单显示图状态。
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.BigAndHorizontal;

            }
            // Simple状态下横向格子的双击事件
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                // Same effect as SimpleVec, but with no club-data check.
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;

                // 如果关闭左右按照钮后，在这里打开简单显示图状态。
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.BigAndHorizontal;

            }
            // 如果是比较图表的合速度格子，执行下面函数。
            else if (itemType == GraphGridType.CompareVec)
            {
                // Toggles the compare layout: None or Verticel become Big, and Big or any other
                // value becomes Verticel. For example, starting from None, two double-clicks give
                // Big and then Verticel.
                var currentShowType = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType;

                // 如果当前是竖排两个，那么就切换为大图。
                if (currentShowType == CompareShowType.None || currentShowType == CompareShowType.Verticel)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Big;
                }
                else
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Verticel;
                }
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                // The big compare cell uses the same toggle, so double-clicking it from Big
                // returns to Verticel.
                var currentShowType = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType;
                // 如果当前是竖排两个，那么就切换为大图。
                if (currentShowType == CompareShowType.None || currentShowType == CompareShowType.Verticel)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Big;
                }
                else
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Verticel;
                }
            }

        }

        /// <summary>
        /// 点击图标的事件
        /// </summary>
        public void OnClickSelectGraph()
        {
            // A single click only changes the selected table on SimpleHorizontal cells; every
            // other cell type ignores it and no layout changes.
            if (itemType == GraphGridType.SimpleHorizontal)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;
            }

        }

        #endregion

        #region 隐藏的底线

        /// <summary>
        /// 隐藏
        /// </summary>
        public override void Clear()
        {
            // Adds nothing to the base Clear.
            base.Clear();
        }

        #endregion
    }

}
