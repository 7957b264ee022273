using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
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
        /// Data objects are copied through their own JSON form, other types through XML.
        /// </summary>
        public static T Copy<T>(T source) where T : class
        {
            if (source == null)
            {
                return null;
            }
            var info = source as Json_BasicInfo;
            if (info != null)
            {
                string text = MiniJSON.Json.Serialize(info.Serialize(ClientConfig.DataVersionCode));
                var copy = (Json_BasicInfo)System.Activator.CreateInstance(source.GetType());
                copy.Deserialize(MiniJSON.Json.Deserialize(text) as Dictionary<string, object>, ClientConfig.DataVersionCode);
                return (T)(object)copy;
            }
            var serializer = new XmlSerializer(source.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        private static string FullPath(string path)
        {
            return FileHelper.FormatPath(string.Format("{0}/{1}", Application.streamingAssetsPath, path));
        }
    }
}
