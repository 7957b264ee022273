using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALROVO
{
    /// <summary>
    /// A named toggle that may carry a second toggle (childEToggle, e.g. a check box). A click
    /// flips IsCheck and fires onValueChanged; SetValueNotCallBack changes it silently.
    /// </summary>
    public class EToggleB : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class EToggleBEvent : UnityEvent<bool>
        {
        }

        public Text nameText;
        public EToggleB childEToggle;
        public EToggleBEvent onValueChanged = new EToggleBEvent();

        [SerializeField]
        private bool isCheck;
        private string togName = string.Empty;

        public string TogName
        {
            get { return togName; }
            set
            {
                togName = value;
                if (nameText != null)
                {
                    nameText.text = value;
                }
            }
        }

        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                if (isCheck == value)
                {
                    return;
                }
                isCheck = value;
                onValueChanged.Invoke(isCheck);
            }
        }

        public void SetValueNotCallBack(bool value)
        {
            isCheck = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            IsCheck = !IsCheck;
        }
    }
}
