/*
 * Draws a two-sided gauge for either the TwoDirection or the ThreeRange layout of an
 * MT_Data_TestGaugeIndex, where the left half shows negative readings and the right half zero or
 * positive ones. initUI resets every slider and label for the layout, or blanks all of them when
 * data is null. ShowGaugeInfo fills the max bars from a gauge object's left and right values. The
 * UpdateValue overloads move the current-value bar from a hit or from a gauge object's
 * tempCalValue. All methods read the data stored by initUI, so it must be called before the
 * others, and clear simply calls it again.
 */
using UnityEngine;
using System;
using zalroVex.Data;
using zalroVex.Calculate;
using zalroVex.Utls;
using UnityEngine.UI;
using zalroVex.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    public class TestGaugeSlider : BaseGaugeSlider
    {
        #region UI
        /// <summary>蓝色Slider 最大速度 (反手)</summary>
        public Slider LeftMaxFrontSlider;

        /// <summary>红色Slider 最大速度 (反手)</summary>
        public Slider LeftMaxBackSlider;

        /// <summary>蓝色Slider 最大速度 (正手)</summary>
        public Slider RightMaxFrontSlider;

        /// <summary>红色Slider 最大速度(正手)</summary>
        public Slider RightMaxBackSlider;

        /// <summary>蓝色Slider 中心范围(反手)</summary>
        public Slider LeftCenterRangeFrontSlider;

        /// <summary>红色Slider 中心范围(反手)</summary>
        public Slider LeftCenterRangeBackSlider;

        /// <summary>蓝色Slider 中心范围(正手)</summary>
        public Slider RightCenterRangeFrontSlider;

        /// <summary>红色Slider 中心范围(正手)</summary>
        public Slider RightCenterRangeBackSlider;

        /// <summary>速度显示(反手)</summary>
        public Text LeftCurLabel;

        /// <summary>速度显示(正手)</summary>
        public Text RightCurLabel;

        /// <summary>正右速度slider</summary>
        public Slider LeftCurSlider;

        /// <summary>正左速度slider</summary>
        public Slider RightCurSlider;

        /// <summary>显示标题(最大速度)</summary>
        public Text TitleLabel;

        /// <summary>显示标题(范围)</summary>
        public Text TitleLabel2;

        /// <summary>左边的标签说明</summary>
        public Text LeftMaxLabel;

        /// <summary>右边的标签说明</summary>
        public Text RightMaxLabel;

        /// <summary>右边的Value值</summary>
        public Text initValueLabel;

        /// <summary>范围符号Group</summary>
        public GameObject RangeSignObjs;

        /// <summary>左边的Lablebel</summary>
        public Text LeftRangeLabel;

        /// <summary>中间的Lablebel</summary>
        public Text CenterRangeLabel;

        /// <summary>右边的Lablebel</summary>
        public Text RightRangeLabel;

        #endregion

        /// <summary>
        /// The isFirstPeople flag is ignored here; this slider does not look up a player.
        /// </summary>
        public override void initUI(MT_Data_TestGaugeIndex data, bool isFirstPeople)
        {
            initUI(data);
        }

        public void initUI(MT_Data_TestGaugeIndex data)
        {
            this.data = data;

            if (data != null)
            {
                // Any ChangeType other than TwoDirection or ThreeRange, including
                // ThreeRangePositive, leaves every widget as it was.
                if (data.ChangeType == (int)TestGaugeSliderType.TwoDirection)//双方向上下
                {
                    TitleLabel.text = data.Title;
                    TitleLabel2.text = string.Empty;

                    // In the two-direction layout the max bars start empty, and each max label
                    // shows its side name, a space, 0 and then the unit symbol.
                    LeftMaxFrontSlider.value = 0;
                    LeftMaxBackSlider.value = 0;

                    RightMaxFrontSlider.value = 0;
                    RightMaxBackSlider.value = 0;

                    LeftMaxLabel.text = string.Format("{0} {1:0}", data.ChangeLeftName, 0) + data.Unitsymbol;
                    RightMaxLabel.text = string.Format("{0} {1:0}", data.ChangeRightName, 0) + data.Unitsymbol;
                    initValueLabel.text = "0";

                    LeftCurSlider.value = 0;
                    RightCurSlider.value = 0;

                    LeftCurLabel.text = string.Empty;
                    RightCurLabel.text = string.Empty;

                    // Centre-range bars and range labels are not used in this layout, so they are
                    // zeroed and the range sign group is hidden.
                    LeftCenterRangeFrontSlider.value = 0;
                    LeftCenterRangeBackSlider.value = 0;

                    RightCenterRangeFrontSlider.value = 0;
                    RightCenterRangeBackSlider.value = 0;

                    LeftRangeLabel.text = string.Empty;
                    CenterRangeLabel.text = string.Empty;
                    RightRangeLabel.text = string.Empty;
                    RangeSignObjs.gameObject.SetActive(false);
                }
                else if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    // The three-range layout shows its title in TitleLabel2, fills the max bars to
                    // 1 and scales the centre markers against Max alone. For example, with
                    // CenterRange [-20, 30] and Max 60, the left markers sit at 20/60 ≈ 0.33 and
                    // the right ones at 0.5.
                    RangeSignObjs.gameObject.SetActive(true);

                    TitleLabel.text = string.Empty;
                    TitleLabel2.text = data.Title;

                    LeftMaxFrontSlider.value = 1;
                    LeftMaxBackSlider.value = 1;

                    RightMaxFrontSlider.value = 1;
                    RightMaxBackSlider.value = 1;

                    LeftMaxLabel.text = string.Empty;
                    RightMaxLabel.text = string.Empty;
                    initValueLabel.text = string.Empty;

                    LeftCurSlider.value = 0;
                    RightCurSlider.value = 0;

                    LeftCurLabel.text = string.Empty;
                    RightCurLabel.text = string.Empty;

                    LeftCenterRangeFrontSlider.value = Mathf.Abs(data.CenterRange[0]) / data.Max;
                    LeftCenterRangeBackSlider.value = Mathf.Abs(data.CenterRange[0]) / data.Max;

                    RightCenterRangeFrontSlider.value = Mathf.Abs(data.CenterRange[1]) / data.Max;
                    RightCenterRangeBackSlider.value = Mathf.Abs(data.CenterRange[1]) / data.Max;

                    LeftRangeLabel.text = data.ChangeLeftName;
                    CenterRangeLabel.text = data.CenterName;
                    RightRangeLabel.text = data.ChangeRightName;
                }
            }
            else
            {
                // With no data every widget is blanked; RangeSignObjs and TitleLabel2 are not
                // touched on this path.
                TitleLabel.text = string.Empty;

                LeftMaxFrontSlider.value = 0;
                LeftMaxBackSlider.value = 0;

                RightMaxFrontSlider.value = 0;
                RightMaxBackSlider.value = 0;

                LeftMaxLabel.text = string.Empty;
                RightMaxLabel.text = string.Empty;

                initValueLabel.text = string.Empty;

                LeftCurSlider.value = 0;
                RightCurSlider.value = 0;

                LeftCurLabel.text = string.Empty;
                RightCurLabel.text = string.Empty;

                LeftCenterRangeFrontSlider.value = 0;
                LeftCenterRangeBackSlider.value = 0;

                RightCenterRangeFrontSlider.value = 0;
                RightCenterRangeBackSlider.value = 0;

                LeftRangeLabel.text = string.Empty;
                CenterRangeLabel.text = string.Empty;
                RightRangeLabel.text = string.Empty;
            }
        }

        public override void ShowGaugeInfo(TestGaugeObject _testGaugeObject)
        {
            // Nothing is shown when no object is given.
            if (_testGaugeObject == null)
            {
                return;
            }

            // The object is kept so TestGaugeItem can show it again on a hit's first frame.
            testGaugeObject = _testGaugeObject;
            float left = _testGaugeObject.leftValue;
            float right = _testGaugeObject.rightValue;
            float start = _testGaugeObject.startValue;

            // Only the two-direction layout reacts, and the bars are scaled by the full range Max
            // - Min. With Min -100, Max 100 and left -30, the left bars go to 30/200 = 0.15. The
            // right value is divided without Abs, so a negative right value gives a negative
            // ratio, which the Slider clamps to its minimum.
            if (data.ChangeType == (int)TestGaugeSliderType.TwoDirection)//双方向上下
            {
                LeftMaxLabel.text = UIUtils.ScreenValueSymbol(left, data);
                RightMaxLabel.text = UIUtils.ScreenValueSymbol(right, data);

                LeftMaxFrontSlider.value = Mathf.Abs(left) / (data.Max - data.Min);
                LeftMaxBackSlider.value = Mathf.Abs(left) / (data.Max - data.Min);

                RightMaxFrontSlider.value = right / (data.Max - data.Min);
                RightMaxBackSlider.value = right / (data.Max - data.Min);

                // Showing new maxima also resets the current bars; the right label is set to "0"
                // while the left one is blanked.
                LeftCurSlider.value = 0;
                LeftCurLabel.text = string.Empty;

                RightCurSlider.value = 0;
                RightCurLabel.text = "0";
            }
        }

        /// <summary>
        /// 清空slider
        /// </summary>
        public override void clear()
        {
            // Resetting reuses initUI with the stored data, so the layout is rebuilt for the same
            // ChangeType.
            initUI(data);
        }

        public override void clearPart()
        {

        }

        public override void UpdateValue(HitData _hitData)
        {
            if (_hitData != null)
            {
                // The reading is computed from the hit with no user info passed, whereas
                // ThreeRangeGaugeSlider passes its player's swing info.
                float val = TestCalculate.GetTestGauge((TestGaugeType)data.Type, _hitData, null);

                if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    // In the three-range layout, the range name from ScreenValueRangeStr is
                    // appended to the title after a colon.
                    TitleLabel.text = data.Title + ":" + UIUtils.ScreenValueRangeStr(val, data);
                }

                // The sign picks the side: a negative reading fills only the left slider and a
                // zero or positive one only the right, and the other side is cleared. A three-range
                // half is full at Max, as its centre markers are.
                float span = data.ChangeType == (int)TestGaugeSliderType.ThreeRange ? data.Max : data.Max - data.Min;
                if (val < 0)
                {
                    RightCurSlider.value = 0;
                    RightCurLabel.text = string.Empty;

                    // Worked example for two-direction with Min -100 and Max 100: val -45 gives
                    // 45/200 = 0.225 and the label "45". For three-range with Max 60, val 30 gives
                    // 0.5. The {0:0} format rounds the magnitude to a whole number.
                    LeftCurSlider.value = Mathf.Abs(val) / span;
                    LeftCurLabel.text = string.Format("{0:0}", Mathf.Abs(val));
                }
                else
                {
                    LeftCurSlider.value = 0;
                    LeftCurLabel.text = string.Empty;

                    RightCurSlider.value = Mathf.Abs(val) / span;
                    RightCurLabel.text = string.Format("{0:0}", Mathf.Abs(val));
                }
            }
            else
            {
                LogManager.Instance.error("Hit Data is null.");
            }
        }

        public override void UpdateValue(TestGaugeObject _testGaugeObject)
        {
            if (_testGaugeObject != null)
            {
                // tempCalValue is treated as the current reading, while left and right are the max
                // values, as in ShowGaugeInfo.
                float left = _testGaugeObject.leftValue;
                float right = _testGaugeObject.rightValue;
                float start = _testGaugeObject.startValue;
                float tempVal = _testGaugeObject.tempCalValue;

                if (data.ChangeType == (int)TestGaugeSliderType.TwoDirection)//双方向上下
                {
                    // This is the same max-bar refresh as ShowGaugeInfo, so a stream of gauge
                    // objects keeps the max bars current without a separate ShowGaugeInfo call.
                    LeftMaxLabel.text = UIUtils.ScreenValueSymbol(left, data);
                    RightMaxLabel.text = UIUtils.ScreenValueSymbol(right, data);

                    LeftMaxFrontSlider.value = Mathf.Abs(left) / (data.Max - data.Min);
                    LeftMaxBackSlider.value = Mathf.Abs(left) / (data.Max - data.Min);

                    RightMaxFrontSlider.value = right / (data.Max - data.Min);
                    RightMaxBackSlider.value = right / (data.Max - data.Min);
                }
                else if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    // Unlike initUI, which puts the three-range title in TitleLabel2, the live
                    // reading is written to TitleLabel.
                    TitleLabel.text = data.Title + ":" + UIUtils.ScreenValueRangeStr(tempVal, data);
                }

                // The side split and span are the same as in the HitData overload; a zero
                // tempCalValue lands on the right side with an empty bar and the label "0".
                float span = data.ChangeType == (int)TestGaugeSliderType.ThreeRange ? data.Max : data.Max - data.Min;
                if (tempVal < 0)//当前的速度显示
                {
                    RightCurSlider.value = 0;
                    RightCurLabel.text = string.Empty;

                    LeftCurSlider.value = Mathf.Abs(tempVal) / span;
                    LeftCurLabel.text = string.Format("{0:0}", Mathf.Abs(tempVal));
                }
                else
                {
                    LeftCurSlider.value = 0;
                    LeftCurLabel.text = string.Empty;

                    RightCurSlider.value = Mathf.Abs(tempVal) / span;
                    RightCurLabel.text = string.Format("{0:0}", Mathf.Abs(tempVal));
                }
            }
            else
            {
                LogManager.Instance.error("TestGaugeObject is null.");
            }
        }

    }
}
