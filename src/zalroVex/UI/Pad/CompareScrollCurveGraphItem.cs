/*
 * Holds one list row made of two sub-graphs, slot 0 and slot 1, created from the same resource and
 * stacked under the grip layout group. The controller calls LoadGraphItem once, then initUI, and
 * drives every later step through this class. Most methods pass the call unchanged to both
 * sub-graphs, while UpdateCurve and UpdatePlayProgress reach only the sub-graph for one person.
 * orderNumber is the row's place in the list, which the up and down handlers use.
 */
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    public class CompareScrollCurveGraphItem : MonoBehaviour
    {
        /// <summary>
        /// Slot 0 and slot 1 sub-graphs; null until LoadGraphItem runs, which each method below
        /// checks before looping.
        /// </summary>
        public ScrollCurveGraphItem[] items;
        public int orderNumber;

        public VerticalLayoutGroup grip;
        /// <summary>
        /// Must run after this object is named, since each sub-graph takes that name plus _0 or _1.
        /// </summary>
        public void LoadGraphItem()
        {
            items = new ScrollCurveGraphItem[2];
            items[0] = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_ScrollVerticelGraphItem).GetComponent<ScrollCurveGraphItem>();
            items[0].gameObject.name = gameObject.name + "_0";
            items[1] = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.IP_ScrollVerticelGraphItem).GetComponent<ScrollCurveGraphItem>();
            items[1].gameObject.name = gameObject.name + "_1";
            grip.GetComponent<RectTransform>().AddChildRecTransform(items[0].GetComponent<RectTransform>());
            grip.GetComponent<RectTransform>().AddChildRecTransform(items[1].GetComponent<RectTransform>());
        }
        /// <summary>
        /// Stores the row's order number and passes each sub-graph its slot index i, which
        /// UpdateCurve later matches against.
        /// </summary>
        public void initUI(int _orderNumber, MT_Data_Graph _graphGrap, GraphGridType _graphGridType, GraphType type)
        {
            this.orderNumber = _orderNumber;
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.initUI(i, _graphGrap, _graphGridType, type);
                }
            }
        }
        public void SetinitArg(bool isInit)
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.SetInitArg(isInit);
                }
            }
        }
        public void init(MT_Data_Graph tableData, GraphGridType isVerticl, GraphType type)
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.init(tableData, isVerticl, type);
                }
            }
        }
        public void SetGraphWidgetArg(bool isInit)
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.SetInitGraphWidgetArg(isInit);
                }
            }
        }
        public void initGraphWidget()
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.initGraphWidget();
                }
            }
        }
        /// <summary>
        /// Shows the loading overlay on each sub-graph whose widget is not initialised and hides it
        /// on the others.
        /// </summary>
        public void SetLoaingVis()
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    if (_item.IsInitedWidget())
                    {
                        _item.loadingUI.gameObject.SetActive(false);
                    }
                    else
                    {
                        _item.loadingUI.gameObject.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// Passes data only to sub-graphs whose own orderNumber equals the argument, so 0 and 1
        /// address the two slots.
        /// </summary>
        public void UpdateCurve(int orderNumber, SwingClubData data)
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    if (_item.orderNumber == orderNumber)
                    {
                        _item.UpdateGraph(data);
                    }
                }
            }
        }

        public void RefreashCamreaSettings()
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    _item.RefreashCamreaSettings();
                }
            }
        }

        public void Clear()
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    if (_item != null)
                    {
                        _item.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Tears down each sub-graph's graph and hides its overlay, leaving the GameObjects in
        /// place for a later init.
        /// </summary>
        public void Destroy()
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[i];
                    if (_item != null)
                    {
                        _item.Destroy();
                        _item.loadingUI.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Only items[peopleid] receives the index, so peopleid must be 0 or 1.
        /// </summary>
        public void UpdatePlayProgress(int peopleid, int progressIndex)
        {
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ScrollCurveGraphItem _item = items[peopleid];
                    _item.UpdatePlayProgress(progressIndex);
                }
            }
        }
        /// <summary>
        /// Selects the previous row, floored at 0: order 3 selects 2, and orders 0 and 1 both
        /// select 0.
        /// </summary>
        public void OnClickUpItem()
        {
            int _orderNumber = orderNumber - 1 <= 0 ? 0 : orderNumber - 1;
            MonoSingleton<GraphContext>.Instance.SelectCompareOrderNumber = _orderNumber;
        }

        /// <summary>
        /// Selects the next row as it stands; order 3 selects 4.
        /// </summary>
        public void OnClickDownItem()
        {
            int _orderNumber = orderNumber + 1;
            MonoSingleton<GraphContext>.Instance.SelectCompareOrderNumber = _orderNumber;
        }
    }
}
