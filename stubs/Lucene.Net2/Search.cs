// Stand-in for Lucene.Net 2.x's Lucene.Net.Search: queries, sorts, filters and searchers that hand
// on to Lucene.Net 4.8. Several indexes are searched as one reader, so document numbers run across
// all of them.
extern alias L48;
using System;
using System.Collections;
using System.Threading.Tasks;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using AtomicReaderContext48 = L48::Lucene.Net.Index.AtomicReaderContext;
using BooleanQuery48 = L48::Lucene.Net.Search.BooleanQuery;
using DirectoryReader48 = L48::Lucene.Net.Index.DirectoryReader;
using DocIdSet48 = L48::Lucene.Net.Search.DocIdSet;
using FieldComparerSource48 = L48::Lucene.Net.Search.FieldComparerSource;
using FieldComparer48 = L48::Lucene.Net.Search.FieldComparer;
using Filter48 = L48::Lucene.Net.Search.Filter;
using FixedBitSet48 = L48::Lucene.Net.Util.FixedBitSet;
using IBits48 = L48::Lucene.Net.Util.IBits;
using IndexReader48 = L48::Lucene.Net.Index.IndexReader;
using IndexSearcher48 = L48::Lucene.Net.Search.IndexSearcher;
using MultiReader48 = L48::Lucene.Net.Index.MultiReader;
using Occur48 = L48::Lucene.Net.Search.Occur;
using PhraseQuery48 = L48::Lucene.Net.Search.PhraseQuery;
using Query48 = L48::Lucene.Net.Search.Query;
using ReaderUtil48 = L48::Lucene.Net.Index.ReaderUtil;
using ScoreDoc48 = L48::Lucene.Net.Search.ScoreDoc;
using Sort48 = L48::Lucene.Net.Search.Sort;
using SortField48 = L48::Lucene.Net.Search.SortField;
using SortFieldType48 = L48::Lucene.Net.Search.SortFieldType;
using TermQuery48 = L48::Lucene.Net.Search.TermQuery;

namespace Lucene.Net.Search
{
    public abstract class Query
    {
        internal abstract Query48 Inner { get; }

        public override string ToString()
        {
            return Inner.ToString();
        }
    }

    public class TermQuery : Query
    {
        private readonly TermQuery48 inner;

        public TermQuery(Term term)
        {
            inner = new TermQuery48(term.ToTerm48());
        }

        internal override Query48 Inner
        {
            get { return inner; }
        }
    }

    public class PhraseQuery : Query
    {
        private readonly PhraseQuery48 inner = new PhraseQuery48();

        public void SetSlop(int slop)
        {
            inner.Slop = slop;
        }

        public void Add(Term term)
        {
            inner.Add(term.ToTerm48());
        }

        internal override Query48 Inner
        {
            get { return inner; }
        }
    }

    public class BooleanClause
    {
        public enum Occur { MUST, SHOULD, MUST_NOT }
    }

    public class BooleanQuery : Query
    {
        private readonly BooleanQuery48 inner = new BooleanQuery48();

        public void Add(Query query, BooleanClause.Occur occur)
        {
            inner.Add(query.Inner, occur == BooleanClause.Occur.MUST ? Occur48.MUST
                : occur == BooleanClause.Occur.SHOULD ? Occur48.SHOULD : Occur48.MUST_NOT);
        }

        internal override Query48 Inner
        {
            get { return inner; }
        }
    }

    /// <summary>
    /// No sort field orders the hits by relevance.
    /// </summary>
    public class Sort
    {
        internal readonly Sort48 Inner;

        public Sort()
        {
            Inner = new Sort48();
        }

        public Sort(SortField field)
        {
            Inner = new Sort48(field.Inner);
        }
    }

    public class SortField
    {
        public const int STRING = 3;
        public const int INT = 4;
        public const int FLOAT = 5;
        public const int CUSTOM = 9;

        internal readonly SortField48 Inner;

