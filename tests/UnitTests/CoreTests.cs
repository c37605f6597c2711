/*
 * Saves sites and settings through the core factories, builds real indexes with IndexBuilder,
 * searches them, and checks the HTML, licence, copy and XML helpers on small inputs. The
 * constructor calls Dispose before each test and xUnit calls it again afterwards, so sites.config,
 * settings.config, the data folder and Schemaer's entries are cleared on both sides of every test.
 * Because these files and Schemaer's entries are shared by every instance, the assembly-wide
 * attribute in SchemaerTests.cs, which turns off parallel test runs, keeps one test from deleting
 * another's index or entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DranoVel.Core;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Search;
using Xunit;

namespace UnitTests
{
    /// <summary>
    /// Sites, settings and indexes are kept beside the test executable; each test starts without them.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// The AppDomain base directory is used rather than the working directory, so the paths
        /// below stay the same whatever folder the test runner starts in.
        /// </summary>
        private static readonly string Beside = AppDomain.CurrentDomain.BaseDirectory;

        public CoreTests()
        {
            // xUnit creates a new instance for each test, so cleaning up here also removes
            // leftovers from an earlier run that stopped before its own Dispose ran.
            Dispose();
        }

        public void Dispose()
        {
            // File.Delete does nothing when the file is missing, so these two lines need no Exists
            // check; Directory.Delete throws on a missing folder, which is why the data folder is
            // checked first.
            File.Delete(Path.Combine(Beside, "sites.config"));
            File.Delete(Path.Combine(Beside, "settings.config"));
            if (Directory.Exists(Path.Combine(Beside, "data")))
                Directory.Delete(Path.Combine(Beside, "data"), true);
            // Schemaer is used only through static members, so entries loaded by one test would
            // otherwise still be there in the next.
            Schemaer.ClearEntries();
        }

        private static SiteInfo SaveSite(int siteid, string name, int currentIndexNo)
        {
            // The site is saved before any build, because the tests later read it back with
            // SiteFactory.Get and expect the build to have updated the saved copy.
            SiteInfo site = new SiteInfo { siteid = siteid, siteenglishname = name, CurrentIndexNo = currentIndexNo };
            SiteFactory.Update(site);
            return site;
        }

        private static List<ArticleInfo> Articles(params string[] titles)
        {
            List<ArticleInfo> list = new List<ArticleInfo>();
            // Content is the title plus a fixed suffix and Url is the title plus ".htm", so each
            // article can be matched and identified by its title alone, for example Url "北京新闻.htm"
            // for title "北京新闻".
            foreach (string title in titles)
                list.Add(new ArticleInfo { Title = title, Content = title + "的内容", PubDate = new DateTime(2024, 5, 1), Url = title + ".htm" });
            return list;
        }

        [Fact]
        public void BatchBuildIndexesASavedSitesArticles()
        {
            // With pre and post tags "[" and "]", the search below expects the matched word to be
            // wrapped in them, giving the title "[北京]新闻".
            SettingFactory.Save(new SettingInfo { HighlightPreTag = "[", HighlightPostTag = "]" });
            SiteInfo site = SaveSite(7, "news", 1);

            int count = IndexBuilder.BatchBuild(site, Articles("北京新闻", "上海天气"));

            Assert.Equal(2, count);
            SiteInfo saved = SiteFactory.Get(7);
            Assert.True(saved.IsBuildIndex);
            // A five-minute window lets the check pass on a slow run without pinning the exact
            // build time.
            Assert.True(saved.LastIndexDate > DateTime.Now.AddMinutes(-5));
            // Only one of the two titles contains the query word, so exactly one row is expected,
            // and it carries the site's English name as UniqueSiteName.
            SearchResult result = new Searcher("news").Search("北京");
            Assert.Equal(1, result.Count);
            DataRow row = ((DataTable)result.DataSource).Rows[0];
            Assert.Equal("[北京]新闻", row["Title"]);
            Assert.Equal("北京新闻.htm", row["Url"]);
            Assert.Equal("news", row["UniqueSiteName"]);
        }

        [Fact]
        public void BatchBuildOfAnEmptyListOrAFailedAddLeavesTheIndexFree()
        {
            SiteInfo site = SaveSite(1, "blog", 1);

            // An empty list is expected to return 0 without marking the site as built.
            Assert.Equal(0, IndexBuilder.BatchBuild(site, new List<ArticleInfo>()));
            Assert.False(SiteFactory.Get(1).IsBuildIndex);

            List<ArticleInfo> longUrl = Articles("北京");
            longUrl[0].Url = new string('u', 40000);
            // The test expects the 40000-character Url to make the build throw; the build that
            // follows must still add its article, which it could not do if the failed build had
            // left the index held open.
            Assert.ThrowsAny<ArgumentException>(() => IndexBuilder.BatchBuild(site, longUrl));
            Assert.Equal(1, IndexBuilder.BatchBuild(site, Articles("上海")));
        }

        [Fact]
        public void GetIndexDocCountSumsTheIndexesOfTheSite()
        {
            SiteInfo site = SaveSite(3, "shop", 1);
            IndexBuilder.BatchBuild(site, Articles("一", "二"));
            // Moving CurrentIndexNo to 2 and saving it sends the next build to a second index, so
            // the per-site count sums both: 2 from index 1 plus 1 from index 2 gives 3, and an
            // unknown site id gives 0.
            site.CurrentIndexNo = 2;
            SiteFactory.Update(site);
            IndexBuilder.BatchBuild(site, Articles("三"));

            Assert.Equal(3, IndexBuilder.GetIndexDocCount(3));
            Assert.Equal(2, IndexBuilder.GetIndexDocCount("shop", 1));
            Assert.Equal(1, IndexBuilder.GetIndexDocCount("shop", 2));
            Assert.Equal(0, IndexBuilder.GetIndexDocCount(99));
        }

        [Fact]
        public void DeleteIndexRemovesEveryIndexOfTheSite()
        {
            SiteInfo site = SaveSite(4, "wiki", 2);
            IndexBuilder.BatchBuild(site, Articles("一"));

            IndexBuilder.DeleteIndex("wiki");

            // The index folder is expected at data/<site English name> beside the executable, and
            // deleting it must bring the site's count to 0.
            Assert.False(Directory.Exists(Path.Combine(Beside, "data", "wiki")));
            Assert.Equal(0, IndexBuilder.GetIndexDocCount(4));
        }

        [Fact]
        public void SettingFactorySavesAndReadsBackWithDefaultsWhenNoFileExists()
        {
            Assert.Equal(90, SettingFactory.Get().SearchResultTitleLength);
            Assert.Equal(2000, SettingFactory.Get().BatchIndexCount);

            SettingFactory.Save(new SettingInfo { SearchResultSummaryLength = 60, QQCode = "12345" });

            Assert.Equal(60, SettingFactory.Get().SearchResultSummaryLength);
            Assert.Equal("12345", SettingFactory.Get().QQCode);
            // RelatedWordCount is not set on the saved object, so 10 is expected to come from
            // SettingInfo's own default surviving the save and load.
            Assert.Equal(10, SettingFactory.Get().RelatedWordCount);
        }

        [Fact]
        public void CheckLicenceRefusesMissingAndUndecryptableCodes()
        {
            Assert.False(LicenceHelper.CheckLicence());
            SettingFactory.Save(new SettingInfo { QQCode = "12345" });
            Assert.False(LicenceHelper.CheckLicence());

            // A licence code that is valid Base64 but is not a real licence must still be refused,
            // and reading its date is expected to throw.
            SettingFactory.Save(new SettingInfo { QQCode = "12345", LicenceCode = Convert.ToBase64String(new byte[48]) });

            Assert.False(LicenceHelper.CheckLicence());
            Assert.ThrowsAny<Exception>(() => LicenceHelper.GetLicenceDate());
        }

        [Fact]
        public void HtmlHelperReadsTitleLinksBodyAndDescription()
        {
            string html = "<html><head><title> 新闻 首页 </title><meta name=\"description\" content=\"今日要闻\"></head>"
                + "<body><a href='A.htm'>a</a><a href=\"http://www.example.com/x\">b</a><a href=a.htm>c</a>"
                + "<p>第一段\r\n  第二段&nbsp;</p><img src=\"/p/1.png\"><IMG alt='' src='2.jpg' /></body></html>";

            Assert.Equal("新闻 首页", HtmlHelper.GetTitleFromHtml(html));
            // The three anchors are expected to give two links: "a.htm" once, lowercased, and the
            // absolute URL; the body content, however, keeps its original case.
            Assert.Equal(new List<string> { "a.htm", "http://www.example.com/x" }, HtmlHelper.GetLinksFromHtml(html));
            Assert.Equal(new List<string> { "http://www.example.com/x" }, HtmlHelper.GetWWWLinksFromHtml(html));
            Assert.Equal("今日要闻", HtmlHelper.GetDescriptionFromHtml(html));
            Assert.StartsWith("<a href='A.htm'>", HtmlHelper.GetBodyContentFromHtml(html));
            // After stripping, the tags, the line break, the spaces and the &nbsp; are all
            // expected to be gone, leaving only the link texts and the two paragraph lines.
            Assert.Equal("abc第一段第二段", HtmlHelper.StripHtml(HtmlHelper.GetBodyContentFromHtml(html)));
            Assert.Equal(new[] { "/p/1.png", "2.jpg" }, IndexBuilder.GetHtmlImageUrlList(html));
            Assert.Equal(string.Empty, HtmlHelper.GetTitleFromHtml("<p>no title</p>"));
        }

        [Fact]
        public void CopyDirectoryCopiesATreeAndRefusesItsOwnSubfolder()
        {
            string root = Directory.CreateTempSubdirectory("copy").FullName;
            try
            {
                string src = Path.Combine(root, "src");
                Directory.CreateDirectory(Path.Combine(src, "sub"));
                File.WriteAllText(Path.Combine(src, "a.txt"), "a");
                File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");

                IOHelper.CopyDirectory(src, Path.Combine(root, "dest"));

                Assert.Equal("a", File.ReadAllText(Path.Combine(root, "dest", "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(root, "dest", "sub", "b.txt")));
                // Copying a folder into its own subfolder must throw exactly Exception, since
                // Assert.Throws does not accept subclasses.
                Assert.Throws<Exception>(() => IOHelper.CopyDirectory(src, Path.Combine(src, "sub", "copy")));
                // "src2" begins with the same letters as "src" but is not inside it, so this copy
                // must succeed; a plain string-prefix check on the paths would refuse it.
                IOHelper.CopyDirectory(src, Path.Combine(root, "src2"));
                Assert.Equal("b", File.ReadAllText(Path.Combine(root, "src2", "sub", "b.txt")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void SerializeHelperRoundTripsThroughAStringAndAFile()
        {
            SettingInfo info = new SettingInfo { HighlightPreTag = "<i>", WordListCount = 7 };
            string path = Path.Combine(Beside, "settings.config");

            string xml = SerializeHelper.SaveToString(info);
            SerializeHelper.SaveToFile(info, path);

            // The string from SaveToString may start with a byte-order mark, which is trimmed off
            // before it is parsed.
            Assert.Equal("<i>", ((SettingInfo)SerializeHelper.LoadFromXml(typeof(SettingInfo), xml.TrimStart('\uFEFF'))).HighlightPreTag);
            Assert.Equal(7, ((SettingInfo)SerializeHelper.LoadFromFile(typeof(SettingInfo), path)).WordListCount);
        }
    }
}
