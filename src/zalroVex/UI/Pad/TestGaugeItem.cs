/*
 * Builds one gauge row: initUI instantiates a slider prefab chosen by the item's ChangeType,
 * parents it under grid and initialises it. Every later call (Init, clear, clearPart and both
 * UpdateValue overloads) is forwarded to that slider. The slider reference is the only state these
 * calls share, so initUI has to run first unless testGaugeSlider is already assigned. While it is
 * null, each forwarding method only logs an error.
 */
using UnityEngine;
using zalroVex.Data;
using zalroVex.Utls;
using zalroVex.Calculate;
using Client.Utils;
using zalroVex.UI;

namespace zalroVex.UI.Pad
{
    public class TestGaugeItem : MonoBehaviour
    {
        /// <summary>
        /// 数据项
        /// </summary>
        public MT_Data_TestGaugeIndex data;
        private TestGaugeObject testGaugeObject;
        /// <summary>
        /// 表格预制
        /// </summary>
        public RectTransform grid;
        /// <summary>
        /// slider
        /// </summary>
        public BaseGaugeSlider testGaugeSlider;

        /// <summary>
        /// 初始界面
        /// </summary>
        public void initUI(MT_Data_TestGaugeIndex data)
        {
            this.data = data;

            // The prefab is instantiated only once: if a slider already exists, a later call with
            // a different ChangeType reuses it and only re-initialises it with the new data.
            if (testGaugeSlider == null && data != null)
            {

                // A ChangeType that matches none of the three cases leaves the enum at None, which
                // is still handed to the resource manager.
                RESOURCE_ENUM resourceEnum = RESOURCE_ENUM.None;
                if (data.ChangeType == (int)TestGaugeSliderType.TwoDirection)
                {
                    resourceEnum = RESOURCE_ENUM.IP_TwoDirectionsGauge_Slider_review;
                }
                else if (data.ChangeType == (int)TestGaugeSliderType.ThreeRange)
                {
                    resourceEnum = RESOURCE_ENUM.IP_ThreeRangeGauge_Slider_review;
                }
                else if (data.ChangeType == (int)TestGaugeSliderType.ThreeRangePositive)
                {
                    resourceEnum = RESOURCE_ENUM.IP_ThreeRangePositiveGauge_Slider_review;
                }

                GameObject go = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(resourceEnum);
                if (go != null)
                {
                    testGaugeSlider = Common.GetComponet<BaseGaugeSlider>(go);
                    Common.AddChild(grid.transform, testGaugeSlider.transform);
                }
            }

            if (testGaugeSlider != null)
            {
                // true is always passed as isFirstPeople, so a ThreeRangeGaugeSlider created here
                // reads its player from index 0 of the people list; TestGaugeSlider ignores the
                // flag.
                testGaugeSlider.initUI(data, true);
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }
        /// <summary>
        /// 展示标签相关信息
        /// </summary>
        public void Init(TestGaugeObject _testGaugeObject)
        {
            if (testGaugeSlider != null)
            {
                testGaugeSlider.ShowGaugeInfo(_testGaugeObject);
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }

        /// <summary>
        /// 清空slider
        /// </summary>
        public void clear()
        {
            if (testGaugeSlider != null)
            {
                testGaugeSlider.clear();
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }

        /// <summary>
        /// 清空部分slider
        /// </summary>
        public void clearPart()
        {
            if (testGaugeSlider != null)
            {
                testGaugeSlider.clearPart();
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }
        /// <summary>
        /// 更新Slider值
        /// </summary>
        public void UpdateValue(HitData _hitData, bool isFirstFrame)
        {
            if (testGaugeSlider != null)
            {
                // On the first frame, only a TestGaugeSlider re-shows the gauge object it stored
                // in its last ShowGaugeInfo call, which restores its max bars before the hit is
                // applied; other slider types go straight to the update.
                if (isFirstFrame && testGaugeSlider is TestGaugeSlider)
                {
                    testGaugeSlider.ShowGaugeInfo(((TestGaugeSlider)testGaugeSlider).testGaugeObject);

                }
                testGaugeSlider.UpdateValue(_hitData);
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }
        /// <summary>
        /// 更新Slider值
        /// </summary>
        public void UpdateValue(TestGaugeObject _testGaugeObject)
        {
            if (testGaugeSlider != null)
            {
                testGaugeSlider.UpdateValue(_testGaugeObject);
            }
            else
            {
                LogManager.Instance.error("TestGaugeSlider is null.");
            }
        }

    }

}
