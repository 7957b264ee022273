using UnityEngine;
using UnityEngine.UI;

namespace ALROVO
{
    /// <summary>
    /// The parts of one EDropDown item object: its toggle, label and icon.
    /// </summary>
    public class DropDownShowSingleItem : MonoBehaviour
    {
        public Toggle tog;
        public Text txt;
        public Image icon;

        public void SetDropDownShowSingleItem(Toggle tog, Text txt, Image icon)
        {
            this.tog = tog;
            this.txt = txt;
            this.icon = icon;
        }
    }
}
