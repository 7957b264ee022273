/*
 * Password gate shown before the backup sensor steps. Selecting the input field calls up the
 * on-screen keyboard and, on a pad, lifts the panel 150 units; deselecting lowers it again. OK
 * compares the typed text with a fixed string. A match closes this window and opens the steps
 * window, and a mismatch shows a tip for three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using zalroVex;
using zalroVex.Data;
using Client.Utils;

public class BackupSensorPasswdController : MonoSingleton<BackupSensorPasswdController>
{
    [UnityEngine.SerializeField]
    private RectTransform MainPain;

    void Start()
    {
        passWordtip.SetActive(false);
        EventTriggerListener.Get(inputPasswd.gameObject).onSelect = inputSelect;
        EventTriggerListener.Get(inputPasswd.gameObject).onDeSelect = inputDeSelect;
    }

    public void inputSelect(GameObject p1)
    {
        KeyBoardManager.instance.callKeyBoardBtn(true, p1);
        if (KeyBoardManager.instance.isPad == true)
        {
            MainPain.anchoredPosition3D = new Vector3(0, 150f, 0);
        }

    }
    public void inputDeSelect(GameObject p1)
    {
        if (KeyBoardManager.instance.isPad == true)
        {
            MainPain.anchoredPosition3D = new Vector3(0, 0f, 0);
        }

    }

    private static readonly string PASSWORD = "<PASSWORD>";

    private string GetCorrectPassWord(){
        return PASSWORD;
    }

    /// <summary>
    /// Besides closing the window, this hides the keyboard and resets the pad offset, so the panel
    /// starts from its resting position the next time it opens.
    /// </summary>
    private void CloseWindow()
    {
        Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_PASSWD, SHOW_EFFECT.ZOOM, true);
        KeyBoardManager.instance.callKeyBoardBtn(false, null);
        if (KeyBoardManager.instance.isPad == true)
        {
            MainPain.anchoredPosition3D = new Vector3(0, 0f, 0);
        }
    }

    private bool CheckPassWd(string inputPass)
    {
        string correct_passwd = GetCorrectPassWord();
        // The comparison is exact and case-sensitive, and the input is not trimmed first.
        if (inputPass == correct_passwd)
        {
            return true;
        }
        return false;
    }

    private void HideTip()
    {
        passWordtip.SetActive(false);
    }
    
    public InputField inputPasswd;
    public Button btnOK;
    public GameObject passWordtip;

    public void onOkClicked()
    {
        string txt = inputPasswd.text;
        bool check_result = CheckPassWd(txt);
        if (check_result == true)
        {
            Debug.LogFormat("Passed.");
            // CloseWindow runs before the steps window opens, so the keyboard is already dismissed
            // when the next window appears.
            CloseWindow();
            Singleton<ApplicationUI>.Instance.openWindowObject<BackupSensorStepsController>(
    WINDOWOBJECT_TYPE.IP_BACKUP_SENSOR_STEPS, SHOW_EFFECT.ZOOM, true, false);
        }
        else
        {
            passWordtip.SetActive(true);
            // Each failed attempt queues its own HideTip. A HideTip queued by an earlier failure
            // can therefore hide the tip of a later failure before its full three seconds.
            this.Invoke("HideTip", 3f);
        }
    }

    public void onCloseCkicked()
    {
        CloseWindow();
    }
}
