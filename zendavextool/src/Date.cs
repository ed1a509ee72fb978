/*
 * Gives the local current time used for log line timestamps.
 */
using System;

namespace zendavex.tool
{
    public static class Date
    {
        /// <summary>現在時間</summary>
        public static DateTime NowTime()
        {
            return DateTime.Now;
        }
    }
}
