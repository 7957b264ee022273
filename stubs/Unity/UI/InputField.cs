// Stand-in for UnityEngine.UI.InputField (Unity engine, not available here): text with onValueChanged, focus while
// selected, onEndEdit when editing ends.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;
        private bool m_Focused;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == m_Text)
                    return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused
        {
            get { return m_Focused; }
        }

        /// <summary>
        /// Focus is set at once here; Unity's InputField takes focus on its next LateUpdate.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
                m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }
    }
}
