/*
 * Applies a skin colour to the Text, Image and InputField on this object, with an optional alpha
 * override. Start marks the component as started, colours it if SkinManager exists and subscribes
 * to the skin-colour message. OnEnable recolours only after Start has run, which leaves the first
 * enable to Start. SetAlpha stores the override and reapplies the colour.
 */
using Client.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Client.Skin
{
    public class UISkinColor : MonoBehaviour
    {
        public string key;
        private bool mStarted;
        /// <summary>
        /// A negative value means no override, so the skin's own alpha is used. Any value of 0 or
        /// more replaces that alpha as it is and must already be in the 0–1 range.
        /// </summary>
        private float alpha = -1;
        void OnEnable()
        {
            if (mStarted && SkinManager.instance != null)
            {
                SetColor();
            }
        }

        void Start()
        {
            mStarted = true;
            if (SkinManager.instance != null)
            {
                SetColor();
            }
            Messenger.AddListener("m_evt_skincolor_changed", OnSkinSettingChange);
        }
        void OnDestroy()
        {
            Messenger.RemoveListener("m_evt_skincolor_changed", OnSkinSettingChange);
        }

        public void OnSkinSettingChange()
        {
            SetColor();
        }

        public void SetAlpha(float _value)
        {
            alpha = _value;
            SetColor();
        }
        public void SetColor()
        {
            SkinManager instance = SkinManager.instance;
            Text lable = GetComponent<Text>();
            // When no key is set, the label's trimmed text becomes the key and stays in the field
            // for later calls.
            if (string.IsNullOrEmpty(key) && lable != null)
            {
                key = lable.text.Trim();
            }
            if (lable != null)
            {
                // If the key is still empty because the text was blank, the lookup falls back to
                // the label's object name.
                var skinvalue = string.IsNullOrEmpty(key) ? instance.GetValue(lable.name) : instance.GetValue(key);
                if (skinvalue == null)
                {
                    Debug.LogError("SetColor is null,  " + (string.IsNullOrEmpty(key) ? "key is null " + gameObject.name : "key is " + key + " " + gameObject.name));
                }
                else
                {
                    lable.color = new Color(skinvalue[0] / 255, skinvalue[1] / 255, skinvalue[2] / 255, (alpha < 0f) ? (skinvalue[3] / 255) : alpha);
                }
            }
            Image img = GetComponent<Image>();
            if (img != null)
            {
                // The Image lookup uses key alone, with no name fallback.
                List<float> values = instance.GetValue(key);

                if (values != null)
                {
                    try
                    {

                        img.color = new Color(values[0] / 255, values[1] / 255, values[2] / 255, (alpha < 0f) ? (values[3] / 255) : alpha);
                    }
                    catch (System.Exception e)
                    {
                        var skinvalue = instance.GetValue(key);
                    }


                }
                InputField input = GetComponent<InputField>();
                if (input != null)
                {
                    // The InputField's target graphic copies whatever colour the Image now has,
                    // whether or not the lookup above updated it.
                    input.targetGraphic.color = img.color;
                }
            }
        }
    }
}
