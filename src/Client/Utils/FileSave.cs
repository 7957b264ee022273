using System.Collections.Generic;
using UnityEngine;
using zalroVex.Data;

namespace Client.Utils
{
    /// <summary>
    /// XML settings files under StreamingAssets (e.g. "/config/BaseConfig.xml" is
    /// CommonVariable.BaseConfigPath), and deep copies of data objects.
    /// </summary>
    public static class FileSave
    {
        public static T XMLToObject<T>(string path)
        {
            return FileHelper.XMLToObject<T>(FullPath(path));
        }

        public static void ObjectToXML<T>(T data, string path)
        {
            FileHelper.ObjectToXML<T>(data, FullPath(path));
        }

        /// <summary>
        /// Deep copy of a data object, made through its own JSON form.
        /// </summary>
        public static T Copy<T>(T source) where T : Json_BasicInfo
        {
            if (source == null)
            {
                return null;
            }
            string text = MiniJSON.Json.Serialize(source.Serialize(ClientConfig.DataVersionCode));
            var copy = (T)System.Activator.CreateInstance(source.GetType());
            copy.Deserialize(MiniJSON.Json.Deserialize(text) as Dictionary<string, object>, ClientConfig.DataVersionCode);
            return copy;
        }

        private static string FullPath(string path)
        {
            return FileHelper.FormatPath(string.Format("{0}/{1}", Application.streamingAssetsPath, path));
        }
    }
}
