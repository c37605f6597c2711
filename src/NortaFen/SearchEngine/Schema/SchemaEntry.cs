/*
 * Holds one named search configuration: its index fields keyed by field name, named index paths,
 * the fields searched by default, the highlight tags and the index-writer tuning values. Fields
 * and paths go in through AddField, AddFields and AddIndexPath. AddToSchemaer registers the entry
 * in the static Schemaer registry. Schemaer.LoadConfig builds these objects from XML, SaveConfig
 * writes them back, and SearchResult reads Fields and the highlight tags when it fills result
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NortaFen.SearchEngine.Index;

namespace NortaFen.SearchEngine.Schema
{
    /// <summary>
    /// Schema设置项
    /// </summary>
    [Serializable, DebuggerDisplay("{name}")]
    public class SchemaEntry : System.ICloneable
    {
        /// <summary>
        /// 默认的Schema项名称
        /// </summary>
        public const string DEFAULT_SCHEMAENTRY_NAME = "SearchEngine.Schema.DEFAULT_SCHEMAENTRY_NAME";

        /// <summary>
        /// 构造
        /// </summary>
        public SchemaEntry()
        {
        }

        /// <summary>
        ///构造
        /// </summary>
        /// <param name="name">Schema项名</param>
        public SchemaEntry(string name)
        {
            // Null or empty both throw. The parameterless constructor and the Name setter do no
            // check, so an entry built that way can carry a null or empty name.
            if (String.IsNullOrEmpty(name))
            {
                throw new SchemaEntryNameEmptyException();
            }
            this.Name = name;
        }

        private string name;

        /// <summary>
        /// The default tags wrap each highlighted word in a red font element. LoadConfig replaces
        /// both tags only when the entry has a properties/highlight element.
        /// </summary>
        private string highlightPostTag = "</font>";
        private string highlightPreTag = "<font color=red>";
        /// <summary>
        /// These defaults stay in force for an entry whose XML has no matching properties element.
        /// </summary>
        private int maxBufferedDocs = 2000;
        private int maxFieldLength = 10000;
        private int mergeFactor = 6000;
        private bool setUseCompoundFile = true;
        /// <summary>
        /// Stays null until set. SaveConfig then writes an empty searchfields element, which
        /// LoadConfig reads back as an empty array, not null.
        /// </summary>
        private string[] searchFields = null;

        /// <summary>
        /// Keyed by Field.Name. The Fields getter hands out this live dictionary, so callers can
        /// add or remove entries without going through AddField.
        /// </summary>
        private Dictionary<String, Field> fields = new Dictionary<string, Field>();

        /// <summary>
        /// 索引字段集
        /// </summary>
        public Dictionary<String, Field> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// Maps a path name to a path string. The IndexPaths setter can swap in a whole new
        /// dictionary, and AddIndexPath and GetIndexPath then work on that one.
        /// </summary>
        private Dictionary<String, String> indexPaths = new Dictionary<string, string>();

        /// <summary>
        /// 结果集高亮提示后缀
        /// </summary>
        public string HighlightPostTag
        {
            set { highlightPostTag = value; }
            get { return highlightPostTag; }
        }

        /// <summary>
        /// 结果集高亮提示前缀
        /// </summary>
        public string HighlightPreTag
        {
            set { highlightPreTag = value; }
            get { return highlightPreTag; }
        }

        /// <summary>
        /// 索引路径集
        /// </summary>
        public Dictionary<String, String> IndexPaths
        {
            set { indexPaths = value; }
            get { return indexPaths; }
        }

        /// <summary>
        /// 索引格式/大小调整器操作IndexWriter时所放置在内存中的最大Document数
        /// </summary>
        public int MaxBufferedDocs
        {
            set { maxBufferedDocs = value; }
            get { return maxBufferedDocs; }
        }

        /// <summary>
        /// 嵌入文档的最大字段数
        /// </summary>
        public int MaxFieldLength
        {
            set { maxFieldLength = value; }
            get { return maxFieldLength; }
        }

        /// <summary>
        /// 决定索引段重组的频度
        /// </summary>
        public int MergeFactor
        {
            set { mergeFactor = value; }
            get { return mergeFactor; }
        }

        /// <summary>
        /// Schema项名
        /// </summary>
        public string Name
        {
            set
            {                
                name = value;
            }
            get { return name; }
        }

        /// <summary>
        /// 检索字段数组
        /// </summary>
        public string[] SearchFields
        {
            get { return searchFields; }
            set { searchFields = value; }
        }

        /// <summary>
        /// 是否组合在一起
        /// </summary>
        public bool SetUseCompoundFile
        {
            set { setUseCompoundFile = value; }
            get { return setUseCompoundFile; }
        }

        /// <summary>
        /// 添加索引字段
        /// </summary>
        /// <param name="field">索引字段</param>
        public void AddField(Field field)
        {            
            // A field whose name is already present is silently ignored, so the first one wins.
            // Example: adding "title" twice keeps the first Field object and drops the second.
            if (!FieldExists(field.Name))
            {
                Fields.Add(field.Name, field);
            }
        }

        /// <summary>
        /// 添加索引字段集
        /// </summary>
        /// <param name="fields">索引字段集</param>
        public void AddFields(params Field[] fields)
        {
            // Fields are added in array order through AddField, so among duplicate names the
            // earliest in the array is kept.
            foreach (Field field in fields)
            {
                AddField(field);
            }
        }

        /// <summary>
        /// 添加索引路径
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="path">路径</param>
        public void AddIndexPath(string name, string path)
        {
            // Dictionary.Add throws ArgumentException on a name that is already present, unlike
            // AddField, which skips duplicates.
            IndexPaths.Add(name, path);
        }

        /// <summary>
        /// 获取索引路径
        /// </summary>
        /// <param name="name">名字</param>
        /// <returns></returns>
        public string GetIndexPath(string name)
        {
            // An unknown name gives null rather than an exception. GetField, by contrast, throws.
            if (IndexPaths.ContainsKey(name))
            {
                return IndexPaths[name];
            }
            return null;
        }

        /// <summary>
        /// 将Schema项加入Schema
        /// </summary>
        public void AddToSchemaer()
        {
            // Schemaer.AddEntry skips a name that is already registered, so this does not replace
            // an older entry of the same name. The registry holds this same object, so later
            // changes to it are seen there.
            Schemaer.AddEntry(this);
        }

        /// <summary>
        /// 清空Schema项内所有的索引字段
        /// </summary>
        public void ClearFields()
        {
            Fields.Clear();
        }

        /// <summary>
        /// 指定的索引字段是否存在
        /// </summary>
        /// <param name="name">索引字段名</param>
        /// <returns></returns>
        public bool FieldExists(String name)
        {
            return Fields.ContainsKey(name);
        }

        /// <summary>
        /// 获取指定的索引字段
        /// </summary>
        /// <param name="name">索引字段名</param>
        /// <returns></returns>
        public Field GetField(String name)
        {
            // An unknown field name throws SchemaException with the name in its message, where
            // GetIndexPath returns null instead.
            if (!FieldExists(name))
            {
                throw new SchemaException(String.Format("索引字段 {0} 不存在", name));
            }
            return Fields[name];
        }

        /// <summary>
        /// 移除索引字段
        /// </summary>
        /// <param name="name"></param>
        public void RemoveField(String name)
        {
            // Removing a name that is not present does nothing, because Dictionary.Remove just
            // returns false.
            Fields.Remove(name);
        }

        /// <summary>
        /// The explicit interface member forwards to the typed Clone, so both give the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public SchemaEntry Clone()
        {
            // MemberwiseClone is a shallow copy. The clone shares the Fields and IndexPaths
            // dictionaries and the SearchFields array with the original, so adding a field to the
            // clone also adds it to the original.
            return (SchemaEntry)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Schema项名为空异常
    /// </summary>
    public class SchemaEntryNameEmptyException : SchemaException
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SchemaEntryNameEmptyException() : base("配置项名为空")
        {
        }
    }

    /// <summary>
    /// Schema项验证异常
    /// </summary>
    public class SchemaEntryValidateException : SchemaException
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SchemaEntryValidateException() : base("配置项验证出错")
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public SchemaEntryValidateException(string message)
            : base(message)
        {
        }
    }
}
