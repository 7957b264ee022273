/*
 * Turns one radar measurement into a card's title, value and unit texts, or into plain strings for
 * reports. In any language other than English, the title is replaced through a fixed table of
 * English captions. The value is formatted by its value type, using conversion factors and format
 * strings from RadarMonitor, and a value that reads as zero or Unknown is shown as - -. The
 * on-screen overloads merge value and unit into one rich-text string and hide the unit text, the
 * PDF variant styles each text separately, and the ref overload fills strings without touching the
 * card.
 */
using System;
using Client;
using Client.Language;
using Client.Utils;
using zalroVex.Data;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Text = UnityEngine.UI.Text;

namespace zalroVex.UI.Pad
{
    public class RadarDetailItem : MonoBehaviour
    {
        /// <summary>
        /// The three texts must be assigned in the Inspector, because every overload writes to them
        /// directly.
        /// </summary>
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text value;
        [SerializeField]
        private Text unit;

        /// <summary>
        /// The card's slot relative to RadarDataShow's visible window, changed by its page moves.
        /// PosNumOriginal is the build index that InitialPos restores.
        /// </summary>
        public int PosNum;
        public int PosNumOriginal;

        public RadarDataShow radarShow;

        public RadarDetailItem(string title, string value, string unit)
        {
            SetContent(title, value, unit);
        }

        public void SetContent(string title, string value, string unit)
        {
            this.title.text = title;
            this.value.text = value;
            this.unit.text = unit;
        }



        /// <summary>
        /// Copies the three texts of another card; the unit object's active state is not copied.
        /// </summary>
        public void setContent(RadarDetailItem r)
        {
            this.title.text = r.title.text;
            this.value.text = r.value.text;
            this.unit.text = r.unit.text;
        }
        /// <summary>
        /// Sets only the title; RadarDataShow uses it to label new cards with their names.
        /// </summary>
        public void setContent(string title)
        {
            this.title.text = title;

        }

