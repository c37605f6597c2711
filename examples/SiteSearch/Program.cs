/*
 * Builds a search index for a named site from the .htm and .html pages of a folder, then prints
 * the matches for a query. It finds or saves the site through SiteFactory and calls
 * IndexBuilder.DeleteIndex with the site name. Each page becomes an ArticleInfo with its title and
 * tag-stripped body from HtmlHelper, its file name and its last write time. The list goes to
 * IndexBuilder.BatchBuild, and the search then runs by site name through this project's Searcher,
 * whose result rows are read by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DranoVel.Core;
using NortaFen.SearchEngine.Search;

namespace SiteSearch
{
    /// <summary>
    /// Indexes a folder of HTML pages as a site's articles, then searches the site.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // With fewer than three arguments it prints the usage and exits with code 1; any
            // arguments after the third are ignored.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: SiteSearch <site> <folder of .htm/.html pages> <query>");
                return 1;
            }
            string name = args[0];

            // The saved site of that name, else a new one under the next free siteid.
            int siteid = 1;
            SiteInfo site;
            // Tries siteids 1, 2, 3 and so on until a saved site has this name or an id has no
            // site. For example, sites 1 and 2 saved under other names give siteid 3. The search
            // stops at the first id with no saved site, so only sites below that id are compared.
            while ((site = SiteFactory.Get(siteid)) != null && site.siteenglishname != name)
            {
                siteid++;
            }
            if (site == null)
            {
                site = new SiteInfo { siteid = siteid, siteenglishname = name };
                // Update saves the site and reloads the schema, so the new site's schema entry
                // exists before indexing starts.
                SiteFactory.Update(site);
            }
            IndexBuilder.DeleteIndex(name);

            List<ArticleInfo> articles = new List<ArticleInfo>();
            foreach (string file in Directory.GetFiles(args[1]))
            {
                // Only files directly in the folder are read, matched by extension regardless of
                // case; other files are skipped.
                if (file.EndsWith(".htm", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                {
                    string html = File.ReadAllText(file);
                    // Url keeps only the file name, so results show no folder.
                    articles.Add(new ArticleInfo
                    {
                        Title = HtmlHelper.GetTitleFromHtml(html),
                        Content = HtmlHelper.StripHtml(HtmlHelper.GetBodyContentFromHtml(html)),
                        Url = Path.GetFileName(file),
                        PubDate = File.GetLastWriteTime(file)
                    });
                }
            }
            // Arguments are evaluated left to right, so the document count is read after
            // BatchBuild has run.
            Console.WriteLine("indexed {0} pages; the site's indexes hold {1} documents",
                IndexBuilder.BatchBuild(site, articles), IndexBuilder.GetIndexDocCount(site.siteid));

            SearchResult result = new Searcher(name).Search(args[2]);
            Console.WriteLine("{0} matches for \"{1}\"", result.Count, args[2]);
            // The DataSource is cast to DataTable; its columns are named after the schema fields
            // Title, Url, PublishDate and Content.
            foreach (DataRow row in ((DataTable)result.DataSource).Rows)
            {
                Console.WriteLine();
                Console.WriteLine("{0}  ({1}, {2})", row["Title"], row["Url"], row["PublishDate"]);
                Console.WriteLine("  {0}", row["Content"]);
            }
            return 0;
        }
    }
}
