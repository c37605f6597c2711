/*
 * Reads an object from an XML file and writes an object to one with XmlSerializer. Load needs the
 * type to read, while Save takes it from the object at run time. Both close their stream whether
 * or not serialization succeeds.
 */
using System;
using System.IO;
using System.Xml.Serialization;


namespace NortaFen.SearchEngine.Utils
{
    /// <summary> 
    /// 通过Xml序列化与反序列化，快速将一个类实例化 
    /// 该类是线程安全的 
    /// 主要适用场合：列表中各个元素内容不用后期改动，且列表元素类型单一的情况； 
    /// 如果是需要在列表元素中不断+加不同的对象，该方法效率将极慢；因为每次序列化是以List<Object>为单位进行xml转化的； 
    /// 暂时只适用于大量的转化工作； 
    /// </summary> 
    public class SerializationHelper
    {
        /// <summary> 
        /// 私有构造 
        /// </summary> 
        private SerializationHelper()
        {

        }
        /// <summary> 
        /// 通过Xml反序列化，快速将一个类实例化 
        /// </summary> 
        /// <param name="type">加载的类型</param> 
        /// <param name="filename">序列化后文件路径</param> 
        /// <returns>将Xml文件中保存的内容转换为对象之后的值</returns> 
        public static object Load(Type type, string filename)
        {
            FileStream lFileStream = null;
            try
            {
                // The file is opened read-only, so a missing file throws here before any
                // serializer is built.
                lFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                // Returns an object that callers cast to the type they passed.
                return xmlSerializer.Deserialize(lFileStream);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (lFileStream != null)
                {
                    lFileStream.Close();
                }
            }
        }

        /// <summary> 
        /// 通过序列化，将一个对象便保存为文件 
        /// </summary> 
        /// <param name="obj">对象类型的实例</param> 
        /// <param name="filename">保存文件路径名</param> 
        public static void Save(object obj, string filename)
        {
            FileStream lFileStream = null;
            try
            {
                // FileMode.Create makes the file or empties an existing one before serializing, so
                // a failure part-way can leave a partial or empty file.
                lFileStream = new FileStream(filename, FileMode.Create);
                // The serializer follows the object's runtime type, so a subclass instance is
                // written with its own members.
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(lFileStream, obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (lFileStream != null)
                {
                    lFileStream.Close();
                }
            }
        }



    }
}
