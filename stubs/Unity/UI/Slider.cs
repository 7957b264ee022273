// Stand-in for UnityEngine.UI.Slider/Scrollbar (Unity engine, not available here): values kept within their range; a
// slider's onValueChanged hears each change of its value.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, setting value here never resizes fillRect and has no wholeNumbers rounding,
    /// and the Scrollbar below raises no onValueChanged, which Unity's does.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public RectTransform fillRect;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable
    {
        private float m_Value;
        private float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
