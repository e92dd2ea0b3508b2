/*
 * Helpers for DateTime values: formatting and exact parsing in a fixed culture-invariant pattern,
 * dropping sub-second parts, converting between UTC and a given time zone, capped doubling of a
 * delay, and splitting a span of time into days or fixed-hour windows. Each splitting method has
 * an overload that takes a ListSortDirection; that overload builds the list with the unsorted
 * version and then sorts it with a comparison whose arguments are swapped for descending order.
 * The splitters build their ranges in ascending order, so the ascending sort keeps that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace TalsaTix.Core
{
    /// <summary>
    ///     关于<see cref="DateTime" />的扩展。
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        ///     获取以<c>yyyy-MM-dd HH:mm:ss</c>格式化的字符串。
        /// </summary>
        /// <param name="dateTime">要格式化的时间。</param>
        /// <returns>格式化后的字符串。</returns>
        public static string ToFormattedString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     以<c>yyyy-MM-dd HH:mm:ss</c>格式化字符串表示<see cref="DateTime" />实例。
        /// </summary>
        /// <param name="formattedString"><c>yyyy-MM-dd HH:mm:ss</c>格式的字符串。</param>
        /// <returns>解析得到的<c>UTC</c>时间。</returns>
        public static DateTime FromFormattedString(this string formattedString)
        {
            // AssumeUniversal reads the text as UTC, and the parse result comes back as local time
            // by default; ToUniversalTime turns it back into the same instant with Kind Utc. Text
            // that does not match the pattern exactly throws ArgumentException.
            if (DateTime.TryParseExact(formattedString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal, out var result))
            {
                return result.ToUniversalTime();
            }

            throw new ArgumentException("Could not parse valid DateTime from " + formattedString);
        }

        /// <summary>
        ///     去除<see cref="DateTime" />实例中的毫秒数（将其“舍”掉）。
        /// </summary>
        /// <param name="dateTime"><see cref="DateTime" />实例。</param>
        public static DateTime WithoutMilliseconds(this DateTime dateTime)
        {
            // Rebuilding from the fields drops milliseconds and any smaller ticks, while keeping
            // Kind.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute,
                dateTime.Second, dateTime.Kind);
        }

        /// <summary>
        ///     将<c>UTC</c>时区时间转换为当前组织的时区时间。
        /// </summary>
        public static DateTime ConvertTimeFromUtc(this DateTime dateTime, TimeZoneInfo organisationTimeZone)
        {
            // Setting Kind to Unspecified lets ConvertTime accept a value tagged Local, which
            // would otherwise clash with the UTC source zone and throw.
            dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
            return TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.Utc, organisationTimeZone);
        }

        /// <summary>
        ///     将<paramref name="organisationTimeZone" />时区时间转换为标准的<c>UTC</c>时区时间。
        /// </summary>
        public static DateTime ConvertTimeToUtc(this DateTime dateTime, TimeZoneInfo organisationTimeZone)
        {
            dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
            // Clock times skipped by a daylight-saving jump are invalid in the zone, and
            // ConvertTime throws for them; here the same clock value is returned unchanged and
            // only tagged as Utc.
            if (organisationTimeZone.IsInvalidTime(dateTime))
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }

            return TimeZoneInfo.ConvertTime(dateTime, organisationTimeZone, TimeZoneInfo.Utc);
        }

        /// <summary>
        ///     将指定<paramref name="initialDelay" />时间进行倍增。倍增后的值若超过<paramref name="maxDelay" />，则返回<paramref name="maxDelay" />。
        /// </summary>
        /// <param name="initialDelay">用于倍增的<see cref="TimeSpan" />。</param>
        /// <param name="maxDelay">允许返回的最大<see cref="TimeSpan" />。</param>
        /// <returns>
        ///     倍增后的<paramref name="initialDelay" />。若超过<paramref name="maxDelay" />，则返回<paramref name="maxDelay" />。
        /// </returns>
        public static TimeSpan DoublingDelay(this TimeSpan initialDelay, TimeSpan maxDelay)
        {
            // The doubled milliseconds are cut to whole milliseconds. For example, 1.5 s with a 5
            // s cap gives 3 s, and 3 s with the same cap gives 5 s.
            var delay = TimeSpan.FromMilliseconds((int)(initialDelay.TotalMilliseconds * 2.0));
            return delay < maxDelay ? delay : maxDelay;
        }

        /// <summary>
        ///     以“尝试”的方式获取当前日期内的所有日期。不会简单地增加<paramref name="from" />的日期递增量（相对实际语义还是可能会有日期出入）。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <param name="sortDirection">排序方向。</param>
        /// <returns>给定日期范围内的所有日期（最小到天）。</returns>
        public static List<DateTime> GetDayRange(this DateTime from, DateTime to,
            ListSortDirection sortDirection)
        {
            var dateList = GetDayRange(from, to);
            dateList.Sort(sortDirection == ListSortDirection.Descending
                ? new Comparison<DateTime>((a, b) => b.CompareTo(a))
                : new Comparison<DateTime>((a, b) => a.CompareTo(b)));
            return dateList;
        }

        /// <summary>
        ///     以“尝试”的方式获取当前日期内的所有日期。不会简单地增加<paramref name="from" />的日期递增量（相对实际语义还是可能会有日期出入）。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <returns>给定日期范围内的所有日期（最小到天）。</returns>
        public static List<DateTime> GetDayRange(this DateTime from, DateTime to)
        {
            var days = to.Date.Subtract(from.Date);
            // Only the date parts count, so the time of day cannot shorten the range: from day D
            // at 23:00 to day D+2 at 01:00 gives 2 days plus 1, which is three midnights (D, D+1,
            // D+2).
            var dayCount = (int)days.TotalDays + 1;
            var dateList = new List<DateTime>(dayCount);
            for (var i = 0; i < dayCount; i++)
            {
                dateList.Add(from.AddDays(i).Date);
            }

            return dateList;
        }

        /// <summary>
        ///     简单地将<paramref name="from" />与<paramref name="to" />之间的时间区间按天拆分。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <param name="sortDirection">排序方向。</param>
        /// <returns>一组<paramref name="from" />与<paramref name="to" />之间的开始结束时间组合。</returns>
        public static List<(DateTime From, DateTime To)> GetFromAndToPerDay(this DateTime from, DateTime to,
            ListSortDirection sortDirection)
        {
            var ranges = GetFromAndToPerDay(from, to);
            ranges.Sort(sortDirection == ListSortDirection.Descending
                ? new Comparison<(DateTime From, DateTime To)>((a, b) => b.From.CompareTo(a.From))
                : new Comparison<(DateTime From, DateTime To)>((a, b) => a.From.CompareTo(b.From)));
            return ranges;
        }

        /// <summary>
        ///     简单地将<paramref name="from" />与<paramref name="to" />之间的时间区间按天拆分。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <returns>一组<paramref name="from" />与<paramref name="to" />之间的开始结束时间组合。</returns>
        public static List<(DateTime From, DateTime To)> GetFromAndToPerDay(this DateTime from, DateTime to)
        {
            var ranges = new List<(DateTime From, DateTime To)>();
            // Both ends on the same date give one range that keeps the original from and to times.
            if (from.Date == to.Date)
            {
                ranges.Add((from, to));
                return ranges;
            }

            var start = from;

            // The count of whole date boundaries crossed decides how many full-day pieces come
            // first. Example: from day D 22:00 to D+2 03:00 gives 2 pieces, D 22:00 to D
            // 23:59:59.999 and D+1 00:00 to D+1 23:59:59.999, and then the final piece D+2 00:00
            // to 03:00.
            for (var i = 0; i < (int)to.Date.Subtract(from.Date).TotalDays; i++)
            {
                var end = start.Date.AddDays(1).AddMilliseconds(-1);
                ranges.Add((start, end));
                // Adding one millisecond to the previous end gives the next midnight, so pieces
                // neither overlap nor leave gaps at millisecond precision.
                start = end.AddMilliseconds(1);
            }

            ranges.Add((start, to));

            return ranges;
        }

        /// <summary>
        ///     简单地将<paramref name="from" />与<paramref name="to" />之间的时间区间按照指定时间窗口拆分。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <param name="windowHours">窗口大小（以小时计）。</param>
        /// <param name="sortDirection">排序方向。</param>
        /// <returns>一组<paramref name="from" />与<paramref name="to" />之间的开始结束时间组合。</returns>
        public static List<DateRange> GetDateRangesByWindow(this DateTime from, DateTime to, short windowHours,
            ListSortDirection sortDirection)
        {
            var ranges = GetDateRangesByWindow(from, to, windowHours);
            ranges.Sort(sortDirection == ListSortDirection.Descending
                ? new Comparison<DateRange>((a, b) => b.CompareTo(a))
                : new Comparison<DateRange>((a, b) => a.CompareTo(b)));
            return ranges;
        }

        /// <summary>
        ///     简单地将<paramref name="from" />与<paramref name="to" />之间的时间区间按照指定时间窗口拆分。
        /// </summary>
        /// <param name="from">起始日期。</param>
        /// <param name="to">截止日期。</param>
        /// <param name="windowHours">窗口大小（以小时计）。</param>
        /// <returns>一组<paramref name="from" />与<paramref name="to" />之间的开始结束时间组合。</returns>
        public static List<DateRange> GetDateRangesByWindow(this DateTime from, DateTime to, short windowHours)
        {
            var diffHours = to.Subtract(from).TotalHours;
            // A window of zero or less is raised to one hour, so the division below never uses
            // zero.
            var window = Math.Max(windowHours, (short)1);

            // The loop makes one window fewer than the ceiling, because the last range is added
            // after it and ends exactly at to. Example: 10 hours with 4-hour windows gives a
            // ceiling of 3 and count 2, so the ranges are from to +4h, +4h to +8h, and +8h to to.
            var count = Math.Max((int)Math.Ceiling(diffHours / window) - 1, 0);
            var ranges = new List<DateRange>(count);

            var index = from;
            for (var i = 0; i < count; i++)
            {
                var end = index.AddHours(window);
                ranges.Add(new DateRange(index, end));
                index = end;
            }

            // This final range absorbs the remainder, and it is the only range when to is not
            // after from or the span fits in one window.
            ranges.Add(new DateRange(index, to));

            return ranges;
        }
    }
}
