/*
 * Save and Cancel buttons for a key-point edit, forwarding both clicks to the PlayerUI of the main
 * UI window. CheckKeyPointEditState returns true while KeyPointUI is mid-edit and then flashes the
 * panel outline.
 */
using Client.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class KeyPointEditUI : MonoBehaviour
    {
        public Button saveButton;
        public Button cancelButton;

        bool isInit = false;
        PlayerUI _playerUI;
        public Outline _outline;

        private bool isAniming = false;
        Color before_flash_color = Color.clear;
        Color green = new Color(0f, 81 / 255f, 166 / 255f);

        /// <summary>
        /// PlayerUI is looked up once on first use, so the main UI window must exist by then.
        /// </summary>
        void Init()
        {
            if (!isInit)
            {
                _playerUI = Singleton<ApplicationUI>.Instance.getWindowObject<MainUI>(WINDOWOBJECT_TYPE.IP_MAINUI).playerUI;
                isInit = true;
            }
        }

        public void OnClickSaveButton()
        {
            Init();
            _playerUI.OnClickSaveKeyButton();
        }

        public void OnClickCancelButton()
        {
            Init();
            _playerUI.OnClickCancelKeyButton();
        }

        public bool CheckKeyPointEditState()
        {
            Init();
            if (_playerUI.keyPointUI.isEditing)
            {
                FlashAnim();
                return true;
            }
            return false;
        }

        public void FlashAnim()
        {
            if (isAniming)
            {
                return;
            }
            isAniming = true;
            StartCoroutine(FlashAnim_imp());
        }

        IEnumerator FlashAnim_imp()
        {
            // The outline widens from 1 to 2 units and alternates its own color with green three
            // times over 0.3 seconds; width and color are then restored, and calls made during a
            // flash are ignored.
            before_flash_color = _outline.effectColor;
            _outline.effectDistance = new Vector2(2f, -2f);
            for (int i = 0; i < 3; i++)
            {
                _outline.effectColor = before_flash_color;
                yield return new WaitForSeconds(0.05f);
                _outline.effectColor = green;
                yield return new WaitForSeconds(0.05f);
            }
            this._outline.effectDistance = new Vector2(1f, -1f);
            _outline.effectColor = before_flash_color;
            isAniming = false;
        }
    }
}
