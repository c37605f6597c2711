/*
 * Turns a Lucene Hits result into one page of rows. The constructor records the hit count, page
 * count, page index and query text. It then copies the stored values of the hits on the requested
 * page into a DataTable whose columns come from the schema entry's fields, plus a document-id
 * column and a score column. DateTime fields are converted from their stored strings, and
 * highlighted fields are passed through SearchHighlight. Everything is exposed through read-only
 * virtual properties, and DataSource holds the table.
 */
using System;
using System.Data;
using Lucene.Net.Documents;
using Lucene.Net.Search;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Utils;
using Field = NortaFen.SearchEngine.Index.Field;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 检索结果
    /// </summary>
    [Serializable]
    public class SearchResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        internal SearchResult()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        internal SearchResult(Hits result, Query query, SchemaEntry entry, SearchParameter parameter, TimeSpan elapsed)
        {
            this.rCount = result.Length();
            this.rElapsed = elapsed;
            // This is ceiling division. With 25 hits and PageSize 10 the result is 2 + 1 = 3
            // pages, and with 0 hits it is 0. A PageSize of 0 throws DivideByZeroException.
            this.rPageCount = Count / parameter.PageSize + (Count % parameter.PageSize > 0 ? 1 : 0);
            // The requested index is kept as given, even when it is past the last page or below 1.
            this.rPageIndex = parameter.PageIndex;
            this.rQuerySyntax = query.ToString();
            this.rKeywords = SearcherBase.GetKeywords(parameter.QueryString);

            DataTable table = CreateTable(entry);
            // The start is clamped at 0 and the end at the hit count. Example: PageIndex 3,
            // PageSize 10 and 25 hits give hits 20 to 24. A page past the end gives start ≥ end,
            // so the table has no rows.
            int startoffset = Math.Max((parameter.PageIndex - 1) * parameter.PageSize, 0);
            int endoffset = Math.Min(startoffset + parameter.PageSize, rCount);

            DataRow row = null;
            Document doc = null;
            for (int i = startoffset; i < endoffset; i++)
            {
                doc = result.Doc(i);
                row = table.NewRow();
                // Every schema field is read from the stored document. GetField returns null for a
                // field that the document does not store, and that column stays empty.
                foreach (Field field in entry.Fields.Values)
                {
                    if (doc.GetField(field.Name) == null)
                    {
                        continue;
                    }
                    // A stored DateTime value is a string, and DateUtils.StringToDate turns it
                    // back into a date before it goes into the row.
                    if (field.ValueType == FieldValueType.DateTime)
                    {
                        row[field.Name] = DateUtils.StringToDate(doc.GetField(field.Name).StringValue());
                    }
                    else
                    {
                        // The highlighter receives the entry's tags, this field's SummaryLength
                        // and the raw query string along with the parsed query.
                        if (field.IsHighlight)
                            row[field.Name] = SearchHighlight.BreakHighlightString(doc.GetField(field.Name).StringValue(), query, entry.HighlightPreTag, entry.HighlightPostTag, field.SummaryLength, parameter.QueryString);
                        else
                            row[field.Name] = doc.GetField(field.Name).StringValue();
                    }
                }
                // The Lucene document number and relevance score go into the two columns that
                // CreateTable adds after the schema fields.
                row[Field.DOCID_FIELDNAME] = result.Id(i);
                row[Field.SCORE_FIELDNAME] = result.Score(i);
                table.Rows.Add(row);
            }

            this.rDataSource = table;
        }

        /// <summary>
        /// 匹配的记录数
        /// </summary>
        public virtual int Count
        {
            get { return rCount; }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public virtual Object DataSource
        {
            get { return rDataSource; }
        }

        /// <summary>
        /// 检索用时
        /// </summary>
        public virtual TimeSpan Elapsed
        {
            get { return rElapsed; }
        }

        /// <summary>
        /// 检索关键词
        /// </summary>
        public virtual string[] Keywords
        {
            get { return rKeywords; }
        }

        /// <summary>
        /// 总页码数
        /// </summary>
        public virtual int PageCount
        {
            get { return rPageCount; }
        }

        /// <summary>
        /// 页码
        /// </summary>
        public virtual int PageIndex
        {
            get { return rPageIndex; }
        }

        /// <summary>
        /// 检索语句
        /// </summary>
        public virtual string QuerySyntax
        {
            get { return rQuerySyntax; }
        }

        /// <summary>
        /// 创建数据表
        /// </summary>
        /// <returns></returns>
        protected DataTable CreateTable(SchemaEntry entry)
        {
            // Every schema field column is typed as string, whatever its ValueType. A schema field
            // named like either constant would collide with the id or score column, and
            // Columns.Add would throw DuplicateNameException.
            DataTable table = new DataTable();
            foreach (Field field in entry.Fields.Values)
            {
                table.Columns.Add(field.Name, typeof(string));
            }
            table.Columns.Add(Field.DOCID_FIELDNAME, typeof(int));
            table.Columns.Add(Field.SCORE_FIELDNAME, typeof(float));
            return table;
        }

        /// <summary>
        /// 匹配的记录数
        /// </summary>
        protected int rCount;

        /// <summary>
        /// 数据源
        /// </summary>
        protected Object rDataSource;

        /// <summary>
        /// 耗时
        /// </summary>
        protected TimeSpan rElapsed;

        /// <summary>
        /// 关键词列表
        /// </summary>
        protected String[] rKeywords;

        /// <summary>
        /// 总页码
        /// </summary>
        protected int rPageCount;

        /// <summary>
        /// 页码
        /// </summary>
        protected int rPageIndex;

        /// <summary>
        /// 检索语句
        /// </summary>
        protected String rQuerySyntax;

        /// <summary>
        /// 输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // It returns the empty string, so logging a result shows nothing of its contents.
            return String.Empty;
        }
    }
}
