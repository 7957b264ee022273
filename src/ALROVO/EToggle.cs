using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALROVO
{
    /// <summary>
    /// A toggle without a group: a click flips isOn while interactable, and each change fires
    /// onValueChanged unless it comes through SetValueNotCallback.
    /// </summary>
    public class EToggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class EToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public EToggleEvent onValueChanged = new EToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public void SetValueNotCallback(bool value)
        {
            m_IsOn = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }
}
