using System;
using System.Collections;
using Client.Language;
using Client.TableConversion;
using zalroVex;
using zalroVex.UI.Pad;

namespace Client.Utils
{
    /// <summary>
    /// Shows prompts by their id in the Prompt table. A row names its text (MessageInfo) and button
    /// labels as ids in the StringMessage table, the message box to use (1: one button, 2: two
    /// buttons, 3: with a check box) and, for a notice, how many seconds it stays up (ShowTime).
    /// </summary>
    public class PromptManager : Singleton<PromptManager>
    {
        public delegate IEnumerator OnMessageBoxButtonClick(object param);

        private int _noticeTimeID = -1;

        /// <summary>
        /// args fill the {0}, {1}, ... places of the prompt text.
        /// </summary>
        public void ShowPrompt(int id, object[] args)
        {
            ShowPrompt(id, null, null, null, args);
        }

        /// <summary>
        /// ok runs after the first button closes the box, cancel after the second; both get param.
        /// </summary>
        public void ShowPrompt(int id, OnMessageBoxButtonClick ok = null, OnMessageBoxButtonClick cancel = null, object param = null, params object[] args)
        {
            MT_Data_Prompt data = null;
            try
            {
                data = TableManager.Instance.TablePrompt.GetElement(id);
            }
            catch (Exception e)
            {
                LogManager.Instance.error("Prompt table: {0}", e.Message);
            }
            if (data == null)
            {
                LogManager.Instance.error("Prompt {0} is not in the prompt table", id);
                return;
            }
            if (!data.Prompt && !data.Notice)
            {
                return;
            }

            string msg = GetMessage(data.MessageInfo) ?? string.Empty;
            if (args != null && args.Length > 0)
            {
                try
                {
                    msg = string.Format(msg, args);
                }
                catch (FormatException)
                {
                }
            }
            LogManager.Instance.info("Prompt {0}: {1}", id, msg);
            string[] buttonTexts = new string[] { GetMessage(data.Button1Text), GetMessage(data.Button2Text), GetMessage(data.ButtonCheckText) };

            ApplicationUI ui = Singleton<ApplicationUI>.Instance;
            WINDOWOBJECT_TYPE type;
            IP_MessageBox1Button box;
            if (data.MessageBox == 2)
            {
                type = WINDOWOBJECT_TYPE.MESSAGEBOX2BUTTON;
                box = ui.openWindowObject<IP_MessageBox2Button>(type, SHOW_EFFECT.ZOOM, true, false);
            }
            else if (data.MessageBox == 3)
            {
                type = WINDOWOBJECT_TYPE.MESSAGEBOXCHECKBOX;
                box = ui.openWindowObject<IP_MessageBoxCheckBox>(type, SHOW_EFFECT.ZOOM, true, false);
            }
            else
            {
                type = WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON;
                box = ui.openWindowObject<IP_MessageBox1Button>(type, SHOW_EFFECT.ZOOM, true, false);
            }
            if (box == null)
            {
                LogManager.Instance.error("Prompt {0}: message box {1} did not open", id, type);
                return;
            }
            box.initialize(id, ok, cancel, param, buttonTexts, msg);

            // A new prompt replaces the box, so an earlier notice's timer must not close it.
            if (_noticeTimeID != -1)
            {
                TimeCallManager.GetInstance().removeTimeCallBack(_noticeTimeID);
                _noticeTimeID = -1;
            }
            if (data.ShowTime > 0)
            {
                _noticeTimeID = TimeCallManager.GetInstance().addTimeCall(data.ShowTime, OnNoticeTimeOut, type);
            }
        }

        IEnumerator OnNoticeTimeOut(object o)
        {
            _noticeTimeID = -1;
            Singleton<ApplicationUI>.Instance.closeWindowObject((WINDOWOBJECT_TYPE)o, SHOW_EFFECT.ZOOM, true);
            yield break;
        }

        /// <summary>
        /// Text of a StringMessage row in the current language (Chinese, otherwise English); null for
        /// id 0 or an unknown id.
        /// </summary>
        private string GetMessage(int stringID)
        {
            if (stringID <= 0)
            {
                return null;
            }
            MT_Data_StringMessage data = null;
            try
            {
                data = TableManager.Instance.TableStringMessage.GetElement(stringID);
            }
            catch (Exception e)
            {
                LogManager.Instance.error("StringMessage table: {0}", e.Message);
            }
            if (data == null)
            {
                return null;
            }
            return LocalLanguage.instance.CurrentLanguage == EnumLanguage.Chinese ? data.Message_ChineseSimplified : data.Message_English;
        }
    }
}
