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

            // Stops at maxEndingSize, so larger values stay above 1024 in that unit; the enum is
            // stepped by one per division.
            while (fileSize >= 1024 && defaultSize < maxEndingSize)
            {
                // Integer division drops the remainder at each step, so 1536 becomes 1 KB before
                // rounding and decimalPlaces never adds digits.
                fileSize /= 1024;
                ++defaultSize;
            }

            var data = Math.Round((double)fileSize, decimalPlaces, MidpointRounding.AwayFromZero);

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
