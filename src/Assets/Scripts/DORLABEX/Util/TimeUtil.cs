/*
 * Thin clock helpers over DateTime: local and UTC now, the next midnight, and a same-day test.
 */
using System;

namespace DORLABEX.Util
{
    public static class TimeUtil
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }

        public static DateTime UtcNow()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// 下一天的零点
        /// </summary>
        public static DateTime NextDay(DateTime time)
        {
            // Date drops the time of day, so 23:59 on one day gives 00:00 of the next; Kind is
            // kept.
            return time.Date.AddDays(1);
        }

        public static bool IsSameDay(DateTime a, DateTime b)
        {
            // Only the dates are compared and Kind is ignored, so a local and a UTC value compare
            // by their raw dates.
            return a.Date == b.Date;
        }
    }
}
