/*
 * Supplies absolute cache expiry times, each recomputed from the local clock on every read.
 */
using System;

namespace TalsaTix.Fleet.Data.Cache
{
    public static class CacheExpiry
    {
        public static DateTimeOffset Now => DateTimeOffset.Now;
        /// <summary>
        /// Next local midnight, not 24 hours ahead: read at 15:30, it expires at 00:00.
        /// </summary>
        public static DateTimeOffset OneDay => new DateTimeOffset(DateTimeOffset.Now.Date.AddDays(1));

        public static DateTimeOffset Never => DateTimeOffset.MaxValue;

        public static DateTimeOffset OneMinute => DateTimeOffset.Now.AddMinutes(1);

        public static DateTimeOffset FiveMinutes => DateTimeOffset.Now.AddMinutes(5);
    }
}
