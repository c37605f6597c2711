using System;
using System.Collections;
using Lucene.Net.Search;
using NortaFen.SearchEngine.Utils;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 重写Lucene的FieldDocSortedHitQueue类中的DocComparator类型。
    /// 原来的代码中没有对日期类型进行处理
    /// </summary>
    internal class DateDocComparator : ScoreDocComparator
    {
        private string fieldname;
        private IComparable[] cachedValues;

        /// <summary>
        /// cachedValues is indexed by document number and must cover every doc that gets compared.
        /// </summary>
        public DateDocComparator(IComparable[] cachedValues,string fieldname)
        {
            this.cachedValues = cachedValues;
            this.fieldname = String.Intern(fieldname);
        }

        /// <summary>
        /// Returns &lt; 0 if i is less than j, 0 if they are equal, and &gt; 0 if i is greater than j.
        /// </summary>
        public int Compare(ScoreDoc i, ScoreDoc j)
        {
            // A document with no value in the field comes before every dated one.
            return Comparer.Default.Compare(cachedValues[i.doc], cachedValues[j.doc]);
        }

        /// <summary>
        /// Returns the value used to sort the given document.
        /// </summary>
        public IComparable SortValue(ScoreDoc i)
        {
            return cachedValues[i.doc];
        }

        public int SortType()
        {
            // Reporting CUSTOM makes Lucene treat the values from SortValue as opaque IComparable
            // objects.
            return SortField.CUSTOM;
        }
    }
}