        /// <summary>
        /// isPDF true keeps three separately styled texts. false merges the unit into the value
        /// text, as the two-argument overload does.
        /// </summary>
        public void setContent(FlightScopeDataItem r, bool isMetric, bool isPDF = false)
        {
            title.text = r.title;
            // Trimmed before lookup because ConvertChn matches whole captions exactly: " Carry "
            // is translated only after trimming.
            string t = title.text.Trim();
            ChangeRadarLanguage(ref t);
            title.text = t;
            // Default rendering with RadarMonitor's format string. Angle keeps it and only gets
            // the unit deg, while the branches below overwrite it for their own types.
            value.text = r.value.ToString(MonoSingleton<RadarMonitor>.Instance.unitStr);
            unit.text = r.unitStr;
            if (r.radarDataValueType == RadarDataValueType.Angle)
            {
                this.unit.text = "deg";
            }
            if (r.radarDataValueType == RadarDataValueType.Length)
            {
                // Multiplying by 1 / yardPerM divides by it: with yardPerM 2, a value of 100 shows
                // as 50.0, with CarryUnit as its unit.
                this.value.text = (r.value * (1 / MonoSingleton<RadarMonitor>.Instance.yardPerM)).ToString("0.0");
                this.unit.text = MonoSingleton<RadarMonitor>.Instance.CarryUnit;

            }
            else if (r.radarDataValueType == RadarDataValueType.Speed)
            {
                // Speed is scaled by both RadarMonitor factors and then formatted with its format
                // string.
                this.value.text = (r.value * MonoSingleton<RadarMonitor>.Instance.ratioSpeed * MonoSingleton<RadarMonitor>.Instance.msPerKph).ToString(MonoSingleton<RadarMonitor>.Instance.unitStr);
                this.unit.text = MonoSingleton<RadarMonitor>.Instance.RadarSpeedUnit;
            }
            else if (r.radarDataValueType == RadarDataValueType.Text)
            {
                // For text values the string comes from unitStr, not value. Slashes become spaces
                // so that, for example, Push/Draw can be matched as push draw.
                this.value.text = r.unitStr.Replace("/", " ");
                this.value.text = RadarMonitor.GetTrajectText(this.value.text);
                this.unit.text = string.Empty;
            }
            else if (r.radarDataValueType == RadarDataValueType.Ratio)
            {
                this.value.text = r.value.ToString("0.00");
                this.unit.text = string.Empty;
            }
            // Only exact string matches are replaced, so a zero rendered another way, such as
            // 0.000 from a longer format string, stays visible.
            if (this.value.text == "0.0"
                || this.value.text == "0"
                || this.value.text == "0.00"
                || this.value.text == "Unknown")
            {
                this.value.text = "- -";
            }
            if (isPDF)
            {
                // Unity rich-text tags, which render only if the Text component has rich text
                // enabled.
                value.text = "<size=24><color=white>" + value.text + "</color></size>";
                title.text = "<size=16> " + title.text + "</size>";
                unit.text = "<size=16> " + unit.text + "</size>";
            }
            else
            {
                // Value and unit are drawn in one Text at sizes 24 and 16, so the separate unit
                // object is hidden.
                this.value.text = "<size=24>" + this.value.text + "</size><size=16> " + this.unit.text + "</size>";
                this.unit.gameObject.SetActive(false);
            }
        }
        //为报告服务
        public void setContent(FlightScopeDataItem r, ref string title, ref string value, ref string unit)
        {
            // Same conversions as the card overloads, but written into the ref strings, with no
            // tags and the card's texts untouched. Here the title is not trimmed before
            // translation.
            title = r.title;
            ChangeRadarLanguage(ref title);
            value = r.value.ToString(MonoSingleton<RadarMonitor>.Instance.unitStr);
            unit = r.unitStr;
            if (r.radarDataValueType == RadarDataValueType.Angle)
            {
                unit = "deg";
            }
            if (r.radarDataValueType == RadarDataValueType.Length)
            {
                value = (r.value * (1 / MonoSingleton<RadarMonitor>.Instance.yardPerM)).ToString("0.0"); unit = MonoSingleton<RadarMonitor>.Instance.CarryUnit;

            }
            else if (r.radarDataValueType == RadarDataValueType.Speed)
            {
                value = (r.value * MonoSingleton<RadarMonitor>.Instance.ratioSpeed * MonoSingleton<RadarMonitor>.Instance.msPerKph).ToString(MonoSingleton<RadarMonitor>.Instance.unitStr); unit = MonoSingleton<RadarMonitor>.Instance.RadarSpeedUnit;
            }
            else if (r.radarDataValueType == RadarDataValueType.Text)
            {
                value = r.unitStr.Replace("/", " ");
                value = RadarMonitor.GetTrajectText(value);
                unit = string.Empty;
            }
            else if (r.radarDataValueType == RadarDataValueType.Ratio)
            {
                value = r.value.ToString("0.00"); unit = string.Empty;
            }
            // Same exact-match blanking as on the cards, so a report shows - - where a card would.
            if (value == "0.0"
                || value == "0"
                || value == "0.00"
                || value == "Unknown")
            {
                value = "- -";
            }
        }

        /// <summary>
        /// English leaves the caption as given; every other language looks it up through
        /// ConvertChn.
        /// </summary>
        public void ChangeRadarLanguage(ref string input)
        {
            if (LocalLanguage.instance.CurrentLanguage == EnumLanguage.English)
            {
                // do nothing ,代表以元数据显示
            }
            else
            {
                ConvertChn(ref input);
            }
        }

