/*
 * Displays one sensor row: its key as the name, a status colour chosen from the sensor's data
 * ratio, and that ratio as a whole percentage.
 */
using Client.Skin;
using Client.Utils;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class SettingsSenserItem : MonoBehaviour
    {
        public Text nameLabel;
        public Image statusSprite;
        public Text ratioSprite;

        SenserStatusInfo info;
        string sortKey;

        /// <summary>
        /// Redraws with new data under the key stored by the last Init.
        /// </summary>
        public void Refresh(SenserStatusInfo _info)
        {
            Init(sortKey, _info);
        }

        public void Init(string key, SenserStatusInfo _info)
        {
            info = _info;

            sortKey = key;
            gameObject.name = sortKey;
            // Here name is the GameObject name just set, so the label shows the key.
            nameLabel.text = name;

            Color c = Color.white;

            // Colour bands: up to 0.01 counts as no data (skin colour or grey), up to 0.6 is red,
            // and above 0.6 is green. The Normal skin uses its own RGB shades.
            if (_info.dataRatio <= 0.01f)
            {
                if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    c = SkinManager.instance.GetColorFromExcel("TopMenuUI.Sensors.ToggleBg");
                else
                    c = Color.grey;
            }
            else if (_info.dataRatio > 0.01f && _info.dataRatio <= 0.6f)
            {
                if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    c = new Color(217f / 255f, 51f / 255f, 49f / 255f);
                else
                    c = Color.red;
            }
            else if (_info.dataRatio > 0.6f && _info.dataRatio <= 0.8f)
            {
                if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    c = new Color(70f / 255f, 213f / 255f, 135f / 255f);
                else
                    c = Color.green;
            }
            else if (_info.dataRatio > 0.8f)
            {
                if (ClientConfig.skinType == EnumSkinSetting.Normal)
                    c = new Color(70f / 255f, 213f / 255f, 135f / 255f);
                else
                    c = Color.green;
            }

            statusSprite.color = c;
            // The cast truncates, so a ratio of 0.876 shows as 87%.
            ratioSprite.text = string.Format("{0}%", (int)(_info.dataRatio * 100));
        }
    }

}