        /// <summary>
        /// Sorts by the field's term text (STRING) or that text read as a number (INT, FLOAT).
        /// </summary>
        public SortField(string field, int type, bool reverse)
        {
            switch (type)
            {
                case STRING:
                    Inner = new SortField48(field, SortFieldType48.STRING, reverse);
                    break;
                case INT:
                    Inner = new SortField48(field, SortFieldType48.INT32, reverse);
                    break;
                case FLOAT:
                    Inner = new SortField48(field, SortFieldType48.SINGLE, reverse);
                    break;
                default:
                    // Only STRING, INT and FLOAT are accepted here, and every other type, CUSTOM
                    // included, throws ArgumentException; Lucene 2.x's SortField also accepts
                    // types such as SCORE, DOC, AUTO, LONG and DOUBLE. A custom order is built
                    // through the SortComparatorSource constructor instead.
                    throw new ArgumentException("unsupported sort type " + type);
            }
        }

        public SortField(string field, SortComparatorSource comparator, bool reverse)
        {
            Inner = new SortField48(field, new LegacyComparerSource48(comparator), reverse);
        }
    }

    public class ScoreDoc
    {
        public int doc;
        public float score;

        public ScoreDoc(int doc, float score)
        {
            this.doc = doc;
            this.score = score;
        }
    }

    public interface ScoreDocComparator
    {
        int Compare(ScoreDoc i, ScoreDoc j);
        IComparable SortValue(ScoreDoc i);
        int SortType();
    }

    public interface SortComparatorSource
    {
        ScoreDocComparator NewComparator(IndexReader reader, string fieldname);
    }

    internal sealed class LegacyComparerSource48 : FieldComparerSource48
    {
        private readonly SortComparatorSource source;

        internal LegacyComparerSource48(SortComparatorSource source)
        {
            this.source = source;
        }

        public override FieldComparer48 NewComparer(string fieldname, int numHits, int sortPos, bool reversed)
        {
            return new LegacyComparer48(source, fieldname, numHits);
        }
    }

    /// <summary>
    /// Orders hits with a 2.x comparator made for the whole index; each slot holds the document's
    /// number in that index.
    /// </summary>
    internal sealed class LegacyComparer48 : L48::Lucene.Net.Search.FieldComparer<IComparable>
    {
        private readonly SortComparatorSource source;
        private readonly string field;
        private readonly int[] slots;
        private ScoreDocComparator comparator;
        private IndexReader48 top;
        private int docBase;
        private int bottom;
        private IComparable topValue;

        internal LegacyComparer48(SortComparatorSource source, string field, int numHits)
        {
            this.source = source;
            this.field = field;
            slots = new int[numHits];
        }

        public override int Compare(int slot1, int slot2)
        {
            // This stub passes both documents to the 2.x comparator with a score of 0, whereas
            // Lucene 2.x passes its ScoreDocComparator the hits' real scores. A comparator that
            // orders by score therefore sees every hit as equal here.
            return comparator.Compare(new ScoreDoc(slots[slot1], 0), new ScoreDoc(slots[slot2], 0));
        }

        public override void SetBottom(int slot)
        {
            bottom = slot;
        }

        public override void SetTopValue(IComparable value)
        {
            topValue = value;
        }

        public override int CompareBottom(int doc)
        {
            return comparator.Compare(new ScoreDoc(slots[bottom], 0), new ScoreDoc(docBase + doc, 0));
        }

        public override int CompareTop(int doc)
        {
            return topValue.CompareTo(comparator.SortValue(new ScoreDoc(docBase + doc, 0)));
        }

        public override void Copy(int slot, int doc)
        {
            slots[slot] = docBase + doc;
        }

        public override FieldComparer48 SetNextReader(AtomicReaderContext48 context)
        {
            IndexReader48 reader = ReaderUtil48.GetTopLevelContext(context).Reader;
            if (reader != top)
            {
                top = reader;
                comparator = source.NewComparator(new IndexReader(reader), field);
            }
            docBase = context.DocBase;
            return this;
        }

        public override IComparable this[int slot]
        {
            get { return comparator.SortValue(new ScoreDoc(slots[slot], 0)); }
        }
    }

    /// <summary>
    /// Restricts hits to the documents whose bits are set, numbered across the whole index.
    /// </summary>
    public abstract class Filter
    {
        public abstract BitArray Bits(IndexReader reader);
    }

