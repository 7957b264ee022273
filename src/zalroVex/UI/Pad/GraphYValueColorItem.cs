/*
 * Shows one legend entry for a curve: a color swatch, optional side overlays and a title-value
 * label. init stores the curve data and colors from GraphUtils.GetCurveColor, using a fixed
 * default when data is null. RefeashValue then rewrites the label using data.Index to choose the
 * format.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Graph;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 曲线图下方显示曲线中心点的Item
    /// </summary>
    public class GraphYValueColorItem : MonoBehaviour
    {
        //代表图标的sprite
        public Image colorSprite;
        //文字
        public Text valueLabel;
        public Image LeftOverlay;
        public Image RightOverlay;


        public MT_Data_GraphCurve data;
        public void init(int index, MT_Data_GraphCurve _data)
        {
            data = _data;
            if (colorSprite != null)
            {
                //设置背景颜色
                Color _color = new Color(255 / 255f, 142f / 255f, 59f / 255f, 1);
                // The overlays are colored only inside the colorSprite check, so they keep their
                // old color when colorSprite is unassigned.
                if (_data != null)
                {
                    _color = GraphUtils.GetCurveColor(_data.Color);
                }
                colorSprite.color = _color;
                if (LeftOverlay != null)
                {
                    LeftOverlay.color = _color;
                }
                if (RightOverlay != null)
                {
                    RightOverlay.color = _color;
                }
            }
            if (valueLabel != null)
            {
                valueLabel.text = _data.Title + ": 0";
            }
        }

        public void RefeashValue(float value)
        {
            // For indices 61 to 63, the sign of the value picks the word and the magnitude is
            // shown rounded. For example, index 61 with -12.6 reads "Pronation: 13", and 0 counts
            // as positive.
            if(data.Index == 61)
            {
                valueLabel.text = string.Format("{0}: {1:F0}", value >= 0 ? "Supination" : "Pronation", Mathf.Abs(value));
            }
            else if (data.Index == 62)
            {
                valueLabel.text = string.Format("{0}: {1:F0}", value >= 0 ? "Ulnar Dev." : "Radial Dev.", Mathf.Abs(value));
            }
            else if (data.Index == 63)
            {
                valueLabel.text = string.Format("{0}: {1:F0}", value >= 0 ? "Flexion" : "Extension", Mathf.Abs(value));
            }
            else if(data.Index == 19 || 
                data.Index == 21 || 
                data.Index == 22 || 
                data.Index == 23 ||
                data.Index == 24 || 
                data.Index == 25 ||

                data.Index == 54 || 
                data.Index == 55 || 
                data.Index == 56
                )

            {
                // The listed indices keep one decimal, so 3.27 shows as "Title: 3.3". Any other
                // index is rounded to a whole number.
                valueLabel.text = string.Format("{0}: {1:F1}", data.Title, value);

            }
            else
            {
                valueLabel.text = string.Format("{0}: {1:F0}", data.Title, value);

            }
        }

        public void RefeashValue(float value, string format)
        {
            if (valueLabel != null)
            {
                // Uses the caller's numeric format string, and unlike the other overload puts no
                // space after the colon.
                valueLabel.text = data.Title + ":" + value.ToString(format);
            }
        }
    }
}
