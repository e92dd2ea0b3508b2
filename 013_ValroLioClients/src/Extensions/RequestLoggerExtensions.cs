/*
 * Formats a byte count for log output by dividing by 1024 until it drops below 1024 or the largest
 * unit is reached, then rounding.
 */
using System;
using System.Net.Http;
namespace ValroLio.Clients.Extensions
{
    public static class RequestLoggerExtensions
    {
        public static string ToPrettyByteSize(this long fileSize, int decimalPlaces = 0, DataSizes startingSize = DataSizes.B, DataSizes maxEndingSize = DataSizes.TB)
        {
            var i = startingSize;
            double size = fileSize;
            while (size >= 1024 && i < maxEndingSize)
            {
                size /= 1024;
                i++;
            }
            // Example: 2348 bytes divides once to 2.29, rounds to 2 and prints "2 KB"; anything
            // past TB stays in TB.
            size = Math.Round(size, decimalPlaces, MidpointRounding.AwayFromZero);
            return string.Format("{0} {1}", size, i.ToString());
        }
        public enum DataSizes
        {
            B,
            KB,
            MB,
            GB,
            TB
        }
    }
}
