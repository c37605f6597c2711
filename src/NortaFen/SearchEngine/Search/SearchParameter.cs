/*
 * Holds one search request: the query text, any extra queries, paging, sort order, a range filter,
 * per-field filters, the fields to search, slop, title boost, a synonym query and three flags.
 * EncodeToString writes these as URL-escaped name=value pairs joined by '&'. DecodeFromString
 * reads such a string back into a new object. Some pairs depend on earlier ones, so "desc" needs
 * "sort" and "lower" and "upper" need "filter". The nested ExQueries, ResultFilter and ResultSort
 * types hold the extra queries, the range filter and the sort.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 检索参数
    /// </summary>
    [Serializable]
    [DebuggerDisplay("QueryString={queryString}; ExQueries.Count={exQueries.Count}")]
    public class SearchParameter
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SearchParameter()
        {
            // ExQueryStrings has no setter, so an object built here always has a collection to add
            // to, and the decoder's "ex" pairs rely on that.
            this.exQueryStrings = new ExQueries();
        }

        /// <summary>
        /// False by default, so terms are joined with OR unless a caller or an "and=True" pair
        /// changes it.
        /// </summary>
        private bool defaultOperatorAnd = false;
        private ExQueries exQueryStrings;
        /// <summary>
        /// Null until set. The decoder creates it only when a "filter" pair appears.
        /// </summary>
        private ResultFilter filter;
        /// <summary>
        /// Null until set. The decoder creates it on the first "ff:" pair.
        /// </summary>
        private Dictionary<string, string> fieldFilter;

        /// <summary>
        /// 是否是AND查询
        /// </summary>
        public bool DefaultOperatorAnd
        {
            set { defaultOperatorAnd = value; }
            get { return defaultOperatorAnd; }
        }

        /// <summary>
        /// 查询字符串集
        /// </summary>
        public ExQueries ExQueryStrings
        {
            get { return exQueryStrings; }
        }

        /// <summary>
        /// 高级查询设置
        /// </summary>
        public ResultFilter Filter
        {
            set { filter = value; }
            get { return filter; }
        }

        /// <summary>
        /// 字段查询设置
        /// </summary>
        public Dictionary<string, string> FieldFilter
        {
            set { fieldFilter = value; }
            get { return fieldFilter; }
        }

        private bool ignoreSyntaxChars = false;       

        /// <summary>
        /// 是否忽略语法字符
        /// </summary>
        public bool IgnoreSyntaxChars
        {
            set { ignoreSyntaxChars = value; }
            get { return ignoreSyntaxChars; }
        }

        /// <summary>
        /// Starts at 1. SearchResult treats 1 as the first page and clamps lower values to the
        /// first rows.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// SearchResult divides by this value, so it must not be zero.
        /// </summary>
        private int pageSize = 10;
        private string queryString;

        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            set { pageIndex = value; }
            get { return pageIndex; }
        }

        /// <summary>
        /// 每页要检索的记录数
        /// </summary>
        public int PageSize
        {
            set { pageSize = value; }
            get { return pageSize; }
        }

        /// <summary>
        /// 查询字符串
        /// </summary>
        public string QueryString
        {
            set { queryString = value; }
            get { return queryString; }
        }

        /// <summary>
        /// 同义词查询字符串
        /// </summary>
        public string SynonymQueryString
        {
            set { synonymQueryString = value; }
            get { return synonymQueryString; }
        }

        /// <summary>
        /// Empty rather than null, so EncodeToString always writes a "synonym=" pair, even when
        /// there is no synonym query.
        /// </summary>
        private string synonymQueryString = String.Empty;

        private bool isFuzzy = false;

        /// <summary>
        /// 是否进行模糊搜索
        /// </summary>
        public bool IsFuzzy
        {
            set { isFuzzy = value; }
            get { return isFuzzy; }
        }

        private ResultSort sort;

        /// <summary>
        /// 结果集排序设置
        /// </summary>
        public ResultSort Sort
        {
            set { sort = value; }
            get { return sort; }
        }

        /// <summary>
        /// Null means every field, as the property's summary says. The decoder leaves it null when
        /// the string has no "sf" pairs.
        /// </summary>
        private string[] _searchFields;

        /// <summary>
        /// 要检索的字段数组，传null表示检索所有字段
        /// </summary>
        public string[] SearchFields
        {
            set { _searchFields = value; }
            get { return _searchFields; }
        }

        private int _titleAddBoost;

        /// <summary>
        /// 标题附加分
        /// </summary>
        public int TitleAddBoost
        {
            get { return _titleAddBoost; }
            set { _titleAddBoost = value; }
        }

        private int _querySlop = 10;

        /// <summary>
        /// 词组检索之间的距离（忽略停止字）
        /// </summary>
        public int QuerySlop
        {
            get
            {
                return _querySlop;
            }
            set
            {
                _querySlop = value;
            }
        }     

        /// <summary>
        /// 从字符串解码出检索参数
        /// </summary>
        /// <param name="s">EncodeToString给出的字符串</param>
        /// <returns></returns>
        public static SearchParameter DecodeFromString(string s)
        {
            SearchParameter parameter = new SearchParameter();
            List<string> searchFields = new List<string>();
            try
            {
                // A null string throws NullReferenceException, and an empty one yields a single
                // empty pair that fails the check below. Both end up as SearchParameterException.
                foreach (string pair in s.Split('&'))
                {
                    // The encoder escapes '&' and '=' inside names and values, so a well-formed
                    // pair splits into exactly two parts.
                    string[] parts = pair.Split('=');
                    if (parts.Length != 2)
                    {
                        throw new FormatException(pair);
                    }
                    // Unescaping happens after splitting, so a decoded '=' or '&' inside a value
                    // cannot break the pair apart.
                    string name = Uri.UnescapeDataString(parts[0]);
                    string value = Uri.UnescapeDataString(parts[1]);
                    switch (name)
                    {
                        case "q": parameter.QueryString = value; break;
                        case "ex": parameter.ExQueryStrings.Add(value); break;
                        // The numbers use the invariant culture, matching the encoder. Text out of
                        // int range throws OverflowException, which is wrapped like every other
                        // error.
                        case "page": parameter.PageIndex = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "size": parameter.PageSize = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "sort": parameter.Sort = new ResultSort(value, false); break;
                        // This assumes a "sort" pair came first. Otherwise Sort is null, the
                        // access throws, and the error is wrapped. The encoder always writes
                        // "sort" before "desc".
                        case "desc": parameter.Sort.Desc = bool.Parse(value); break;
                        // The bounds start null. "lower" and "upper" then set them as strings, so
                        // a bound encoded from the number 5 decodes as the text "5".
                        case "filter": parameter.Filter = new ResultFilter(value, null, null); break;
                        case "lower": parameter.Filter.Lower = value; break;
                        case "upper": parameter.Filter.Upper = value; break;
                        // Collected here and assigned once after the loop, so repeated "sf" pairs
                        // keep their order.
                        case "sf": searchFields.Add(value); break;
                        case "slop": parameter.QuerySlop = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "titleboost": parameter.TitleAddBoost = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "synonym": parameter.SynonymQueryString = value; break;
                        // bool.Parse accepts "True" and "False" in any letter case, which matches
                        // Convert.ToString's output in the encoder.
                        case "and": parameter.DefaultOperatorAnd = bool.Parse(value); break;
                        case "ignore": parameter.IgnoreSyntaxChars = bool.Parse(value); break;
                        case "fuzzy": parameter.IsFuzzy = bool.Parse(value); break;
                        default:
                            // A field filter is named "ff:" and its field.
                            if (!name.StartsWith("ff:"))
                            {
                                throw new FormatException(name);
                            }
                            if (parameter.FieldFilter == null)
                            {
                                parameter.FieldFilter = new Dictionary<string, string>();
                            }
                            // A repeated field name throws ArgumentException from Add. "ff:" with
                            // nothing after it gives the empty-string key.
                            parameter.FieldFilter.Add(name.Substring(3), value);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, unknown names included, becomes a SearchParameterException. Only
                // the original message is kept, not the exception itself.
                throw new SearchParameterException(String.Format("不是检索参数的字符串: {0}", ex.Message));
            }
            // If the string had no "sf" pairs, SearchFields keeps its null default.
            if (searchFields.Count > 0)
            {
                parameter.SearchFields = searchFields.ToArray();
            }
            return parameter;
        }

        /// <summary>
        /// 将检索参数对象序列化为字符串：name=value对以&amp;相连，名与值都经URL转义；空值不写入，
        /// 过滤上下界以文本写入
        /// </summary>
        /// <param name="parameter">检索参数</param>
        /// <returns></returns>
        public static string EncodeToString(SearchParameter parameter)
        {
            List<string> pairs = new List<string>();
            // Null values are skipped, so null properties are simply missing from the output and
            // decode back as null. Convert.ToString with the invariant culture writes ints as
            // digits and bools as "True" or "False".
            Action<string, object> add = (name, value) =>
            {
                if (value != null)
                {
                    // EscapeDataString escapes '&' and '=' in both name and value. The decoder
                    // checks the "ff:" prefix after unescaping, so escaping in the name does not
                    // hide it.
                    pairs.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
            };
            add("q", parameter.QueryString);
            // Each extra query becomes its own "ex" pair, in collection order, and the decoder
            // adds them back in that order.
            foreach (string ex in parameter.ExQueryStrings.ToArray())
            {
                add("ex", ex);
            }
            add("page", parameter.PageIndex);
            add("size", parameter.PageSize);
            if (parameter.Sort != null)
            {
                // A null sort field is written as the empty string and decodes back as "", not
                // null.
                add("sort", parameter.Sort.Field ?? String.Empty);
                add("desc", parameter.Sort.Desc);
            }
            if (parameter.Filter != null)
            {
                add("filter", parameter.Filter.Field ?? String.Empty);
                // Null bounds are skipped, so a filter with no bounds decodes with both still
                // null.
                add("lower", parameter.Filter.Lower);
                add("upper", parameter.Filter.Upper);
            }
            if (parameter.FieldFilter != null)
            {
                foreach (KeyValuePair<string, string> item in parameter.FieldFilter)
                {
                    add("ff:" + item.Key, item.Value);
                }
            }
            if (parameter.SearchFields != null)
            {
                foreach (string field in parameter.SearchFields)
                {
                    add("sf", field);
                }
            }
            // These values are always written. Example: a parameter with only QueryString "a b"
            // set encodes as
            // q=a%20b&page=1&size=10&slop=10&titleboost=0&synonym=&and=False&ignore=False&fuzzy=False.
            add("slop", parameter.QuerySlop);
            add("titleboost", parameter.TitleAddBoost);
            add("synonym", parameter.SynonymQueryString);
            add("and", parameter.DefaultOperatorAnd);
            add("ignore", parameter.IgnoreSyntaxChars);
            add("fuzzy", parameter.IsFuzzy);
            return String.Join("&", pairs.ToArray());
        }

        /// <summary>
        /// 输出查询字符串与全部扩展查询字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists only the query string and the extra queries joined by ", ", not the other
            // settings.
            return String.Format("QueryString={0}; ExQueryStrings={1}", queryString, String.Join(", ", exQueryStrings.ToArray()));
        }

        /// <summary>
        /// 扩展查询
        /// </summary>
        [Serializable]
        public class ExQueries : System.Collections.CollectionBase
        {
            /// <summary>
            /// 索引
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public string this[int index]
            {
                get
                {
                    // The indexer is read-only. Items are added only through Add, so the cast here
                    // expects strings.
                    return (string)List[index];
                }
            }

            /// <summary>
            /// 添加
            /// </summary>
            /// <param name="s"></param>
            public void Add(string s)
            {
                List.Add(s);
            }

            /// <summary>
            /// 标识符是否存在
            /// </summary>
            /// <param name="s"></param>
            /// <returns></returns>
            public bool Contains(string s)
            {
                return List.Contains(s);
            }

            /// <summary>
            /// 查找指定字符串的索引
            /// </summary>
            /// <param name="s"></param>
            /// <returns></returns>
            public int IndexOf(string s)
            {
                return List.IndexOf(s);
            }

            /// <summary>
            /// 转换为字符串数组
            /// </summary>
            /// <returns></returns>
            public string[] ToArray()
            {
                // Copies the items into a new array in list order, so changes to the array do not
                // reach the collection.
                string[] strings = new string[Count];
                for (int i = 0; i < Count; i++)
                {
                    strings[i] = (string)List[i];
                }
                return strings;
            }
        }

        /// <summary>
        /// 结果筛选设置
        /// </summary>
        [Serializable]
        public class ResultFilter
        {
            private String field;
            /// <summary>
            /// The bounds are typed object. After a round trip through DecodeFromString they are
            /// strings, whatever type they had before encoding.
            /// </summary>
            private Object lower;
            private Object upper;

            /// <summary>
            /// 构造
            /// </summary>
            public ResultFilter()
            {
            }

            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="field">筛选字段</param>
            /// <param name="lower">过滤下界</param>
            /// <param name="upper">过滤上界</param>
            public ResultFilter(String field, Object lower, Object upper)
            {
                this.field = field;
                this.lower = lower;
                this.upper = upper;
            }

            /// <summary>
            /// 筛选字段
            /// </summary>
            public String Field
            {
                set { field = value; }
                get { return field; }
            }

            /// <summary>
            /// 过滤下界的内容
            /// </summary>
            public Object Lower
            {
                set { lower = value; }
                get { return lower; }
            }

            /// <summary>
            /// 过滤上界的内容
            /// </summary>
            public Object Upper
            {
                set { upper = value; }
                get { return upper; }
            }
        }

        /// <summary>
        /// 检索结果的排序
        /// </summary>
        [Serializable]
        public class ResultSort
        {
            /// <summary>
            /// 构造
            /// </summary>
            public ResultSort()
            {
            }
            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="field">排序所依据的字段名</param>
            /// <param name="desc">是否降序</param>
            public ResultSort(string field, bool desc)
            {
                this.field = field;
                this.desc = desc;
            }

            /// <summary>
            /// A sort created by the parameterless constructor or by the decoder's "sort" pair is
            /// ascending until Desc is set.
            /// </summary>
            private bool desc = false;
            private string field;

            /// <summary>
            /// 是否降序
            /// </summary>
            public bool Desc
            {
                set { desc = value; }
                get { return desc; }
            }

            /// <summary>
            /// 排序所依据的字段名
            /// </summary>
            public string Field
            {
                set { field = value; }
                get { return field; }
            }
        }
    }
}
