/*
 * Shows a dialog where the user marks a test as passed or failed and types a comment. On close it
 * either saves a new test or writes the edits back into the shared current test record. Start
 * fills the toggles and comment box from CommentTagMag's currentTestHitConfigData. If reading that
 * record throws, it falls back to pass with an empty comment. OnClickOkButton picks between a new
 * save and an edit using the current page, the open data type and whether that record is null. It
 * then sets the record to null, hides the keyboard and closes the window.
 */
using zalroVex.UI.Pad;
using UnityEngine;
using UnityEngine.UI;
using zalroVex.Data;


/// <summary>
/// 测试信息状态
/// </summary>
public class TestDataSaveUI : MonoBehaviour
{
    /// <summary>
    /// Copied from the stored record in Start and updated by the toggle callback, but
    /// OnClickOkButton overwrites it from PassTog.isOn, so the toggle state is what gets saved.
    /// </summary>
    public bool isPass;
    public InputField commentsInput;
    public Toggle PassTog;
    public Toggle FailTog;

    [SerializeField]
    public GameObject commentTitleLabel;

    void Start()
    {
        try
        {
            // With no current record this member access throws a NullReferenceException, and the
            // catch block below applies the defaults instead.
            isPass = Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData.isPass;
            // Either way exactly one toggle ends up on, matching isPass.
            if (isPass)
            {
                PassTog.isOn = isPass;
                FailTog.isOn = !isPass;
            }
            else
            {
                PassTog.isOn = isPass;
                FailTog.isOn = !isPass;
            }

            // 测试时无需显示
            if (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Swing)
            {
                // Off the Swing page the stored comment is loaded for editing; on the Swing page
                // the box starts empty.
                commentsInput.text = Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData.comment;
            }
            else
            {
                commentsInput.text = string.Empty;
            }
        }
        catch (System.Exception)
        {
            // Fallback state: pass selected, fail cleared, no comment.
            PassTog.isOn = true;
            FailTog.isOn = false;
            commentsInput.text = string.Empty;
        }


        // 如果是Putt测试数据，那么再显示"成功"和"失败"按键
        if (PeopleMag.CurrentPeolpe.CurrentTestConfigData.testID == 5)
        {
            // The pass/fail toggles are visible only when the current person's test config has
            // testID 5. When hidden, isPass is still saved from PassTog.isOn.
            PassTog.gameObject.SetActive(true);
            FailTog.gameObject.SetActive(true);
        }
        else
        {
            PassTog.gameObject.SetActive(false);
            FailTog.gameObject.SetActive(false);
        }



        // Selecting the comment field calls InputSelect, which brings up the on-screen keyboard
        // for it.
        EventTriggerListener.Get(commentsInput.gameObject).onSelect = InputSelect;
	}

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so the first opening shows the
    /// comment set in Start. On later re-enables Start does not run again, so the box stays empty.
    /// </summary>
    void OnEnable()
    {
        commentsInput.text = string.Empty;
    }

    /// <summary>
    /// The parameter shadows the field, so this. is needed to store it.
    /// </summary>
    public void OnChangePassToggle(bool isPass)
    {
        this.isPass = isPass;
    }

    /// <summary>
    /// 关闭屏幕时执行方法
    /// </summary>
    public void OnClickCloseButton()
    {
		// Cancel path: closes with no effect and leaves the current record and its data unchanged.
		Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.closeWindowObject(Client.Utils.WINDOWOBJECT_TYPE.IP_TESTDATACOMMENTWINDOW, Client.Utils.SHOW_EFFECT.NONE, true);
        // The panel-changed message is broadcast only when no panel is active; no listener is
        // required.
        if (Client.Utils.MonoSingleton<WindowsPanelContext>.Instance.currentPanel == WinPanelType.None)
        {
            Client.Utils.Messenger.Broadcast("m_ui_evt_current_panel_changed", Client.Utils.MessengerMode.DONT_REQUIRE_LISTENER);
        }

        KeyBoardManager.instance.callKeyBoardBtn(false, null);

        // 如果不是Swing，那么执行下面代码。
        if (Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing &&
            Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
        {
            // For anything other than Swing or Swing_Softball data, the first person's club is
            // hidden.
            Client.Utils.MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
        }
    }

    /// <summary>
    /// "确定"按键后执行方法
    /// </summary>
    public void OnClickOkButton()
    {
        isPass = PassTog.isOn;

        // 如果是新测试
        if (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing &&
            Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData == null)
        {
            // A new test is the Swing page with no current record; PeopleMag saves it with the
            // pass state and comment.
            Client.Utils.MonoSingleton<PeopleMag>.Instance.SaveTestData(isPass, commentsInput.text);
        }
        // 如果是编辑测试名或者注释
        else if ((Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Review && Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData != null)
                || (Client.Utils.MonoSingleton<MainUIContext>.Instance.currentPage == PageType.Swing &&
                   (Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screens ||
                    Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType == OpenDataType.Screen_Softball)
                   && Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData != null))
        {
            // Edit path: the shared record is changed in place, then DataManager writes it out.
            // Any other combination, such as Review with a null record, saves nothing but still
            // closes the window.
            Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData.comment = commentsInput.text;
            Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData.isPass = isPass;

            // 写入修改后的测试对应文件
            Client.Utils.Singleton<DataManager>.Instance.WriteTestMapping(Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData);

            // After an edit, any open panel is reset to None.
            if (Client.Utils.MonoSingleton<WindowsPanelContext>.Instance.currentPanel != WinPanelType.None)
            {
                Client.Utils.MonoSingleton<WindowsPanelContext>.Instance.currentPanel = WinPanelType.None;
            }

        }

        // 如果不是Swing，那么执行下面代码。
        if (Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing &&
            Client.Utils.MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType != OpenDataType.Swing_Softball)
        {
            Client.Utils.MonoSingleton<PeopleMag>.Instance.FirstPeople.ShowClub(false);
        }

        // Clearing the record means the next OK on the Swing page counts as a new test, and the
        // next Start falls into its catch defaults.
        Client.Utils.MonoSingleton<CommentTagMag>.Instance.currentTestHitConfigData = null;
        KeyBoardManager.instance.callKeyBoardBtn(false, null);
        // Unlike the cancel path, this close uses the ZOOM effect.
        Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.closeWindowObject(Client.Utils.WINDOWOBJECT_TYPE.IP_TESTDATACOMMENTWINDOW, Client.Utils.SHOW_EFFECT.ZOOM, true);
	}

    public void InputSelect(GameObject go)
    {
        KeyBoardManager.instance.callKeyBoardBtn(true, go);

        // Moves the dialog back to its parent's origin whenever the input is selected.
        this.transform.localPosition = new Vector3(0, 0, 0);
    }

}
