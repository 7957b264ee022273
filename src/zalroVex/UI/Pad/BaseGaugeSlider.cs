/*
 * Base component for a gauge slider that keeps one gauge's table row and gauge object, with empty
 * virtual hooks for init, clear and the two value updates, which subclasses loaded from slider
 * prefabs fill in.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad 
{
    public class BaseGaugeSlider : MonoBehaviour
    {
        public MT_Data_TestGaugeIndex data;

        public TestGaugeObject testGaugeObject;

        public virtual void initUI(MT_Data_TestGaugeIndex data, bool isFirstPeople)
        {

        }

        public virtual void ShowGaugeInfo(TestGaugeObject _testGaugeObject)
        {

        }

        public virtual void clear()
        {

        }

        public virtual void clearPart()
        {

        }

        public virtual void UpdateValue(HitData _hitData)
        {

        }

        public virtual void UpdateValue(TestGaugeObject _testGaugeObject)
        {

        }

    }
}
