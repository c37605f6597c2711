/*
 * Writes a site's articles into a NortaFen search index and reads document counts back. Each
 * method first loads the schema through SiteFactory if Schemaer holds no entries. An index is
 * named by the site's English name joined to an index number. BatchBuild collects all rows in one
 * DataTable, adds them in one call, then marks the site as indexed and saves it. DeleteIndex
 * removes the site-named folder under a "data" folder beside the application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.IO;

using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Index;

namespace DranoVel.Core
{
    public class IndexBuilder
    {
        private static string _DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        public static int BatchBuild(SiteInfo site, List<ArticleInfo> artList)
        {

            if (Schemaer.Entries.Count == 0)
            {
                SiteFactory.ReLoadSchema();
            }
            // The index name is the English name followed by the number, e.g. "news" and 3 give
            // "news3".
            Indexer idxer = new Indexer(site.siteenglishname, site.siteenglishname + site.CurrentIndexNo);
            SchemaEntry schemaEntry = idxer.SchemaEntry;

            //创建文档数据表,将要添加的数据批量添加到数据表中，而不是一条一条添加
            DataTable docEntryTable = idxer.GetEntryTableSchema();
            foreach (ArticleInfo info in artList)
            {
                DataRow dr = docEntryTable.NewRow();
                dr["UniqueSiteName"] = site.siteenglishname;
                dr["Title"] = info.Title;
                dr["Content"] = info.Content;
                dr["PublishDate"] = info.PubDate;
                dr["ThumbPicUrl"] = "";
                dr["Url"] = info.Url;


                docEntryTable.Rows.Add(dr);
            }
            //批量添加多条数据并添加索引
            try
            {
                // An empty list adds nothing and leaves the site unsaved. It still closes the
                // indexer and returns 0.
                if (docEntryTable.Rows.Count > 0)
                {
                    idxer.Add(docEntryTable);
                    // The site is stamped and saved only after Add returns. If Add throws, the
                    // exception leaves after Close and the site keeps its old values.
                    site.LastIndexDate = DateTime.Now;
                    site.IsBuildIndex = true;

                    SiteFactory.Update(site);
                }
            }
            finally
            {
                // Closed whether rows were added or not, and when adding them throws, so that the
                // index's write lock is released.
                idxer.Close();
            }

            return docEntryTable.Rows.Count;
        }

        /// <summary>
        /// 获取索引文档数
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        public static int GetIndexDocCount(int siteid)
        {
            // Sums the counts over every index number of the site. A failure to load the site
            // gives 0. A failing single index adds 0 through the overload below.
            try
            {
                int indexDocCount = 0;
                SiteInfo site = SiteFactory.Get(siteid);
                foreach (int indexNo in site.IndexNoList)
                {
                    indexDocCount += GetIndexDocCount(site.siteenglishname, indexNo);
                }

                return indexDocCount;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 获取索引文档数
        /// </summary>
        /// <param name="usn"></param>
        /// <returns></returns>
        public static int GetIndexDocCount(string usn,int indexNo)
        {
            if (Schemaer.Entries.Count == 0)
            {
                SiteFactory.ReLoadSchema();
            }
            try
            {
                Indexer idxer = new Indexer(usn, usn + indexNo, false);
                int retval = idxer.GetDocumentCount();
                idxer.Close();
                return retval;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 删除站点索引
        /// </summary>
        /// <param name="usn"></param>
        public static void DeleteIndex(string usn)
        {
            string path = Path.Combine(_DataPath, usn);
            if (Directory.Exists(path))
            {
                // Deletes the whole folder recursively. A missing folder is left alone.
                Directory.Delete(path, true);
            }
        }

        #region Private Method
        private static DateTime ParseDate(string sdt)
        {
            // Tries date text first, then an integer read as a timestamp by Utils.TimestampToDate.
            // Input that is neither yields DateTime.MinValue.
            DateTime retval = DateTime.MinValue;
            if (DateTime.TryParse(sdt, out  retval))
            {
                return retval;
            }
            else
            {
                int timestamp = 0;
                if (int.TryParse(sdt, out timestamp))
                {
                    return Utils.TimestampToDate(timestamp);
                }
                return retval;
            }
        }

        private static string ParseUrl(string url, DataRow dr, DataColumnCollection dcc, SiteInfo site)
        {
            //将url中的{colname}替换为实际的列数据
            url = url.ToLower();
            foreach (DataColumn dc in dcc)
            {
                if (!dr.IsNull(dc.ColumnName))
                {
                    url = url.Replace("{" + dc.ColumnName.ToLower() + "}", dr[dc.ColumnName.ToLower()].ToString());
                }
            }
            return url;
        }
        private static string ParseThumbPicUrl(string url, DataRow dr, DataColumnCollection dcc, SiteInfo site)
        {
            //将url中的{colname}替换为实际的列数据
            url = ParseUrl(url, dr, dcc, site);

            return url;
        }

        private static string ParseCustomContent(string customcontent, DataRow dr, DataColumnCollection dcc)
        {
            // The template is not lowercased here, so placeholders must be lowercase. Null columns
            // become empty text, because DBNull converts to an empty string.
            if (customcontent == string.Empty)
                return string.Empty;

            foreach (DataColumn dc in dcc)
            {
                customcontent = customcontent.Replace("{" + dc.ColumnName.ToLower() + "}", dr[dc.ColumnName.ToLower()].ToString());
            }
            return customcontent;
        }

        private static string CutContent(string content)
        {


            return content;
        }
        /// <summary>
        /// 获得html文本图片地址;
        /// </summary>
        /// <param name="sHtmlText"></param>
        /// <returns></returns>
        public static string[] GetHtmlImageUrlList(string sHtmlText)
        {
            // 定义正则表达式用来匹配 img 标签
            Regex regImg = new Regex(@"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>", RegexOptions.IgnoreCase);

            // 搜索匹配的字符串
            MatchCollection matches = regImg.Matches(sHtmlText);
            int i = 0;
            string[] sUrlList = new string[matches.Count];

            // 取得匹配项列表
            foreach (Match match in matches)
                sUrlList[i++] = match.Groups["imgUrl"].Value;
            return sUrlList;
        }
        #endregion

    }
}
