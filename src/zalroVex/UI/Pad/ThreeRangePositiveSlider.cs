/*
 * A Unity UI gauge that places a measured value on a bar split into three equal thirds, one for
 * each of the left, center and right ranges of the config record `data`. `initUI` stores the
 * record, picks a `people` entry and resets the sliders and labels. `clear` replays `initUI`. The
 * two `UpdateValue` overloads get a value, either computed from hit data or taken precomputed from
 * a gauge object. They map it onto `CurSlider` and show or hide image groups depending on whether
 * a slider value is zero. `initUI` must run first, because the other methods read `data` and
 * `people`.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Client.Utils;
using zalroVex.Calculate;
using zalroVex.Utls;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 仪表:3范围正向，用于影响快慢(三个位置一个当前值指示器）
    /// </summary>
    public class ThreeRangePositiveSlider : BaseGaugeSlider
    {
        /// <summary>
        /// 数据
        /// </summary>
        public MT_Data_TestGaugeIndex data = null;

        /// <summary>
        /// The last gauge object passed to `ShowGaugeInfo`.
        /// </summary>
        public zalroVex.Data.TestGaugeObject testGaugeObject;
 
        /// <summary>
        /// 仪表: 3范围正向，用于影响快慢 (一共3个位置的数值）
        /// </summary>
        public Slider LeftMaxFrontSlider;

        public Slider LeftMaxBackSlider;

        public Slider RightMaxFrontSlider;

        public Slider RightMaxBackSlider;

        /// <summary>
        /// 中间偏稳定的区间
        /// </summary>
        public Slider CenterRangeFrontSlider;

        public Slider CenterRangeBackSlider;


        /// <summary>
        /// 进度条
        /// </summary>
        public Slider CurSlider;

        public Text CurLabel;

		public Text TitleLabel;

        /// <summary>
        /// 把左中右的数字作为部件，来进行整体显隐的切换
        /// </summary>
		public GameObject RangeSignObjs;

		public Text LeftRangeLabel;

		public Text CenterRangeLabel;

		public Text RightRangeLabel;

        /// <summary>
        /// Chosen in `initUI` as entry 0 or 1 of the `PeopleMag` list, by `isFirstPeople`.
        /// `UpdateValue(HitData)` passes its `CurrentSwingUserInfo` to the calculator.
        /// </summary>
        public People people;
        public bool isFirstPeople;
        #region 单位类型：斜度角,-90~ 90;需要动态切换颜色片
        /// <summary>
        /// Each array is hidden when its matching slider's value is exactly 0 and shown otherwise,
        /// through `ChangeSliderItemActive`.
        /// </summary>
        public Image[] leftSliderItems;

        public Image[] centerSliderItems;

        public Image[] rightSliderItems;

        public Image[] curSliderItems;
        #endregion

        /// <summary>
        /// The arguments are kept in fields so that `clear` can call this again with the same
        /// values.
        /// </summary>
        public override void initUI(MT_Data_TestGaugeIndex data, bool isFirstPeople)
        {
            this.data = data;
            this.isFirstPeople = isFirstPeople;
            if (isFirstPeople)
            {
                people = PeopleMag.Instance.G_PeopleList[0];
            }
            else
            {
                people = PeopleMag.Instance.G_PeopleList[1];
            }

            // With no record, every slider goes to 0 and every label is emptied. `RangeSignObjs`
            // is left in whatever state it had.
            if (data == null)
            {
                TitleLabel.text = string.Empty;

                LeftMaxFrontSlider.value=0;
                LeftMaxBackSlider.value=0;

                RightMaxFrontSlider.value=0;
                RightMaxBackSlider.value=0;

                //还没取得数值
                CurSlider.value=0;
                CurLabel.text = string.Empty;
               

                //中间点默认为空
                CenterRangeFrontSlider.value = 0;
                CenterRangeBackSlider.value =0;

                //左右中的名字设置为空
                LeftRangeLabel.text = string.Empty;
                CenterRangeLabel.text = string.Empty;
                RightRangeLabel.text = string.Empty;

                // All values here are 0, so every image group is hidden.
                ChangeSliderItemActive(leftSliderItems, LeftMaxBackSlider.value);
                ChangeSliderItemActive(centerSliderItems, CenterRangeBackSlider.value);
                ChangeSliderItemActive(rightSliderItems, RightMaxBackSlider.value);
                ChangeSliderItemActive(curSliderItems, CurSlider.value);
                return;
            }
            // Only `ChangeType` 4 sets the labels and sliders. Any other type leaves the widgets
            // unchanged after `data` and `people` are stored.
            if (data.ChangeType == 4)
            {
                RangeSignObjs.gameObject.SetActive(true);

                TitleLabel.text = data.Title;

                LeftMaxFrontSlider.value = 0;
                LeftMaxBackSlider.value=0;

                RightMaxFrontSlider.value = 0;
                RightMaxBackSlider.value =0;

                //还没取得数值
                CurSlider.value = 0;
                CurLabel.text = string.Empty;

                // The pre-measurement state: center band full, side bands empty, center dimmed to
                // 0.8 alpha. `ShowGaugeInfo` and `UpdateValue(TestGaugeObject)` later raise it
                // back to 1.
                CenterRangeFrontSlider.value = 1;
                CenterRangeBackSlider.value =1;

                ChangeSliderItemActive(leftSliderItems, LeftMaxBackSlider.value);
                ChangeSliderItemActive(centerSliderItems, CenterRangeBackSlider.value);
                ChangeSliderItemActive(rightSliderItems, RightMaxBackSlider.value);
                ChangeSliderItemActive(curSliderItems, CurSlider.value);

                SetSliderAlpha(CenterRangeFrontSlider, 0.8f);
                SetSliderAlpha(CenterRangeBackSlider, 0.8f);

                LeftRangeLabel.text = data.ChangeLeftName;
                CenterRangeLabel.text = data.CenterName;
                RightRangeLabel.text = data.ChangeRightName;

            }

        }

        /// <summary>
        /// Restores full center alpha and writes the title with the formatted current value.
        /// </summary>
        public override void ShowGaugeInfo(zalroVex.Data.TestGaugeObject _testGaugeObject)
        {
            // Returns early when no gauge object is given; otherwise it is stored below.
            if (_testGaugeObject == null)
            {
                return;
            }
            this.testGaugeObject = _testGaugeObject;

            float leftValue = _testGaugeObject.leftValue;
            float rightValue = _testGaugeObject.rightValue;
            float startValue = _testGaugeObject.startValue;

            float showValue = _testGaugeObject.curValue;

            SetSliderAlpha(CenterRangeFrontSlider, 1f);
            SetSliderAlpha(CenterRangeBackSlider, 1f);

            // `data` must already be set by `initUI`, since its `Title` is read here.
            TitleLabel.text = data.Title + ": " + zalroVex.Utls.UIUtils.ScreenValueRangeStr(showValue, data);
        }

        /// <summary>
        /// Resets the display by rerunning `initUI` with the stored record and people flag.
        /// </summary>
        public override void clear()
        {
            initUI(this.data, this.isFirstPeople);
        }

        /// <summary>
        /// 只清除进度条
        /// </summary>
        public override void clearPart()
        {
            CurSlider.value = 0f;
            CurLabel.text = string.Empty;
        }
        /// <summary>
        /// 只刷新当前属性
        /// </summary>
        public override void UpdateValue(zalroVex.Data.HitData _hitData)
        {
            if (_hitData != null)
            {
                // The gauge type comes from casting `data.Type` to `TestGaugeType`.
                float value = zalroVex.Calculate.TestCalculate.GetTestGauge((TestGaugeType)(data.Type), _hitData, people.CurrentSwingUserInfo);
                float tempValue = 0;

                // The left range includes both ends, while the center range excludes its lower
                // end. A value equal to a shared border such as `LeftRange[1] == CenterRange[0]`
                // therefore lands in the left third. Any other value, including one below
                // `LeftRange[0]`, takes the right-third formula, and the Slider clamps the result
                // to its min and max.
                if (value >= data.LeftRange[0] && value <= data.LeftRange[1])
                { 
                    // Left segment fills 0..1/3 of the bar and is offset by LeftRange[0].
                    // Example: LeftRange 0..30 and value 15 give 1/3 * 15/30 = 0.1667.
                    tempValue = 1f/3f * (value - data.LeftRange[0]) / ((data.LeftRange[1] - data.LeftRange[0])); ;
                }
                else if (value >data.CenterRange[0] && value <= data.CenterRange[1])
                {
                    // Center third, offset by 1/3. Example: with `CenterRange` 30..60, a value of
                    // 45 gives 1/3 + 1/3 * 15/30 = 0.5.
                    tempValue = 1f / 3f + 1f / 3f * (value - data.CenterRange[0]) / ((data.CenterRange[1] - data.CenterRange[0])); ;
                }
                else
                {
                    // Right third, offset by 2/3. Example: with `RightRange` 60..90, a value of 75
                    // gives 2/3 + 1/3 * 15/30 = 0.8333.
                    tempValue = 2f / 3f + 1f / 3f * (value - data.RightRange[0]) / (data.RightRange[1] - data.RightRange[0]); ;
                }

                CurSlider.value= tempValue ;
                // The label shows the magnitude with no decimals, so -12.6 displays as "13".
                CurLabel.text = string.Format("{0:0}", Mathf.Abs(value));

                // The current-value images stay hidden only when the bar sits exactly at 0.
                ChangeSliderItemActive(curSliderItems, CurSlider.value);

            }
            else
            {
                LogManager.Instance.error("Hit Data is null.");
            }
        }

        /// <summary>
        /// Uses the gauge object's precomputed `tempCalValue` instead of calling the calculator.
        /// </summary>
        public override void UpdateValue(zalroVex.Data.TestGaugeObject _testGaugeObject)
        {
            if (_testGaugeObject != null)
            {
                float leftValue = _testGaugeObject.leftValue;
                float rightValue = _testGaugeObject.rightValue;
                float startValue = _testGaugeObject.startValue;
                float tempValue = _testGaugeObject.tempCalValue;
                float showValue = _testGaugeObject.curValue;

                // Filling all three range sliders to 1 makes their image groups visible in the
                // toggles at the end.
                LeftMaxFrontSlider.value = 1;
                LeftMaxBackSlider.value = 1;

                RightMaxFrontSlider.value = 1;
                RightMaxBackSlider.value = 1;

                CenterRangeFrontSlider.value = 1;
                CenterRangeBackSlider.value = 1;

                SetSliderAlpha(CenterRangeFrontSlider, 1f);
                SetSliderAlpha(CenterRangeBackSlider, 1f);

                // A `curValue` of 0 leaves the previous title text in place.
                if (showValue != 0)
                {
                    TitleLabel.text = data.Title + ": " + zalroVex.Utls.UIUtils.ScreenValueRangeStr(showValue, data);
                }

                //计算进度条的值
                float value = 0f;

                // Same three-thirds mapping and border handling as the hit-data overload, applied
                // to `tempCalValue`.
                if (tempValue >= data.LeftRange[0] && tempValue <= data.LeftRange[1])
                {
                    value = 1f / 3f * (tempValue - data.LeftRange[0]) / ((data.LeftRange[1] - data.LeftRange[0])); ;
                }
                else if (tempValue > data.CenterRange[0] && tempValue <= data.CenterRange[1])
                {
                    value = 1f / 3f + 1f / 3f * (tempValue - data.CenterRange[0]) / ((data.CenterRange[1] - data.CenterRange[0])); ;
                }
                else
                {
                    value = 2f / 3f + 1f / 3f * (tempValue - data.RightRange[0]) / (data.RightRange[1] - data.RightRange[0]); ;
                }
                CurSlider.value = value;
                CurLabel.text = string.Format("{0:0}", Mathf.Abs(tempValue));

                ChangeSliderItemActive(leftSliderItems, LeftMaxBackSlider.value);
                ChangeSliderItemActive(centerSliderItems, CenterRangeBackSlider.value);
                ChangeSliderItemActive(rightSliderItems, RightMaxBackSlider.value);
                ChangeSliderItemActive(curSliderItems, CurSlider.value);
            }
            else
            {
                LogManager.Instance.error("TestGaugeObject is null.");
            }
        }

        /// <summary>
        /// 设置slider的透明度
        /// </summary>
        /// <param name="slider"></param>
        /// <param name="alphaValue"></param>
        private void SetSliderAlpha(Slider slider, float alphaValue)
        {
            // Expects the child path "Fill Area/Fill" of the default Unity Slider layout.
            Image img = slider.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
            // A duration of 0 applies the alpha at once, and `ignoreTimeScale` makes it
            // independent of `Time.timeScale`.
            img.CrossFadeAlpha(alphaValue, 0f, true);
        }

        private void ChangeSliderItemActive(Image[] itemArray, float value)
        {
            for (int i = 0; i < itemArray.Length; i++)
            {
                var item = itemArray[i];
                // Exact float comparison: any non-zero value, however small, shows the images.
                // `SetActive` is called only when the active state actually changes.
                if (value == 0)
                {
                    if (item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