        /// <summary>
        /// Maps exact, case-sensitive English captions to LocalLanguage keys, some accepting two
        /// spellings such as Club Speed and Clubhead Speed. Any other caption is left unchanged.
        /// </summary>
        private void ConvertChn(ref string input)
        {
            if (input == "Clubhead Speed" || input == "Club Speed")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.ClubheadSpeed");
            }
            else if (input == "Carry")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.Carry");
            }
            else if (input == "Smash")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.Smash");
            }
            else if (input == "Club Path")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.ClubPath");
            }
            else if (input == "Face to Path")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.FaceToPath");
            }
            else if (input == "Trajectory")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.Trajectory");
            }
            else if (input == "Ball Speed")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.BallSpeed");
            }
            else if (input == "AOA")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.AOA");
            }
            else if (input == "Vertical Launch" || input == "Launch Angle")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.VerticalLaunch");

            }
            else if (input == "Horizontal Launch" || input == "Launch Direction")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.HorizontalLaunch");
            }
            else if (input == "VSP" || input == "Swing Plane")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.VSP");

            }
            else if (input == "HSP" || input == "Swing Direction")
            {
                input = LocalLanguage.instance.GetValue("RadarUI.Cap.HSP");

            }
        }

        /// <summary>
        /// Screen form without the PDF option. It differs from the three-argument overload only in
        /// using this class's GetTrajectText for text values.
        /// </summary>
        public void setContent(FlightScopeDataItem r, bool isMetric)
        {
            title.text = r.title;
            string t = title.text.Trim();
            ChangeRadarLanguage(ref t);
            title.text = t;
            value.text = r.value.ToString(MonoSingleton<RadarMonitor>.Instance.unitStr);
            unit.text = r.unitStr;
            if (r.radarDataValueType == RadarDataValueType.Angle)
            {
                this.unit.text = "deg";
            }
            if (r.radarDataValueType == RadarDataValueType.Length)
            {
                this.value.text = (r.value * (1 / MonoSingleton<RadarMonitor>.Instance.yardPerM)).ToString("0.0");
                this.unit.text = MonoSingleton<RadarMonitor>.Instance.CarryUnit;

            }
            else if (r.radarDataValueType == RadarDataValueType.Speed)
            {
                this.value.text = (r.value * MonoSingleton<RadarMonitor>.Instance.ratioSpeed * MonoSingleton<RadarMonitor>.Instance.msPerKph).ToString(MonoSingleton<RadarMonitor>.Instance.unitStr);
                this.unit.text = MonoSingleton<RadarMonitor>.Instance.RadarSpeedUnit;
            }
            else if (r.radarDataValueType == RadarDataValueType.Text)
            {
                this.value.text = r.unitStr.Replace("/", " ");
                // This class's table returns Unknown for an unmatched shape, which the zero check
                // below then shows as - -. For example, push/hook becomes push hook and then Push
                // Draw.
                this.value.text = GetTrajectText(this.value.text);
                this.unit.text = string.Empty;
            }
            else if (r.radarDataValueType == RadarDataValueType.Ratio)
            {
                this.value.text = r.value.ToString("0.00");
                this.unit.text = string.Empty;
            }
            if (this.value.text == "0.0"
                || this.value.text == "0"
                || this.value.text == "0.00"
                || this.value.text == "Unknown")
            {
                this.value.text = "- -";
            }
            this.value.text = "<size=24>" + this.value.text + "</size><size=16> " + this.unit.text + "</size>";
            this.unit.gameObject.SetActive(false);

        }
        /// <summary>
        /// Case-insensitive lookup of a ball-flight name that maps synonyms onto one label: hook
        /// reads as Draw and slice as Fade, push fade and push slice both give Push Slice, and pull
        /// draw and pull hook both give Hook. Anything else, including extra spaces, gives Unknown,
        /// and oldStr must not be null because ToLower is called on it.
        /// </summary>
        public string GetTrajectText(string oldStr)
        {
            string result = string.Empty;
            switch (oldStr.ToLower())//不区分大小写，转成小写
            {
                case "straight":
                    result = "Straight";
                    break;
                case "draw":
                case "hook":
                    result = "Draw";
                    break;
                case "fade":
                case "slice":
                    result = "Fade";
                    break;
                case "push":
                    result = "Push";
                    break;
                case "push draw":
                case "push hook":
                    result = "Push Draw";
                    break;
                case "push fade":
                case "push slice":
                    result = "Push Slice";
                    break;
                case "pull":
                    result = "Pull";
                    break;
                case "pull draw":
                case "pull hook":
                    result = "Hook";
                    break;
                case "pull fade":
                case "pull slice":
                    result = "Pull Fade";
                    break;
                default:
                    result = "Unknown";
                    break;
            }
            return result;
        }
    }
}
