using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lucene.Net.Analysis.Standard;
using NortaFen.SearchEngine.Addins;
using NortaFen.SearchEngine.Analysis;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Search;
using NortaFen.WordSegment;
using Xunit;

namespace UnitTests
{
    public class SearcherTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("search").FullName;

        /// <summary>
        /// The entry is built in code: two tokenized, highlighted fields with summary lengths 30
        /// and 12, three untokenized fields and two index paths.
        /// </summary>
        public SearcherTests()
        {
            Schemaer.ClearEntries();
            SchemaEntry entry = new SchemaEntry("news");
            entry.AddFields(
                new Field("Title", FieldValueType.String, FieldIndexType.Tokenized, FieldStoreType.Yes, true, true, 1.0f, 30),
                new Field("Content", FieldValueType.String, FieldIndexType.Tokenized, FieldStoreType.Compress, true, true, 1.0f, 12),
                new Field("Category", FieldValueType.String, FieldIndexType.UnTokenized, FieldStoreType.Yes),
                new Field("Hits", FieldValueType.Integer, FieldIndexType.UnTokenized, FieldStoreType.Yes),
                new Field("PubDate", FieldValueType.DateTime, FieldIndexType.UnTokenized, FieldStoreType.Yes));
            entry.AddIndexPath("news1", Path.Combine(folder, "news1"));
            entry.AddIndexPath("news2", Path.Combine(folder, "news2"));
            entry.SearchFields = new[] { "Title", "Content" };
            entry.HighlightPreTag = "<b>";
            entry.HighlightPostTag = "</b>";
            entry.AddToSchemaer();
        }

