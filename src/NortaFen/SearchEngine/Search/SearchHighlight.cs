/*
 * Builds a short highlighted snippet of a text for a query. The text is normalized first. Text no
 * longer than fragmentSize is marked whole, while longer text is cut to its best-scoring fragment
 * by the Lucene Highlighter, whose SpaceCharFormatter leaves the fragment unmarked. Keywords are
 * then wrapped in temporary marker characters, and those are swapped for preTag and postTag last.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Lucene.Net.Highlight;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using NortaFen.SearchEngine.Utils;
using NortaFen.SearchEngine.Schema;
using Lucene.Net.Documents;

namespace NortaFen.SearchEngine.Search
{
    public sealed class SearchHighlight
    {
        public static string BreakHighlightString(string text, Query query, string preTag, string postTag, int fragmentSize, string queryString)
        {
            // Markers go in as single characters and become the real tags only at the end, so a
            // later keyword cannot match text inside an inserted tag. For example, with preTag
            // "<b>" and a keyword "b", direct replacement would wrap the b inside the tag.
            const string temPreTag = "╔";
            const string temPostTag = "╗";

            // The text is lower-cased and stripped of spaces, &nbsp;, <br /> and CRLF, so the
            // returned snippet is lower-case with no spaces.
            text = text.ToLower();
            text = text.Replace("&nbsp;", "");
            text = text.Replace(" ", "");
            text = text.Replace("<br />", "");
            text = text.Replace("\r\n", "");
            if (text.Length <= fragmentSize)
            {
                switch (Schemaer.IndexWordSegmentMode)
                {
                    case "single":
                        // "single" mode marks each space-separated part of the query as one unit,
                        // since the text has no spaces left. The match is on the lower-cased part,
                        // but the inserted text keeps the query's original casing.
                        foreach (string part in queryString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            text = text.Replace(part.ToLower(), temPreTag + part + temPostTag);
                        }
                        break;
                    default:
                        // Other modes mark each segmented word of the query, skipping single
                        // spaces and stop words. A word found several times is marked at each
                        // place.
                        WordSegment.WordSegmentV1 ws = new WordSegment.WordSegmentV1();
                        string[] keywords = ws.Segment(queryString).ToArray();
                        foreach (var word in keywords)
                        {
                            if (word != " " && !CommonUtils.IsStopword(word))
                            {
                                text = text.Replace(word.ToLower(), temPreTag + word + temPostTag);
                            }
                        }
                        break;
                }
                text = text.Replace(temPreTag, preTag);
                text = text.Replace(temPostTag, postTag);
                return text;
            }
            // QueryScorer ranks fragments by the query's terms, and SimpleFragmenter cuts the text
            // into pieces of about fragmentSize characters.
            Highlighter highlighter = new Highlighter(new SpaceCharFormatter(), new QueryScorer(query));
            highlighter.SetTextFragmenter(new SimpleFragmenter(fragmentSize));
            TokenStream tokenStream = Schemaer.Analyzer.TokenStream(text, new StringReader(text));
            // Asks for just the best fragment. The result is blank when no fragment holds a query
            // term.
            string preText = highlighter.GetBestFragments(tokenStream, text, 1, "");
            if (preText.Trim() == string.Empty)
            {
                // With no scoring fragment, the first fragmentSize characters of the normalized
                // text are returned unmarked. The text is known to be longer than fragmentSize
                // here.
                return text.Length > fragmentSize ? text.Substring(0, fragmentSize) : text;
            }
            // Same marking as for short text, but applied to the chosen fragment only.
            switch (Schemaer.IndexWordSegmentMode)
            {
                case "single":
                    foreach (string part in queryString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        preText = preText.Replace(part.ToLower(), temPreTag + part + temPostTag);
                    }
                    break;
                default:
                    WordSegment.WordSegmentV1 ws = new WordSegment.WordSegmentV1();
                    string[] keywords = ws.Segment(queryString).ToArray();
                    foreach (var word in keywords)
                    {
                        if (word != " " && !CommonUtils.IsStopword(word))
                        {
                            preText = preText.Replace(word.ToLower(), temPreTag + word + temPostTag);
                        }
                    }
                    break;
            }
            preText = preText.Replace(temPreTag, preTag);
            preText = preText.Replace(temPostTag, postTag);
            return preText;
        }
    }
    public class SpaceCharFormatter : Formatter
    {
        internal string preTag;
        internal string postTag;

        public SpaceCharFormatter(string preTag, string postTag)
        {
            this.preTag = preTag;
            this.postTag = postTag;
        }
        public SpaceCharFormatter()
        {
            this.preTag = "";
            this.postTag = "";
        }
        /// <summary>
        /// Returns the token text as it is, scored or not, so the highlighter's fragment carries no
        /// markup and marking is left to BreakHighlightString.
        /// </summary>
        public virtual string HighlightTerm(string originalText, TokenGroup tokenGroup)
        {
            if (tokenGroup.GetTotalScore() > 0)
            {
                StringBuilder returnBuffer = new StringBuilder();
                returnBuffer.Append(originalText);
                return returnBuffer.ToString();
            }
            return originalText;
        }
    }
}
