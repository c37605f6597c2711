/*
 * Checks that Schemaer reads a whole search-engine config (entries, field attributes and their
 * defaults, index paths, search fields, properties, the extra dictionary path and the segment
 * mode), tells valid files from invalid ones, and writes back what it has read. Each instance
 * writes its files into its own new temp folder. Dispose puts Schemaer's static mode, analyzer and
 * dictionary path back to short, a ChineseAnalyzer and empty, and clears its entries, because that
 * state outlives the test instance and is also used by CoreTests. The assembly attribute below
 * turns off parallel runs for every test class for the same reason.
 */
using System;
using System.IO;
using System.Linq;
using Lucene.Net.Analysis.Standard;
using NortaFen.SearchEngine.Analysis;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Schema;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnitTests
{
    public class SchemaerTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("schema").FullName;

        /// <summary>
        /// Title sets every field attribute, while Hits and PubDate leave most unset, so the tests
        /// can check the defaults; "blog" is an entry with no content at all, and the escaped
        /// &amp;lt;em&amp;gt; reaches Schemaer as &lt;em&gt; once the XML is parsed.
        /// </summary>
        private const string Config = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<searchengine>
<schemaentry name=""news"">
 <indexfields>
  <field name=""Title"" indextype=""tokenized"" storetype=""yes"" valuetype=""string"" highlight=""yes"" summarylength=""40"" boost=""2.5"" />
  <field name=""Hits"" indextype=""untokenized"" storetype=""compress"" valuetype=""integer"" inresult=""no"" />
  <field name=""PubDate"" indextype=""untokenized"" storetype=""yes"" valuetype=""datetime"" />
 </indexfields>
 <indexpaths>
  <path name=""news1"" path=""/data/news1"" />
  <path name=""news2"" path=""/data/news2"" />
 </indexpaths>
 <searchfields>
  <field>Title</field>
  <field>Hits</field>
 </searchfields>
 <properties>
  <highlight pretag=""&lt;em&gt;"" posttag=""&lt;/em&gt;"" />
  <maxfieldlength>500</maxfieldlength>
  <maxbuffereddocs>20</maxbuffereddocs>
  <mergefactor>7</mergefactor>
  <usecompoundfile>no</usecompoundfile>
 </properties>
</schemaentry>
<schemaentry name=""blog"" />
<extdictpath path=""/data/words.txt"" />
<indexwordsegmentmode mode=""single"" />
</searchengine>";

        private string Write(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            Schemaer.IndexWordSegmentMode = "short";
            Schemaer.Analyzer = new ChineseAnalyzer();
            Schemaer.ExtDictPath = string.Empty;
            Schemaer.ClearEntries();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadConfigReadsEntriesFieldsPathsAndProperties()
        {
            Schemaer.LoadConfig(Write("a.config", Config));

            Assert.Equal(2, Schemaer.EntryCount());
            SchemaEntry entry = Schemaer.GetEntry("news");
            // Field names are expected in the order the config lists them.
            Assert.Equal(new[] { "Title", "Hits", "PubDate" }, entry.Fields.Keys.ToArray());
            Field title = entry.GetField("Title");
            Assert.Equal(FieldIndexType.Tokenized, title.IndexType);
            Assert.True(title.IsHighlight);
            Assert.True(title.IsInResult);
            Assert.Equal(40, title.SummaryLength);
            Assert.Equal(2.5f, title.Boost);
            Field hits = entry.GetField("Hits");
            Assert.Equal(FieldValueType.Integer, hits.ValueType);
            Assert.Equal(FieldStoreType.Compress, hits.StoreType);
            Assert.False(hits.IsHighlight);
            Assert.False(hits.IsInResult);
            // Hits gives no summarylength or boost, so the defaults 100 and 1 are expected.
            Assert.Equal(100, hits.SummaryLength);
            Assert.Equal(1f, hits.Boost);
            Assert.Equal(FieldValueType.DateTime, entry.GetField("PubDate").ValueType);
            Assert.Equal("/data/news2", entry.GetIndexPath("news2"));
            // A path name the entry does not list gives null rather than an exception.
            Assert.Null(entry.GetIndexPath("news3"));
            Assert.Equal(new[] { "Title", "Hits" }, entry.SearchFields);
            Assert.Equal("<em>", entry.HighlightPreTag);
            Assert.Equal("</em>", entry.HighlightPostTag);
            Assert.Equal(500, entry.MaxFieldLength);
            Assert.Equal(20, entry.MaxBufferedDocs);
            Assert.Equal(7, entry.MergeFactor);
            Assert.False(entry.SetUseCompoundFile);
            Assert.Empty(Schemaer.GetEntry("blog").SearchFields);
            Assert.Equal("/data/words.txt", Schemaer.ExtDictPath);
            Assert.Equal("single", Schemaer.IndexWordSegmentMode);
            // The "single" segment mode in the config is expected to switch the analyzer to
            // StandardAnalyzer.
            Assert.IsType<StandardAnalyzer>(Schemaer.Analyzer);
        }

        [Fact]
        public void ValidateConfigTellsGoodFromBadFiles()
        {
            Assert.True(Schemaer.ValidateConfig(Write("good.config", Config)));
            // A store type outside the allowed set and an unclosed document must both give false
            // rather than throwing.
            Assert.False(Schemaer.ValidateConfig(Write("bad.config", Config.Replace("storetype=\"compress\"", "storetype=\"zip\""))));
            Assert.False(Schemaer.ValidateConfig(Write("broken.config", "<searchengine><schemaentry>")));
        }

        [Fact]
        public void SaveConfigThenLoadConfigGivesTheSameEntries()
        {
            Schemaer.LoadConfig(Write("a.config", Config));
            // A tag holding quotes and an entity checks that SaveConfig escapes values, so the
            // reload gives back the exact same text.
            Schemaer.GetEntry("news").HighlightPreTag = "<font color=\"red\">&nbsp;";
            string saved = Path.Combine(folder, "saved.config");
            Schemaer.SaveConfig(saved, false);
            Schemaer.LoadConfig(saved);

            Assert.Equal(2, Schemaer.EntryCount());
            SchemaEntry entry = Schemaer.GetEntry("news");
            Field title = entry.GetField("Title");
            Assert.Equal(new object[] { FieldIndexType.Tokenized, FieldStoreType.Yes, FieldValueType.String, true, true, 40, 2.5f },
                new object[] { title.IndexType, title.StoreType, title.ValueType, title.IsHighlight, title.IsInResult, title.SummaryLength, title.Boost });
            Field hits = entry.GetField("Hits");
            Assert.Equal(new object[] { FieldIndexType.UnTokenized, FieldStoreType.Compress, FieldValueType.Integer, false, false },
                new object[] { hits.IndexType, hits.StoreType, hits.ValueType, hits.IsHighlight, hits.IsInResult });
            Assert.Equal("/data/news1", entry.GetIndexPath("news1"));
            Assert.Equal(new[] { "Title", "Hits" }, entry.SearchFields);
            Assert.Equal(new object[] { 500, 20, 7, false }, new object[] { entry.MaxFieldLength, entry.MaxBufferedDocs, entry.MergeFactor, entry.SetUseCompoundFile });
            Assert.Equal("<font color=\"red\">&nbsp;", entry.HighlightPreTag);
            Assert.Equal("</em>", entry.HighlightPostTag);
            Assert.Equal("/data/words.txt", Schemaer.ExtDictPath);
            Assert.Equal("single", Schemaer.IndexWordSegmentMode);
        }

        [Fact]
        public void LoadConfigOfAFileThatBreaksTheSchemaThrows()
        {
            string path = Write("bad.config", Config.Replace("mode=\"single\"", "mode=\"triple\""));

            // Unlike ValidateConfig, which answers false, LoadConfig is expected to throw
            // SchemaEntryValidateException for a file that breaks the schema, here through an
            // unknown segment mode.
            Assert.Throws<SchemaEntryValidateException>(() => Schemaer.LoadConfig(path));
        }
    }
}
