using UnityEngine;
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Message box with one button. PromptManager fills it from a prompt row; a caller may also
    /// give the text itself with id -1. The button closes the box and then runs its callback.
    /// </summary>
    public class IP_MessageBox1Button : MonoBehaviour
    {
        public Text text;
        public Button button1;
        public Text button1Text;

        protected PromptManager.OnMessageBoxButtonClick onButton1;
        protected PromptManager.OnMessageBoxButtonClick onButton2;
        protected object param;
        private bool _wired;

        protected virtual WINDOWOBJECT_TYPE windowType
        {
            get { return WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON; }
        }

        /// <summary>
        /// id is the prompt shown (-1: none). buttonTexts holds the labels of button 1, button 2 and
        /// the check box; a null or empty entry keeps the label the box already has.
        /// </summary>
        public virtual void initialize(int id, PromptManager.OnMessageBoxButtonClick ok, PromptManager.OnMessageBoxButtonClick cancel, object param, string[] buttonTexts, string msg)
        {
            onButton1 = ok;
            onButton2 = cancel;
            this.param = param;
            if (text != null)
            {
                text.text = msg;
            }
            SetLabel(button1Text, buttonTexts, 0);
            if (!_wired)
            {
                _wired = true;
                WireButtons();
            }
        }

        protected virtual void WireButtons()
        {
            if (button1 != null)
            {
                button1.onClick.AddListener(OnClickButton1);
            }
        }

        protected static void SetLabel(Text label, string[] texts, int index)
        {
            if (label != null && texts != null && index < texts.Length && !string.IsNullOrEmpty(texts[index]))
            {
                label.text = texts[index];
            }
        }

        public void OnClickButton1()
        {
            Close(onButton1);
        }

        protected void Close(PromptManager.OnMessageBoxButtonClick callback)
        {
            Singleton<ApplicationUI>.Instance.closeWindowObject(windowType, SHOW_EFFECT.ZOOM, true);
            if (callback != null)
            {
                Common.StartCoroutine(callback(param));
            }
        }
    }
}
