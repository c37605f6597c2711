/*
 * Keeps a process-wide registry of SchemaEntry objects keyed by name, plus the shared analyzer,
 * user-dictionary path and index segment mode. LoadConfig validates an XML file against an XSD
 * embedded in the assembly, then rebuilds the registry and settings from it. After a successful
 * load it picks the analyzer from the segment mode. SaveConfig writes the registry and settings
 * back in the same element layout, and ValidateConfig only checks a file. Private Get*Type helpers
 * turn the lowercase words in the XML into Field enum values. GetEntryTableSchema turns an entry's
 * fields into an empty typed DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Store;
using NortaFen.SearchEngine.Analysis;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Utils;

namespace NortaFen.SearchEngine.Schema
{
    /// <summary>
    /// Schema
    /// </summary>
    [Serializable]
    public sealed class Schemaer
    {
        /// <summary>
        /// 默认检索的字段名
        /// </summary>
        public static readonly string ALL_CONFIG_FIELDNAME = "all";

        /// <summary>
        /// This analyzer stays in use until a successful LoadConfig replaces it or a caller sets
        /// Analyzer.
        /// </summary>
        private static Analyzer analyzer = new ChineseAnalyzer();
        /// <summary>
        /// A single static dictionary shared by every caller in the process, keyed by
        /// SchemaEntry.Name.
        /// </summary>
        private static Dictionary<string, SchemaEntry> entries = new Dictionary<string, SchemaEntry>();
        private static int maxClauseCount = 1024;
        /// <summary>
        /// Stays empty until set or loaded. SaveConfig leaves out the extdictpath element while it
        /// is empty.
        /// </summary>
        private static string extDictPath = string.Empty;

        /// <summary>
        /// 当前分词器
        /// </summary>
        public static Analyzer Analyzer
        {
            get { return analyzer; }
            set { analyzer = value; }
        }

        /// <summary>
        /// 配置项列表
        /// </summary>
        public static Dictionary<String, SchemaEntry> Entries
        {
            get { return entries; }
        }

        /// <summary>
        /// 索引目录锁定的目录
        /// </summary>
        public static string LuceneLockDir
        {
            get
            {
                // Lucene's lock directory starts as the "Lucene.Net.lockDir" appSettings key when
                // it is set, else the temp folder, and then holds what was set here.
                return FSDirectory.LOCK_DIR;
            }
            set
            {
                // The indexes opened from now on keep their lock files there. An empty value is
                // ignored, so the current setting stays.
                if (!String.IsNullOrEmpty(value))
                    FSDirectory.LOCK_DIR = value;
            }
        }

        /// <summary>
        /// BooleanQuery支持的最大从句数。 Lucene缺省的BooleanQuery.maxClauseCount=1024,在模糊检索Fuzzy的
        /// 时候很容易抛出TooManyClauses异常。
        /// </summary>
        public static int MaxClauseCount
        {
            get { return maxClauseCount; }
            set { maxClauseCount = value; }
        }

        /// <summary>
        /// 保存用户扩展字典的文件路径
        /// </summary>
        public static string ExtDictPath
        {
            get { return extDictPath; }
            set { extDictPath = value; }
        }

        /// <summary>
        /// LoadConfig may overwrite this, then picks the analyzer from it: "single" selects
        /// StandardAnalyzer and any other value selects ChineseAnalyzer.
        /// </summary>
        private static string _indexWordSegmentMode = "short";

        /// <summary>
        /// 建立索引时词的分词模式，是short或single
        /// </summary>
        public static string IndexWordSegmentMode
        {
            get
            {
                return _indexWordSegmentMode;
            }
            set
            {
                _indexWordSegmentMode = value;
            }
        }

        /// <summary>
        /// 添加配置
        /// </summary>
        /// <param name="entry">配置项</param>
        public static void AddEntry(SchemaEntry entry)
        {            
            // The first entry with a given name wins, and later ones are ignored without an error.
            // A null entry throws NullReferenceException, and a null name throws from ContainsKey.
            if (!EntryExists(entry.Name))
            {
                Entries.Add(entry.Name, entry);
            }
        }

        /// <summary>
        /// 移除Schema项
        /// </summary>
        /// <param name="name"></param>
        public static void RemoveEntry(string name)
        {
            // Removing an absent name does nothing.
            Entries.Remove(name);
        }

        /// <summary>
        /// 根据Schema项名获取Schema项
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static SchemaEntry GetEntry(string name)
        {
            // An unknown name gives null, which GetEntryTableSchema relies on to return null in
            // turn.
            if (EntryExists(name))
            {
                return Entries[name];
            }
            return null;
        }

        /// <summary>
        /// 获取Schema项的字段列表，返回一个空的表，只有表结构
        /// </summary>
        /// <param name="name">Schema项名</param>
        /// <returns></returns>
        public static DataTable GetEntryTableSchema(string name)
        {
            // Builds a table with no rows, named after the entry, with one typed column per field.
            // SearchResult.CreateTable, by contrast, types every schema field column as string.
            SchemaEntry entry = GetEntry(name);
            if (entry != null)
            {
                DataTable table = new DataTable(name);
                foreach (Field field in entry.Fields.Values)
                {
                    // A value type outside these four cases adds no column, so that field is
                    // missing from the table.
                    switch (field.ValueType)
                    {
                        case FieldValueType.DateTime:
                            table.Columns.Add(field.Name, typeof(DateTime));
                            break;
                        case FieldValueType.Float:
                            table.Columns.Add(field.Name, typeof(float));
                            break;
                        case FieldValueType.Integer:
                            table.Columns.Add(field.Name, typeof(int));
                            break;
                        case FieldValueType.String:
                            table.Columns.Add(field.Name, typeof(string));
                            break;
                    }
                }
                return table;
            }
            return null;
        }

        /// <summary>
        /// 清空Schema
        /// </summary>
        public static void ClearEntries()
        {
            // Clears the shared dictionary in place, so every reference to Entries sees it
            // emptied.
            Entries.Clear();
        }

        /// <summary>
        /// 指定的Schema项是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool EntryExists(string name)
        {
            // Lookup is by exact, case-sensitive name, the same key AddEntry uses.
            return Entries.ContainsKey(name);
        }

        /// <summary>
        /// 获取Schema项的数量
        /// </summary>
        /// <returns></returns>
        public static int EntryCount()
        {
            return Entries.Count;
        }

        /// <summary>
        /// 验证配置文件是否正确
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool ValidateConfig(string filename)
        {
            // Uses the same embedded XSD setup as LoadConfig, but only reports whether the file
            // passes. Nothing is added to the registry.
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.ValidationType = ValidationType.Schema;
            XmlTextReader schemaDocument = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Constants.XSDSCHEMAPATH));
            XmlSchemaSet schemas = new XmlSchemaSet();
            // The schema is registered for the empty namespace, so it applies to config elements
            // written without a namespace, as SaveConfig writes them.
            schemas.Add("", schemaDocument);
            // XmlSchemaSet.Add has already read the schema, so its reader can be closed before
            // validation starts.
            schemaDocument.Close();
            xmlSettings.Schemas.Add(schemas);
            XmlReader xmlReader = null;

            XmlDocument xmldoc = new XmlDocument();
            try
            {
                // Schema validation with no ValidationEventHandler throws on the first error.
                // Because Load reads the whole file, any invalid spot in it makes the method
                // return false.
                xmlReader = XmlReader.Create(filename, xmlSettings);
                xmldoc.Load(xmlReader);
                return true;
            }
            catch
            {
                // Every exception gives false, so a missing file, malformed XML and a schema
                // violation all look the same to the caller.
                return false;
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
                xmldoc = null;
            }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="filename"></param>
        public static void LoadConfig(string filename)
        {
            // The existing entries are cleared once the file is open. A file that fails partway
            // gets the previous entries back.
            Dictionary<string, SchemaEntry> previous = new Dictionary<string, SchemaEntry>(entries);

            // Same XSD setup as ValidateConfig. Validation errors come up while the reader is
            // read, which happens inside the try below.
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.ValidationType = ValidationType.Schema;
            XmlTextReader schemaDocument = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Constants.XSDSCHEMAPATH));
            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add("", schemaDocument);
            schemaDocument.Close();
            xmlSettings.Schemas.Add(schemas);
            XmlReader xmlReader = XmlReader.Create(filename, xmlSettings);
            ClearEntries();
            try
            {
                // XPathDocument reads the whole file through the validating reader, so a schema
                // error is thrown here, before any entry is built.
                XPathDocument doc = new XPathDocument(xmlReader);
                XPathNavigator xpath = doc.CreateNavigator();

                // Selects every schemaentry element anywhere in the document, in document order.
                XPathExpression xpr = xpath.Compile("//schemaentry");

                XPathNodeIterator nodeiter = xpath.Select(xpr);
                XPathNodeIterator nodeiterTemp;
                XPathNavigator xnfield;
                SchemaEntry entry = null;

                while (nodeiter.MoveNext())
                {
                    XPathNavigator xn = nodeiter.Current;

                    // The parameterless constructor skips the empty-name check. A missing name
                    // attribute gives GetAttribute's empty string, so the entry is registered
                    // under "".
                    entry = new SchemaEntry();
                    entry.Name = xn.GetAttribute("name", "");

                    // Fields are looked up by the entry's name from the document root, not under
                    // the current node. If two schemaentry elements share a name, both queries
                    // return the fields of both elements.
                    nodeiterTemp = xpath.Select(String.Format("//schemaentry[@name='{0}']/indexfields/field", entry.Name));

                    while (nodeiterTemp.MoveNext())
                    {
                        xnfield = nodeiterTemp.Current;
                        const string FIELD_NAME = "name";
                        const string FIELD_INDEX_TYPE = "indextype";
                        const string FIELD_STORE_TYPE = "storetype";
                        const string FIELD_VALUE_TYPE = "valuetype";
                        const string FIELD_HIGHLIGHT = "highlight";
                        const string FIELD_IN_RESULT = "inresult";
                        const string FIELD_SUMMARY_LENGTH = "summarylength";
                        const string FIELD_BOOST = "boost";
                        const string FALSE = "no";

                        // The Get*Type helpers map any word they do not know to NO, No or String,
                        // so a misspelled value still loads.
                        string fieldName = xnfield.GetAttribute(FIELD_NAME, "");
                        FieldIndexType indexType = GetIndexType(xnfield.GetAttribute(FIELD_INDEX_TYPE, ""));
                        FieldStoreType storeType = GetStoreType(xnfield.GetAttribute(FIELD_STORE_TYPE, ""));
                        FieldValueType valueType = GetValueType(xnfield.GetAttribute(FIELD_VALUE_TYPE, ""));
                        // Any value other than exactly "no" counts as true, and that includes a
                        // missing attribute, because it reads as "". Example: highlight="yes"
                        // gives true and highlight="No" also gives true.
                        bool highlight = xnfield.GetAttribute(FIELD_HIGHLIGHT, "") != FALSE;
                        bool inresult = xnfield.GetAttribute(FIELD_IN_RESULT, "") != FALSE;
                        // A missing or non-numeric attribute throws here, unless the XSD requires
                        // it or gives it a default. That error is rethrown as a SchemaException.
                        // Numbers are read as XML writes them, whatever the current culture.
                        int summarylength = int.Parse(xnfield.GetAttribute(FIELD_SUMMARY_LENGTH, ""), CultureInfo.InvariantCulture);
                        float boost = float.Parse(xnfield.GetAttribute(FIELD_BOOST, ""), CultureInfo.InvariantCulture);
                        // Within one entry, AddField keeps the first field of each name and
                        // ignores the rest.
                        entry.AddField(new Field(fieldName, valueType, indexType, storeType, highlight, inresult, boost, summarylength));
                    }

                    // AddIndexPath throws on a repeated path name. The catch below turns that into
                    // a SchemaException and puts the previous entries back.
                    nodeiterTemp = xpath.Select(String.Format("//schemaentry[@name='{0}']/indexpaths/path", entry.Name));
                    while (nodeiterTemp.MoveNext())
                    {
                        xnfield = nodeiterTemp.Current;
                        entry.AddIndexPath(xnfield.GetAttribute("name", ""),
                            xnfield.GetAttribute("path", ""));
                    }

                    // Each search field is taken from the element's text, in document order. With
                    // no such elements the entry gets an empty array.
                    nodeiterTemp = xpath.Select(String.Format("//schemaentry[@name='{0}']/searchfields/field", entry.Name));
                    List<string> searchfields = new List<string>();

                    while (nodeiterTemp.MoveNext())
                    {
                        xnfield = nodeiterTemp.Current;
                        searchfields.Add(xnfield.Value);
                    }
                    entry.SearchFields = searchfields.ToArray();
                    
                    xnfield = xpath.SelectSingleNode(String.Format("//schemaentry[@name='{0}']/properties/highlight", entry.Name));

                    if (xnfield != null)
                    {
                        // A highlight element missing either attribute sets that tag to the empty
                        // string.
                        entry.HighlightPreTag = xnfield.GetAttribute("pretag", "");
                        entry.HighlightPostTag = xnfield.GetAttribute("posttag", "");
                    }

                    xnfield = xpath.SelectSingleNode(String.Format("//schemaentry[@name='{0}']/properties/maxfieldlength", entry.Name));

                    if (xnfield != null)
                    {
                        // These parses use the current culture. Non-numeric text throws
                        // FormatException, which reaches the caller as a SchemaException.
                        entry.MaxFieldLength = int.Parse(xnfield.Value);
                    }

                    xnfield = xpath.SelectSingleNode(String.Format("//schemaentry[@name='{0}']/properties/maxbuffereddocs", entry.Name));

                    if (xnfield != null)
                    {
                        entry.MaxBufferedDocs = int.Parse(xnfield.Value);
                    }

                    xnfield = xpath.SelectSingleNode(String.Format("//schemaentry[@name='{0}']/properties/mergefactor", entry.Name));

                    if (xnfield != null)
                    {
                        entry.MergeFactor = int.Parse(xnfield.Value);
                    }

                    xnfield = xpath.SelectSingleNode(String.Format("//schemaentry[@name='{0}']/properties/usecompoundfile", entry.Name));

                    if (xnfield != null)
                    {
                        // Only the exact text "yes" gives true. "Yes" and empty text give false,
                        // which is stricter than the highlight and inresult rule above.
                        entry.SetUseCompoundFile = xnfield.Value == "yes";
                    }

                    // AddEntry skips a name already loaded earlier in this file, so the first
                    // schemaentry of each name is the one kept.
                    entry.AddToSchemaer();
                }

                //扩展字典文件路径
                XPathNodeIterator extDictNodes = xpath.Select(xpath.Compile("//extdictpath"));

                // Each matching element overwrites the setting, so the last extdictpath element in
                // the document wins. A missing path attribute sets it to "".
                while (extDictNodes.MoveNext())
                {
                    Schemaer.ExtDictPath = extDictNodes.Current.GetAttribute("path", "");
                }

                //建立索引时词的分词模式，是short或single
                XPathNodeIterator segmentModeNodes = xpath.Select(xpath.Compile("//indexwordsegmentmode"));

                // As with extdictpath, the last element wins, and a missing mode attribute gives
                // "".
                while (segmentModeNodes.MoveNext())
                {
                    Schemaer.IndexWordSegmentMode = segmentModeNodes.Current.GetAttribute("mode", "");
                }
            }
            catch (XmlSchemaValidationException exv)
            {
                // The copy taken before clearing replaces the shared dictionary, so callers see
                // the same entries as before the call. ExtDictPath and IndexWordSegmentMode keep
                // whatever this call had already set.
                entries = previous;
                // A validation error is caught first and becomes SchemaEntryValidateException, a
                // subclass of SchemaException. A catch on SchemaException therefore handles both.
                throw new SchemaEntryValidateException(exv.Message);
            }
            catch (Exception ex)
            {
                entries = previous;
                throw new SchemaException(ex.Message);
            }
            finally
            {
                // The reader is closed whether the load succeeded or threw.
                xmlReader.Close();
            }

            // This runs only after a successful load, because both catch blocks rethrow. The match
            // is exact, so "Single", "short" and "" all select ChineseAnalyzer.
            if (Schemaer.IndexWordSegmentMode == "single")
            {
                Schemaer.Analyzer = new StandardAnalyzer();
            }
            else
            {
                Schemaer.Analyzer = new ChineseAnalyzer();
            }           
        }

        /// <summary>
        /// 保存配置文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="detail"></param>
        public static void SaveConfig(string filename, bool detail)
        {            
            // The whole document is built in memory first, so the file is written in one step at
            // the end.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
            builder.AppendLine("<searchengine>");            

            // Entries are written in the dictionary's enumeration order. LoadConfig re-adds them
            // in document order.
            foreach (SchemaEntry entry in Schemaer.Entries.Values)
            {
                builder.AppendLine(String.Format("<schemaentry name=\"{0}\">", entry.Name));

                builder.AppendLine(" <indexfields>");                
                foreach (Field field in entry.Fields.Values)
                {                    
                    if (field.IsHighlight)
                    {
                        // Names are written without XML escaping; paths and the highlight tags are
                        // escaped. Every field attribute and entry property is written, so a reload
                        // gives the same entry.
                        builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "  <field name=\"{0}\" indextype=\"{1}\" storetype=\"{2}\" valuetype=\"{3}\" highlight=\"yes\" summarylength=\"{4}\" inresult=\"{5}\" boost=\"{6}\" />",
                            field.Name, field.IndexType.ToString().ToLower(), field.StoreType.ToString().ToLower(), field.ValueType.ToString().ToLower(), field.SummaryLength.ToString(), field.IsInResult ? "yes" : "no", field.Boost));
                    }
                    else
                    {
                        // This branch differs from the one above only in leaving out the highlight
                        // attribute. The lowercased enum names match the words the Get*Type
                        // helpers accept: UnTokenized gives "untokenized", NO gives "no", DateTime
                        // gives "datetime" and Compress gives "compress".
                        builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "  <field name=\"{0}\" indextype=\"{1}\" storetype=\"{2}\" valuetype=\"{3}\" summarylength=\"{4}\" inresult=\"{5}\" boost=\"{6}\" />",
                           field.Name, field.IndexType.ToString().ToLower(), field.StoreType.ToString().ToLower(), field.ValueType.ToString().ToLower(), field.SummaryLength.ToString(), field.IsInResult ? "yes" : "no", field.Boost));
                    }
                }
                builder.AppendLine(" </indexfields>");               
                builder.AppendLine(" <indexpaths>");
                foreach (KeyValuePair<string, string> item in entry.IndexPaths)
                {
                    // SecurityElement.Escape replaces <, >, &, " and ' with entities, so any path
                    // text gives a well-formed attribute.
                    builder.AppendLine(String.Format("  <path name=\"{0}\" path=\"{1}\" />", SecurityElement.Escape(item.Key), SecurityElement.Escape(item.Value)));
                }
                builder.AppendLine(" </indexpaths>");
                builder.AppendLine(" <searchfields>");
                // A null SearchFields still writes the searchfields element, just with no
                // children.
                if (entry.SearchFields != null)
                {
                    foreach(string f in entry.SearchFields)
                    {
                        builder.AppendLine(String.Format("  <field>{0}</field>",f));
                    }
                }
                builder.AppendLine(" </searchfields>");
                builder.AppendLine(" <properties>");
                // The tags are escaped, quotes and ampersands included.
                builder.AppendLine(string.Format("  <highlight pretag=\"{0}\" posttag=\"{1}\" />",
                                                 SecurityElement.Escape(entry.HighlightPreTag),
                                                 SecurityElement.Escape(entry.HighlightPostTag)));
                // These ints are formatted in the current culture, the same way LoadConfig parses
                // them.
                builder.AppendLine(String.Format("  <maxfieldlength>{0}</maxfieldlength>", entry.MaxFieldLength));
                builder.AppendLine(String.Format("  <maxbuffereddocs>{0}</maxbuffereddocs>", entry.MaxBufferedDocs));
                builder.AppendLine(String.Format("  <mergefactor>{0}</mergefactor>", entry.MergeFactor));
                // It writes exactly "yes" or "no", the only form LoadConfig reads back as true or
                // false.
                builder.AppendLine(String.Format("  <usecompoundfile>{0}</usecompoundfile>", entry.SetUseCompoundFile ? "yes" : "no"));

                builder.AppendLine(" </properties>");
                builder.AppendLine("</schemaentry>");
            }

            // An empty path writes no element, and the loaded ExtDictPath then keeps its previous
            // value.
            if (!String.IsNullOrEmpty(ExtDictPath))
            {
                builder.AppendLine(String.Format("<extdictpath path=\"{0}\" />", SecurityElement.Escape(ExtDictPath)));
            }
            // The mode is always written, so a reload reselects the same analyzer.
            builder.AppendLine(String.Format("<indexwordsegmentmode mode=\"{0}\" />", IndexWordSegmentMode));
            builder.AppendLine("</searchengine>");
            // An existing file is overwritten, not appended to. Encoding.UTF8 also writes a
            // byte-order mark.
            using (StreamWriter writer = new StreamWriter(filename, false, Encoding.UTF8))
            {
                writer.Write(builder.ToString());
                writer.Close();
            }
        }

        /// <summary>
        /// 根据单词获取标识类型
        /// </summary>
        /// <param name="indextype"></param>
        /// <returns></returns>
        private static FieldIndexType GetIndexType(string indextype)
        {
            // The match is exact and case-sensitive. "Tokenized", an empty string or any unknown
            // word falls through to NO.
            const string TYPE_NO = "no";
            const string TYPE_TOKENIZED = "tokenized";
            const string TYPE_UNTOKENIZED = "untokenized";

            switch (indextype)
            {
                case TYPE_NO:
                    return FieldIndexType.NO;

                case TYPE_TOKENIZED:
                    return FieldIndexType.Tokenized;

                case TYPE_UNTOKENIZED:
                    return FieldIndexType.UnTokenized;

                default:
                    return FieldIndexType.NO;
            }
        }

        /// <summary>
        /// 根据单词获取存储类型
        /// </summary>
        /// <param name="storetype"></param>
        /// <returns></returns>
        private static FieldStoreType GetStoreType(string storetype)
        {
            // Unknown or empty words map to No, so a misspelled store type stores nothing.
            const string TYPE_YES = "yes";
            const string TYPE_NO = "no";
            const string TYPE_COMPRESS = "compress";

            switch (storetype)
            {
                case TYPE_YES:
                    return FieldStoreType.Yes;

                case TYPE_NO:
                    return FieldStoreType.No;

                case TYPE_COMPRESS:
                    return FieldStoreType.Compress;

                default:
                    return FieldStoreType.No;
            }
        }

        /// <summary>
        /// 根据单词获取值类型
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        private static FieldValueType GetValueType(string valueType)
        {
            // Unknown or empty words map to String, the same type the short Field constructor
            // uses.
            const string TYPE_STRING = "string";
            const string TYPE_INTEGER = "integer";
            const string TYPE_FLOAT = "float";
            const string TYPE_DATETIME = "datetime";

            switch (valueType)
            {
                case TYPE_STRING:
                    return FieldValueType.String;

                case TYPE_INTEGER:
                    return FieldValueType.Integer;

                case TYPE_FLOAT:
                    return FieldValueType.Float;

                case TYPE_DATETIME:
                    return FieldValueType.DateTime;

                default:
                    return FieldValueType.String;
            }
        }
    }
}
