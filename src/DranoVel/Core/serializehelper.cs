/*
 * Converts objects to and from XML with XmlSerializer, using a file or a string. Files are opened
 * with FileShare.ReadWrite and closed in finally blocks, also when serializing throws. Loading
 * goes through an XmlReader with DTD processing prohibited and no resolver. Any document carrying
 * a DOCTYPE therefore fails with an XmlException instead of being read. Errors are passed on to
 * the caller.
 */
using System;
using System.Linq;
using System.Text;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace DranoVel.Core
{
    /// <summary>
    /// 序列化类
    /// </summary>
    public class SerializeHelper
    {
        /// <summary>
        /// 返回序列化对象，如果出现异常，那么就会抛出异常.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static object LoadFromFile(System.Type type, string filename)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);


                return serializer.Deserialize(XmlReader.Create(fs, CreateSafeReaderSettings()));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// 返回序列化对象，如果出现异常，那么就会抛出异常.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static object LoadFromXml(System.Type type, string xml)
        {
            // The type given must match the XML root element, or Deserialize throws.
            System.IO.StringReader sr = new System.IO.StringReader(xml);
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);
            return serializer.Deserialize(XmlReader.Create(sr, CreateSafeReaderSettings()));
        }
        /// <summary>
        /// 将对象序列化到文件中,Note:不需要分配磁盘存储空间，如果文件已经存在，那么就会覆盖文件.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filename"></param>
        public static void SaveToFile(object obj, string filename)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create overwrites an existing file from the start, or creates a new
                // one.
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                serializer.Serialize(fs, obj);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        public static string SaveToString(object obj)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.Serialize(ms, obj);

            // Decodes the serialized bytes as UTF-8 into one string.
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibit makes any DOCTYPE an error. A null resolver keeps external resources from
            // being fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }
    }

}