    internal sealed class LegacyFilter48 : Filter48
    {
        private readonly Filter filter;
        private IndexReader48 top;
        private BitArray bits;

        internal LegacyFilter48(Filter filter)
        {
            this.filter = filter;
        }

        public override DocIdSet48 GetDocIdSet(AtomicReaderContext48 context, IBits48 acceptDocs)
        {
            IndexReader48 reader = ReaderUtil48.GetTopLevelContext(context).Reader;
            lock (this)
            {
                if (reader != top)
                {
                    top = reader;
                    bits = filter.Bits(new IndexReader(reader));
                }
            }
            FixedBitSet48 set = new FixedBitSet48(context.AtomicReader.MaxDoc);
            for (int i = 0; i < set.Length; i++)
            {
                int doc = context.DocBase + i;
                if (doc < bits.Length && bits[doc] && (acceptDocs == null || acceptDocs.Get(i)))
                {
                    set.Set(i);
                }
            }
            return set;
        }
    }

    public interface Searchable
    {
        void Close();
    }

    public abstract class Searcher : Searchable
    {
        internal readonly IndexReader48 Reader;
        private readonly IndexSearcher48 inner;

        internal Searcher(IndexReader48 reader, TaskScheduler executor)
        {
            Reader = reader;
            inner = executor == null ? new IndexSearcher48(reader) : new IndexSearcher48(reader, executor);
        }

        public Hits Search(Query query, Sort sort)
        {
            return Search(query, null, sort);
        }

        /// <summary>
        /// Every match, in the sort's order; a null filter keeps all of them.
        /// </summary>
        public Hits Search(Query query, Filter filter, Sort sort)
        {
            // Every hit is collected in one search up front, while Lucene 2.x Hits fetches them in
            // batches as later ones are asked for. The count is at least 1 because Lucene 4.8's
            // field-sorted collector rejects a request for zero hits.
            int all = Math.Max(1, Reader.MaxDoc);
            return new Hits(inner, inner.Search(query.Inner, filter == null ? null : new LegacyFilter48(filter), all, sort.Inner, true, false).ScoreDocs);
        }

        public virtual void Close()
        {
            Reader.Dispose();
        }
    }

    public class IndexSearcher : Searcher
    {
        public IndexSearcher(Directory directory)
            : base(DirectoryReader48.Open(directory.Inner), null)
        {
        }
    }

    /// <summary>
    /// Searches its searchables as one index; closing it closes them.
    /// </summary>
    public class MultiSearcher : Searcher
    {
        public MultiSearcher(Searchable[] searchables)
            : this(searchables, null)
        {
        }

        /// <summary>
        /// Each searchable's reader is taken out by a cast to Searcher, so any Searchable that is
        /// not a Searcher from this file throws InvalidCastException here. Lucene 2.x MultiSearcher
        /// works with any Searchable through its interface methods.
        /// </summary>
        internal MultiSearcher(Searchable[] searchables, TaskScheduler executor)
            : base(new MultiReader48(Array.ConvertAll(searchables, s => ((Searcher)s).Reader), true), executor)
        {
        }
    }

    /// <summary>
    /// A MultiSearcher that searches the parts of its index in parallel.
    /// </summary>
    public class ParallelMultiSearcher : MultiSearcher
    {
        public ParallelMultiSearcher(Searchable[] searchables)
            : base(searchables, TaskScheduler.Default)
        {
        }
    }

    public sealed class Hits
    {
        private readonly IndexSearcher48 searcher;
        private readonly ScoreDoc48[] docs;

        internal Hits(IndexSearcher48 searcher, ScoreDoc48[] docs)
        {
            this.searcher = searcher;
            this.docs = docs;
        }

        public int Length()
        {
            return docs.Length;
        }

        public Document Doc(int n)
        {
            return new Document(searcher.Doc(docs[n].Doc));
        }

        public int Id(int n)
        {
            return docs[n].Doc;
        }

        public float Score(int n)
        {
            // This stub returns the raw score, while Lucene 2.x Hits divides every score by the
            // top score whenever that top score is above 1.
            return docs[n].Score;
        }
    }
}
