/*
 * Draws a three-range gauge in which each half of the bar is split into an inner third for
 * readings inside CenterRange and an outer two-thirds for readings beyond LeftRange[1] or
 * RightRange[0]. initUI binds the slider to one of the first two players, dims the centre markers
 * and clears the bars. ShowGaugeInfo and UpdateValue(TestGaugeObject) fill the max bars and
 * restore full alpha. Both UpdateValue overloads map the current reading onto the left or right
 * current bar. After each change, the matching Image arrays are shown or hidden depending on
 * whether their slider is at zero.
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
    public class ThreeRangeGaugeSlider : BaseGaugeSlider
    {
        /// <summary>
        /// 测试项
        /// </summary>
        public MT_Data_TestGaugeIndex data;
        /// <summary>
        /// 展示数据-已显示
        /// </summary>
        public TestGaugeObject testGaugeObject;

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

        /// <summary>显示标题</summary>
        public Text TitleLabel;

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
        /// Set by initUI and reused by clear, so a reset keeps the same player.
        /// </summary>
        public bool isFirstPeople;
        /// <summary>
        /// The player whose CurrentSwingUserInfo feeds the calculation in UpdateValue(HitData).
        /// </summary>
        public People people;

        /// <summary>
        /// Images toggled together with the matching slider: all are shown when the slider value is
        /// non-zero and all are hidden when it is zero.
        /// </summary>
        public Image[] leftMaxSliderItems;
        public Image[] rightMaxSliderItems;
        public Image[] leftCurItems;
        public Image[] rightCurItems;

        public override void initUI(MT_Data_TestGaugeIndex data, bool isFirstPeople)
        {
            this.data = data;

            this.isFirstPeople = isFirstPeople;
            // true selects index 0 of G_PeopleList and false selects index 1, so the list must
            // hold at least two players for the second-person case.
            if (isFirstPeople)
            {
                people = PeopleMag.Instance.G_PeopleList[0];
            }
            else
            {
                people = PeopleMag.Instance.G_PeopleList[1];
            }
            if (data != null)
            {
                // Only the ThreeRange type is laid out; for data of any other ChangeType, only
                // data, isFirstPeople and people are updated.
                if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    RangeSignObjs.gameObject.SetActive(true);

                    TitleLabel.text = data.Title;

                    LeftMaxFrontSlider.value = 0f;
                    LeftMaxBackSlider.value = 0f;

                    RightMaxFrontSlider.value = 0f;
                    RightMaxBackSlider.value = 0f;

                    LeftCurSlider.value = 0;
                    RightCurSlider.value = 0;

                    LeftCurLabel.text = string.Empty;
                    RightCurLabel.text = string.Empty;

                    // The centre markers are fixed at one third, the boundary between the inner
                    // and outer parts of each half, and are drawn at 0.8 alpha until a gauge
                    // object arrives.
                    LeftCenterRangeFrontSlider.value = 0.33333334f;
                    SetSliderAlpha(LeftCenterRangeFrontSlider, 0.8f);
                    LeftCenterRangeBackSlider.value = 0.33333334f;
                    SetSliderAlpha(LeftCenterRangeBackSlider, 0.8f);

                    RightCenterRangeFrontSlider.value = 0.33333334f;
                    SetSliderAlpha(RightCenterRangeFrontSlider, 0.8f);
                    RightCenterRangeBackSlider.value = 0.33333334f;
                    SetSliderAlpha(RightCenterRangeBackSlider, 0.8f);

                    LeftRangeLabel.text = data.ChangeLeftName;
                    CenterRangeLabel.text = data.CenterName;
                    RightRangeLabel.text = data.ChangeRightName;
                    // This runs after the slider values are set so the item images follow them;
                    // all bars are 0 here, so every image is hidden.
                    ChangeSliderItemActive(leftMaxSliderItems, LeftMaxFrontSlider.value);
                    ChangeSliderItemActive(rightMaxSliderItems, RightMaxFrontSlider.value);
                    ChangeSliderItemActive(leftCurItems, LeftCurSlider.value);
                    ChangeSliderItemActive(rightCurItems, RightCurSlider.value);
                }
            }
            else
            {
                // Without data everything is cleared and the images are hidden; RangeSignObjs and
                // the fill alphas keep their previous state.
                TitleLabel.text = string.Empty;

                LeftMaxFrontSlider.value = 0;
                LeftMaxBackSlider.value = 0;

                RightMaxFrontSlider.value = 0;
                RightMaxBackSlider.value = 0;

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

                ChangeSliderItemActive(leftMaxSliderItems, LeftMaxFrontSlider.value);
                ChangeSliderItemActive(rightMaxSliderItems, RightMaxFrontSlider.value);
                ChangeSliderItemActive(leftCurItems, LeftCurSlider.value);
                ChangeSliderItemActive(rightCurItems, RightCurSlider.value);
            }
        }

        public override void ShowGaugeInfo(TestGaugeObject _testGaugeObject)
        {
            // Checks the argument, so nothing is shown when no gauge object is passed.
            if (_testGaugeObject == null)
            {
                return;
            }

            // Stored so a later first-frame update can show it again. The left, right and start
            // values are read, but every max bar is set to 1 and the centre fills go to full alpha
            // whatever those values hold.
            testGaugeObject = _testGaugeObject;
            float left = _testGaugeObject.leftValue;
            float right = _testGaugeObject.rightValue;
            float start = _testGaugeObject.startValue;

            SetSliderAlpha(LeftCenterRangeFrontSlider, 1f);
            SetSliderAlpha(LeftCenterRangeBackSlider, 1f);
            SetSliderAlpha(RightCenterRangeFrontSlider, 1f);
            SetSliderAlpha(RightCenterRangeBackSlider, 1f);
            LeftMaxFrontSlider.value = 1f;
            LeftMaxBackSlider.value = 1f;

            RightMaxFrontSlider.value = 1f;
            RightMaxBackSlider.value = 1f;
            ChangeSliderItemActive(leftMaxSliderItems, LeftMaxFrontSlider.value);
            ChangeSliderItemActive(rightMaxSliderItems, RightMaxFrontSlider.value);
        }

        /// <summary>
        /// 清空slider
        /// </summary>
        public override void clear()
        {
            // Rebuilds with the stored data and the same player flag, which also dims the centre
            // markers again.
            initUI(data, isFirstPeople);
        }

        public override void clearPart()
        {
            // Only the current bars and labels are reset. The max bars, the centre markers and the
            // current item images are left alone, so the images keep their state until the next
            // UpdateValue.
            LeftCurSlider.value = 0;
            RightCurSlider.value = 0;

            LeftCurLabel.text = string.Empty;
            RightCurLabel.text = string.Empty;
        }

        public override void UpdateValue(HitData _hitData)
        {
            if (_hitData != null)
            {
                // The reading depends on the bound player's swing info, so initUI must have set
                // people first.
                float val = TestCalculate.GetTestGauge((TestGaugeType)data.Type, _hitData, people.CurrentSwingUserInfo);//计算的当前值

                if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    TitleLabel.text = data.Title + ": " + UIUtils.ScreenValueRangeStr(val, data);
                }

                //当前的速度显示
                float cssVal = 0;
                // The reading is mapped onto one half: beyond the range boundary the bar runs from
                // 1/3 to 1, and inside the centre range from 0 to 1/3. With LeftRange [-80, -20]
                // and CenterRange [-20, 30], val -50 gives 1/3 + 2/3 × (-30/-60) = 0.667, and val
                // -10 gives 1/3 × (-10/-20) ≈ 0.167. A reading that falls in neither branch keeps
                // cssVal at 0.
                if (val < 0)
                {

                    if (val < data.LeftRange[1])//滑动到两端-左端
                    {
                        cssVal = 0.33333334f + 0.6666667f * Mathf.Abs((val - data.LeftRange[1]) / (data.LeftRange[0] - data.LeftRange[1]));
                    }
                    else if (val >= data.CenterRange[0] && val < 0)//中间范围反手
                    {
                        cssVal = 0.33333334f * val / data.CenterRange[0];
                    }

                    RightCurSlider.value = 0;
                    RightCurLabel.text = string.Empty;

                    LeftCurSlider.value = cssVal;
                    // The numeric labels stay empty in this gauge; the position is shown only by
                    // the bar and the title text.
                    LeftCurLabel.text = string.Empty;
                }
                else
                {

                    // The right side mirrors the left. With RightRange [30, 90] and CenterRange[1]
                    // 30, val 60 gives 1/3 + 2/3 × 30/60 = 0.667 and val 15 gives 1/6. A reading
                    // past RightRange[1] yields more than 1, which the Slider clamps.
                    if (val > data.RightRange[0])//滑动到两端
                    {
                        cssVal = 0.33333334f + 0.6666667f * Mathf.Abs((val - data.RightRange[0]) / (data.RightRange[1] - data.RightRange[0]));
                    }
                    else if (val <= data.CenterRange[1] && val >= 0)//中间范围正手
                    {
                        cssVal = 0.33333334f * val / data.CenterRange[1];
                    }

                    LeftCurSlider.value = 0;
                    LeftCurLabel.text = string.Empty;

                    RightCurSlider.value = cssVal;
                    RightCurLabel.text = string.Empty;
                }
                // Only the current-bar images are refreshed here; the max-bar images keep the
                // state set by ShowGaugeInfo or initUI.
                ChangeSliderItemActive(leftCurItems, LeftCurSlider.value);
                ChangeSliderItemActive(rightCurItems, RightCurSlider.value);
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
                float left = _testGaugeObject.leftValue;
                float right = _testGaugeObject.rightValue;
                float start = _testGaugeObject.startValue;
                float tempVal = _testGaugeObject.tempCalValue;

                // For a three-range item, each update repeats what ShowGaugeInfo does, filling the
                // max bars and restoring alpha, and writes the reading's range name into the
                // title.
                if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)//三段范围
                {
                    SetSliderAlpha(LeftCenterRangeFrontSlider, 1f);
                    SetSliderAlpha(LeftCenterRangeBackSlider, 1f);
                    SetSliderAlpha(RightCenterRangeFrontSlider, 1f);
                    SetSliderAlpha(RightCenterRangeBackSlider, 1f);
                    LeftMaxFrontSlider.value = 1f;
                    LeftMaxBackSlider.value = 1f;

                    RightMaxFrontSlider.value = 1f;
                    RightMaxBackSlider.value = 1f;
                    TitleLabel.text = data.Title + ": " + UIUtils.ScreenValueRangeStr(tempVal, data);
                }

                //当前的速度显示
                float cssVal = 0;
                // tempCalValue goes through the same piecewise mapping as the HitData overload, so
                // both sources place a given value at the same bar position.
                if (tempVal < 0)
                {
                    if (tempVal < data.LeftRange[1])//滑动到两端-左端
                    {
                        cssVal = 0.33333334f + 0.6666667f * Mathf.Abs((tempVal - data.LeftRange[1]) / (data.LeftRange[0] - data.LeftRange[1]));
                    }
                    else if (tempVal >= data.CenterRange[0] && tempVal < 0)//中间范围反手
                    {
                        cssVal = 0.33333334f * tempVal / data.CenterRange[0];
                    }

                    RightCurSlider.value = 0;
                    RightCurLabel.text = string.Empty;

                    LeftCurSlider.value = cssVal;
                    LeftCurLabel.text = string.Empty;
                    LeftCurLabel.text = string.Empty;
                }
                else
                {

                    if (tempVal > data.RightRange[0])//滑动到两端
                    {
                        cssVal = 0.33333334f + 0.6666667f * Mathf.Abs((tempVal - data.RightRange[0]) / (data.RightRange[1] - data.RightRange[0]));
                    }
                    else if (tempVal <= data.CenterRange[1] && tempVal >= 0)//中间范围正手
                    {
                        cssVal = 0.33333334f * tempVal / data.CenterRange[1];
                    }

                    LeftCurSlider.value = 0;
                    LeftCurLabel.text = string.Empty;

                    RightCurSlider.value = cssVal;
                    RightCurLabel.text = string.Empty;
                }
                // All four image arrays are refreshed, because the max bars may have changed
                // above.
                ChangeSliderItemActive(leftMaxSliderItems, LeftMaxFrontSlider.value);
                ChangeSliderItemActive(rightMaxSliderItems, RightMaxFrontSlider.value);
                ChangeSliderItemActive(leftCurItems, LeftCurSlider.value);
                ChangeSliderItemActive(rightCurItems, RightCurSlider.value);
            }
            else
            {
                LogManager.Instance.error("TestGaugeObject is null.");
            }
        }
        private void SetSliderAlpha(Slider slider, float alphaValue)
        {
            // Requires the fill Image at the child path Fill Area/Fill, as in Unity's default
            // slider hierarchy.
            Image fillRect = slider.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
            // A zero duration applies the alpha at once, and ignoreTimeScale true keeps it
            // independent of Time.timeScale. The change is made on the canvas renderer, so the
            // Image colour itself is left as it is.
            fillRect.CrossFadeAlpha(alphaValue, 0f, true);
        }
        private void ChangeSliderItemActive(Image[] itemArray, float value)
        {
            foreach (Image img in itemArray)
            {
                // The value is compared exactly with 0, so any positive fill, however small, shows
                // the images. activeSelf is checked so that SetActive is only called when the
                // state changes.
                if (value == 0)
                {
                    if (img.gameObject.activeSelf)
                    {
                        img.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!img.gameObject.activeSelf)
                    {
                        img.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
