/*
 * Supplies the comparator for sorting on a date field. It reads each term of the field, parses it
 * as a Lucene DateTools string and records that date for every document holding the term. The
 * per-document array backs a DateDocComparator and is rebuilt on each NewComparator call.
 */
using System;
using Lucene.Net.Search;
using NortaFen.SearchEngine.Utils;
using Lucene.Net.Index;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 重写了Lucene的SortComparatorSource类中的对日期类型的处理。
    /// 原来的代码中没有对日期类型进行处理
    /// </summary>
    internal class DateSortComparatorSource : SortComparatorSource
    {
        public ScoreDocComparator NewComparator(IndexReader reader, string field)
        {
            return new DateDocComparator(this.GetCustom(reader, field), field);
        }

        /// <summary>
        /// A document with no term in the field stays null. A document with several terms keeps the
        /// last one in index order.
        /// </summary>
        protected virtual IComparable[] GetCustom(IndexReader reader, string field)
        {
            IComparable[] retArray = new IComparable[reader.MaxDoc()];
            TermDocs termDocs = reader.TermDocs();
            TermEnum termEnum = reader.Terms(new Term(field, ""));
            try
            {
                do
                {
                    Term term = termEnum.Term();
                    if (term == null)
                    {
                        break;
                    }

                    // Terms are ordered by field, so a term of another field ends the run.
                    if (term.Field() != field)
                    {
                        break;
                    }

                    IComparable termValue = DateUtils.StringToDate(term.Text());
                    termDocs.Seek(termEnum);
                    while (termDocs.Next())
                    {
                        retArray[termDocs.Doc()] = termValue;
                    }
                } while (termEnum.Next());
            }
            finally
            {
                termDocs.Close();
                termEnum.Close();
            }
            return retArray;
        }
    }
}
