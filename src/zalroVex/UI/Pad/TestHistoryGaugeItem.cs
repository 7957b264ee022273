/*
 * One history row for a single gauge. In review mode it builds one slider; in compare mode it
 * builds two, stacked, one for each person. The slider prefab is chosen from the gauge's
 * ChangeType, and the row's LayoutElement is sized from the sliders' LayoutElements so the parent
 * layout can place it. After init, callers push per-frame hit data or stored gauge results to the
 * first or second slider. init must run first, because every other method dereferences the slider
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using zalroVex;
using zalroVex.Data;
using Client;
using Vectrosity;

namespace zalroVex.UI.Pad
{
    public class TestHistoryGaugeItem : MonoBehaviour
    {
        public BaseGaugeSlider people1_Slider;

        /// <summary>
        /// Created only in compare mode, so ClearSecond and UpdateSecond need a prior compare-mode
        /// init.
        /// </summary>
        public BaseGaugeSlider people2_Slider;

        public RectTransform content;

        public MT_Data_TestGaugeIndex testGaugeIndexData;

        public bool isCompare;

        /// <summary>
        /// A slider is instantiated only when its field is null. Calling init again therefore
        /// reuses the existing sliders and only re-runs initUI, even if ChangeType now maps to a
        /// different prefab.
        /// </summary>
        public void init(MT_Data_TestGaugeIndex testGaugeIndexData, bool isCompare)
        {
            this.isCompare = isCompare;
            this.testGaugeIndexData = testGaugeIndexData;
            if (isCompare)
            {
                RESOURCE_ENUM resource_ENUM = RESOURCE_ENUM.None;
                // ChangeType 1 maps to the two-direction slider, 3 to three-range and 4 to
                // three-range-positive. Any other value, including 2, falls back to two-direction.
                switch (testGaugeIndexData.ChangeType)
                {
                    case 1:
                        resource_ENUM = RESOURCE_ENUM.IP_TwoDirectionsGauge_Slider_compare;
                        break;
                    case 3:
                        resource_ENUM = RESOURCE_ENUM.IP_ThreeRangeGauge_Slider_compare;
                        break;
                    case 4:
                        resource_ENUM = RESOURCE_ENUM.IP_ThreeRangePositiveGauge_Slider_compare;
                        break;
                    default:
                        resource_ENUM = RESOURCE_ENUM.IP_TwoDirectionsGauge_Slider_compare;
                        break;
                }

                if (people1_Slider == null)
                {
                    var itemObject = ResourceManager.Instance.InstantiateGameObjectFromResource(resource_ENUM);
                    // SetParent keeps the world transform by default, which can change local
                    // scale, so the scale is reset to one after reparenting.
                    itemObject.transform.SetParent(content);
                    itemObject.transform.localScale = Vector3.one;
                    people1_Slider = itemObject.GetComponent<BaseGaugeSlider>();
                }


                if (people2_Slider == null)
                {
                    var itemObject = ResourceManager.Instance.InstantiateGameObjectFromResource(resource_ENUM);
                    itemObject.transform.SetParent(content);
                    itemObject.transform.localScale = Vector3.one;
                    people2_Slider = itemObject.GetComponent<BaseGaugeSlider>();
                }

                // The first slider is initialised with true and the second with false for
                // isFirstPeople.
                people1_Slider.initUI(testGaugeIndexData, true);
                people2_Slider.initUI(testGaugeIndexData, false);

                UnityEngine.UI.LayoutElement layout = gameObject.GetComponent<UnityEngine.UI.LayoutElement>();
                UnityEngine.UI.LayoutElement layout1 = people1_Slider.gameObject.GetComponent<UnityEngine.UI.LayoutElement>();
                UnityEngine.UI.LayoutElement layout2 = people2_Slider.gameObject.GetComponent<UnityEngine.UI.LayoutElement>();
                // The row is as tall as both sliders and as wide as the first, for example 60 + 60
                // gives 120. The row and both prefabs must carry a LayoutElement, or these lines
                // throw.
                layout.preferredHeight = layout1.preferredHeight + layout2.preferredHeight;
                layout.preferredWidth = layout1.preferredWidth;
            }
            else
            {
                RESOURCE_ENUM resource_ENUM = RESOURCE_ENUM.None;
                switch (testGaugeIndexData.ChangeType)
                {
                    case 1:
                        resource_ENUM = RESOURCE_ENUM.IP_TwoDirectionsGauge_Slider_review;
                        break;
                    case 3:
                        resource_ENUM = RESOURCE_ENUM.IP_ThreeRangeGauge_Slider_review;
                        break;
                    case 4:
                        resource_ENUM = RESOURCE_ENUM.IP_ThreeRangePositiveGauge_Slider_review;
                        break;
                    default:
                        resource_ENUM = RESOURCE_ENUM.IP_TwoDirectionsGauge_Slider_review;
                        break;
                }

                if (people1_Slider == null)
                {
                    var itemObject = ResourceManager.Instance.InstantiateGameObjectFromResource(resource_ENUM);
                    itemObject.transform.SetParent(content);
                    itemObject.transform.localScale = Vector3.one;
                    people1_Slider = itemObject.GetComponent<BaseGaugeSlider>();
                }

                people1_Slider.initUI(testGaugeIndexData, true);

                UnityEngine.UI.LayoutElement layout = gameObject.GetComponent<UnityEngine.UI.LayoutElement>();
                UnityEngine.UI.LayoutElement layout1 = people1_Slider.gameObject.GetComponent<UnityEngine.UI.LayoutElement>();
                // In review mode the row takes its size straight from the single slider.
                layout.preferredHeight = layout1.preferredHeight;
                layout.preferredWidth = layout1.preferredWidth;
            }
        }

        /// <summary>
        /// Resets the first slider by running initUI again with the stored table row.
        /// </summary>
        public void Clear()
        {
            people1_Slider.initUI(testGaugeIndexData, true);
        }

        public void ClearSecond()
        {
            people2_Slider.initUI(testGaugeIndexData, false);
        }

        /// <summary>
        /// isSecond picks the second person's slider; otherwise the first slider gets the frame.
        /// </summary>
        public void UpdateProgress(HitData _hitData,bool isSecond)
        {
            if (isSecond)
            {
                people2_Slider.UpdateValue(_hitData);
            }
            else
            {
                people1_Slider.UpdateValue(_hitData);
            }

        }

        public void UpdateFirst(TestGaugeObject testGaugeObject)
        {
            // A null gauge object is logged and skipped, so the slider keeps its previous value.
            if(testGaugeObject == null)
            {
                LogManager.Instance.error("UpdateFirst testGaugeObject is null");
                return;
            }
            people1_Slider.UpdateValue(testGaugeObject);
        }

        public void UpdateSecond(TestGaugeObject testGaugeObject)
        {
            if (testGaugeObject == null)
            {
                LogManager.Instance.error("UpdateSecond testGaugeObject is null");
                return;
            }
            people2_Slider.UpdateValue(testGaugeObject);
        }

    }
}
