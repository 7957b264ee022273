/*
 * Extends SwingCurveGraphItem with an order number and click handlers that change GraphContext. A
 * double-click on a simple vertical item selects its table and switches to big-and-horizontal
 * view, and on a horizontal item it only selects the table. On either compare grid type, a
 * double-click toggles the compare show type and broadcasts a compare refresh message. A single
 * click selects the table only for horizontal items.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad
{
    public class ScrollCurveGraphItem : SwingCurveGraphItem
    {
        public int orderNumber;

        public void initUI(int _orderNumber, MT_Data_Graph _graphGrap, GraphGridType isVerticl, GraphType type)
        {
            // orderNumber is stored before the base init runs.
            orderNumber = _orderNumber;
            init(_graphGrap, isVerticl, type);
        }

        #region 三种点击事件的回调

        public void OnDoubleClickSelectGraph()
        {
            if (itemType == GraphGridType.SimpleVec)
            {
                // A vertical item with no swing club data ignores the double-click.
                if (swingClubData == null)
                {
                    return;
                }
                // The graph's numeric ID is cast directly to TableType.
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.BigAndHorizontal;
            }
            //横向图的双击时间的响应是切换到竖屏
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;
            }
            //兑比度只接受双击事件
            else if (itemType == GraphGridType.CompareVec)
            {
                CompareShowType showType = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType;
                // Half and Verticel both switch to Big, and Big or any other type returns to
                // Verticel. The broadcast does not require a listener.
                if (showType == CompareShowType.Half || showType == CompareShowType.Verticel)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Big;
                }
                else
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Verticel;
                }
                Client.Utils.Messenger.Broadcast("m_evt_compare_sendrefreshUI_change", Client.Utils.MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                CompareShowType showType = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType;
                if (showType == CompareShowType.Half || showType == CompareShowType.Verticel)
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Big;
                }
                else
                {
                    Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentCompareShowType = CompareShowType.Verticel;
                }
                Client.Utils.Messenger.Broadcast("m_evt_compare_sendrefreshUI_change", Client.Utils.MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        public void OnClickSelectGraph()
        {
            if (itemType == GraphGridType.SimpleHorizontal)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.SelectGraphTableId = (TableType)graphData.ID;
            }
        }
        #endregion

        public override void Clear()
        {
            // Adds nothing to the base Clear.
            base.Clear();
        }
    }
}
