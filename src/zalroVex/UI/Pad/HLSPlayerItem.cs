/*
 * Shows one player name in the swing history list and passes its toggles to the owning
 * HistoryListControllerSwing. The parent's swingHistroyModel decides whether a check selects that
 * player or marks the row for deletion. Initialization must run first, because the handlers use
 * the stored key and parent.
 */
using Client.Skin;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class HLSPlayerItem : MonoBehaviour
    {
        public Text _playerNameText;
        public Text capitalAlbet;
        public Image checkImage;
        public ALROVO.EToggle deletePattern;
        public Image shadeImag;
        private string nameKey;
        private string nameSortKey;
        private HistoryListControllerSwing parent;

        public void Initialization(String _nameKey, String _nameSortKey, String playerName, HistoryListControllerSwing parent)
        {
            nameKey = _nameKey;
            nameSortKey = _nameSortKey;
            _playerNameText.text = playerName;
            this.parent = parent;
            gameObject.name = _nameSortKey;

        }

        public String NameKey()
        {
            return nameKey;
        }




        //modle 选择 

        public void OnClickPlayerName(Boolean isCheck)
        {
            if (parent.swingHistroyModel == SwingHistoryModel.SelectType)
            {
                if (isCheck)
                {
                    // Only a check selects the player; unchecking in select mode does nothing.
                    parent.OnClickPlayerName(NameKey());
                }
            }
            else if (parent.swingHistroyModel == SwingHistoryModel.delete)
            {
                // In delete mode the check state is copied onto the delete toggle instead of
                // selecting the player.
                deletePattern.isOn = isCheck;
            }

        }

        public void onOnclickToggleChange(bool isShow)
        {
            if (isShow)
            {
                // The skin colour component is disabled first, otherwise it could reapply the skin
                // colour over the white text.
                _playerNameText.gameObject.GetComponent<UISkinColor>().enabled = false;
                this._playerNameText.color = Color.white;
                this.capitalAlbet.color = Color.white;
                this.checkImage.gameObject.SetActive(true);
                shadeImag.gameObject.SetActive(false);
            }
            else
            {
                // If the text has no UISkinColor or parent is unset, the exception is caught and
                // only logged. The shade, the grey letter and the check icon below are still
                // updated.
                try
                {
                    _playerNameText.gameObject.GetComponent<UISkinColor>().enabled = true;
                    this._playerNameText.color = parent.GetColorFromExcel("HistoryListSort.thirdTitle");
                }
                catch (Exception)
                {

                    Debug.Log(this._playerNameText.color);
                }
                this.shadeImag.gameObject.SetActive(true);
                this.capitalAlbet.color = new Color(122.0f / 255.0f, 121.0f / 255.0f, 127.0f / 255.0f);
                this.checkImage.gameObject.SetActive(false);
            }

        }

        public void onOnclickDeletePartern(bool isChek)
        {
            if (parent != null)
            {
                this.parent.OnclcikPlayerItemToggle(isChek, NameKey());
            }
        }

    }
}
