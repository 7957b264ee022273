/*
 * Keeps the 0–1 club transparency on PeopleShowMag in step with a slider and a percentage input
 * field; each control writes the value and updates the other.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;

namespace zalroVex.UI.Pad
{
    public class ClubTransparencySettingUI : MonoBehaviour {
        public InputField inputField;
        public Slider slider;
        public Button button;

        bool isShowSlider;

        void Start ()
        {
            // Shows the stored value as a whole percentage, so 0.356 appears as "36".
            float transparency = MonoSingleton<PeopleShowMag>.Instance.GetClubTransparency();
            slider.value = transparency;
            inputField.text = (transparency * 100).ToString("f0");
        }

        void OnEnable()
        {
        }

        public void OnClickExtendButton()
        {
        }

        public void OnChangeSlider(float value)
        {
            MonoSingleton<PeopleShowMag>.Instance.SetClubTransparency(value);
            inputField.text = (value * 100).ToString("f0");
        }

        /// <summary>
        /// Text that fails to parse becomes 0, and values are clamped to 0–100 before division by
        /// 100. For example, "150" becomes 100 and a transparency of 1.
        /// </summary>
        public void OnEndEditInputField(string text)
        {
            int val = 0;
            int.TryParse(text, out val);
            if (val > 100)
            {
                val = 100;
            }
            else if (val <0)
            {
                val = 0;
            }

            inputField.text = val.ToString("f0");

            float transparency = val / 100f;
            MonoSingleton<PeopleShowMag>.Instance.SetClubTransparency(transparency);
            slider.value = transparency;
        }


        /// <summary>
        /// Shows or hides the slider's parent panel, and turns the button 180 degrees while the
        /// panel is open.
        /// </summary>
        void ShowSlider(bool state)
        {
            isShowSlider = state;
            if (isShowSlider)
            {
                slider.transform.parent.gameObject.SetActive(true);
                button.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                slider.transform.parent.gameObject.SetActive(false);
                button.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }
}
