/*
 * Defines the delegates for handlers run before and after a search, and the argument object both
 * receive. SearchEventArgs carries the Lucene searcher, query, filter, sort and search parameter.
 * The five-argument constructor chains to the full one with null Hits and Result. Properties are
 * set only in the constructor.
 */
using System;
using Lucene.Net.Search;
using NortaFen.SearchEngine.Search;

namespace NortaFen.SearchEngine.Addins
{
    /// <summary>
    /// 检索前事件
    /// </summary>
    public delegate void BeforeSearchHandler(SearchEventArgs e);

    /// <summary>
    /// 检索后事件
    /// </summary>
    public delegate void AfterSearchHandler(SearchEventArgs e);

    /// <summary>
    /// 检索事件参数。检索前事件没有命中结果与检索结果，二者为null
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(Lucene.Net.Search.Searcher searcher, Query query, Filter filter, Sort sort, SearchParameter parameter)
            : this(searcher, query, filter, sort, parameter, null, null)
        {
        }

        public SearchEventArgs(Lucene.Net.Search.Searcher searcher, Query query, Filter filter, Sort sort, SearchParameter parameter, Hits hits, SearchResult result)
        {
            this.Searcher = searcher;
            this.Query = query;
            this.Filter = filter;
            this.Sort = sort;
            this.Parameter = parameter;
            this.Hits = hits;
            this.Result = result;
        }

        /// <summary>
        /// This is Lucene.Net's Searcher, named in full because the imported
        /// NortaFen.SearchEngine.Search namespace has a Searcher of its own.
        /// </summary>
        public Lucene.Net.Search.Searcher Searcher { get; private set; }
        public Query Query { get; private set; }
        public Filter Filter { get; private set; }
        public Sort Sort { get; private set; }
        public SearchParameter Parameter { get; private set; }
        public Hits Hits { get; private set; }
        public SearchResult Result { get; private set; }
    }
}
