/*
 * Drives a sizing panel where height and wingspan are set through two sliders, two input fields
 * and four step buttons, plus a bat length field, in either centimetres or inches. Each slider
 * holds a scaled-down value (divided by 1000 for cm, 100 for inches). Moving a slider writes the
 * scaled-up number into its field and resizes the guide lines and figure image through
 * SetAnnextContent; editing a field checks its range and brings the slider back into agreement.
 * Start reads the unit choice, builds the axis labels through Init and hooks the three fields'
 * end-edit events. Bat length is kept in inches as a pending value until OnClickSaveBtn commits
 * it.
 */
using System;
using zalroVex.Data;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class Coordinate : MonoBehaviour
    {
        public Image HBackGround;
        public Image VBackGround;
        public GridLayoutGroup HGrid;
        public GridLayoutGroup VGrid;
        public GameObject HText;
        public GameObject VText;
        public Slider HSlider;
        public Slider VSlider;
        public InputField heightValue;
        public InputField spanValue;
        public InputField batLengthValue;
        public Text heightValueUnit;
        public Text spanValueUnit;
        public Text batLengthUnit;

        public Image VerticalLine;
        public Image HorizontalLine;
        public Image PersonImage;

        public Outline VerticalUpOutline;
        public Outline VerticalDecreaseOutline;
        public Outline HorizontalDecreaseOutline;
        public Outline HorizontalUpOutline;

        /// <summary>
        /// Selects the units for every conversion here: true means centimetres, false inches. Start
        /// and Init overwrite it.
        /// </summary>
        public bool isMetric = false;
        private float tempHeightIn = 0;
        private float tempSpanIn = 0;
        /// <summary>
        /// Pending bat length, always in inches whatever isMetric says. Valid field edits update
        /// it, and OnClickSaveBtn copies it into batLengthIn.
        /// </summary>
        private float tempBatLengthIn = 34f;

        private float heightIn = 71;
        private float spanIn = 71;
        /// <summary>
        /// Committed bat length in inches. It is set from the current club by ResetBodyValue or
        /// from the pending value by OnClickSaveBtn.
        /// </summary>
        private float batLengthIn = 34;

        public float HeightIn
        {
            get { return heightIn; }
        }

        public float SpanIn
        {
            get { return spanIn; }
        }

        public float BatLengthIn
        {
            get { return batLengthIn; }
        }

        /// <summary>
        /// Returns both values in centimetres. Field text is taken as cm in metric mode and
        /// multiplied by 2.54 otherwise, so 70 in becomes 177.8. float.Parse throws on text that is
        /// not a number.
        /// </summary>
        public void getBodyValue(ref float BodyHeight, ref float WingSpan)
        {
            float temp = isMetric ? 1f : 2.54f;
            BodyHeight = float.Parse(heightValue.text) * temp;
            WingSpan = float.Parse(spanValue.text) * temp;
        }

        void Start()
        {
            // PlayerPrefs.GetInt returns 0 for a key never saved, so units default to inches. The
            // flag is stored in the shared config as well as in this component.
            Base.It.ConfigData.isMetricUnit = Convert.ToBoolean(PlayerPrefs.GetInt("isMetric"));
            isMetric = Base.It.ConfigData.isMetricUnit;
            Init(Base.It.ConfigData.isMetricUnit);

            // One skin colour is applied to all four outlines.
            Color color = Client.Skin.SkinManager.instance.GetColorFromExcel("User.Center.AddBtnOutLine");
            VerticalUpOutline.effectColor = color;
            VerticalDecreaseOutline.effectColor = color;
            HorizontalDecreaseOutline.effectColor = color;
            HorizontalUpOutline.effectColor = color;

            // onEndEdit fires when editing finishes rather than on each keystroke, so validation
            // and slider updates run once per edit.
            heightValue.onEndEdit.AddListener(OnHeightValueChange);
            spanValue.onEndEdit.AddListener(OnSpanValueChange);
            batLengthValue.onEndEdit.AddListener(OnBatValueChange);
        }

        /// <summary>
        /// Reconfigures both axes for the unit. Metric uses slider range 0.122–0.213 (122–213 cm
        /// after ×1000) and 11 labels stepping by 20 (20…220). Imperial uses 0.48–0.84 (48–84 in
        /// after ×100) and 9 labels stepping by 10 (10…90). The grid, background and slider layout
        /// numbers are fixed sizes for each scale.
        /// </summary>
        public void Init(bool isMetric)
        {
            this.isMetric = isMetric;

            int temp = 11;
            int num = 20;
            if (isMetric)
            {
                temp = 11;
                num = 20;
                HGrid.padding = new RectOffset(13, 0, 0, 0);
                HGrid.cellSize = new Vector2(28.8f, 100);
                HBackGround.transform.localScale = new Vector3(0.55f, 1f, 1f);
                HBackGround.rectTransform.sizeDelta = new Vector2(622, 49);
                HSlider.maxValue = 0.213f;
                HSlider.minValue = 0.122f;
                // Height and wingspan use the same limits, so the vertical slider copies the
                // horizontal range.
                VSlider.maxValue = HSlider.maxValue;
                VSlider.minValue = HSlider.minValue;

                VGrid.padding = new RectOffset(0, 0, 0, 17);
                VGrid.cellSize = new Vector2(36.8f, 28.6f);
                VBackGround.transform.localScale = new Vector3(1f, 0.55f, 1f);
                VBackGround.rectTransform.sizeDelta = new Vector2(32, 622);

                HSlider.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(321, 40, 0);
                HSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(147.9f, 20, 0);

                VSlider.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(137.3f, 224.6f, 0);
                VSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(20, 150.1f, 0);
            }
            else
            {
                HGrid.padding = new RectOffset(13, 0, 0, 0);
                HGrid.cellSize = new Vector2(33.8f, 100);
                HBackGround.transform.localScale = new Vector3(0.65f, 1f, 1f);
                HBackGround.rectTransform.sizeDelta = new Vector2(500, 49);
                HSlider.maxValue = 0.84f;
                HSlider.minValue = 0.48f;
                VSlider.maxValue = HSlider.maxValue;
                VSlider.minValue = HSlider.minValue;

                VGrid.padding = new RectOffset(0, 0, 0, 19);
                VGrid.cellSize = new Vector2(36.8f, 33.6f);
                VBackGround.transform.localScale = new Vector3(1f, 0.65f, 1f);
                VBackGround.rectTransform.sizeDelta = new Vector2(32, 500);

                temp = 9;
                num = 10;
                HSlider.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(309.4f, 40, 0);
                HSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(139.2f, 20, 0);

                VSlider.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(135.58f, 214.8f, 0);
                VSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(20, 140.8f, 0);
            }

            // Unity's Destroy takes effect at the end of the frame, so the old labels still sit in
            // the grids while this loop runs, and the new clones are appended after them.
            DestroyAllChild(VGrid.gameObject.transform);
            DestroyAllChild(HGrid.gameObject.transform);
            for (int i = 0; i < temp; i++)
            {
                //create horizontal text
                GameObject HText_Clone = Instantiate(HText);
                HText_Clone.gameObject.SetActive(true);
                HText_Clone.transform.SetParent(HGrid.transform);
                // Label i reads (i + 1) × num; for example, i = 0 gives 20 in metric and 10 in
                // inches. Concatenating the empty string turns the int into text.
                HText_Clone.GetComponent<Text>().text = (((i + 1) * num) + string.Empty);
                // SetParent keeps world scale by default, so local scale is reset to one to keep
                // the clone at template size.
                HText_Clone.GetComponent<RectTransform>().localScale = Vector3.one;

                //create vertical text
                GameObject VText_Clone = Instantiate(VText);
                VText_Clone.gameObject.SetActive(true);
                VText_Clone.transform.SetParent(VGrid.transform);
                VText_Clone.GetComponent<Text>().text = (((i + 1) * num) + string.Empty);
                VText_Clone.GetComponent<RectTransform>().localScale = Vector3.one;
            }
        }

        /// <summary>
        /// With newStudent set, it only puts a default bat length in the field (86 cm or 34 in) and
        /// leaves both stored lengths untouched. Otherwise it loads the current club's length as
        /// inches into the committed and pending values and shows it converted, so 34 in shows as
        /// 86.36 cm. With no current club, nothing changes.
        /// </summary>
        public void ResetBodyValue(bool newStudent = false)
        {
            if (newStudent)
            {
                if (isMetric) batLengthValue.text = "86";
                else batLengthValue.text = "34";
                return;
            }

            ClubInfo info = Client.Utils.Singleton<DataManager>.Instance.CurrentApplyUser.bagInfo.GetCurrentClub();
            if (info != null)
            {
                batLengthIn = info.clubLength;
                tempBatLengthIn = batLengthIn;
                if (isMetric)
                {
                    batLengthValue.text = (tempBatLengthIn * 2.54f).ToString("#0.00");
                }
                else
                {
                    batLengthValue.text = (tempBatLengthIn) + string.Empty;
                }
            }
        }

        /// <summary>
        /// Takes a slider object: a name starting with H drives wingspan and V drives height, and
        /// other names are ignored. The value is scaled back to units (0.72 × 100 = 72 in, or 0.175
        /// × 1000 = 175 cm) and rounded to a whole number for the field, while the unrounded value
        /// resizes the guides. The field handlers also call it to revert a field to the slider.
        /// </summary>
        public void OnValueChange(GameObject go)
        {
            float value = go.GetComponent<Slider>().value;
            int scale = 0;

            scale = isMetric ? 1000 : 100;
            if (go.name.StartsWith("H"))
            {
                spanValue.text = (value * scale).ToString("0");
                SetAnnextContent(isMetric, true, value * scale);
            }
            else if (go.name.StartsWith("V"))
            {
                heightValue.text = (value * scale).ToString("0");
                SetAnnextContent(isMetric, false, value * scale);
            }
        }

        /// <summary>
        /// Runs when editing of the height field ends. A number within 122–213 cm or 48–84 in moves
        /// the vertical slider to num/1000 or num/100, so 70 in gives 0.70. Out-of-range or
        /// unparsable text is reverted by rewriting the field from the slider's current value. Only
        /// the out-of-range case also shows a message box with the allowed range.
        /// </summary>
        private void OnHeightValueChange(string str)
        {
            float num;
            if (float.TryParse(str, out num))
            {
                float minRange = isMetric ? 122 : 48;
                float maxRange = isMetric ? 213 : 84;

                if (num < minRange || num > maxRange)
                {
                    OnValueChange(VSlider.gameObject);

                    IP_MessageBox1Button window = Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.openWindowObject<IP_MessageBox1Button>(Client.Utils.WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON, Client.Utils.SHOW_EFFECT.ZOOM, true, true);
                    string rangeStr = isMetric ? "122 ~ 213 cm." : "48 ~ 84 in.";
                    window.initialize(-1, null, null, null, null, "Height setting range: " + rangeStr);
                    return;
                }
                else
                {
                    VSlider.value = isMetric ? num / 1000f : num / 100f;
                }
            }
            else
            {
                OnValueChange(VSlider.gameObject);
            }
        }

        /// <summary>
        /// Applies the height handler's checks and limits to the wingspan field and the horizontal
        /// slider.
        /// </summary>
        private void OnSpanValueChange(string str)
        {
            float num;
            if (float.TryParse(str, out num))
            {
                float minRange = isMetric ? 122 : 48;
                float maxRange = isMetric ? 213 : 84;

                if (num < minRange || num > maxRange)
                {
                    OnValueChange(HSlider.gameObject);

                    IP_MessageBox1Button window = Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.openWindowObject<IP_MessageBox1Button>(Client.Utils.WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON, Client.Utils.SHOW_EFFECT.ZOOM, true, true);
                    string rangeStr = isMetric ? "122 ~ 213 cm." : "48 ~ 84 in.";
                    window.initialize(-1, null, null, null, null, "Wingspan setting range: " + rangeStr);
                    return;
                }
                else
                {
                    HSlider.value = isMetric ? num / 1000f : num / 100f;
                }
            }
            else
            {
                OnValueChange(HSlider.gameObject);
            }
        }

        /// <summary>
        /// Bat length accepts 51–114 cm or 20–45 in. A valid entry is reformatted to two decimals
        /// and stored in inches, so 86 cm becomes 86 / 2.54 ≈ 33.86 in. An invalid number restores
        /// the field from the pending value and shows the range; unparsable text restores it
        /// without a message. The committed value is not touched here.
        /// </summary>
        public void OnBatValueChange(string str)
        {
            int minlen = isMetric ? 86 : 34;

            float num;
            if (float.TryParse(str, out num))
            {
                float maxRange = isMetric ? 114 : 45;
                float minRange = isMetric ? 51 : 20;
                bool isInvalid = num < minRange || num > maxRange;
                if (isInvalid)
                {
                    if (isMetric)
                    {
                        // The pending value is in inches, so the metric display multiplies it by
                        // 2.54.
                        batLengthValue.text = (tempBatLengthIn * 2.54f).ToString("#0.00");
                    }
                    else
                    {
                        batLengthValue.text = tempBatLengthIn.ToString("#0.00");
                    }

                    IP_MessageBox1Button window = Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.openWindowObject<IP_MessageBox1Button>(Client.Utils.WINDOWOBJECT_TYPE.MESSAGEBOX1BUTTON, Client.Utils.SHOW_EFFECT.ZOOM, true, true);
                    string rangeStr = isMetric ? "51 ~ 114 cm." : "20 ~ 45 in.";
                    window.initialize(-1, null, null, null, null, "Bat length setting range: " + rangeStr);
                }
                else
                {
                    batLengthValue.text = num.ToString("#0.00");

                    if (isMetric)
                    {
                        tempBatLengthIn = num / 2.54f;
                    }
                    else
                    {
                        tempBatLengthIn = num;
                    }
                }
            }
            else
            {
                if (isMetric)
                {
                    batLengthValue.text = (tempBatLengthIn * 2.54f).ToString("#0.00");
                }
                else
                {
                    batLengthValue.text = tempBatLengthIn.ToString("#0.00");
                }
            }
        }

        /// <summary>
        /// Commits the pending bat length and returns it in inches, whatever unit the field shows.
        /// </summary>
        public float OnClickSaveBtn()
        {
            batLengthIn = tempBatLengthIn;
            Debug.LogError("batLengthIn=" + batLengthIn);
            return BatLengthIn;
        }

        /// <summary>
        /// Takes a length in centimetres in either mode. In inch mode it first divides by 2.54,
        /// then scales to the slider range: 182.88 cm becomes 72 in and then 0.72, while in metric
        /// 175 cm becomes 0.175.
        /// </summary>
        public void setSliderValue(float num, bool isHorizontal)
        {
            int scale = 0;
            scale = isMetric ? 1000 : 100;

            float result = 0f;
            if (isMetric)
            {
                result = num;
            }
            else
            {
                result = num / 2.54f;
            }

            if (isHorizontal)
            {
                HSlider.value = result / scale;
            }
            else
            {
                VSlider.value = result / scale;
            }
        }

        /// <summary>
        /// Integer version with the same conversion. num / 2.54f is float division, so nothing is
        /// truncated before scaling.
        /// </summary>
        public void setSliderValue(int num, bool isHorizontal)
        {
            int scale = 0;
            scale = isMetric ? 1000 : 100;

            float result = 0f;
            if (isMetric)
            {
                result = num;
            }
            else
            {
                result = num / 2.54f;
            }

            if (isHorizontal)
            {
                HSlider.value = result / scale;
            }
            else
            {
                VSlider.value = result / scale;
            }
        }

        /// <summary>
        /// Handles the step buttons by name prefix: HA and HD raise or lower wingspan by one, and
        /// VA and VD do the same for height. It returns early at 213/122 cm or 84/48 in. Both
        /// fields must hold whole numbers, since int.Parse throws otherwise. The new value is
        /// converted to centimetres for setSliderValue (72 in × 2.54 = 182.88), which converts it
        /// back to the slider scale.
        /// </summary>
        public void OnClickSlider(GameObject go)
        {
            int intSpan = int.Parse(spanValue.text);
            int intHeight = int.Parse(heightValue.text);

            if (go.name.StartsWith("HA"))
            {
                if (isMetric)
                {
                    if (intSpan >= 213) return;
                }
                else
                {
                    if (intSpan >= 84) return;
                }
                intSpan++;

            }
            else if (go.name.StartsWith("HD"))
            {
                if (isMetric)
                {
                    if (intSpan <= 122) return;
                }
                else
                {
                    if (intSpan <= 48) return;
                }
                intSpan--;
            }
            else if (go.name.StartsWith("VA"))
            {
                if (isMetric)
                {
                    if (intHeight >= 213) return;
                }
                else
                {
                    if (intHeight >= 84) return;
                }
                intHeight++;
            }
            else if (go.name.StartsWith("VD"))
            {
                if (isMetric)
                {
                    if (intHeight <= 122) return;
                }
                else
                {
                    if (intHeight <= 48) return;
                }
                intHeight--;
            }

            if (go.name.StartsWith("H"))
            {
                float f = intSpan * (isMetric ? 1 : 2.54f);
                setSliderValue(f, true);
                SetAnnextContent(isMetric, true, intSpan);
            }
            else if (go.name.StartsWith("V"))
            {
                float f = intHeight * (isMetric ? 1 : 2.54f);
                setSliderValue(f, false);
                SetAnnextContent(isMetric, false, intHeight);
            }
        }

        /// <summary>
        /// Resizes the guides by straight-line interpolation through two fixed points per case. In
        /// metric, a wingspan of 122 maps to a line width of 164 and 213 maps to 296, so 167.5
        /// gives about 230; values outside the points extrapolate. Wingspan sets the VerticalLine
        /// width and the figure's width, and height sets the HorizontalLine width and the figure's
        /// height, keeping the other dimension. The isMetric parameter, not the field, picks the
        /// mapping, and all three unit labels are rewritten on each call.
        /// </summary>
        public void SetAnnextContent(bool isMetric, bool isHorizontal, float value)
        {
            if (isMetric)
            {
                if (isHorizontal)
                {
                    float line = MyCaculateSliderI.getY(value, new Vector2(122, 164), new Vector2(213, 296));
                    VerticalLine.rectTransform.sizeDelta = new Vector2(line, 31.2f);
                    float image = MyCaculateSliderI.getY(value, new Vector2(122, 175.7f), new Vector2(213, 305));
                    float image_y = PersonImage.rectTransform.sizeDelta.y;
                    PersonImage.rectTransform.sizeDelta = new Vector2(image, image_y);
                }
                else
                {
                    float horValue = MyCaculateSliderI.getY(value, new Vector2(122, 164), new Vector2(213, 296));
                    HorizontalLine.rectTransform.sizeDelta = new Vector2(horValue, 31.2f);
                    float image = MyCaculateSliderI.getY(value, new Vector2(122, 175), new Vector2(213, 305));
                    float image_x = PersonImage.rectTransform.sizeDelta.x;
                    PersonImage.rectTransform.sizeDelta = new Vector2(image_x, image);
                }
                spanValueUnit.text = "cm";
                heightValueUnit.text = "cm";
                batLengthUnit.text = "cm";
            }
            else
            {
                if (isHorizontal)
                {
                    float line = MyCaculateSliderI.getY(value, new Vector2(48, 155.2f), new Vector2(84, 275));
                    VerticalLine.rectTransform.sizeDelta = new Vector2(line, 31.2f);
                    float image = MyCaculateSliderI.getY(value, new Vector2(48, 165), new Vector2(84, 284.6f));
                    float image_y = PersonImage.rectTransform.sizeDelta.y;
                    PersonImage.rectTransform.sizeDelta = new Vector2(image, image_y);
                }
                else
                {
                    float horValue = MyCaculateSliderI.getY(value, new Vector2(48, 160), new Vector2(84, 280));
                    HorizontalLine.rectTransform.sizeDelta = new Vector2(horValue, 31.2f);
                    float image = MyCaculateSliderI.getY(value, new Vector2(48, 165), new Vector2(84, 287.5f));
                    float image_x = PersonImage.rectTransform.sizeDelta.x;
                    PersonImage.rectTransform.sizeDelta = new Vector2(image_x, image);
                }
                spanValueUnit.text = "in";
                heightValueUnit.text = "in";
                batLengthUnit.text = "in";
            }
        }

        /// <summary>
        /// Enumerating a Transform visits only its direct children; deeper objects are removed
        /// along with their parent.
        /// </summary>
        public void DestroyAllChild(Transform parent)
        {
            foreach (Transform child in parent)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Maps values along the straight line through points v1 and v2. Each call overwrites the
    /// static Ad, Bd and Ratio, so they reflect only the latest call, and their initial values
    /// never take part in a result. getY returns the line's value at X, and getX inverts it for the
    /// same points. Equal x coordinates make Ratio non-finite.
    /// </summary>
    public class MyCaculateSliderI
    {
        public static Vector2 Ad = new Vector2(0.86f, 80);
        public static Vector2 Bd = new Vector2(0.091f, 50);
        public static float Ratio = 0;

        public static float getX(float Y, Vector2 v1, Vector2 v2)
        {
            Ad = v1;
            Bd = v2;
            Ratio = (Ad.y - Bd.y) / (Ad.x - Bd.x);
            return (Y - Ad.y) / Ratio + Ad.x;
        }

        public static float getY(float X, Vector2 v1, Vector2 v2)
        {
            Ad = v1;
            Bd = v2;
            Ratio = (Ad.y - Bd.y) / (Ad.x - Bd.x);
            return (Ratio) * (X - Ad.x) + Ad.y;
        }
    }
}
