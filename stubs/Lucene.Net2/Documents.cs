// Stand-in for Lucene.Net 2.x's Lucene.Net.Documents: hands on to Lucene.Net 4.8's Document, Field
// and DateTools.
extern alias L48;
using System;
using System.Collections.Generic;
using DateResolution48 = L48::Lucene.Net.Documents.DateResolution;
using DateTools48 = L48::Lucene.Net.Documents.DateTools;
using Document48 = L48::Lucene.Net.Documents.Document;
using Field48 = L48::Lucene.Net.Documents.Field;
using FieldType48 = L48::Lucene.Net.Documents.FieldType;
using IIndexableField48 = L48::Lucene.Net.Index.IIndexableField;

namespace Lucene.Net.Documents
{
    public sealed class Document
    {
        private readonly Document48 inner;

        public Document()
            : this(new Document48())
        {
        }

        internal Document(Document48 inner)
        {
            this.inner = inner;
        }

        public void Add(Field field)
        {
            inner.Add(field.Inner);
        }

        /// <summary>
        /// The stored field of that name, or null when the document holds none.
        /// </summary>
        public Field GetField(string name)
        {
            IIndexableField48 field = inner.GetField(name);
            return field == null ? null : new Field(field);
        }

        internal IEnumerable<IIndexableField48> Fields48()
        {
            return inner;
        }
    }

    public sealed class Field
    {
        /// <summary>
        /// COMPRESS stores the value as YES does: Lucene.Net 4.8 compresses every stored field.
        /// </summary>
        public enum Store { YES, NO, COMPRESS }

        public enum Index { NO, TOKENIZED, UN_TOKENIZED }

        internal readonly IIndexableField48 Inner;

        /// <summary>
        /// A field that is neither stored nor indexed throws ArgumentException.
        /// </summary>
        public Field(string name, string value, Store store, Index index)
        {
            FieldType48 type = new FieldType48();
            type.IsStored = store != Store.NO;
            type.IsIndexed = index != Index.NO;
            type.IsTokenized = index == Index.TOKENIZED;
            Inner = new Field48(name, value, type);
        }

        internal Field(IIndexableField48 inner)
        {
            Inner = inner;
        }

        /// <summary>
        /// Boosts the field's score in searches; a field that is not indexed is never scored.
        /// </summary>
        public void SetBoost(float boost)
        {
            if (Inner.IndexableFieldType.IsIndexed)
            {
                ((Field48)Inner).Boost = boost;
            }
        }

        public string StringValue()
        {
            return Inner.GetStringValue();
        }
    }

    public sealed class DateTools
    {
        public enum Resolution { YEAR, MONTH, DAY, HOUR, MINUTE, SECOND, MILLISECOND }

        public static string DateToString(DateTime date, Resolution resolution)
        {
            return DateTools48.DateToString(date, (DateResolution48)Enum.Parse(typeof(DateResolution48), resolution.ToString()));
        }

        /// <summary>
        /// Gives the local time that DateToString was given, at the resolution it kept.
        /// </summary>
        public static DateTime StringToDate(string dateString)
        {
            return DateTools48.StringToDate(dateString).ToLocalTime();
        }
    }
}
