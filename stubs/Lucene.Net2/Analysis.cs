// Stand-in for Lucene.Net 2.x's Lucene.Net.Analysis and Lucene.Net.Analysis.Standard: 2.x analyzers
// and token streams, handed on to Lucene.Net 4.8 wherever 4.8 indexes or highlights with them.
extern alias L48;
using System;
using System.IO;
using Analyzer48 = L48::Lucene.Net.Analysis.Analyzer;
using ICharTermAttribute48 = L48::Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute;
using IOffsetAttribute48 = L48::Lucene.Net.Analysis.TokenAttributes.IOffsetAttribute;
using LuceneVersion48 = L48::Lucene.Net.Util.LuceneVersion;
using StandardAnalyzer48 = L48::Lucene.Net.Analysis.Standard.StandardAnalyzer;
using TokenStream48 = L48::Lucene.Net.Analysis.TokenStream;
using TokenStreamComponents48 = L48::Lucene.Net.Analysis.TokenStreamComponents;
using Tokenizer48 = L48::Lucene.Net.Analysis.Tokenizer;

namespace Lucene.Net.Analysis
{
    public abstract class Analyzer
    {
        public abstract TokenStream TokenStream(string fieldName, TextReader reader);
    }

    public abstract class TokenStream
    {
        /// <summary>
        /// The next token, or null at the end of the stream.
        /// </summary>
        public abstract Token Next();

        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// Tokens in this stub carry no type or position increment, unlike Lucene.Net 2.x's Token,
    /// whose type defaults to "word" and whose increment defaults to 1.
    /// </summary>
    public class Token
    {
        private readonly string termText;
        private readonly int startOffset;
        private readonly int endOffset;

        public Token(string text, int start, int end)
        {
            termText = text;
            startOffset = start;
            endOffset = end;
        }

        public string TermText()
        {
            return termText;
        }

        public int StartOffset()
        {
            return startOffset;
        }

        public int EndOffset()
        {
            return endOffset;
        }
    }

    /// <summary>
    /// A 2.x analyzer as Lucene.Net 4.8 takes it, keeping at most MaxTokens tokens of a field.
    /// </summary>
    internal sealed class LegacyAnalyzer48 : Analyzer48
    {
        private readonly Analyzer analyzer;
        internal int MaxTokens = int.MaxValue;

        internal LegacyAnalyzer48(Analyzer analyzer)
        {
            this.analyzer = analyzer;
        }

        protected override TokenStreamComponents48 CreateComponents(string fieldName, TextReader reader)
        {
            return new TokenStreamComponents48(new LegacyTokenizer48(reader, r => analyzer.TokenStream(fieldName, r), this));
        }
    }

    /// <summary>
    /// A 2.x token stream as Lucene.Net 4.8 reads it. The stream is made from the reader at each
    /// Reset.
    /// </summary>
    internal sealed class LegacyTokenizer48 : Tokenizer48
    {
        private readonly Func<TextReader, TokenStream> open;
        private readonly LegacyAnalyzer48 owner;
        private readonly ICharTermAttribute48 termAtt;
        private readonly IOffsetAttribute48 offsetAtt;
        private TokenStream stream;
        private int count;
        private int lastOffset;

        internal LegacyTokenizer48(TextReader reader, Func<TextReader, TokenStream> open, LegacyAnalyzer48 owner)
            : base(reader)
        {
            this.open = open;
            this.owner = owner;
            termAtt = AddAttribute<ICharTermAttribute48>();
            offsetAtt = AddAttribute<IOffsetAttribute48>();
        }

        public override void Reset()
        {
            base.Reset();
            stream = open(m_input);
            count = 0;
            lastOffset = 0;
        }

        public override bool IncrementToken()
        {
            ClearAttributes();
            if (owner != null && count >= owner.MaxTokens)
            {
                return false;
            }
            Token token = stream.Next();
            if (token == null)
            {
                return false;
            }
            count++;
            termAtt.SetEmpty().Append(token.TermText());
            offsetAtt.SetOffset(CorrectOffset(token.StartOffset()), CorrectOffset(token.EndOffset()));
            lastOffset = token.EndOffset();
            return true;
        }

        public override void End()
        {
            base.End();
            offsetAtt.SetOffset(CorrectOffset(lastOffset), CorrectOffset(lastOffset));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && stream != null)
            {
                stream.Close();
                stream = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The tokens of a Lucene.Net 4.8 token stream as a 2.x stream.
    /// </summary>
    internal sealed class TokenStreamOf48 : TokenStream
    {
        private readonly Analyzer48 analyzer;
        private TokenStream48 inner;
        private readonly ICharTermAttribute48 termAtt;
        private readonly IOffsetAttribute48 offsetAtt;

        internal TokenStreamOf48(Analyzer48 analyzer, string fieldName, TextReader reader)
        {
            this.analyzer = analyzer;
            inner = analyzer.GetTokenStream(fieldName, reader);
            termAtt = inner.AddAttribute<ICharTermAttribute48>();
            offsetAtt = inner.AddAttribute<IOffsetAttribute48>();
            inner.Reset();
        }

        public override Token Next()
        {
            if (inner == null || !inner.IncrementToken())
            {
                Close();
                return null;
            }
            return new Token(termAtt.ToString(), offsetAtt.StartOffset, offsetAtt.EndOffset);
        }

        public override void Close()
        {
            if (inner != null)
            {
                inner.End();
                inner.Dispose();
                inner = null;
                analyzer.Dispose();
            }
        }
    }
}

namespace Lucene.Net.Analysis.Standard
{
    /// <summary>
    /// Lucene.Net 4.8's StandardAnalyzer: words and numbers as tokens, each CJK character a token of
    /// its own, lower-cased, less English stop words.
    /// </summary>
    public class StandardAnalyzer : Analyzer
    {
        /// <summary>
        /// Tokens here follow Lucene.Net 4.8's Unicode word-break rules, unlike 2.x's
        /// StandardAnalyzer, whose grammar keeps e-mail addresses, host names and acronyms as
        /// single tokens.
        /// </summary>
        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            return new TokenStreamOf48(new StandardAnalyzer48(LuceneVersion48.LUCENE_48), fieldName, reader);
        }
    }
}
