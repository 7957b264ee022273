/*
 * Static lookup helpers that turn a graph layout type (GraphGridType) into concrete UI sizes, font
 * sizes and anchor offsets, plus formatters that turn signed readings into rich-text strings with
 * colored letter markers. Each layout method branches on the type and writes directly into the
 * Text, RectTransform or GridLayoutGroup it is given; a type it does not list is left untouched or
 * yields zero. GetTitleColorSpriteSize sizes a color swatch and then hands the same width to
 * SetTitleColorLabelSize, so the label starts beside the swatch. The move formatters read the
 * metric flag from Base.It.ConfigData, and the Sway/Thrust/Lift wrappers only fix the move type
 * before delegating.
 */
using Client.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class GraphCommon
    {

        /// <summary>
        /// Every branch, including the fallback, returns 3, so the result is the same for any
        /// itemType.
        /// </summary>
        public static int GetLineSize(GraphGridType itemType)
        {
            if (itemType == GraphGridType.SimpleVec)
            {
                return 3;
            }
            else if (itemType == GraphGridType.CompareVec)
            {
                return 3;
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                return 3;
            }
            else if (itemType == GraphGridType.SimpleBig)
            {
                return 3;
            }
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                return 3;
            }
            else if (itemType == GraphGridType.SimpleFull)
            {
                return 3;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// The render texture matches the RawImage's rect; localPosition gets the rect's
        /// bottom-left corner measured from the parent's bottom-left, where the axis labels anchor.
        /// </summary>
        public static Vector2 GetRenderTextureSize(GraphGridType itemType, RawImage texture, ref Vector2 localPosition)
        {
            RectTransform rt = texture.rectTransform;
            Rect rect = rt.rect;
            // rect.min is the rect's bottom-left corner relative to its pivot. For example, a
            // 200x100 rect with a centered pivot has min (-100,-50), so localPosition (10,0) gives
            // (-90,-50), and subtracting a parent min of (-150,-75) yields (60,25).
            localPosition = (Vector2)rt.localPosition + rect.min;
            RectTransform parent = rt.parent as RectTransform;
            // Without a RectTransform parent, the value stays relative to the parent's pivot.
            if (parent != null)
            {
                localPosition -= parent.rect.min;
            }
            // Width and height are rounded to whole units, so 199.6 x 100.4 becomes 200 x 100.
            return new Vector2(Mathf.Round(rect.width), Mathf.Round(rect.height));
        }

        /// <summary>
        /// MMLength is the only unit that depends on isMetri. Any type not listed here yields an
        /// empty string.
        /// </summary>
        public static string GetUnitString(GraphUnitEnum type, bool isMetri)
        {
            string _value = string.Empty;

            if (type == GraphUnitEnum.AngularVelocity)
            {
                _value = "deg/sec";
            }
            else if (type == GraphUnitEnum.Angle)
            {
                _value = "deg";
            }
            else if (type == GraphUnitEnum.MMLength)
            {
                if (!isMetri)
                {
                    _value = "in.";
                }
                else
                {
                    _value = "cm.";
                }
            }
            return _value;
        }

        // 设置y坐标轴显示的文本大小
        public static void SetAxisLabelSize(GraphGridType itemType, Text _axisLabel)
        {
            // Sets the font size and the label rect's width and height around its current anchors.
            // For example, SimpleBig gives font size 16 in a 56x37 box. A type not listed leaves
            // the label unchanged.
            if (itemType == GraphGridType.SimpleVec)
            {
                _axisLabel.fontSize = 10;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20);
            }
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                _axisLabel.fontSize = 8;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 20);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10);
            }
            else if (itemType == GraphGridType.SimpleBig)
            {
                _axisLabel.fontSize = 16;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 56);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 37);
            }
            else if (itemType == GraphGridType.SimpleFull)
            {
                _axisLabel.fontSize = 30;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);
            }
            else if (itemType == GraphGridType.CompareVec)
            {
                _axisLabel.fontSize = 16;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 45);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 37);
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                _axisLabel.fontSize = 24;
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 45);
                _axisLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 37);
            }
        }

        // 设置近似色块对应的label文本大小
        private static void SetTitleColorLabelSize(GraphGridType itemType, float imageWidth, Text _label)
        {
            RectTransform rectTrans = _label.GetComponent<RectTransform>();
            // A type not listed keeps the label's current font size, but the anchoring below still
            // applies.
            if (itemType == GraphGridType.SimpleVec)
            {
                _label.fontSize = 12;
            }
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                _label.fontSize = 10;
            }
            else if (itemType == GraphGridType.SimpleBig)
            {
                _label.fontSize = 10;
            }
            else if (itemType == GraphGridType.SimpleFull)
            {
                _label.fontSize = 25;
            }
            else if (itemType == GraphGridType.CompareVec)
            {
                _label.fontSize = 10;
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                _label.fontSize = 24;
            }

            // The label stretches across its parent, with its left edge pushed imageWidth + 5 to
            // the right. For example, a 14-wide swatch gives a 19-unit inset, so the text begins
            // just past the swatch.
            rectTrans.anchorMin = new Vector2(0, 0);
            rectTrans.anchorMax = new Vector2(1, 1);
            rectTrans.pivot = new Vector2(0, 0.5f);
            rectTrans.offsetMax = new Vector2(0, 0);
            rectTrans.offsetMin = new Vector2(imageWidth + 5, 0);
        }

        // 设置App界面近似颜色框框的大小
        public static void GetTitleColorSpriteSize(GraphGridType itemType, RectTransform rectTrans, Text _label)
        {
            // Each branch makes the swatch square and passes the same side length to
            // SetTitleColorLabelSize, so the label inset tracks the swatch. For example,
            // SimpleFull makes an 18x18 swatch and a label inset of 23. An unlisted type changes
            // neither.
            if (itemType == GraphGridType.SimpleVec)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 10);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10);
                SetTitleColorLabelSize(itemType, 10, _label);
            }
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 5);
                SetTitleColorLabelSize(itemType, 5, _label);
            }
            else if (itemType == GraphGridType.SimpleBig)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 14);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 14);
                SetTitleColorLabelSize(itemType, 14, _label);
            }
            else if (itemType == GraphGridType.SimpleFull)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 18);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 18);
                SetTitleColorLabelSize(itemType, 18, _label);
            }
            else if (itemType == GraphGridType.CompareVec)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 14);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 14);
                SetTitleColorLabelSize(itemType, 14, _label);
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 14);
                rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 14);
                SetTitleColorLabelSize(itemType, 14, _label);
            }
        }

        // 设置X轴标注文本
        public static void SetXAxisLabel(GraphGridType itemType, Text _axisLabel)
        {
            // Both anchors at (0,0) pin the label to its parent's bottom-left corner. With
            // offsetMin at zero, offsetMax becomes the label's width and height, so CompareVec
            // gives a 45x37 box with font size 14. The branches are separate if statements, but
            // each compares against a different value, so at most one applies.
            if (itemType == GraphGridType.SimpleVec)
            {
                _axisLabel.fontSize = 10;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(20, 20);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.SimpleHorizontal)
            {
                _axisLabel.fontSize = 5;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(20, 20);
                rt.offsetMin = new Vector2(0, 0);

            }
            if (itemType == GraphGridType.SimpleBig)
            {
                _axisLabel.fontSize = 16;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(56, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.SimpleFull)
            {
                _axisLabel.fontSize = 24;

                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(80, 50);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.CompareVec)
            {
                _axisLabel.fontSize = 14;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(45, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.CompareVecBig)
            {
                _axisLabel.fontSize = 16;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(45, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
        }

        // 设置Y轴标注文本
        public static void SetYAxisLabel(GraphGridType itemType, Text _axisLabel)
        {
            // Same layout scheme as SetXAxisLabel. The values differ only for SimpleVec (30x20
            // instead of 20x20), SimpleHorizontal (font 8 instead of 5) and SimpleFull (font 30
            // instead of 24).
            if (itemType == GraphGridType.SimpleVec)
            {
                _axisLabel.fontSize = 10;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(30, 20);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.SimpleHorizontal)
            {
                _axisLabel.fontSize = 8;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(20, 20);
                rt.offsetMin = new Vector2(0, 0);

            }
            if (itemType == GraphGridType.SimpleBig)
            {
                _axisLabel.fontSize = 16;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(56, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.SimpleFull)
            {
                _axisLabel.fontSize = 30;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(80, 50);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.CompareVec)
            {
                _axisLabel.fontSize = 14;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(45, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
            if (itemType == GraphGridType.CompareVecBig)
            {
                _axisLabel.fontSize = 16;
                RectTransform rt = _axisLabel.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0, 0);
                rt.anchorMin = new Vector2(0, 0);
                rt.offsetMax = new Vector2(45, 37);
                rt.offsetMin = new Vector2(0, 0);
            }
        }

        // 设置近似颜色grid parame
        public static void RefreshTitleColorGrid(GridLayoutGroup titleGrid, GraphGridType itemType, MT_Data_Graph graphData)
        {
            // Count is read before any branch, so graphData.GraphCurve must be non-null for every
            // type. The count then sets the legend cell widths below.
            int _count = graphData.GraphCurve.Count;
            RectTransform rt = titleGrid.GetComponent<RectTransform>();
            if (itemType == GraphGridType.SimpleVec)
            {
                // The grid wraps freely. More than four curves switch to narrower cells: 5 curves
                // use 97-wide cells and 4 curves use 155-wide cells.
                rt.pivot = new Vector2(0, 0.5f);
                rt.anchoredPosition = new Vector2(28, 31);
                if (graphData.GraphCurve.Count > 4)
                {
                    titleGrid.cellSize = new Vector2(97, 14);
                }
                else
                {
                    titleGrid.cellSize = new Vector2(155, 14);
                }
                titleGrid.constraint = GridLayoutGroup.Constraint.Flexible;
            }
            else if (itemType == GraphGridType.SimpleHorizontal)
            {
                rt.pivot = new Vector2(0, 0.5f);
                rt.anchoredPosition = new Vector2(16, 30);
                // This is integer arithmetic: the cell is 164 wide for zero or one curve and 82
                // for two or more. It does not shrink further as more curves are added.
                float lWidth = (88 + 76) / (_count >= 2 ? 2 : 1);
                titleGrid.cellSize = new Vector2(lWidth, 12);
                titleGrid.constraint = GridLayoutGroup.Constraint.Flexible;
            }
            else if (itemType == GraphGridType.SimpleBig)
            {
                rt.pivot = new Vector2(0, 0.5f);
                // More than four curves move the grid from x 48 to x 10 to free up width. For
                // example, 5 curves give (540-10)/5 = 106 per cell and 3 curves give (540-48)/3 =
                // 164, all in a single row.
                float tempX = 48;
                if (_count <= 4)
                {
                    tempX = 48;
                }
                else
                {
                    tempX = 10;
                }
                rt.anchoredPosition = new Vector2(tempX, 56.8f);
                float lWidth = (540 - tempX) / (_count > 1 ? _count : 1);
                titleGrid.cellSize = new Vector2(lWidth, 40);
                titleGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                titleGrid.constraintCount = 1;
            }
            else if (itemType == GraphGridType.SimpleFull)
            {
                rt.pivot = new Vector2(0, 0.5f);
                rt.anchoredPosition = new Vector2(79.2f, 92);
                // The width 1200.8 is split evenly across the curves, so 4 curves give 300.2 per
                // cell. Zero or one curve uses the full width.
                float lWidth = 1200.8f / (_count > 1 ? _count : 1);
                titleGrid.cellSize = new Vector2(lWidth, 68);
                titleGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                titleGrid.constraintCount = 1;
            }
            else if (itemType == GraphGridType.CompareVec)
            {
                rt.pivot = new Vector2(0, 0.5f);
                // Same scheme as SimpleBig with a 520 total. For example, 5 curves give (520-10)/5
                // = 102 and 2 curves give (520-48)/2 = 236.
                float tempX = 48;
                if (_count <= 4)
                {
                    tempX = 48;
                }
                else
                {
                    tempX = 10;
                }
                rt.anchoredPosition = new Vector2(tempX, 33.5f);
                float lWidth = (520 - tempX) / (_count > 1 ? _count : 1);
                titleGrid.cellSize = new Vector2(lWidth, 33);
                titleGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                titleGrid.constraintCount = 1;
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                rt.pivot = new Vector2(0, 0.5f);
                rt.anchoredPosition = new Vector2(75, 45);
                // Both operands are int, so the quotient is truncated before it becomes a float: 4
                // curves give 301, not 301.25.
                float lWidth = 1205 / (_count > 1 ? _count : 1);
                titleGrid.cellSize = new Vector2(lWidth, 46);
                titleGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                titleGrid.constraintCount = 1;
            }
        }

        // 设置显示角度数
        public static string getKeyDegreeString(float value)
        {
            // The rounded integer and the marker are joined into one string before formatting, so
            // {0:F0} leaves that string as it is. For example, 12.6 gives "13" plus a green D, and
            // -12.6 keeps its sign as "-13". A value of 0.3 rounds to 0 but still gets the marker,
            // because the test uses the raw value; exactly 0 gives "0".
            string v = string.Empty;
            if (value != 0)
            {
                v = string.Format("{0:F0}", Mathf.RoundToInt(value) + " <color=#00cc00>D</color>");
            }
            else
            {
                v = string.Format("{0:F0}", Mathf.RoundToInt(value));
            }
            return v;
        }
        // 显示肩倾T(黄)/A（绿）
        public static string getKeySideTiltdString(float value)
        {
            // The sign picks the marker and the magnitude is printed with no decimals. For
            // example, -12.6 gives "13" with a green A, 4.2 gives "4" with a yellow T, and 0 gives
            // plain "0".
            float v = Mathf.Abs(value);
            string result = "0";
            if (value < 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#00cc00>A</color>";
            }
            else if (value > 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#ffff00>T</color>";
            }
            else
            {
                result = string.Format("{0:F0}", v);
            }
            return result;
        }

        // 显示骨倾 B(绿色 表示负值)/F（黄色 表示正值）
        public static string getKeyForwardTiltString(float value)
        {
            // Here the negative marker B is yellow and the positive marker F is green, so -3.4
            // gives "3" with a yellow B.
            float v = Mathf.Abs(value);
            string result = "0";
            if (value < 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#ffff00>B</color>";
            }
            else if (value > 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#00cc00>F</color>";
            }
            else
            {
                result = string.Format("{0:F0}", v);
            }
            return result;
        }

        // 头部偏转 C(绿色 表示负值)/O（黄色 表示正值）
        public static string getKeyTurnString(float value)
        {
            // A negative value gets a green C and a positive value a yellow O, so 7.8 gives "8"
            // with a yellow O.
            float v = Mathf.Abs(value);
            string result = "0";
            if (value < 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#00cc00>C</color>";
            }
            else if (value > 0)
            {
                result = string.Format("{0:F0}", v) + " <color=#FFff00>O</color>";
            }
            else
            {
                result = string.Format("{0:F0}", v);
            }
            return result;
        }

        public static string getSpineTurnString(float value)
        {
            // The sign is dropped and no marker is added, so -7.6 and 7.6 both give "8 Degrees".
            float v = Mathf.Abs(value);
            string result = "0";
            result = string.Format("{0:F0}", v) + " Degrees";
            return result;
        }

        /// <summary>
        /// These three wrappers only fix the move type passed to getKeyMoveString.
        /// </summary>
        public static string getKeyMoveStringSway(float value)
        {
            return getKeyMoveString(value, SkeleMoveType.Sway);
        }

        public static string getKeyMoveStringThrust(float value)
        {
            return getKeyMoveString(value, SkeleMoveType.Thrust);
        }

        public static string getKeyMoveStringLift(float value)
        {
            return getKeyMoveString(value, SkeleMoveType.Lift);
        }
        public static string getKeyMoveString(float value, SkeleMoveType moveType)
        {
            // One decimal place is kept. For example, -1.26 with Sway gives "1.3" with a green A,
            // and 0.04 with Lift gives "0.0" with a yellow U. Thrust uses a yellow B when negative
            // and a green F when positive.
            float v = Mathf.Abs(value);
            string result = "0";
            // For a nonzero value with a move type other than Sway, Thrust or Lift, the result
            // stays the initial "0".
            if (value < 0)
            {
                if (moveType == SkeleMoveType.Sway)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>A</color>";
                }
                if (moveType == SkeleMoveType.Thrust)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>B</color>";
                }
                if (moveType == SkeleMoveType.Lift)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>D</color>";
                }
            }
            else if (value > 0)
            {
                if (moveType == SkeleMoveType.Sway)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>T</color>";
                }
                if (moveType == SkeleMoveType.Thrust)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>F</color>";
                }
                if (moveType == SkeleMoveType.Lift)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>U</color>";
                }
            }
            else
            {
                result = string.Format("{0:F1}", v);
            }
            return result;
        }

        /// <summary>
        /// These three wrappers only fix the move type passed to getKeyMoveStringThreshold.
        /// </summary>
        public static string getKeyMoveStringSwayThreshold(float value)
        {
            return getKeyMoveStringThreshold(value, SkeleMoveType.Sway);
        }

        public static string getKeyMoveStringThrustThreshold(float value)
        {
            return getKeyMoveStringThreshold(value, SkeleMoveType.Thrust);
        }

        public static string getKeyMoveStringLiftThreshold(float value)
        {
            return getKeyMoveStringThreshold(value, SkeleMoveType.Lift);
        }

        public static string getKeyMoveStringThreshold(float value, SkeleMoveType moveType)
        {
            // With the metric flag set, the value is multiplied by 2.54 before formatting, so 2.0
            // becomes 5.08 and prints "5.1". Otherwise the value is shown unscaled.
            if (Base.It.ConfigData.isMetricUnit)
            {
                value = value * 2.54f;
            }
            float v = Mathf.Abs(value);
            string result = "0";
            // Unlike getKeyMoveString, every negative marker here is green and every positive one
            // yellow, so Thrust shows a green B and a yellow F.
            if (value < 0)
            {
                if (moveType == SkeleMoveType.Sway)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>A</color>";
                }
                if (moveType == SkeleMoveType.Thrust)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>B</color>";
                }
                if (moveType == SkeleMoveType.Lift)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#00cc00>D</color>";
                }
            }
            else if (value > 0)
            {
                if (moveType == SkeleMoveType.Sway)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>T</color>";
                }
                if (moveType == SkeleMoveType.Thrust)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>F</color>";
                }
                if (moveType == SkeleMoveType.Lift)
                {
                    result = string.Format("{0:F1}", v) + (Base.It.ConfigData.isMetricUnit ? string.Empty : string.Empty) + " <color=#ffff00>U</color>";
                }
            }
            else
            {
                result = string.Format("{0:F1}", v);
            }
            return result;
        }

        // three graph axis bar
        public static Vector2 GetThreeAxisBarSize(GraphGridType _itemType, bool isY)
        {
            Vector2 _size = Vector2.zero;

            // The Y bar's height loses the title height, while the X bar keeps the full height.
            // For example, SimpleVec gives (150, 20) for Y and (212, 60) for X, and
            // SimpleHorizontal gives (80, 10) for Y. An unlisted type returns Vector2.zero.
            float titleHeight = GetThreeAxisBarTitleHeight(_itemType);
            if (_itemType == GraphGridType.SimpleVec)
            {
                return new Vector2(isY ? 150 : 212, isY ? 60 - titleHeight : 60);
            }
            else if (_itemType == GraphGridType.SimpleHorizontal)
            {
                return new Vector2(isY ? 80 : 100, isY ? 30 - titleHeight : 30);
            }
            else if (_itemType == GraphGridType.SimpleBig)
            {
                return new Vector2(isY ? 273 : 323, isY ? 86 - titleHeight : 86);
            }
            else if (_itemType == GraphGridType.SimpleFull)
            {
                return new Vector2(isY ? 540 : 970, isY ? 110 - titleHeight : 110);
            }
            else if (_itemType == GraphGridType.CompareVec)
            {
                return new Vector2(isY ? 190 : 323, isY ? 70 - titleHeight : 70);
            }
            else if (_itemType == GraphGridType.CompareVecBig)
            {
                return new Vector2(isY ? 227 : 970, isY ? 86 - titleHeight : 86);
            }

            return _size;
        }

        // three graph axis bar title height

        public static float GetThreeAxisBarTitleHeight(GraphGridType _itemType)
        {
            // Only SimpleHorizontal differs, with 20; every other type, listed or not, gets 40.
            if (_itemType == GraphGridType.SimpleVec)
            {
                return 40;
            }
            else if (_itemType == GraphGridType.SimpleHorizontal)
            {
                return 20;
            }
            else if (_itemType == GraphGridType.SimpleBig)
            {
                return 40;
            }
            else if (_itemType == GraphGridType.SimpleFull)
            {
                return 40;
            }
            else if (_itemType == GraphGridType.CompareVec)
            {
                return 40;
            }
            else if (_itemType == GraphGridType.CompareVecBig)
            {
                return 40;
            }

            return 40;
        }

        public static int GetThreeAxisBarTextSize(GraphGridType _itemType)
        {
            // An unlisted type returns 0. The values match GetThreeAxisBarCenterImageWidth except
            // for SimpleHorizontal, where the text size is 8 and the image width is 10.
            int _value = 0;

            if (_itemType == GraphGridType.SimpleVec)
            {
                _value = 14;
            }
            else if (_itemType == GraphGridType.SimpleHorizontal)
            {
                _value = 8;
            }
            else if (_itemType == GraphGridType.SimpleBig)
            {
                _value = 18;
            }
            else if (_itemType == GraphGridType.SimpleFull)
            {
                _value = 25;
            }
            else if (_itemType == GraphGridType.CompareVec)
            {
                _value = 18;
            }
            else if (_itemType == GraphGridType.CompareVecBig)
            {
                _value = 25;
            }

            return _value;
        }

        // three graph axis bar center image width
        public static int GetThreeAxisBarCenterImageWidth(GraphGridType _itemType)
        {
            // An unlisted type returns 0.
            int _value = 0;

            if (_itemType == GraphGridType.SimpleVec)
            {
                _value = 14;
            }
            else if (_itemType == GraphGridType.SimpleHorizontal)
            {
                _value = 10;
            }
            else if (_itemType == GraphGridType.SimpleBig)
            {
                _value = 18;
            }
            else if (_itemType == GraphGridType.SimpleFull)
            {
                _value = 25;
            }
            else if (_itemType == GraphGridType.CompareVec)
            {
                _value = 18;
            }
            else if (_itemType == GraphGridType.CompareVecBig)
            {
                _value = 25;
            }

            return _value;
        }

        /// <summary>
        /// The offsets grow in size with the layout, from -21 for SimpleHorizontal to -60 for
        /// SimpleFull and CompareVecBig. An unlisted type gets 0.
        /// </summary>
        public static int GetYThreeAxisBarXposition(GraphGridType _itemType)
        {
            // left right
            int _xValue = 0;

            if (_itemType == GraphGridType.SimpleVec)
            {
                _xValue = -35;
            }
            else if (_itemType == GraphGridType.SimpleHorizontal)
            {
                _xValue = -21;
            }
            else if (_itemType == GraphGridType.SimpleBig)
            {
                _xValue = -48;
            }
            else if (_itemType == GraphGridType.SimpleFull)
            {
                _xValue = -60;
            }
            else if (_itemType == GraphGridType.CompareVec)
            {
                _xValue = -48;
            }
            else if (_itemType == GraphGridType.CompareVecBig)
            {
                _xValue = -60;
            }

            return _xValue;
        }
    }
}
