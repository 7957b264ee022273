/*
 * Looks up display texts by row name from the Language table, in the language chosen in
 * ClientConfig. The table is copied once into a name-keyed dictionary the first time a text is
 * asked for. GetValue then picks the column for the current language from that row.
 */
using System;
using System.Collections.Generic;
using Client.TableConversion;
using Client.Utils;
using zalroVex;

namespace Client.Language
{
    /// <summary>
    /// Texts of the Language table by row name (e.g. "BackupSensor.Next") in the client's
    /// language. The table is read on first use.
    /// </summary>
    public class LocalLanguage
    {
        public const string ERROR_TEXT = "Error Language!";

        /// <summary>
        /// Created by the first read of instance and kept for the rest of the run.
        /// </summary>
        private static LocalLanguage _instance;
        /// <summary>
        /// Null until the first lookup. After that it stays non-null, even if reading the table
        /// failed, so the table is never read twice.
        /// </summary>
        private Dictionary<string, MT_Data_Language> _texts;

        public static LocalLanguage instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalLanguage();
                }
                return _instance;
            }
        }

        public EnumLanguage CurrentLanguage
        {
            // Read on every call, so a language change in ClientConfig applies to the next
            // GetValue without rebuilding the cache.
            get { return ClientConfig.language; }
        }

        /// <summary>
        /// An unknown name gives "Error Language!"; an empty text in the current language falls
        /// back to English.
        /// </summary>
        public string GetValue(string key)
        {
            MT_Data_Language data;
            if (key == null || !Texts.TryGetValue(key, out data))
            {
                LogManager.Instance.warning("Language key not found: {0}", key);
                return ERROR_TEXT;
            }
            string value;
            // Chinese and Japanese have their own columns; every other language value uses the
            // English column.
            switch (CurrentLanguage)
            {
                case EnumLanguage.Chinese:
                    value = data.Value_ChineseSimplified;
                    break;
                case EnumLanguage.Japanese:
                    value = data.Value_Japanese;
                    break;
                default:
                    value = data.Value_English;
                    break;
            }
            // For example, with Japanese selected and an empty Value_Japanese, the English text is
            // returned; an empty English text comes back as it is.
            return string.IsNullOrEmpty(value) ? data.Value_English : value;
        }

        private Dictionary<string, MT_Data_Language> Texts
        {
            get
            {
                if (_texts == null)
                {
                    _texts = new Dictionary<string, MT_Data_Language>();
                    try
                    {
                        foreach (MT_Data_Language data in TableManager.Instance.TableLanguage.Datas().Values)
                        {
                            // Rows with no name cannot be looked up and are skipped; for duplicate
                            // names the later row replaces the earlier one.
                            if (!string.IsNullOrEmpty(data.Name))
                            {
                                _texts[data.Name] = data;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Rows read before the failure stay in the dictionary, and the missing
                        // ones give ERROR_TEXT from then on.
                        LogManager.Instance.error("Language table: {0}", e.Message);
                    }
                }
                return _texts;
            }
        }
    }
}
