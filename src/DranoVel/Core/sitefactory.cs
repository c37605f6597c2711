using System;
using System.Collections.Generic;
using System.IO;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Schema;

namespace DranoVel.Core
{
    /// <summary>
    /// Sites are kept in an XML file beside the executable, as SettingFactory keeps the settings.
    /// </summary>
    public class SiteFactory
    {
        private static string sitePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites.config");
        private static string dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        private static List<SiteInfo> GetAll()
        {
            if (File.Exists(sitePath))
                return (List<SiteInfo>)SerializeHelper.LoadFromFile(typeof(List<SiteInfo>), sitePath);
            return new List<SiteInfo>();
        }

        public static SiteInfo Get(int siteid)
        {
            return GetAll().Find(s => s.siteid == siteid);
        }

        /// <summary>
        /// Saves the site in place of the one with the same siteid, or adds it, then reloads the
        /// schema so that the site can be indexed and searched.
        /// </summary>
        public static void Update(SiteInfo site)
        {
            List<SiteInfo> sites = GetAll();
            sites.RemoveAll(s => s.siteid == site.siteid);
            sites.Add(site);
            SerializeHelper.SaveToFile(sites, sitePath);
            ReLoadSchema();
        }

        /// <summary>
        /// One schema entry per saved site, named by its siteenglishname, with an index per index
        /// number under data/siteenglishname/.
        /// </summary>
        public static void ReLoadSchema()
        {
            SettingInfo setting = SettingFactory.Get();
            Schemaer.ClearEntries();
            foreach (SiteInfo site in GetAll())
            {
                SchemaEntry entry = new SchemaEntry(site.siteenglishname);
                entry.AddFields(
                    new Field("UniqueSiteName", FieldValueType.String, FieldIndexType.UnTokenized, FieldStoreType.Yes),
                    new Field("Title", FieldValueType.String, FieldIndexType.Tokenized, FieldStoreType.Yes, true, true, 1.0f, setting.SearchResultTitleLength),
                    new Field("Content", FieldValueType.String, FieldIndexType.Tokenized, FieldStoreType.Yes, true, true, 1.0f, setting.SearchResultSummaryLength),
                    new Field("PublishDate", FieldValueType.DateTime, FieldIndexType.UnTokenized, FieldStoreType.Yes),
                    new Field("ThumbPicUrl", FieldValueType.String, FieldIndexType.NO, FieldStoreType.Yes),
                    new Field("Url", FieldValueType.String, FieldIndexType.UnTokenized, FieldStoreType.Yes));
                entry.SearchFields = new string[] { "Title", "Content" };
                if (!string.IsNullOrEmpty(setting.HighlightPreTag))
                    entry.HighlightPreTag = setting.HighlightPreTag;
                if (!string.IsNullOrEmpty(setting.HighlightPostTag))
                    entry.HighlightPostTag = setting.HighlightPostTag;
                foreach (int indexNo in site.IndexNoList)
                {
                    string indexName = site.siteenglishname + indexNo;
                    entry.AddIndexPath(indexName, Path.Combine(dataPath, site.siteenglishname, indexName));
                }
                entry.AddToSchemaer();
            }
        }
    }
}
