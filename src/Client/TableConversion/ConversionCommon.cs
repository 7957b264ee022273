using System.IO;
using UnityEngine;

namespace Client.TableConversion
{
    /// <summary>
    /// Shared pieces of the table readers. Binary tables are "&lt;name&gt;.txt" files in
    /// CommonVariable.PersistentTableDataPath; their JSON exports go to Resources/data/table,
    /// where CommonVariable.ReadJsonData loads them.
    /// </summary>
    public static class ConversionCommon
    {
        public static string tableJsonDataPath
        {
            get { return string.Format("{0}/Resources/data/table", Application.dataPath); }
        }

        /// <summary>
        /// Reads a NUL-terminated string.
        /// </summary>
        public static string ReadString(BinaryReader reader)
        {
            return CommonVariable.ReadString(reader);
        }

        /// <summary>
        /// Whole binary table, or null (logged) when the file is missing.
        /// </summary>
        public static byte[] GetNormalBuffer(string tableName)
        {
            return CommonVariable.GetBuffer(tableName);
        }

        public static void CreateFile(string fileName, byte[] bytes)
        {
            Client.Utils.FileHelper.CreateDirectoryOf(fileName);
            File.WriteAllBytes(fileName, bytes);
        }
    }
}
