/*
 * Shows three-axis values as bar gauges. ThreeAxisGraphItem.init picks a layout by the graph row's
 * Type. Types 10, 12 and 13 activate offset_COM and size and initialize one ThreeAxisGraphBarItem
 * per curve, with x, y and z taken in curve order. Type 14 activates offset_WristAngle and sizes
 * the WristAxisGraphItem's bars instead. After that, the Update*AxisProgress methods send each
 * value and limit array to whichever panel is active, deciding by offset_WristAngle.activeSelf.
 * Each bar item splits a signed value across a left and a right slider, scaled by a symmetric
 * range chosen from the row's UnitType and the metric setting.
 */
using UnityEngine;
using Client;
using Client.TableConversion;
using Client.Utils;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class ThreeAxisGraphBarItem : MonoBehaviour
    {
        public Slider LeftSlider;
        public Slider RightSlider;
        public GraphYValueColorItem _colorItme;
        public Text MinLabel;
        public Text MaxLabel;
        public Text CenterLabel;
        public Image CenterImage;
        public RectTransform titleTrans, gridTrans;
        /// <summary>
        /// Symmetric range used to scale the slider fill. It stays ±180 unless init narrows it for
        /// UnitType 3.
        /// </summary>
        float maxValue = 180;
        float minValue = -180;

        /// <summary>
        /// 初始化表格化数据
        /// </summary>
        /// <param name="graphData"></param>
        /// <param name="graphCurve"></param>
        /// <param name="_itemType"></param>
        public void init(MT_Data_Graph graphData, MT_Data_GraphCurve graphCurve, GraphGridType _itemType)
        {
            // Font sizes and the center marker width come from GraphCommon per grid type, so one
            // prefab fits every layout.
            int textSize = GraphCommon.GetThreeAxisBarTextSize(_itemType);
            MinLabel.fontSize = textSize;
            MaxLabel.fontSize = textSize;
            CenterLabel.fontSize = textSize;
            int centerImgeW = GraphCommon.GetThreeAxisBarCenterImageWidth(_itemType);

            CenterImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, centerImgeW);
            
            // The color title always gets index 0, since each bar shows a single curve.
            _colorItme.init(0, graphCurve);

            // Zeroes both sliders and the value title before the range is chosen. With value 0 the
            // result does not depend on the range.
            UpdateProgress(0);

            SetSliderFillImageColor(LeftSlider, graphCurve);
            SetSliderFillImageColor(RightSlider, graphCurve);

            #region
            // For UnitType 3 the range becomes ±15 without metric units and ±40 with them. Other
            // unit types keep whatever range the fields already hold, because they are not reset
            // here.
            if(Base.It.ConfigData.isMetricUnit == false)
            {
                if (graphData.UnitType == 3)
                {
                    maxValue = 15;
                    minValue = -15;
                }
            }
            else
            {
                if (graphData.UnitType == 3)
                {
                    maxValue = 40;
                    minValue = -40;
                }
            }


                
            // The min and max labels show the chosen range until RefreshDataLimitValue overwrites
            // them.
            MaxLabel.text = maxValue.ToString();
            MinLabel.text = minValue.ToString();
            #endregion
        }

        //Texture,Degreen数据范围设置
        public void RefreshDataLimitValue(float[] limitValueArray)
        {
            // limitValueArray needs at least two entries: [0] for the minimum and [1] for the
            // maximum. Values are divided by 25.4 (the millimetre-to-inch factor) without metric
            // units and by 10 with them, and shown with one decimal, so 254 gives 10.0 or 25.4.
            // Only the label text changes; the sliders are still scaled by maxValue and minValue.
            if (Base.It.ConfigData.isMetricUnit == false)
            {
                MinLabel.text = string.Format("{0:F1}", limitValueArray[0] / 25.4f);
                MaxLabel.text = string.Format("{0:F1}", limitValueArray[1] / 25.4f);
            }
            else
            {
                MinLabel.text = string.Format("{0:F1}", limitValueArray[0] / 10);
                MaxLabel.text = string.Format("{0:F1}", limitValueArray[1] / 10);
            }
            
        }

        void SetSliderFillImageColor(Slider _slider, MT_Data_GraphCurve _data)
        {
            if (_slider != null)
            {
                RectTransform fillRect = _slider.fillRect;
                if (fillRect != null)
                {
                    Image fillImage = fillRect.GetComponent<Image>();
                    if (fillImage != null)
                    {
                        // This fallback color is used when no curve row is given. Otherwise
                        // GraphUtils turns the curve row's Color value into the fill color.
                        Color _color = new Color(255 / 255f, 142 / 255f, 59 / 255f, 1);
                        if (_data != null)
                        {
                            _color = zalroVex.Graph.GraphUtils.GetCurveColor(_data.Color);
                        }
                        fillImage.color = _color;
                    }
                }
            }
        }

        public void UpdateProgress(float value)
        {
            // Positive values fill the right slider as a fraction of maxValue, and negative values
            // fill the left one as a fraction of |minValue|; the other slider is zeroed. With ±40,
            // 10 gives right 0.25 and −20 gives left 0.5. Mathf.Sign(0) returns 1, so zero takes
            // the right branch and leaves both sliders empty.
            float sign = Mathf.Sign(value);
            float absValue = Mathf.Abs(value);
            if (sign > 0)
            {
                RightSlider.value = absValue / Mathf.Abs(maxValue);
                LeftSlider.value = 0;
            }
            else
            {
                LeftSlider.value = absValue / Mathf.Abs(minValue);
                RightSlider.value = 0;
            }

            if (_colorItme != null)
            {
                // The value title shows the raw signed value, not the slider fraction.
                _colorItme.RefeashValue(value);
            }
        }
        public void Clear()
        {
            // The labels return to −180 and 180 whatever range init chose, but maxValue and
            // minValue keep their values, so slider scaling is unchanged.
            LeftSlider.value = 0;
            RightSlider.value = 0;

            MinLabel.text = -180 + string.Empty;
            MaxLabel.text = 180 + string.Empty;

            if (_colorItme != null)
            {
                _colorItme.RefeashValue(0);
            }
        }
        public void Destroy()
        {

        }
    }

    public class ThreeAxisGraphItem : MonoBehaviour
    {
        /// <summary>
        /// One bar per axis. init fills them in curve order x, y, z, and lays out only the y bar
        /// vertically.
        /// </summary>
        public ThreeAxisGraphBarItem x_AxisBarItem, z_AxisBarItem, y_AxisBarItem;
        /// <summary>
        /// Two alternative panels. For types 10, 12, 13 and 14, init activates exactly one of them,
        /// and the Update methods read offset_WristAngle.activeSelf to choose which one receives
        /// values.
        /// </summary>
        public GameObject offset_COM, offset_WristAngle;
        public WristAxisGraphItem wristItem;
        public void init(MT_Data_Graph graphdata, GraphGridType _itemType)
        {
            // Any type other than 10, 12, 13 or 14 matches neither branch, so both panels stay in
            // their current state.
            if (graphdata.Type == 10 || graphdata.Type == 12 || graphdata.Type == 13)
            {
                offset_COM.gameObject.SetActive(true);
                offset_WristAngle.gameObject.SetActive(false);

                // The curve's index selects the axis: 0 goes to x, 1 to y and 2 to z. Any further
                // curves are ignored.
                for (int i = 0; i < graphdata.GraphCurve.Count; i++)
                {
                    int curveId = graphdata.GraphCurve[i];
                    MT_Data_GraphCurve curveData = TableManager.Instance.TableGraphCurve.GetElement(curveId);

                    if (i == 0)
                    {
                        // The x and z bars are horizontal. The title gets a height from
                        // GraphCommon, and the grid's bottom edge is raised by that same height to
                        // leave a strip for the title, while its top and right edges stay flush.
                        SetAxisBarSize(_itemType, x_AxisBarItem.GetComponent<RectTransform>(), false);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        x_AxisBarItem.titleTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        x_AxisBarItem.gridTrans.offsetMin = new Vector2(0, height);
                        x_AxisBarItem.gridTrans.offsetMax = new Vector2(0, 0);
                        SetColorTitle(_itemType, x_AxisBarItem._colorItme, false);
                        x_AxisBarItem.init(graphdata, curveData, _itemType);
                    }
                    else if (i == 1)
                    {
                        // The y bar is vertical. The title is sized along the horizontal axis, the
                        // grid's left edge moves right by the same amount, and the bar is then
                        // shifted to an x position set per grid type.
                        SetAxisBarSize(_itemType, y_AxisBarItem.GetComponent<RectTransform>(), true);
                        Vector2 axisSize = GraphCommon.GetThreeAxisBarSize(_itemType, true);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        y_AxisBarItem.titleTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, height);
                        y_AxisBarItem.gridTrans.offsetMin = new Vector2(height, 0);
                        y_AxisBarItem.gridTrans.offsetMax = new Vector2(0, 0);
                        SetColorTitle(_itemType, y_AxisBarItem._colorItme, true);
                        y_AxisBarItem.init(graphdata, curveData, _itemType);
                        y_AxisBarItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(GraphCommon.GetYThreeAxisBarXposition(_itemType), 0);
                    }
                    else if (i == 2)
                    {
                        SetAxisBarSize(_itemType, z_AxisBarItem.GetComponent<RectTransform>(), false);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        z_AxisBarItem.titleTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        z_AxisBarItem.gridTrans.offsetMin = new Vector2(0, height);
                        z_AxisBarItem.gridTrans.offsetMax = new Vector2(0, 0);
                        SetColorTitle(_itemType, z_AxisBarItem._colorItme, false);
                        z_AxisBarItem.init(graphdata, curveData, _itemType);

                    }
                }
                // For type 10 the z bar is hidden, though it is still initialized if a third curve
                // exists.
                if (graphdata.Type == 10)
                {
                    z_AxisBarItem.gameObject.SetActive(false);
                }
            }
            else if (graphdata.Type == 14)
            {
                offset_COM.gameObject.SetActive(false);
                offset_WristAngle.gameObject.SetActive(true);

                // For type 14 the wrist item initializes itself. This loop only sizes its bars,
                // titles and grids, using the same per-index rules as the bar items.
                wristItem.init(graphdata, _itemType);

                for (int i = 0; i < graphdata.GraphCurve.Count; i++)
                {
                    int curveId = graphdata.GraphCurve[i];
                    MT_Data_GraphCurve curveData = TableManager.Instance.TableGraphCurve.GetElement(curveId);

                    if (i == 0)
                    {
                        SetAxisBarSize(_itemType, wristItem.xBar, false);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        wristItem.xTitle.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        wristItem.xGrid.offsetMin = new Vector2(0, height);
                        wristItem.xGrid.offsetMax = new Vector2(0, 0);
                    }
                    else if (i == 1)
                    {
                        SetAxisBarSize(_itemType, wristItem.yBar, true);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        wristItem.yTitle.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, height);
                        wristItem.yGrid.offsetMin = new Vector2(height, 0);
                        wristItem.yGrid.offsetMax = new Vector2(0, 0);
                        wristItem.yBar.anchoredPosition = new Vector2(GraphCommon.GetYThreeAxisBarXposition(_itemType), 0);
                    }
                    else if (i == 2)
                    {
                        SetAxisBarSize(_itemType, wristItem.zBar, false);
                        float height = GraphCommon.GetThreeAxisBarTitleHeight(_itemType);
                        wristItem.zTitle.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        wristItem.zGrid.offsetMin = new Vector2(0, height);
                        wristItem.zGrid.offsetMax = new Vector2(0, 0);
                    }
                }
            }

        }

        public void SetAxisPosition(GraphGridType _itemType, RectTransform title, RectTransform grid)
        {
        }

        /// <summary>
        /// GraphCommon returns a width and height for the grid type, with isY selecting the
        /// vertical-bar dimensions. Both are applied with the current anchors.
        /// </summary>
        public void SetAxisBarSize(GraphGridType _itemType, RectTransform rectTrans, bool isY)
        {
            Vector2 val = GraphCommon.GetThreeAxisBarSize(_itemType, isY);

            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, val.x);
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, val.y);
        }

        /// <summary>
        /// The width comes from GetColorTilteWidth. The sprite and label sizes are adjusted only
        /// when both references are set.
        /// </summary>
        void SetColorTitle(GraphGridType _itemType, GraphYValueColorItem item,bool isY)
        {
            item.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetColorTilteWidth(_itemType, isY));
            if (item.colorSprite != null && item.valueLabel != null)
            {
                GraphCommon.GetTitleColorSpriteSize(_itemType, item.colorSprite.GetComponent<RectTransform>(), item.valueLabel);
            }
        }

        /// <summary>
        /// Returns a fixed width per grid type, narrower for the y bar. For example, SimpleBig
        /// gives 300 for x and 150 for y; types not listed give 0.
        /// </summary>
        float GetColorTilteWidth(GraphGridType itemType, bool isY)
        {
            float val = 0;
            switch (itemType)
            {
                case GraphGridType.SimpleVec:
                    val = isY == false ? 155 : 80;
                    break;
                case GraphGridType.SimpleHorizontal:
                    val = isY == false ? 85 : 60;
                    break;
                case GraphGridType.SimpleBig:
                    val = isY == false ? 300 : 150;
                    break;
                case GraphGridType.SimpleFull:
                    val = isY == false ? 600 : 150;
                    break;
                case GraphGridType.CompareVec:
                    val = isY == false ? 300 : 100;
                    break;
                case GraphGridType.CompareVecBig:
                    val = isY == false ? 300 : 100;
                    break;
                default:
                    break;
            }

            return val;
        }

        /// <summary>
        /// Routes by the active panel: when offset_WristAngle is inactive the x bar gets the value
        /// and limits, otherwise the wrist item does. Before init runs, the routing depends on the
        /// panel's state in the scene.
        /// </summary>
        public void UpdateXAxisProgress(float value, float[] limitValueArray)
        {
            if (x_AxisBarItem != null && offset_WristAngle.activeSelf == false)
            {
                x_AxisBarItem.UpdateProgress(value);

                x_AxisBarItem.RefreshDataLimitValue(limitValueArray);
            }
            else if (wristItem != null && offset_WristAngle.activeSelf == true)
            {
                wristItem.UpdateXProgress(value);

                wristItem.RefreshXLimitValue(limitValueArray);
            }
        }

        /// <summary>
        /// Same routing as UpdateXAxisProgress, applied to the y bar or the wrist item's y axis.
        /// </summary>
        public void UpdateYAxisProgress(float value, float[] limitValueArray)
        {
            if (y_AxisBarItem != null && offset_WristAngle.activeSelf == false)
            {
                y_AxisBarItem.UpdateProgress(value);

                y_AxisBarItem.RefreshDataLimitValue(limitValueArray);
            }
            else if (wristItem != null && offset_WristAngle.activeSelf == true)
            {
                wristItem.UpdateYProgress(value);

                wristItem.RefreshYLimitValue(limitValueArray);
            }
        }

        /// <summary>
        /// Same routing as UpdateXAxisProgress, applied to the z bar or the wrist item's z axis.
        /// For type 10 the hidden z bar still receives updates.
        /// </summary>
        public void UpdateZAxisProgress(float value, float[] limitValueArray)
        {
            if (z_AxisBarItem != null && offset_WristAngle.activeSelf == false)
            {
                z_AxisBarItem.UpdateProgress(value);

                z_AxisBarItem.RefreshDataLimitValue(limitValueArray);
            }
            else if (wristItem != null && offset_WristAngle.activeSelf == true)
            {
                wristItem.UpdateZProgress(value);

                wristItem.RefreshZLimitValue(limitValueArray);
            }
        }

        /// <summary>
        /// Resets every gauge that is present, whichever panel is active. Panel visibility and the
        /// bar ranges are left as they are.
        /// </summary>
        public void Clear()
        {
            if (x_AxisBarItem != null)
            {
                x_AxisBarItem.Clear();
            }

            if (y_AxisBarItem != null)
            {
                y_AxisBarItem.Clear();
            }

            if (z_AxisBarItem != null)
            {
                z_AxisBarItem.Clear();
            }

            if(wristItem != null)
            {
                wristItem.Clear();
            }
        }
    }
}
