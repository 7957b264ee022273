/*
 * Displays one metric as a target range and a measured value, and runs setValueHighLight when the
 * rounded value falls inside the range. SetThresholdVec must come first: until a nonzero range is
 * set, SetCurrentValue only moves the labels and leaves the value text as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Client.Skin;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    public class ScrollGraphKeyItem : MonoBehaviour
    {

        [SerializeField]
        private Image highlightImg;

        [SerializeField]
        private Text thresholdValueTxt;

        [SerializeField]
        private Text curValueTxt;

        public float curValue;
        public Vector2 thresHoldValue = Vector2.zero;
        
        /// <summary>
        /// Stores the value rounded to an int and compares it with the inclusive range. For
        /// example, 4.6 becomes 5, which is inside the iron Pelvis_A range of -3..5, so
        /// setValueHighLight runs. The text is formatted from the unrounded argument, which shadows
        /// the field.
        /// </summary>
        public void SetCurrentValue(float curValue, Func<float,string> ac)
        {
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                thresholdValueTxt.rectTransform.anchoredPosition = new Vector2(50, 0);
                curValueTxt.rectTransform.anchoredPosition = new Vector2(75, -4);
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                thresholdValueTxt.rectTransform.anchoredPosition = new Vector2(10, 0);
                curValueTxt.rectTransform.anchoredPosition = new Vector2(15, -4);
            }
            // A (0,0) range counts as unset; returning here skips rounding, highlighting and text.
            if (thresHoldValue == Vector2.zero)
            {
                return; 
            }
            this.curValue = Mathf.RoundToInt( curValue);
            if ( this.curValue < thresHoldValue.x || this.curValue > thresHoldValue.y)
            {
            }
            else
            {
                setValueHighLight();
            }
            if (ac != null)
            {
                this.curValueTxt.text =  ac(curValue);
            }
        }

        public void SetThresholdVec(Vector2 v, Func<float, string> ac)
        {
            thresHoldValue = v;
            if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Compare)
            {
                thresholdValueTxt.rectTransform.anchoredPosition = new Vector2(50, 0);
                curValueTxt.rectTransform.anchoredPosition = new Vector2(75, -4);
            }
            else if (MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review)
            {
                thresholdValueTxt.rectTransform.anchoredPosition = new Vector2(10, 0);
                curValueTxt.rectTransform.anchoredPosition = new Vector2(15, -4);
            }
            if (ac != null)
            {
                // Lists the bound with the smaller magnitude first, so (-46, -34) is shown as the
                // formatted -34 followed by -46.
                if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
                {
                    thresholdValueTxt.text = ac(v.y) + " - " + ac(v.x);
                }
                else
                {
                    thresholdValueTxt.text = ac(v.x) + " - " + ac(v.y);
                }

                // Resets the value text to the formatted zero until SetCurrentValue supplies a
                // value.
                curValueTxt.text = ac(0);
                setValueHighLight();
            }
        }

        void setValueHighLight()
        {
            curValueTxt.GetComponent<UISkinColor>().SetColor();
        }
    }
}
