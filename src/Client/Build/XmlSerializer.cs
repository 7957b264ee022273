using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Client.Build
{
    /// <summary>
    /// xml序列化类。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class XmlSerializer<T>
    {
        /// <summary>
        /// 将指定的对象序列化成指定的文件。
        /// </summary>
        /// <param name="data">对象数据。</param>
        /// <param name="filePath">文件路径。</param>
        /// <param name="type">其他类型（比如基类）。</param>
        public void Serialize(T data, string filePath, params Type[] type)
        {
            // The extra types let derived objects held in base-typed fields be written. The
            // unqualified XmlSerializer here is the framework class, because this generic class
            // takes a type argument.
            XmlSerializer serialize = new XmlSerializer(typeof(T), type);
            // StreamWriter overwrites any existing file at this path.
            TextWriter tw = new StreamWriter(filePath);
            serialize.Serialize(tw, data);
            // Close the file.
            tw.Close();
        }
        /// <summary>
        /// 将指定的资源反序列化为对象。
        /// </summary>
        /// <param name="filePath">资源文件路径。</param>
        /// <returns>对象。</returns>
        public T Deserialize(string filePath)
        {
            XmlSerializer serialize = new XmlSerializer(typeof(T));
            //This is the file that we will get the information from.
            XmlTextReader fileStream = new XmlTextReader(filePath);
            // With no resolver, external DTDs and entities are not fetched while reading.
            fileStream.XmlResolver = null;
            try
            {
                T t = (T)serialize.Deserialize(fileStream);
                fileStream.Close();
                return t;
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into default(T) here, so FileHelper's catch never
                // sees them.
                UnityEngine.Debug.LogError(ex.Message);
                fileStream.Close();
                return default(T);
            }
        }
    }
}
