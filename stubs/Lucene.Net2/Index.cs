// Stand-in for Lucene.Net 2.x's Lucene.Net.Index: hands on to Lucene.Net 4.8's readers, terms
// enumerations, postings and IndexWriter.
extern alias L48;
using System;
using System.Collections.Generic;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Store;
using BytesRef48 = L48::Lucene.Net.Util.BytesRef;
using DirectoryReader48 = L48::Lucene.Net.Index.DirectoryReader;
using DocIdSetIterator48 = L48::Lucene.Net.Search.DocIdSetIterator;
using DocsEnum48 = L48::Lucene.Net.Index.DocsEnum;
using IndexReader48 = L48::Lucene.Net.Index.IndexReader;
using IndexWriter48 = L48::Lucene.Net.Index.IndexWriter;
using IndexWriterConfig48 = L48::Lucene.Net.Index.IndexWriterConfig;
using LogByteSizeMergePolicy48 = L48::Lucene.Net.Index.LogByteSizeMergePolicy;
using LuceneVersion48 = L48::Lucene.Net.Util.LuceneVersion;
using MultiFields48 = L48::Lucene.Net.Index.MultiFields;
using OpenMode48 = L48::Lucene.Net.Index.OpenMode;
using TermsEnum48 = L48::Lucene.Net.Index.TermsEnum;

namespace Lucene.Net.Index
{
    public class Term
    {
        private readonly string field;
        private readonly string text;

        public Term(string field, string text)
        {
            this.field = field;
            this.text = text;
        }

        public string Field()
        {
            return field;
        }

        public string Text()
        {
            return text;
        }

        internal L48::Lucene.Net.Index.Term ToTerm48()
        {
            return new L48::Lucene.Net.Index.Term(field, text);
        }
    }

    /// <summary>
    /// A reader over a whole index (all its segments, or several indexes as one), with document
    /// numbers across all of them.
    /// </summary>
    public class IndexReader
    {
        internal readonly IndexReader48 Inner;

        internal IndexReader(IndexReader48 inner)
        {
            Inner = inner;
        }

        public static bool IndexExists(Directory directory)
        {
            return DirectoryReader48.IndexExists(directory.Inner);
        }

        public int MaxDoc()
        {
            return Inner.MaxDoc;
        }

        /// <summary>
        /// The terms from the first one not below t, field by field in field-name order.
        /// </summary>
        public TermEnum Terms(Term t)
        {
            return new TermEnum(this, t);
        }

        public TermDocs TermDocs()
        {
            return new TermDocs(this);
        }
    }

    public class TermEnum
    {
        private readonly IndexReader reader;
        private readonly List<string> fields = new List<string>();
        private int fieldIndex;
        private TermsEnum48 terms;
        private Term current;

        internal TermEnum(IndexReader reader, Term start)
        {
            this.reader = reader;
            L48::Lucene.Net.Index.Fields all = MultiFields48.GetFields(reader.Inner);
            if (all != null)
            {
                foreach (string field in all)
                {
                    fields.Add(field);
                }
            }
            fields.Sort(StringComparer.Ordinal);
            fieldIndex = 0;
            while (fieldIndex < fields.Count && String.CompareOrdinal(fields[fieldIndex], start.Field()) < 0)
            {
                fieldIndex++;
            }
            if (fieldIndex < fields.Count && fields[fieldIndex] == start.Field())
            {
                terms = MultiFields48.GetTerms(reader.Inner, start.Field()).GetEnumerator();
                if (terms.SeekCeil(new BytesRef48(start.Text())) != TermsEnum48.SeekStatus.END)
                {
                    current = new Term(start.Field(), terms.Term.Utf8ToString());
                    return;
                }
                fieldIndex++;
            }
            NextField();
        }

        private bool NextField()
        {
            for (; fieldIndex < fields.Count; fieldIndex++)
            {
                terms = MultiFields48.GetTerms(reader.Inner, fields[fieldIndex]).GetEnumerator();
                if (terms.MoveNext())
                {
                    current = new Term(fields[fieldIndex], terms.Term.Utf8ToString());
                    return true;
                }
            }
            terms = null;
            current = null;
            return false;
        }

        public Term Term()
        {
            return current;
        }

        public bool Next()
        {
            if (terms == null)
            {
                return false;
            }
            if (terms.MoveNext())
            {
                current = new Term(fields[fieldIndex], terms.Term.Utf8ToString());
                return true;
            }
            fieldIndex++;
            return NextField();
        }

        public void Close()
        {
            terms = null;
            current = null;
        }
    }

    public class TermDocs
    {
        private readonly IndexReader reader;
        private DocsEnum48 docs;

        internal TermDocs(IndexReader reader)
        {
            this.reader = reader;
        }

        public void Seek(Term term)
        {
            docs = MultiFields48.GetTermDocsEnum(reader.Inner, MultiFields48.GetLiveDocs(reader.Inner), term.Field(), new BytesRef48(term.Text()));
        }

        public void Seek(TermEnum termEnum)
        {
            Seek(termEnum.Term());
        }

        public bool Next()
        {
            return docs != null && docs.NextDoc() != DocIdSetIterator48.NO_MORE_DOCS;
        }

        public int Doc()
        {
            return docs.DocID;
        }

        public void Close()
        {
            docs = null;
        }
    }

    public class IndexWriter
    {
        private readonly IndexWriter48 inner;
        private readonly LegacyAnalyzer48 analyzer;

        /// <summary>
        /// With create, a new index replaces what the folder holds; without it, an index must be
        /// there already, else this throws.
        /// </summary>
        public IndexWriter(Directory directory, Analyzer analyzer, bool create)
        {
            this.analyzer = new LegacyAnalyzer48(analyzer);
            IndexWriterConfig48 config = new IndexWriterConfig48(LuceneVersion48.LUCENE_48, this.analyzer);
            config.OpenMode = create ? OpenMode48.CREATE : OpenMode48.APPEND;
            config.MergePolicy = new LogByteSizeMergePolicy48();
            inner = new IndexWriter48(directory.Inner, config);
        }

        public void SetMaxBufferedDocs(int maxBufferedDocs)
        {
            inner.Config.MaxBufferedDocs = maxBufferedDocs;
        }

        public void SetMergeFactor(int mergeFactor)
        {
            ((LogByteSizeMergePolicy48)inner.Config.MergePolicy).MergeFactor = mergeFactor;
        }

        /// <summary>
        /// The most tokens indexed for one field of a document; those past it are dropped.
        /// </summary>
        public void SetMaxFieldLength(int maxFieldLength)
        {
            analyzer.MaxTokens = maxFieldLength;
        }

        public void SetUseCompoundFile(bool useCompoundFile)
        {
            inner.Config.UseCompoundFile = useCompoundFile;
            inner.Config.MergePolicy.NoCFSRatio = useCompoundFile ? 1.0 : 0.0;
        }

        public void AddDocument(Document doc)
        {
            inner.AddDocument(doc.Fields48());
        }

        public int DocCount()
        {
            // Deleted documents are left out of this count, unlike Lucene.Net 2.x's DocCount,
            // which still counts them until their segments are merged.
            return inner.NumDocs;
        }

        public void Close()
        {
            inner.Dispose();
        }
    }
}
