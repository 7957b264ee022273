using UnityEngine;
using UnityEngine.UI;

namespace ALROVO
{
    /// <summary>
    /// A named toggle that may carry a second toggle (childEToggle, e.g. a check box). IsCheck and
    /// SetValueNotCallBack are its names for EToggle's isOn and SetValueNotCallback.
    /// </summary>
    public class EToggleB : EToggle
    {
        public Text nameText;
        public EToggleB childEToggle;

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
            get { return isOn; }
            set { isOn = value; }
        }

        public void SetValueNotCallBack(bool value)
        {
            SetValueNotCallback(value);
        }
    }
}