        public void Dispose()
        {
            Schemaer.IndexWordSegmentMode = "short";
            Schemaer.Analyzer = new ChineseAnalyzer();
            Schemaer.ClearEntries();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Row values must follow the schema table's column order: Title, Content, Category, Hits,
        /// PubDate.
        /// </summary>
        private static void Index(string indexName, params object[][] rows)
        {
            Indexer indexer = new Indexer("news", indexName);
            DataTable table = indexer.GetEntryTableSchema();
            foreach (object[] row in rows)
            {
                table.Rows.Add(row);
            }
            indexer.Add(table);
            // Closing releases the write lock so the next Index or Searcher can open the folder.
            indexer.Close();
        }

        private void IndexNews()
        {
            // Three of the five documents contain 搜索引擎: two tech ones in news1 and the news one in
            // news2.
            Index("news1",
                new object[] { "搜索引擎入门", "全文检索的基本方法", "tech", 30, new DateTime(2024, 3, 1) },
                new object[] { "北京天气", "今天北京天气很好", "life", 10, new DateTime(2024, 1, 5) },
                new object[] { "搜索技术", "搜索引擎的索引与排序", "tech", 20, new DateTime(2024, 2, 10) });
            Index("news2",
                new object[] { "上海新闻", "搜索引擎公司在上海发布产品", "news", 40, new DateTime(2023, 12, 24) },
                new object[] { "体育新闻", "足球比赛结果", "sport", 50, new DateTime(2024, 4, 2) });
        }

        private static List<string> Column(SearchResult result, string name)
        {
            // Every column is read as a string, so numbers and dates are compared as text such as
            // "40".
            return ((DataTable)result.DataSource).Rows.Cast<DataRow>().Select(r => (string)r[name]).ToList();
        }

        [Fact]
        public void KeywordsAreFoundOverBothIndexesOfTheEntry()
        {
            IndexNews();

            SearchResult result = new Searcher("news").Search("搜索引擎");

            Assert.Equal(3, result.Count);
            Assert.Equal(new[] { "news", "tech", "tech" }, Column(result, "Category").OrderBy(c => c));
            Assert.Contains("搜索引擎", result.QuerySyntax);
        }

        [Fact]
        public void SegmentTakesLongestWordsLatinRunsAndSingleCharacters()
        {
            // A dictionary word is taken whole, as are Latin and digit runs. The space stays a
            // token of its own, and other characters come out singly.
            Assert.Equal(new[] { "搜索引擎", "Lucene", " ", "48", "的", "书", "。" }, new WordSegmentV1().Segment("搜索引擎Lucene 48的书。"));
        }

        [Fact]
        public void PagingGivesThePageAndThePageCount()
        {
            IndexNews();
            // Ascending hits 20, 30, 40 with two per page give pages [20, 30] and [40], so page 2
            // (counting from 1) holds only "40".
            SearchParameter parameter = new SearchParameter { QueryString = "搜索引擎", PageSize = 2, PageIndex = 2, Sort = new SearchParameter.ResultSort("Hits", false) };

            SearchResult result = new Searcher("news", true).Search(parameter);

            Assert.Equal(3, result.Count);
            Assert.Equal(2, result.PageCount);
            Assert.Equal(2, result.PageIndex);
            Assert.Equal(new[] { "40" }, Column(result, "Hits"));
        }

        [Fact]
        public void SortsByDateTimeAndByInteger()
        {
            IndexNews();
            Searcher searcher = new Searcher("news");

            SearchResult byDate = searcher.Search("搜索引擎", new SearchParameter.ResultSort("PubDate", true));
            SearchResult byHits = searcher.Search("搜索引擎", new SearchParameter.ResultSort("Hits", false), 1);

            Assert.Equal(new[] { "tech", "tech", "news" }, Column(byDate, "Category"));
            Assert.Equal(new DateTime(2024, 3, 1), DateTime.Parse(Column(byDate, "PubDate")[0]));
            Assert.Equal(new[] { "20", "30", "40" }, Column(byHits, "Hits"));

            // A document with no date sorts last when ordering by date descending, and its date
            // comes back as DBNull.
            Index("news2", new object[] { "搜索引擎", "没有日期", "misc", 60, DBNull.Value });
            SearchResult undated = searcher.Search("搜索引擎", new SearchParameter.ResultSort("PubDate", true));
            Assert.Equal(new[] { "tech", "tech", "news", "misc" }, Column(undated, "Category"));
            Assert.Equal(DBNull.Value, ((DataTable)undated.DataSource).Rows[3]["PubDate"]);
        }

        [Fact]
        public void ResultFilterKeepsTheHitsInItsRange()
        {
            IndexNews();

            Searcher searcher = new Searcher("news");
            // Bounds are inclusive: 25–40 keeps 30 and 40. Range 9–35 keeping 20 and 30 shows a
            // numeric comparison, since as text "9" sorts above "35".
            SearchResult result = searcher.Search("搜索引擎", new SearchParameter.ResultFilter("Hits", 25, 40));
            SearchResult fromNine = searcher.Search("搜索引擎", new SearchParameter.ResultFilter("Hits", 9, 35));
            // 1 March is the upper bound and is kept. The 5 January document lacks the keyword, so
            // only 20 and 30 remain.
            SearchResult byDate = searcher.Search("搜索引擎", new SearchParameter.ResultFilter("PubDate", new DateTime(2024, 1, 1), new DateTime(2024, 3, 1)));

            Assert.Equal(new[] { "30", "40" }, Column(result, "Hits").OrderBy(h => h));
            Assert.Equal(new[] { "20", "30" }, Column(fromNine, "Hits").OrderBy(h => h));
            Assert.Equal(new[] { "20", "30" }, Column(byDate, "Hits").OrderBy(h => h));
        }

        [Fact]
        public void FieldFilterTakesOneValueOrACommaList()
        {
            IndexNews();
            Searcher searcher = new Searcher("news");

            SearchParameter one = new SearchParameter { QueryString = "搜索引擎", FieldFilter = new Dictionary<string, string> { { "Category", "tech" } } };
            // A comma list matches any of its values.
            SearchParameter list = new SearchParameter { QueryString = "新闻", FieldFilter = new Dictionary<string, string> { { "Category", "sport,news" } } };

            Assert.Equal(new[] { "tech", "tech" }, Column(searcher.Search(one), "Category"));
            Assert.Equal(new[] { "news", "sport" }, Column(searcher.Search(list), "Category").OrderBy(c => c));
        }

        [Fact]
        public void TitleAndContentAreHighlightedInShortMode()
        {
            IndexNews();

            SearchResult result = new Searcher("news").Search("上海");

            DataRow row = ((DataTable)result.DataSource).Rows[0];
            Assert.Equal("<b>上海</b>新闻", row["Title"]);
            Assert.Contains("<b>上海</b>", (string)row["Content"]);
            // Content's summary length of 12 cuts the text, so the result is shorter than the full
            // content plus the seven characters of <b></b>.
            Assert.True(((string)row["Content"]).Length < "搜索引擎公司在上海发布产品".Length + 7);
        }

        [Fact]
        public void TitleIsHighlightedInSingleMode()
        {
            Schemaer.IndexWordSegmentMode = "single";
            Schemaer.Analyzer = new StandardAnalyzer();
            Index("news1", new object[] { "北京烤鸭 Lucene", "lucene in action", "tech", 1, new DateTime(2024, 1, 1) });

            SearchResult result = new Searcher("news").Search("北京");
            SearchResult twoWords = new Searcher("news").Search("北京 Lucene");

            // The highlighted title is rebuilt from tokens: the space is lost and the unmatched
            // Latin word comes out lower-cased.
            Assert.Equal("<b>北京</b>烤鸭lucene", ((DataTable)result.DataSource).Rows[0]["Title"]);
            Assert.Equal("<b>北京</b>烤鸭<b>Lucene</b>", ((DataTable)twoWords.DataSource).Rows[0]["Title"]);
        }

        [Fact]
        public void BeforeSearchAndAfterSearchAreRaised()
        {
            IndexNews();
            Searcher searcher = new Searcher("news");
            List<SearchEventArgs> raised = new List<SearchEventArgs>();
            // BeforeSearch is raised without a result, and AfterSearch with the result and its
            // hits.
            searcher.BeforeSearch += raised.Add;
            searcher.AfterSearch += raised.Add;

            SearchResult result = searcher.Search("北京");

            Assert.Equal(2, raised.Count);
            Assert.Null(raised[0].Result);
            Assert.Same(result, raised[1].Result);
            Assert.Equal(1, raised[1].Hits.Length());
            Assert.Equal("北京", raised[0].Parameter.QueryString);
        }

        [Fact]
        public void SearchErrorsComeAsSchemaException()
        {
            IndexNews();
            // With no index paths the searcher fails with SchemaException and the indexer with
            // IndexException.
            Schemaer.GetEntry("news").IndexPaths = new Dictionary<string, string>();

            Assert.Throws<SchemaException>(() => new Searcher("news").Search("搜索"));
            Assert.Throws<IndexException>(() => new Indexer("news", "news1"));
        }

        [Fact]
        public void SearchInResultKeepsOnlyTheHitsOfEveryQuery()
        {
            IndexNews();
            Searcher searcher = new Searcher("news");
            // SearchInResult narrows the previous search on the same Searcher. Only 上海新闻 holds
            // both 搜索引擎 and 新闻, and Keywords hold only the new query.
            Assert.Equal(3, searcher.Search("搜索引擎").Count);

            SearchResult result = searcher.SearchInResult("新闻");

            Assert.Equal(new[] { "news" }, Column(result, "Category"));
            Assert.Equal(new[] { "新闻" }, result.Keywords);
        }

        [Fact]
        public void AndSearchDropsHitsHoldingOnlyOneKeyword()
        {
            IndexNews();
            // With OR, 北京天气 and 上海新闻 each match one word. With AND, only the added title holding
            // both words remains.
            SearchParameter parameter = new SearchParameter { QueryString = "北京上海", DefaultOperatorAnd = false };
            Assert.Equal(2, new Searcher("news").Search(parameter).Count);

            parameter.DefaultOperatorAnd = true;
            Index("news2", new object[] { "北京到上海", "高铁", "life", 5, new DateTime(2024, 6, 1) });

            Assert.Equal(new[] { "北京到上海" }, Column(new Searcher("news").Search(parameter), "Title").Select(t => t.Replace("<b>", "").Replace("</b>", "")));
        }

        [Fact]
        public void KeywordsAreTheQuerysWordsLessStopwords()
        {
            IndexNews();

            // The stopword 的 is dropped, and a single Latin letter is kept as typed.
            Assert.Equal(new[] { "北京", "天气" }, new Searcher("news").Search("北京的天气").Keywords);
            Assert.Equal(new[] { "A" }, new Searcher("news").Search("A").Keywords);
        }

        [Fact]
        public void IndexesKeepTheirLocksInTheFolderSetAsLuceneLockDir()
        {
            string locks = Directory.CreateDirectory(Path.Combine(folder, "locks")).FullName;
            string before = Schemaer.LuceneLockDir;
            try
            {
                // LuceneLockDir is static, so it is restored in finally. An open Indexer leaves
                // exactly one write lock in the folder.
                Schemaer.LuceneLockDir = locks;
                Indexer indexer = new Indexer("news", "news1");

                Assert.Equal(locks, Schemaer.LuceneLockDir);
                Assert.Single(Directory.GetFiles(locks, "*write.lock"));
                indexer.Close();
            }
            finally
            {
                Schemaer.LuceneLockDir = before;
            }
        }

        [Fact]
        public void SortingOnAFieldTheSchemaLacksThrows()
        {
            IndexNews();

            // Sorting on a field missing from the schema throws SchemaException rather than being
            // ignored.
            Assert.Throws<SchemaException>(() => new Searcher("news").Search("搜索", new SearchParameter.ResultSort("Author", true)));
        }
    }
}
