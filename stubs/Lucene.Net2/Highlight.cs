// Stand-in for Lucene.Net 2.x's Lucene.Net.Highlight: hands on to Lucene.Net 4.8's highlighter,
// which picks the best fragments of a text for a query.
extern alias L48;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Highlighter48 = L48::Lucene.Net.Search.Highlight.Highlighter;
using IFormatter48 = L48::Lucene.Net.Search.Highlight.IFormatter;
using QueryScorer48 = L48::Lucene.Net.Search.Highlight.QueryScorer;
using SimpleFragmenter48 = L48::Lucene.Net.Search.Highlight.SimpleFragmenter;
using TokenGroup48 = L48::Lucene.Net.Search.Highlight.TokenGroup;

namespace Lucene.Net.Highlight
{
    /// <summary>
    /// Marks up a token group of the text; the group's score is above 0 where it holds query terms.
    /// </summary>
    public interface Formatter
    {
        string HighlightTerm(string originalText, TokenGroup tokenGroup);
    }

    public class TokenGroup
    {
        private readonly TokenGroup48 inner;

        internal TokenGroup(TokenGroup48 inner)
        {
            this.inner = inner;
        }

        public float GetTotalScore()
        {
            return inner.TotalScore;
        }
    }

    /// <summary>
    /// Scores text fragments by the terms of the query they hold, whatever their field.
    /// </summary>
    public class QueryScorer
    {
        internal readonly QueryScorer48 Inner;

        public QueryScorer(Query query)
        {
            Inner = new QueryScorer48(query.Inner);
        }
    }

    /// <summary>
    /// Cuts the text into fragments of about fragmentSize characters.
    /// </summary>
    public class SimpleFragmenter
    {
        internal readonly SimpleFragmenter48 Inner;

        public SimpleFragmenter(int fragmentSize)
        {
            Inner = new SimpleFragmenter48(fragmentSize);
        }
    }

    public class Highlighter
    {
        private readonly Highlighter48 inner;

        public Highlighter(Formatter formatter, QueryScorer scorer)
        {
            inner = new Highlighter48(new LegacyFormatter48(formatter), scorer.Inner);
        }

        public void SetTextFragmenter(SimpleFragmenter fragmenter)
        {
            inner.TextFragmenter = fragmenter.Inner;
        }

        /// <summary>
        /// The best scoring fragments of text, at most maxNumFragments, joined by separator; empty
        /// when no fragment holds a query term.
        /// </summary>
        public string GetBestFragments(TokenStream tokenStream, string text, int maxNumFragments, string separator)
        {
            return inner.GetBestFragments(new LegacyTokenizer48(new StringReader(text), r => tokenStream, null), text, maxNumFragments, separator);
        }

        private sealed class LegacyFormatter48 : IFormatter48
        {
            private readonly Formatter formatter;

            internal LegacyFormatter48(Formatter formatter)
            {
                this.formatter = formatter;
            }

            public string HighlightTerm(string originalText, TokenGroup48 tokenGroup)
            {
                return formatter.HighlightTerm(originalText, new TokenGroup(tokenGroup));
            }
        }
    }
}
