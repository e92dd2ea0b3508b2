/*
 * Formats byte counts as readable sizes and declares an HTTP delegating handler that adds nothing
 * to its base, so requests pass straight to the inner handler.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TalsaTix.Fleet.Core.Services.Handlers
{
    public static class RequestLoggerExtensions
    {
        public static string ToPrettyByteSize(this long fileSize, int decimalPlaces = 0,
                DataSizes startingSize = DataSizes.B, DataSizes maxEndingSize = DataSizes.TB)
        {
            var defaultSize = startingSize;
            double size = fileSize;

            // Negative input skips the loop, and maxEndingSize caps the unit, so 2048 with a cap
            // of B stays 2048 B.
            while (size >= 1024 && defaultSize < maxEndingSize)
            {
                // Floating-point division keeps the remainder at each step, so 1536 becomes 1.5 KB
                // before rounding and decimalPlaces controls the digits shown.
                size /= 1024;
                ++defaultSize;
            }

            // Midpoints round away from zero, so 1536 with no decimal places becomes 1.5 and then
            // 2 KB.
            var data = Math.Round(size, decimalPlaces, MidpointRounding.AwayFromZero);

            return $"{data} {defaultSize}";
        }
    }

    public class RequestLoggerHandler : DelegatingHandler
    {
        public RequestLoggerHandler()
        {
        }
        public RequestLoggerHandler(HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
        }
    }

}
