using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Static file helpers: path formatting, plain JSON files, XML objects, MD5 and raw buffers.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Uses '/' as the only separator and drops repeated separators, e.g.
        /// "c:\\a//b\\" gives "c:/a/b/". A leading "//" (network share) is kept.
        /// </summary>
        public static string FormatPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string value = path.Replace('\\', '/');
            bool share = value.StartsWith("//");
            while (value.Contains("//"))
            {
                value = value.Replace("//", "/");
            }
            return share ? "/" + value : value;
        }

        public static void WriteJsonToFile(string fileName, Dictionary<string, object> json)
        {
            CreateDirectoryOf(fileName);
            File.WriteAllText(fileName, MiniJSON.Json.Serialize(json), new UTF8Encoding(false));
        }

        /// <summary>
        /// Parsed JSON of the file (Dictionary, List or value), or null when it is missing or not JSON.
        /// </summary>
        public static object ReadJsonFromFile(string fileName)
        {
            string text = ReadJsonFromFileString(fileName);
            return string.IsNullOrEmpty(text) ? null : MiniJSON.Json.Deserialize(text);
        }

        public static string ReadJsonFromFileString(string fileName)
        {
            if (!File.Exists(fileName))
            {
                Debug.LogError(string.Format("{0} is not exist", fileName));
                return null;
            }
            return File.ReadAllText(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// Lower-case hex MD5 and length of the file; both are left unchanged when it is missing.
        /// </summary>
        public static void GetMD5HashFromFile(string fileName, ref string md5, ref long size)
        {
            if (!File.Exists(fileName))
            {
                Debug.LogError(string.Format("{0} is not exist", fileName));
                return;
            }
            using (FileStream stream = File.OpenRead(fileName))
            using (MD5 hasher = MD5.Create())
            {
                byte[] hash = hasher.ComputeHash(stream);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                md5 = sb.ToString();
                size = stream.Length;
            }
        }

        public static byte[] GetNormalBuffer(string fileName)
        {
            return CommonVariable.GetNormalBuffer(fileName);
        }

        public static void ObjectToXML<T>(T data, string fileName)
        {
            Client.Build.FileHelper.ObjectToXML<T>(data, fileName);
        }

        public static T XMLToObject<T>(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return default(T);
            }
            return Client.Build.FileHelper.XMLToObject<T>(fileName);
        }

        /// <summary>
        /// Puts the key file that ships with the application (StreamingAssets/SecurityKey.sk) at
        /// targetPath. The key is issued by activation; nothing is copied when none ships.
        /// </summary>
        public static void CopySecurityKey(string targetPath)
        {
            string source = string.Format("{0}/{1}", Application.streamingAssetsPath, Path.GetFileName(targetPath));
            if (!File.Exists(source) || File.Exists(targetPath))
            {
                return;
            }
            CreateDirectoryOf(targetPath);
            File.Copy(source, targetPath);
        }

        public static void CreateDirectoryOf(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
