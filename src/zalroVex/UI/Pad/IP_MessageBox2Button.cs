/*
 * Adds a second button to the one-button box. initialize labels it from buttonTexts[1] before
 * running the base setup. WireButtons adds its click listener after the base wiring, and a click
 * closes the box with onButton2.
 */
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Message box with a confirm button (ok callback) and a cancel button (cancel callback).
    /// </summary>
    public class IP_MessageBox2Button : IP_MessageBox1Button
    {
        public Button button2;
        public Text button2Text;

        protected override WINDOWOBJECT_TYPE windowType
        {
            get { return WINDOWOBJECT_TYPE.MESSAGEBOX2BUTTON; }
        }

        public override void initialize(int id, PromptManager.OnMessageBoxButtonClick ok, PromptManager.OnMessageBoxButtonClick cancel, object param, string[] buttonTexts, string msg)
        {
            // Index 1 is the second entry of buttonTexts; the base call that follows handles the
            // rest.
            SetLabel(button2Text, buttonTexts, 1);
            base.initialize(id, ok, cancel, param, buttonTexts, msg);
        }

        protected override void WireButtons()
        {
            base.WireButtons();
            // An unassigned button2 is skipped, not wired.
            if (button2 != null)
            {
                button2.onClick.AddListener(OnClickButton2);
            }
        }

        public void OnClickButton2()
        {
            Close(onButton2);
        }
    }
}
