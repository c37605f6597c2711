/*
 * Holds one article to index: title, content, publish date and URL, all settable.
 */
using System;

namespace DranoVel.Core
{
    /// <summary>
    /// 要索引的文章
    /// </summary>
    public class ArticleInfo
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime PubDate { get; set; }
        public string Url { get; set; }
    }
}
