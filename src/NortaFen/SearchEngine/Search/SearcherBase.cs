/*
 * Runs keyword searches over one or more Lucene indexes described by a SchemaEntry. Each public
 * entry point fills a SearchParameter and passes it to Search(SearchParameter), which stores it in
 * the SearchParameter property. GetQuery, GetSort and GetFilter then read that property, so it
 * must be set before they run, and concurrent calls on one instance overwrite each other's
 * parameter. BeforeSearch and AfterSearch handlers run synchronously around the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Store;
using NortaFen.SearchEngine.Utils;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Addins;
using NortaFen.WordSegment;

namespace NortaFen.SearchEngine.Search
{
    public abstract class SearcherBase : MarshalByRefObject
    {
        /// <summary>
        /// Used only when more than one index path is configured; true makes GetSearcher search
        /// those indexes in parallel.
        /// </summary>
        protected bool parallel = false;
        private SearchParameter parameter;
        private SchemaEntry schemaEntry;
        public SearchParameter SearchParameter
        {
            get { return parameter; }
            set { parameter = value; }
        }
        public SchemaEntry SchemaEntry
        {
            get { return schemaEntry; }
            set { schemaEntry = value; }
        }

        public event BeforeSearchHandler BeforeSearch;
        public event AfterSearchHandler AfterSearch;

        /// <summary>
        /// Runs every handler on the calling thread. An exception from a handler leaves Search and
        /// is rethrown as SchemaException.
        /// </summary>
        private void OnBeforeSearch(SearchEventArgs e)
        {
            if (BeforeSearch != null)
            {
                BeforeSearch(e);
            }
        }
        private void OnAfterSearch(SearchEventArgs e)
        {
            if (AfterSearch != null)
            {
                AfterSearch(e);
            }
        }

        public SearchResult SearchInResult(string queryString)
        {
            // This reuses the stored parameter object, so the previous sort, filter, page, fields
            // and query list carry over. The new query is added to ExQueryStrings, so that GetQuery
            // requires it and each earlier one.
            SearchParameter para = this.SearchParameter;
            if (para == null)
            {
                para = new SearchParameter();
            }
            para.QueryString = queryString;
            // After a plain search, ExQueryStrings already holds that query, so this makes two
            // entries and GetQuery requires both.
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        /// <summary>
        /// Each overload starts from a new SearchParameter with only this query in ExQueryStrings,
        /// so GetQuery takes its single-query branch and no earlier search narrows the result.
        /// </summary>
        public SearchResult Search(string queryString)
        {
            SearchParameter para = new SearchParameter();
            para.QueryString = queryString;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        public SearchResult Search(string queryString, int pageIndex)
        {
            SearchParameter para = new SearchParameter();
            para.QueryString = queryString;
            para.PageIndex = pageIndex;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        /// <summary>
        /// Sorted or filtered searches that take no page index start at page 1.
        /// </summary>
        public SearchResult Search(string queryString, SearchParameter.ResultSort sort)
        {
            SearchParameter para = new SearchParameter();
            para.Sort = sort;
            para.PageIndex = 1;
            para.QueryString = queryString;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        public SearchResult Search(string queryString, SearchParameter.ResultSort sort, int pageIndex)
        {
            SearchParameter para = new SearchParameter();
            para.Sort = sort;
            para.QueryString = queryString;
            para.PageIndex = pageIndex;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        public SearchResult Search(string queryString, SearchParameter.ResultFilter filter)
        {
            SearchParameter para = new SearchParameter();
            para.Filter = filter;
            para.QueryString = queryString;
            para.PageIndex = 1;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        public SearchResult Search(string queryString, SearchParameter.ResultFilter filter, int pageIndex)
        {
            SearchParameter para = new SearchParameter();
            para.Filter = filter;
            para.QueryString = queryString;
            para.PageIndex = pageIndex;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }
        public SearchResult Search(string queryString, SearchParameter.ResultSort sort, SearchParameter.ResultFilter filter, int pageIndex)
        {
            SearchParameter para = new SearchParameter();
            para.Sort = sort;
            para.Filter = filter;
            para.QueryString = queryString;
            para.PageIndex = pageIndex;
            para.ExQueryStrings.Clear();
            para.ExQueryStrings.Add(queryString);
            return this.Search(para);
        }

        /// <summary>
        /// The parameter is stored first because the helpers below read it from the property rather
        /// than taking it as an argument.
        /// </summary>
        public SearchResult Search(SearchParameter parameter)
        {
            this.SearchParameter = parameter;
            System.Diagnostics.Stopwatch watcher = new System.Diagnostics.Stopwatch();
            // The elapsed time covers opening the indexes, building the query, the BeforeSearch
            // handlers and the search itself, but not the AfterSearch handlers.
            watcher.Start();

            MultiSearcher searcher = null;
            try
            {
                searcher = GetSearcher();
                Query query = GetQuery();
                Sort sort = GetSort();
                Filter filter = GetFilter();
                SearchEventArgs beforeArgs = new SearchEventArgs(searcher, query, filter, sort, parameter);
                OnBeforeSearch(beforeArgs);
                Hits hits = GetHits(searcher, query, filter, sort);
                watcher.Stop();
                SearchResult result = new SearchResult(hits, query, this.SchemaEntry, parameter, watcher.Elapsed);
                SearchEventArgs afterArgs = new SearchEventArgs(searcher, query, filter, sort, parameter, hits, result);
                OnAfterSearch(afterArgs);
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including IndexException when no index is configured, is rethrown
                // as SchemaException carrying only the original message.
                throw new SchemaException(ex.Message);
            }
            finally
            {
                if (searcher != null)
                {
                    // The searcher is closed on success and on failure alike, so each search opens
                    // the index directories anew.
                    searcher.Close();
                }
            }
        }

        /// <summary>
        /// A null filter means no range filter was requested, so the search runs with only the
        /// query and sort.
        /// </summary>
        private Hits GetHits(Lucene.Net.Search.Searcher searcher, Query query, Filter filter, Sort sort)
        {
            if (filter != null)
            {
                return searcher.Search(query, filter, sort);
            }
            return searcher.Search(query, sort);
        }

        private Query GetQuery()
        {
            // Fields named in the parameter replace the schema's search fields; the two lists are
            // not merged.
            string[] searchFields = this.SchemaEntry.SearchFields;
            if (this.SearchParameter.SearchFields != null)
            {
                searchFields = this.SearchParameter.SearchFields;
            }

            BooleanQuery logicQuery = new BooleanQuery();
            // A search in result holds the earlier query strings and the new one in
            // ExQueryStrings, and then each of them is required. A single query string adds its
            // keyword clauses as they are.
            if (this.SearchParameter.ExQueryStrings.Count > 1)
            {
                foreach (string queryString in this.SearchParameter.ExQueryStrings.ToArray())
                {
                    BooleanQuery exQuery = new BooleanQuery();
                    AddKeywordQuery(exQuery, queryString, searchFields);
                    logicQuery.Add(exQuery, BooleanClause.Occur.MUST);
                }
            }
            else
            {
                AddKeywordQuery(logicQuery, this.SearchParameter.QueryString, searchFields);
            }

            if (this.SearchParameter.FieldFilter != null)
            {
                foreach (var item in this.SearchParameter.FieldFilter)
                {
                    BooleanQuery fieldQuery = new BooleanQuery();
                    // Each field filter entry is required. A value with a comma after its first
                    // character becomes a group of exact terms, one of which must match, so "a,b"
                    // matches a or b. A value like ",a" has its comma at index 0 and is searched
                    // as the single term ",a".
                    if (item.Value.IndexOf(",") > 0)
                    {
                        foreach (var value in item.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Values go into TermQuery as they are, with no analysis or
                            // lower-casing, so they must equal the indexed term.
                            fieldQuery.Add(new TermQuery(new Term(item.Key, value)), BooleanClause.Occur.SHOULD);
                        }
                        logicQuery.Add(fieldQuery, BooleanClause.Occur.MUST);
                    }
                    else
                    {
                        TermQuery termQuery = new TermQuery(new Term(item.Key, item.Value));
                        logicQuery.Add(termQuery, BooleanClause.Occur.MUST);
                    }
                }
            }
            return logicQuery;
        }

        /// <summary>
        /// Adds a clause for each keyword in each search field. Any one keyword matches, or with
        /// DefaultOperatorAnd every keyword must match, each in any of the search fields.
        /// </summary>
        private void AddKeywordQuery(BooleanQuery logicQuery, string queryString, string[] searchFields)
        {
            // Slop is how far apart, in positions, the phrase terms may stand. A query string
            // shorter than two characters gets 1, and any other gets the parameter's QuerySlop.
            int slop = queryString.Length < 2 ? 1 : this.SearchParameter.QuerySlop;
            foreach (string word in GetKeywords(queryString))
            {
                // Without DefaultOperatorAnd, the phrase clauses go straight into logicQuery as
                // optional clauses. With it, each word gets its own group, required as a whole, in
                // which any field may match. For "a b" over fields t and c, AND gives (t:a or c:a)
                // and (t:b or c:b).
                BooleanQuery wordQuery = this.SearchParameter.DefaultOperatorAnd ? new BooleanQuery() : logicQuery;
                foreach (string field in searchFields)
                {
                    PhraseQuery phQuery = new PhraseQuery();
                    phQuery.SetSlop(slop);
                    switch (Schemaer.IndexWordSegmentMode)
                    {
                        case "single" when queryString.Length >= 2:
                            // The "single" index holds one term per Chinese character, so the
                            // phrase is made of the terms the analyzer gives for the word.
                            TokenStream tokenStream = Schemaer.Analyzer.TokenStream(field, new StringReader(word));
                            for (Token token = tokenStream.Next(); token != null; token = tokenStream.Next())
                            {
                                phQuery.Add(new Term(field, token.TermText()));
                            }
                            break;
                        default:
                            // In other modes, or for a one-character query string in single mode,
                            // the phrase holds just the word itself as one term.
                            phQuery.Add(new Term(field, word));
                            break;
                    }
                    wordQuery.Add(phQuery, BooleanClause.Occur.SHOULD);
                }
                // In OR mode wordQuery is logicQuery itself, so it must not be added to itself.
                if (wordQuery != logicQuery)
                {
                    logicQuery.Add(wordQuery, BooleanClause.Occur.MUST);
                }
            }
        }

        /// <summary>
        /// The keywords a query string is searched by.
        /// </summary>
        internal static string[] GetKeywords(string queryString)
        {
            // A string under two characters is returned as it is, unsegmented and not checked
            // against stop words, so the empty string yields one empty keyword.
            if (queryString.Length < 2)
            {
                return new string[] { queryString };
            }
            List<string> keywords = new List<string>();
            // The query is lower-cased before segmenting. Words equal to a stop word or separator
            // are dropped, so a query made only of those yields no keywords and adds no keyword
            // clauses.
            foreach (var word in new WordSegmentV1().Segment(queryString.ToLower()))
            {
                if (!CommonUtils.IsStopword(word))
                {
                    keywords.Add(word);
                }
            }
            return keywords.ToArray();
        }

        private Sort GetSort()
        {
            // With no sort requested, the empty Sort orders hits by relevance.
            Sort sort = new Sort();
            if (this.SearchParameter.Sort != null)
            {
                Field sortField = this.SchemaEntry.GetField(this.SearchParameter.Sort.Field);
                if (sortField.ValueType == FieldValueType.Float)
                {
                    sort = new Sort(new SortField(this.SearchParameter.Sort.Field, SortField.FLOAT, this.SearchParameter.Sort.Desc));
                }
                else if (sortField.ValueType == FieldValueType.Integer)
                {
                    sort = new Sort(new SortField(this.SearchParameter.Sort.Field, SortField.INT, this.SearchParameter.Sort.Desc));
                }
                else if (sortField.ValueType == FieldValueType.DateTime)
                {
                    // Dates are sorted through DateSortComparatorSource, which parses each term of
                    // the field as a date.
                    sort = new Sort(new SortField(this.SearchParameter.Sort.Field, new DateSortComparatorSource(), this.SearchParameter.Sort.Desc));
                }
                else
                {
                    // String fields, and any other type not listed above, sort by term text.
                    sort = new Sort(new SortField(this.SearchParameter.Sort.Field, SortField.STRING, this.SearchParameter.Sort.Desc));
                }
            }
            return sort;
        }

        private Filter GetFilter()
        {
            Filter filter = null;
            if (this.SearchParameter.Filter != null)
            {
                // Both bounds go through ToString and are inclusive. They are compared as values of
                // the field's type, so for example 9 comes before 10.
                filter = new CustomRangeFilter(this.SearchParameter.Filter.Field, this.SearchParameter.Filter.Lower.ToString(), this.SearchParameter.Filter.Upper.ToString(), this.SchemaEntry.GetField(this.SearchParameter.Filter.Field).ValueType, true, true);
            }
            return filter;
        }

        private MultiSearcher GetSearcher()
        {
            MultiSearcher searcher = null;
            // With several index paths, only directories that exist and hold an index are
            // searched. If none qualify, the searcher is built over no indexes.
            if (SchemaEntry.IndexPaths.Count > 1)
            {
                List<Searchable> searchers = new List<Searchable>();
                foreach (var item in SchemaEntry.IndexPaths.Values)
                {
                    if (System.IO.Directory.Exists(item) && IndexReader.IndexExists(FSDirectory.GetDirectory(item, false)))
                    {
                        searchers.Add(new IndexSearcher(FSDirectory.GetDirectory(item, false)));
                    }
                }
                if (parallel)
                {
                    searcher = new ParallelMultiSearcher(searchers.ToArray());
                }
                else
                {
                    searcher = new MultiSearcher(searchers.ToArray());
                }
            }
            else if (SchemaEntry.IndexPaths.Count == 1)
            {
                // A single path is opened without the existence checks above, and always as a
                // plain MultiSearcher, whatever parallel holds.
                foreach (var item in SchemaEntry.IndexPaths.Values)
                {
                    searcher = new MultiSearcher(new Searchable[] { new IndexSearcher(FSDirectory.GetDirectory(item, false)) });
                }
            }
            else
            {
                throw new IndexException("没有任何可用的索引,搜索需要至少一个的索引.");
            }
            return searcher;
        }
    }
}
