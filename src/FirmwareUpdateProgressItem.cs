/*
 * Shows one line of the firmware progress list and colours it from the skin's settings. A line
 * starts as "in progress" and switches to the finished colour with a tick when setFinish is
 * called.
 */
using Client.Language;
using Client.Skin;
using UnityEngine;
using UnityEngine.UI;

public class FirmwareUpdateProgressItem : MonoBehaviour
{
    public Text label;
    public Image check;

    public void showText(string str, bool isChecked= false)
    {
        label.text = str;
        check.gameObject.SetActive(isChecked);
        string colorName = isChecked ? "FirmwareUpd.TxtProgressFin" : "FirmwareUpd.TxtInProgres";
        var iColor = SkinManager.instance.GetValue(colorName);
        // Skin colours are stored as 0–255 values for red, green, blue and alpha. For example,
        // {255, 128, 0, 255} becomes (1, 0.502, 0, 1). When the skin has no entry, the existing
        // colour is kept.
        if (iColor!=null)
            label.color = new Color(iColor[0] / 255f, iColor[1] / 255f, iColor[2] / 255f, iColor[3] / 255f);
    }

    public void setFinish()
    {
        check.gameObject.SetActive(true);
        var iColor = SkinManager.instance.GetValue("FirmwareUpd.TxtProgressFin");
        if (iColor!=null)
            label.color = new Color(iColor[0] / 255f, iColor[1] / 255f, iColor[2] / 255f, iColor[3] / 255f);
    }

    public void useSuccessFont()
    {
        var iColor = SkinManager.instance.GetValue("FirmwareUpd.TxtSuccess");
        if (iColor != null)
            label.color = new Color(iColor[0] / 255f, iColor[1] / 255f, iColor[2] / 255f, iColor[3] / 255f);
    }
}
