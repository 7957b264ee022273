/*
 * Models client build and version details as public fields and persists them as XML. FileHelper
 * creates the target directory, then delegates to the generic XmlSerializer<T>. Reading returns
 * default(T), which is null for these classes, both for an empty file name and when an exception
 * reaches FileHelper, after logging its message. Writing lets exceptions reach the caller.
 */
using System;
using System.Diagnostics;

namespace Client.Build
{
    /// <summary>
    ///  客户端信息类。
    /// </summary>
    public class ClientInfo
    {
        #region cs定义的变量
        public int SoftwareVersionCode;
        public int DataVersionCode;
        public int MinorVersion;
        public int Revision;
        public int BatchID;
        public bool ReleaseFlag;
        #endregion
        /// <summary>
        /// Field initializers are the defaults; a loaded file overwrites any field it contains.
        /// </summary>
        public String CompanyName = "Torvafen";
        public String ProductName = "BELVEDOR";
        public String Version = String.Empty;
        public String DataVersion = String.Empty;
        public int MajorVersion = 3;
		public String Build_Number = String.Empty;
        


        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// reading.
        /// </summary>
        public ClientInfo()
        {
        }
        public void Serialize(String fileName)
        {
            FileHelper.ObjectToXML<ClientInfo>(this, fileName);
        }
        public static ClientInfo Deserialize(String fileName)
        {
            return FileHelper.XMLToObject<ClientInfo>(fileName);
        }
    }

    /// <summary>
    /// 序列化方法：
    ///     1、将指定的对象序列化为指定的XML文件。
    /// 反序列化方法：
    ///     1、将指定的XML文件反序列化为类型的对象。
    /// </summary>
    public class FileHelper:UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// 将指定的对象序列化为指定的XML文件。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="data">指定的对象。</param>
        /// <param name="fileName">指定的XML文件。</param>
        public static void ObjectToXML<T>(T data, string fileName)
        {
            //validate data.
            if (string.IsNullOrEmpty(fileName))
            {
                // A null or empty name writes nothing and reports nothing.
                return;
            }
            //get parent directory.
            string directoryPath = System.IO.Path.GetDirectoryName(fileName);
            //if is not exist, create first.
            if (!System.IO.Directory.Exists(directoryPath))
            {
                // CreateDirectory also creates any missing parent directories.
                System.IO.Directory.CreateDirectory(directoryPath);
            }
            //serialize object to xml document.
            XmlSerializer<T> serialize = new XmlSerializer<T>();
            // Unlike XMLToObject, errors while writing are not caught here.
            serialize.Serialize(data, fileName);
        }
        /// <summary>
        /// 将指定的XML文件反序列化为类型的对象。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T XMLToObject<T>(string fileName)
        {
            //validate file name.
            if (string.IsNullOrEmpty(fileName))
            {
                // Callers cannot tell this empty-name result from a failed read below; both give
                // default(T).
                return default(T);
            }
            //deserialize xml to object.
            try
            {
                XmlSerializer<T> serialize = new XmlSerializer<T>();
                return serialize.Deserialize(fileName);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, then execution falls through to the
                // default return.
                UnityEngine.Debug.LogError("XMLToObject error: " + ex.Message);
            }
            return default(T);
        }
    }
}
