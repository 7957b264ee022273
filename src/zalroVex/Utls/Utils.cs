using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Client.Utils;
using zalroVex.Data;

namespace zalroVex.Utls
{
    public static class Utils
    {
        private const string BadDirChars = "\\/:*?\"<>|_";
        private static readonly Dictionary<string, string> dataDirs = new Dictionary<string, string>();

        public static string GenerateId()
        {
            return Common.GenerateId();
        }

        /// <summary>
        /// Folder of one swing: &lt;hitdata&gt;/&lt;email&gt;_&lt;name&gt;_&lt;swing id&gt;_&lt;unix ms&gt;. Null without a
        /// user or version.
        /// </summary>
        public static string GetSwingDataDirName(HitConfigData config)
        {
            if (config == null || config.userInfo == null || config.swingVersion == null) return null;
            return GetDataDir(CommonVariable.PersistentHitDataPath, config.userInfo, config.swingVersion.id, GetCreateTime(config));
        }

        /// <summary>
        /// Free swings are the blank swings.
        /// </summary>
        public static string GetFreeDataDirName(HitConfigData config)
        {
            return GetBlankDataDirName(config);
        }

        public static string GetBlankDataDirName(HitConfigData config)
        {
            if (config == null || config.userInfo == null || config.swingVersion == null) return null;
            return GetDataDir(CommonVariable.PersistentBlankDataPath, config.userInfo, config.swingVersion.id, GetCreateTime(config));
        }

        /// <summary>
        /// The test time is stored to the second, so the folder uses whole seconds.
        /// </summary>
        public static string GetTestDataDirName(TestConfigData config)
        {
            if (config == null || config.userInfo == null || config.testDataVersion == null) return null;
            return GetDataDir(CommonVariable.PersistentTestDataPath, config.userInfo, config.testDataVersion.id, DateTimeToUnixTimestamp(WholeSeconds(config.time).ToUniversalTime()));
        }

        /// <summary>
        /// Splits a data folder name into taker, name, id and unix time.
        /// </summary>
        public static string[] GetSwingDataBaseInfo(string dirName)
        {
            if (string.IsNullOrEmpty(dirName)) return null;
            return dirName.Split('_');
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 of the same kind as dateTime.
        /// </summary>
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64((dateTime - start).TotalMilliseconds);
        }

        /// <summary>
        /// Local time of a unix time in milliseconds.
        /// </summary>
        public static DateTime ConvertIntDateTime(long unixTime)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(unixTime).ToLocalTime();
        }

        /// <summary>
        /// Text of the first element named text in the table document; the text itself when there is
        /// none.
        /// </summary>
        public static string GetTableText(string text, XmlDocument doc)
        {
            if (doc == null || string.IsNullOrEmpty(text)) return text;
            XmlNodeList nodes = doc.GetElementsByTagName(text);
            return nodes.Count > 0 ? nodes[0].InnerText : text;
        }

        /// <summary>
        /// 0xRRGGBBAA to a colour.
        /// </summary>
        public static Color HexToColor(uint hex)
        {
            return new Color(((hex >> 24) & 0xFF) / 255f, ((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f);
        }

        /// <summary>
        /// Rounds a value range out to an axis of count steps of 1, 2, 2.5 or 5 times a power of ten.
        /// x is the axis maximum, y its minimum.
        /// </summary>
        public static Vector2 getTableYMaxAndMinx(float max, float min, int count)
        {
            if (count < 1) count = 1;
            if (max < min)
            {
                float t = max;
                max = min;
                min = t;
            }
            double range = max - min;
            if (range <= 0) range = Math.Abs(max) > 0 ? Math.Abs(max) : 1;
            double step = range / count;
            while (true)
            {
                step = NiceStep(step);
                double low = Math.Floor(min / step) * step;
                double high = low + step * count;
                if (high >= max - step * 1e-6)
                {
                    return new Vector2((float)high, (float)low);
                }
                step *= 1.01;
            }
        }

        public static float GetInchToMetriLenght(float inch)
        {
            return inch * 0.0254f;
        }

        /// <summary>
        /// Copies the saved radar shot of a swing into its mapping values: club speed, its 10-unit
        /// speed band and the shot shape (ShotClassification). All 0 without radar data.
        /// </summary>
        public static void SwitchRadar(HitConfigData config, ref float clubSpeed, ref int clubSpeedRegion, ref int trajectory)
        {
            clubSpeed = 0f;
            clubSpeedRegion = 0;
            trajectory = 0;
            if (config == null || config.radarType == RadarType.none) return;
            RadarRealData data = Singleton<DataManager>.Instance.ReadFlightScopeData(config);
            if (data == null) return;
            if (data.ClubSpeed != null)
            {
                clubSpeed = data.ClubSpeed.value;
                clubSpeedRegion = (int)Math.Floor(clubSpeed / 10f);
            }
            trajectory = (int)GetShotClassification(data.Trajectory == null ? null : data.Trajectory.unitStr);
        }

        private static ShotClassification GetShotClassification(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                string key = text.Trim().Replace(' ', '_').Replace('/', '_').Replace('-', '_');
                foreach (string name in Enum.GetNames(typeof(ShotClassification)))
                {
                    if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return (ShotClassification)Enum.Parse(typeof(ShotClassification), name);
                    }
                }
            }
            return ShotClassification.Unknown;
        }

        private static double NiceStep(double step)
        {
            double power = Math.Pow(10, Math.Floor(Math.Log10(step)));
            double f = step / power;
            double nice = f <= 1 ? 1 : f <= 2 ? 2 : f <= 2.5 ? 2.5 : f <= 5 ? 5 : 10;
            return nice * power;
        }

        private static long GetCreateTime(HitConfigData config)
        {
            return config.swingDataCreateTime != 0 ? config.swingDataCreateTime : DateTimeToUnixTimestamp(WholeSeconds(config.time).ToUniversalTime());
        }

        private static DateTime WholeSeconds(DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, time.Kind);
        }

        private static string DirPart(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                sb.Append(c < 32 || BadDirChars.IndexOf(c) >= 0 ? '-' : c);
            }
            return sb.ToString().Trim().TrimEnd('.');
        }

        /// <summary>
        /// The folder named from the record; when that does not exist, an existing folder holding the
        /// same id (older data, a renamed user) is used instead.
        /// </summary>
        private static string GetDataDir(string root, UserInfo user, string id, long time)
        {
            string path = string.Format("{0}/{1}_{2}_{3}_{4}", root, DirPart(user.userBaseInfo.email),
                DirPart(user.userBaseInfo.firstName + user.userBaseInfo.lastName), id, time);
            if (string.IsNullOrEmpty(id) || Directory.Exists(path)) return path;
            string key = root + "/" + id;
            string found;
            lock (dataDirs)
            {
                if (dataDirs.TryGetValue(key, out found) && Directory.Exists(found)) return found;
            }
            if (Directory.Exists(root))
            {
                foreach (string dir in Directory.GetDirectories(root))
                {
                    string name = Path.GetFileName(dir);
                    string[] parts = GetSwingDataBaseInfo(name);
                    if (parts != null && parts.Length >= 4 && parts[2] == id)
                    {
                        found = root + "/" + name;
                        lock (dataDirs)
                        {
                            dataDirs[key] = found;
                        }
                        return found;
                    }
                }
            }
            return path;
        }
    }
}
