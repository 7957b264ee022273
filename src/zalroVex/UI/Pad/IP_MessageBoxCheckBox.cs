/*
 * Adds a labelled check box to the two-button box. initialize labels the box from buttonTexts[2]
 * and clears it, then runs the two-button setup, which labels the second button and calls the
 * one-button base.
 */
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Two-button message box with a labelled check box; each new prompt starts unchecked.
    /// </summary>
    public class IP_MessageBoxCheckBox : IP_MessageBox2Button
    {
        public Toggle checkBox;
        public Text checkText;

        protected override WINDOWOBJECT_TYPE windowType
        {
            get { return WINDOWOBJECT_TYPE.MESSAGEBOXCHECKBOX; }
        }

        public override void initialize(int id, PromptManager.OnMessageBoxButtonClick ok, PromptManager.OnMessageBoxButtonClick cancel, object param, string[] buttonTexts, string msg)
        {
            SetLabel(checkText, buttonTexts, 2);
            // An unassigned checkBox is skipped, and only its label is set.
            if (checkBox != null)
            {
                checkBox.isOn = false;
            }
            base.initialize(id, ok, cancel, param, buttonTexts, msg);
        }
    }
}
