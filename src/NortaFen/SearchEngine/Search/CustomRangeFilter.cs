using System;
using Lucene.Net.Search;
using Lucene.Net.Index;
using System.Collections;
using NortaFen.SearchEngine.Index;
using NortaFen.SearchEngine.Utils;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 重写了Lucene中的RangeFilter中的Bits方法，完善了时间过滤功能；
    /// 之前只可以按照整形来过滤
    /// </summary>
    internal class CustomRangeFilter : Filter
    {
        private string fieldName;
        private string lowerTerm;
        private string upperTerm;
        private bool includeLower;
        private bool includeUpper;
        private FieldValueType valueType;

        public CustomRangeFilter(string fieldName, string lowerTerm, string upperTerm, FieldValueType valueType)
            : this(fieldName, lowerTerm, upperTerm, valueType, true, true)
        {
        }

        public CustomRangeFilter(string fieldName, string lowerTerm, string upperTerm, FieldValueType valueType, bool includeLower, bool includeUpper)
        {
            // String.Intern throws on null, so the field name and both bounds must be non-null.
            this.fieldName = String.Intern(fieldName);
            this.lowerTerm = String.Intern(lowerTerm);
            this.upperTerm = String.Intern(upperTerm);
            this.includeLower = includeLower;
            this.includeUpper = includeUpper;
            this.valueType = valueType;
        }

        public override BitArray Bits(IndexReader reader)
        {
            // The bit count is MaxDoc rounded up to a multiple of 64. For example, 130 documents
            // give 192 bits, and bits past MaxDoc stay false.
            BitArray bits = new BitArray((reader.MaxDoc() % 64 == 0 ? reader.MaxDoc() / 64 : ((reader.MaxDoc() / 64) + 1)) * 64);

            // The enumeration starts at the first term of the field that is not below lowerTerm in
            // index order. Numbers and dates are not kept in their own order there, so for them it
            // starts at the field's first term.
            TermEnum enumerator = (lowerTerm != null && valueType == FieldValueType.String ? reader.Terms(new Term(fieldName, lowerTerm)) : reader.Terms(new Term(fieldName, "")));

            try
            {
                // No term at or after the start position means the bit set is returned empty.
                if (enumerator.Term() == null)
                {
                    return bits;
                }

                // With an exclusive lower bound, string terms are tested until one compares greater
                // than lowerTerm. After that checkLower is cleared and later terms skip the test.
                // Numbers and dates test every term, and an equal one passes an inclusive bound.
                bool checkLower = false;
                if (!includeLower || valueType != FieldValueType.String)
                { // make adjustments to set to exclusive
                    checkLower = true;
                }

                TermDocs termDocs = reader.TermDocs();
                try
                {
                    bool inRange=false; 
                    do
                    {
                        Term term = enumerator.Term();
                        // Terms are grouped by field, so the first term of another field ends the
                        // scan.
                        if ((term == null) || (!(term.Field().Equals(fieldName))))
                        {
                            break;
                        }
                        if ((!checkLower || lowerTerm == null) || (Compare(term.Text(), lowerTerm) > (includeLower ? -1 : 0)))
                        {
                            inRange = true;
                            checkLower = valueType != FieldValueType.String;
                            if (upperTerm != null)
                            {
                                // A negative result means the term is above upperTerm. An equal
                                // result is dropped only when the upper bound is exclusive.
                                // Skipped terms do not stop the loop.
                                int compare = Compare(upperTerm, term.Text());
                                /* if beyond the upper term, or is exclusive and
                                 * this is equal to the upper term, break out */
                                if ((compare < 0) || (!includeUpper && (compare == 0)))
                                {
                                    inRange = false;
                                }
                            }
                            if (inRange)
                            {
                                // Every document that holds an accepted term gets its bit set.
                                termDocs.Seek(enumerator.Term());
                                while (termDocs.Next())
                                {
                                    bits.Set(termDocs.Doc(), true);
                                }
                            }
                        }
                    }
                    while (enumerator.Next());
                }
                finally
                {
                    // termDocs is closed before the enumerator, and each is closed even when a
                    // comparison throws.
                    termDocs.Close();
                }
            }
            finally
            {
                enumerator.Close();
            }
            return bits;
        }

        private int Compare(string str1, string str2)
        {
            switch (valueType)
            {
                case FieldValueType.DateTime: 
                    //Query传入的是一个时间字符串
                    //Document中读到的是一个long型的时间戳
                    DateTime date1;
                    // Whichever argument parses as a DateTime is taken as the query value, and the
                    // other is decoded as a DateTools string.
                    if (DateTime.TryParse(str1, out date1))
                    {
                        return date1.CompareTo(DateUtils.StringToDate(str2));
                    }
                    return DateUtils.StringToDate(str1).CompareTo(DateTime.Parse(str2));
                // Float and Integer parse both sides, so term text that is not a number throws
                // FormatException.
                case FieldValueType.Float: return float.Parse(str1).CompareTo(float.Parse(str2));
                case FieldValueType.Integer: return int.Parse(str1).CompareTo(int.Parse(str2));
                default: return str1.CompareTo(str2);
            }
        }
    }
}
