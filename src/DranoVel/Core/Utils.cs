/*
 * Converts between Unix time in seconds and dates: the current UTC time as an int timestamp, and a
 * timestamp back to local time.
 */
using System;

namespace DranoVel.Core
{
    /// <summary>
    /// Unix时间戳（秒）与时间的转换
    /// </summary>
    public class Utils
    {
        public static int NowDateTimestamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static DateTime TimestampToDate(int timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }
    }
}
