/*
 * Tokenizes a field by reading the whole reader into one string and splitting it with
 * WordSegmentV1. Each piece advances a running offset by its length, so offsets stay true to the
 * text even across skipped pieces. Pieces that are blank, or are stop words once lower-cased, give
 * no token.
 */
using System.Collections.Generic;
using System.IO;
using Lucene.Net.Analysis;
using NortaFen.SearchEngine.Utils;
using NortaFen.WordSegment;

namespace NortaFen.SearchEngine.Analysis
{
    /// <summary>
    /// 中文分词器："short"模式的分词器。词为WordSegmentV1的分词结果，转为小写，去掉空白与停用词
    /// </summary>
    public class ChineseAnalyzer : Analyzer
    {
        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            return new ChineseTokenizer(reader.ReadToEnd());
        }

        private sealed class ChineseTokenizer : TokenStream
        {
            private readonly List<string> pieces;
            private int index;
            private int offset;

            public ChineseTokenizer(string text)
            {
                pieces = new WordSegmentV1().Segment(text);
            }

            public override Token Next()
            {
                while (index < pieces.Count)
                {
                    string piece = pieces[index++];
                    int start = offset;
                    // For example, the pieces "Hi", " " and "there" give the tokens "hi" at 0–2
                    // and "there" at 3–8.
                    offset += piece.Length;
                    string word = piece.ToLower();
                    if (word.Trim().Length > 0 && !CommonUtils.IsStopword(word))
                    {
                        return new Token(word, start, offset);
                    }
                }
                return null;
            }
        }
    }
}
