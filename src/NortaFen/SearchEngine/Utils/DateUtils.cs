/*
 * Wraps Lucene's DateTools so callers use their own Resolution enum. DateToString formats a date
 * to a DateTools string cut to the given resolution, and StringToDate parses such a string back.
 */
using System;
using Lucene.Net.Documents;

namespace NortaFen.SearchEngine.Utils
{
    internal sealed class DateUtils
    {
        /// <summary>
        /// GetLuceneResolution maps each member to the DateTools resolution of the same name.
        /// </summary>
        public enum Resolution
        {
            YEAR,
            MONTH,
            DAY,
            HOUR,
            MINUTE,
            SECOND,
            MILLISECOND
        }

        public static string DateToString(DateTime date, Resolution resolution)
        {
            // A coarser resolution drops the finer parts, so DAY gives a string like 20040305 with
            // no time.
            return DateTools.DateToString(date, GetLuceneResolution(resolution));
        }
        public static DateTime StringToDate(string dateString)
        {
            return DateTools.StringToDate(dateString);
        }

        private static DateTools.Resolution GetLuceneResolution(Resolution resolution)
        {
            switch (resolution)
            {
                case Resolution.YEAR:
                    return DateTools.Resolution.YEAR;
                case Resolution.MONTH:
                    return DateTools.Resolution.MONTH;
                case Resolution.DAY:
                    return DateTools.Resolution.DAY;
                case Resolution.HOUR:
                    return DateTools.Resolution.HOUR;
                case Resolution.MINUTE:
                    return DateTools.Resolution.MINUTE;
                case Resolution.SECOND:
                    return DateTools.Resolution.SECOND;
                case Resolution.MILLISECOND:
                    return DateTools.Resolution.MILLISECOND;
                // Only values outside the enum reach here, as from a cast integer, and they get
                // millisecond resolution.
                default:
                    return DateTools.Resolution.MILLISECOND;
            }
        }
    }
}
