/*
 * Writes the rows of a DataTable into one named index of a schema entry as Lucene documents. The
 * constructor resolves the entry and the index path through Schemaer. It then opens an IndexWriter
 * with Schemaer.Analyzer, creating an index only when none exists at the path, and applies the
 * entry's writer settings. Add maps each row's non-null columns to fields by the entry's field
 * types. Close releases the writer.
 */
using System;
using System.Data;
using System.Globalization;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Utils;
using LuceneField = Lucene.Net.Documents.Field;

namespace NortaFen.SearchEngine.Index
{
    /// <summary>
    /// 索引器：将数据表的行按Schema项的字段写入索引
    /// </summary>
    public class Indexer
    {
        private SchemaEntry schemaEntry;
        private IndexWriter writer;

        /// <summary>
        /// 构造，索引不存在时创建索引
        /// </summary>
        /// <param name="entryName">Schema项名</param>
        /// <param name="indexName">索引名</param>
        public Indexer(string entryName, string indexName)
            : this(entryName, indexName, true)
        {
        }

        /// <summary>
        /// 构造。已有索引中的文档保留
        /// </summary>
        /// <param name="entryName">Schema项名</param>
        /// <param name="indexName">索引名</param>
        /// <param name="create">索引不存在时是否创建，为false且索引不存在时抛出IndexException</param>
        public Indexer(string entryName, string indexName, bool create)
        {
            // Throws IndexException for an unknown entry name, or for an index name with no path
            // in the entry, before any directory is opened.
            schemaEntry = Schemaer.GetEntry(entryName);
            if (schemaEntry == null)
            {
                throw new IndexException(String.Format("Schema项 {0} 不存在", entryName));
            }
            string path = schemaEntry.GetIndexPath(indexName);
            if (String.IsNullOrEmpty(path))
            {
                throw new IndexException(String.Format("索引 {0} 没有路径", indexName));
            }
            // The false argument opens the directory without erasing it; whether to create an
            // index is decided from IndexExists below.
            Directory directory = FSDirectory.GetDirectory(path, false);
            bool exists = IndexReader.IndexExists(directory);
            // When no index exists, one is created only if create is true. When an index exists,
            // its documents are kept whatever create is.
            if (!exists && !create)
            {
                throw new IndexException(String.Format("索引 {0} 不存在", indexName));
            }
            // The third argument is true only when no index exists, so an existing index is
            // appended to rather than overwritten.
            writer = new IndexWriter(directory, Schemaer.Analyzer, !exists);
            // Buffered document count, merge factor, maximum tokens per field and compound-file
            // use all come from the schema entry.
            writer.SetMaxBufferedDocs(schemaEntry.MaxBufferedDocs);
            writer.SetMergeFactor(schemaEntry.MergeFactor);
            writer.SetMaxFieldLength(schemaEntry.MaxFieldLength);
            writer.SetUseCompoundFile(schemaEntry.SetUseCompoundFile);
        }

        /// <summary>
        /// Schema项
        /// </summary>
        public SchemaEntry SchemaEntry
        {
            get { return schemaEntry; }
        }

        /// <summary>
        /// 获取Schema项的字段列表，返回一个空的表，只有表结构
        /// </summary>
        /// <returns></returns>
        public DataTable GetEntryTableSchema()
        {
            return Schemaer.GetEntryTableSchema(schemaEntry.Name);
        }

        /// <summary>
        /// 每行添加一个文档。空值的字段不写入
        /// </summary>
        /// <param name="table">字段结构同GetEntryTableSchema的数据表</param>
        public void Add(DataTable table)
        {
            // Each row becomes one document, in table order. A schema field missing from the
            // table's columns, or null in the row, is left out, so a document may lack some
            // fields.
            foreach (DataRow row in table.Rows)
            {
                Document doc = new Document();
                // Fields are driven by the schema entry, not the table, so extra table columns are
                // ignored.
                foreach (Field field in schemaEntry.Fields.Values)
                {
                    if (!table.Columns.Contains(field.Name) || row.IsNull(field.Name))
                    {
                        continue;
                    }
                    string value;
                    if (field.ValueType == FieldValueType.DateTime)
                    {
                        // DateTime values are written by DateUtils at second resolution. A value
                        // that Convert.ToDateTime cannot convert throws, and rows before it stay
                        // added.
                        value = DateUtils.DateToString(Convert.ToDateTime(row[field.Name]), DateUtils.Resolution.SECOND);
                    }
                    else
                    {
                        // Other values are written as invariant-culture text; for example, 1.5
                        // becomes "1.5" whatever the machine's culture.
                        value = Convert.ToString(row[field.Name], CultureInfo.InvariantCulture);
                    }
                    LuceneField luceneField = new LuceneField(field.Name, value, GetStore(field.StoreType), GetIndex(field.IndexType));
                    // The boost applies to this field in this one document.
                    luceneField.SetBoost(field.Boost);
                    doc.Add(luceneField);
                }
                writer.AddDocument(doc);
            }
        }

        /// <summary>
        /// 获取索引中的文档数
        /// </summary>
        /// <returns></returns>
        public int GetDocumentCount()
        {
            // The count includes documents added through this writer that have not yet been
            // flushed.
            return writer.DocCount();
        }

        /// <summary>
        /// 关闭索引
        /// </summary>
        public void Close()
        {
            writer.Close();
        }

        /// <summary>
        /// Any value other than Yes or Compress maps to NO, including FieldStoreType.No.
        /// </summary>
        private static LuceneField.Store GetStore(FieldStoreType storeType)
        {
            switch (storeType)
            {
                case FieldStoreType.Yes:
                    return LuceneField.Store.YES;
                case FieldStoreType.Compress:
                    return LuceneField.Store.COMPRESS;
                default:
                    return LuceneField.Store.NO;
            }
        }

        /// <summary>
        /// FieldIndexType.NO falls to the default, so such a field is only stored, if its store
        /// type allows.
        /// </summary>
        private static LuceneField.Index GetIndex(FieldIndexType indexType)
        {
            switch (indexType)
            {
                case FieldIndexType.Tokenized:
                    return LuceneField.Index.TOKENIZED;
                case FieldIndexType.UnTokenized:
                    return LuceneField.Index.UN_TOKENIZED;
                default:
                    return LuceneField.Index.NO;
            }
        }
    }
}
