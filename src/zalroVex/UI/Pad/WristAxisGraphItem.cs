/*
 * Shows wrist angles on three axes, each as a pair of one-sided sliders. X is flexion/extension, Y
 * is ulnar/radial deviation and Z is supination/pronation. Each Update method splits a signed
 * angle into a magnitude on one slider of its pair, zeroes the other and shows the rounded
 * magnitude in a label. Each Refresh method writes the two limit magnitudes of one axis into the
 * small limit labels. init sizes text and center images by grid type through GraphCommon, then
 * zeroes all axes; Clear also zeroes the sliders and current labels but leaves the limit labels
 * alone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class WristAxisGraphItem : MonoBehaviour
    {
        #region 左右柱状图


        /// <summary>
        /// After any Update call only one slider in each pair can be above zero; the sign of the
        /// angle picks which one.
        /// </summary>
        public Slider FlexionSlider;			// 掌/屈 - 左 
        public Slider ExtensionSlider;		// 背/伸 - 右

        public Slider UlnarSlider;			// 尺/偏- 左 
        public Slider RadialSlider;			// 挠/偏 - 右

        public Slider SupinationSlider;		// 旋后	- 左 
        public Slider PronationSlider;      // 旋前	- 右



        /// <summary>
        /// Each label shows the absolute angle; the direction is shown only by which slider of the
        /// pair is filled.
        /// </summary>
        public Text	 CurrentLabel_FE;   //当前的屈-伸
        public Text	 CurrentLabel_UR;   //当前的尺偏-挠偏
        public Text	 CurrentLabel_SP;   //当前的旋后-旋前


        //显示du下标值

        public Text s_limitLabel;
        public Text p_limitLabel;
        public Text u_limitLabel;
        public Text r_limitLabel;
        public Text f_limitLabel;
        public Text e_limitLabel;


        #endregion


        public RectTransform xBar;
        public RectTransform yBar;
        public RectTransform zBar;

        public RectTransform xTitle;
        public RectTransform yTitle;
        public RectTransform zTitle;

        public RectTransform xGrid;
        public RectTransform yGrid;
        public RectTransform zGrid;

        public Image CenterImage_x;
        public Image CenterImage_y;
        public Image CenterImage_z;

        #region 初始化

        /// <summary>
        /// One font size from GraphCommon goes to all nine labels, and one width goes to the three
        /// center images. Only the horizontal size of the images changes.
        /// </summary>
        public void init(MT_Data_Graph graphData, GraphGridType _itemType)
        {
            // 设置文本的大小。
            int fontSize = GraphCommon.GetThreeAxisBarTextSize(_itemType);

            CurrentLabel_FE.fontSize = fontSize;
            CurrentLabel_UR.fontSize = fontSize;
            CurrentLabel_SP.fontSize = fontSize;

            s_limitLabel.fontSize = fontSize;
            p_limitLabel.fontSize = fontSize;
            u_limitLabel.fontSize = fontSize;
            r_limitLabel.fontSize = fontSize;
            f_limitLabel.fontSize = fontSize;
            e_limitLabel.fontSize = fontSize;
            // 设置中间图片的大小。
            int imgWidth = GraphCommon.GetThreeAxisBarCenterImageWidth(_itemType);

            CenterImage_x.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgWidth);
            CenterImage_y.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgWidth);
            CenterImage_z.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgWidth);

            // Zeroing through the Update methods also sets the three current labels to "0".
            UpdateXProgress(0);
            UpdateYProgress(0);
            UpdateZProgress(0);
        }

        #endregion

        #region 更新显示进度
       
        // 更新X方向。
        public void UpdateXProgress(float value)
        {
            // 坐标系正负。
            float flagValue = Mathf.Sign(value);

            // 绝对值。
            float absValue = Mathf.Abs(value);

            // 如果大于0，那么就是屈，反之是背。
            if (flagValue > 0)
            {
                // Mathf.Sign returns 1 for 0, so a zero angle takes this branch and clears
                // extension. The slider value is degrees over 90, so 45 gives 0.5 and -45 gives
                // extension 0.5.
                FlexionSlider.value = absValue / 90;
                ExtensionSlider.value = 0;
            }
            else
            {
                ExtensionSlider.value = absValue / 90;
                FlexionSlider.value = 0;
            }

            // F0 rounds to whole degrees, so 44.6 shows as "45".
            CurrentLabel_FE.text = string.Format("{0:F0}", absValue);
        }

        // 更新Z方向。
        public void UpdateZProgress(float value)
        {
            // 坐标系正负。
            float flagValue = Mathf.Sign(value);

            // 绝对值。
            float absValue = Mathf.Abs(value);
            // 如果大于0，那么就是旋后，反之是旋前。
            if (flagValue > 0)
            {
                // Z uses 120 degrees as its full span: 60 gives supination 0.5, and -60 gives
                // pronation 0.5 with supination at 0.
                SupinationSlider.value = absValue / 120;
                PronationSlider.value = 0;
            }
            else
            {
                PronationSlider.value = absValue / 120;
                SupinationSlider.value = 0;
            }
            CurrentLabel_SP.text = string.Format("{0:F0}", absValue);
        }

        // 更新Y方向。
        public void UpdateYProgress(float value)
        {
            // 坐标系正负。
            float flagValue = Mathf.Sign(value);

            // 绝对值。
            float absValue = Mathf.Abs(value);
            // 如果大于0，那么就是尺偏，反之是挠偏。
            if (flagValue > 0)
            {
                // Positive Y is ulnar deviation over a 90-degree span, so -30 gives radial about
                // 0.33 and ulnar 0.
                UlnarSlider.value = absValue / 90;
                RadialSlider.value = 0;

            }
            else
            {

                RadialSlider.value = absValue / 90;
                UlnarSlider.value = 0;
            }

        
            // Shows the unsigned rounded angle, as on the other axes.
            CurrentLabel_UR.text = string.Format("{0:F0}", absValue);
        }

        #endregion

        #region 柱状图更新
        //更新X轴
        public void RefreshXLimitValue(float[] limitValueArray)
        {
            // Index 0 goes to the extension label and index 1 to the flexion label, both as
            // rounded magnitudes. The array needs at least two elements or indexing throws.
            if (Base.It.ConfigData.isMetricUnit)
            {
                e_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                f_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));

            }
            else
            {
                e_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                f_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));
            }
        }
        //更新Z轴
        public void RefreshZLimitValue(float[] limitValueArray)
        {
            if (Base.It.ConfigData.isMetricUnit)
            {
                // For Z, index 0 fills the pronation label and index 1 the supination label, both
                // as unsigned whole degrees.
                p_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                s_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));
            }
            else
            {
                p_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                s_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));
            }
        }
        //更新Y轴
        public void RefreshYLimitValue(float[] limitValueArray)
        {
            if (Base.It.ConfigData.isMetricUnit)
            {
                // For Y, index 0 fills the radial label and index 1 the ulnar label.
                r_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                u_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));
            }
            else
            {
                r_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[0]));
                u_limitLabel.text = string.Format("{0:F0}", Mathf.Abs(limitValueArray[1]));
            }
        }
        #endregion


        #region 清空

        /// <summary>
        /// Resets all six sliders and the three current labels, but not the limit labels or the
        /// center image widths.
        /// </summary>
        public void Clear()
        {

			Debug.LogError("Clear：。。。");

            // 更新屈伸。
            FlexionSlider.value = 0;
            ExtensionSlider.value = 0;

            // 更新尺偏挠偏。
            UlnarSlider.value = 0;
            RadialSlider.value = 0;

            // 更新旋前旋后。
            SupinationSlider.value = 0;
            PronationSlider.value = 0;

            // Written directly as "0", which matches what the Update methods show for an angle of
            // zero.
            CurrentLabel_FE.text = "0";
            CurrentLabel_UR.text = "0";
            CurrentLabel_SP.text = "0";

        }

        public void Destroy()
        {

        }
       
        #endregion
    }
}
