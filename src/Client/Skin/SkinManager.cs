using System;
using System.Collections.Generic;
using UnityEngine;
using Client.TableConversion;
using Client.Utils;
using zalroVex;

namespace Client.Skin
{
    /// <summary>
    /// Colours of the SkinColor table by row name for the current skin. A row holds one colour per
    /// skin as an int 0xRRGGBBAA: the Normal column for the Normal skin, the Sunshine column for any
    /// other skin.
    /// </summary>
    public class SkinManager
    {
        public const string M_EVT_SKINCOLOR_CHANGED = "m_evt_skincolor_changed";

        private static SkinManager _instance;
        private Dictionary<string, MT_Data_SkinColor> _colors;

        public static SkinManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SkinManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Follows ClientConfig.skinType; a change tells every skinned widget to repaint.
        /// </summary>
        public EnumSkinSetting CurrentSkin
        {
            get { return ClientConfig.skinType; }
            set
            {
                if (ClientConfig.skinType != value)
                {
                    ClientConfig.skinType = value;
                    Messenger.Broadcast(M_EVT_SKINCOLOR_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }

        /// <summary>
        /// RGBA on a 0–255 scale, or null for an unknown name.
        /// </summary>
        public List<float> GetValue(string key)
        {
            MT_Data_SkinColor data;
            if (key == null || !Colors.TryGetValue(key, out data))
            {
                return null;
            }
            int value = CurrentSkin == EnumSkinSetting.Normal ? data.Value_Normal : data.Value_Sunshine;
            return new List<float>
            {
                (value >> 24) & 0xFF,
                (value >> 16) & 0xFF,
                (value >> 8) & 0xFF,
                value & 0xFF,
            };
        }

        /// <summary>
        /// The colour of a row; black for an unknown name.
        /// </summary>
        public Color GetColorFromExcel(string key)
        {
            List<float> values = GetValue(key);
            if (values == null)
            {
                return Color.black;
            }
            return new Color(values[0] / 255f, values[1] / 255f, values[2] / 255f, values[3] / 255f);
        }

        private Dictionary<string, MT_Data_SkinColor> Colors
        {
            get
            {
                if (_colors == null)
                {
                    _colors = new Dictionary<string, MT_Data_SkinColor>();
                    try
                    {
                        foreach (MT_Data_SkinColor data in TableManager.Instance.TableSkinColor.Datas().Values)
                        {
                            if (!string.IsNullOrEmpty(data.Name))
                            {
                                _colors[data.Name] = data;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.Instance.error("SkinColor table: {0}", e.Message);
                    }
                }
                return _colors;
            }
        }
    }
}
