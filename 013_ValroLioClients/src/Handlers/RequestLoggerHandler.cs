/*
 * Innermost handler that fully logs a call when a debugger is attached or the TargetDataCentre
 * header is INT or UAT. It reads the request and response bodies and writes one Debug-level block
 * with method, URL, duration, approximate size, status, headers and bodies. Otherwise the request
 * passes straight through. Authorization values are masked, and for postmedia URLs a top-level
 * MediaFile property in the JSON body is replaced before logging.
 */
using ValroLio.Clients.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
namespace ValroLio.Clients.Handlers
{
    internal class RequestLoggerHandler: DelegatingHandler
    {
        private ILogger<RequestLoggerHandler> _logger;
        public RequestLoggerHandler(ILogger<RequestLoggerHandler> logger)
        {
            _logger = logger;
        }
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            HttpResponseMessage responseMessage = null;
            // Matched case-sensitively against the header value, so int or Uat does not enable
            // logging.
            List<string> bypassedEnvironment = new List<string> { "INT", "UAT" };
            var watch = Stopwatch.StartNew();
            HttpRequestHeaders headers = request.Headers;
            string responseString = string.Empty;
            string requestString = string.Empty;
            StringBuilder lstmgs = new StringBuilder();
            bool enableLogging = Debugger.IsAttached;
            // Normally added by TargetDataCentreHandler, which runs before this handler.
            if (headers.TryGetValues(ValroLio.Clients.Constants.ClientConstants.DataCentreKey, out var environments))
            {
                // Only the first value is checked when the header repeats.
                string environment = environments.FirstOrDefault();
                _logger.LogDebug("Environment: {env}", environment);
                enableLogging |= bypassedEnvironment.Contains(environment);
            }
            if (enableLogging)
            {
                try
                {
                    // The request body is read before sending so it can be logged even if the send
                    // fails.
                    if (request.Content != null)
                        requestString = await request.Content.ReadAsStringAsync().ConfigureAwait(false);
                    responseMessage = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    if (responseMessage.Content != null)
                        responseString = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
                finally
                {
                    // Runs even when the send throws: the block is logged with size 0 and status
                    // Connection failed, and the exception then propagates to the caller.
                    watch.Stop();
                    long size = 0;
                    if (responseMessage != null)
                    {
                        var callSize = responseMessage.Content.Headers.ContentLength;
                        var headerSize = responseMessage.Headers.ToString().Length;
                        // Size is the body Content-Length (0 when unknown) plus the character
                        // count of the response header text, e.g. 2048 + 300 = 2348, printed as 2
                        // KB.
                        size = callSize.GetValueOrDefault() + headerSize;
                    }
                    lstmgs.AppendLine("===================================================================================================");
                    lstmgs.AppendLine("REQUEST:");
                    lstmgs.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}", request.Method.ToString(), request.RequestUri.AbsoluteUri));
                    // Duration shows only the seconds part of Elapsed plus milliseconds, e.g. 1.25
                    // s prints as 01.250 seconds.
                    lstmgs.AppendLine(string.Format(CultureInfo.CurrentCulture
                        , "Duration: {0} | Size: {1} | Status: {2}", watch.Elapsed.ToString("ss\\.fff") + " seconds", size.ToPrettyByteSize(), responseMessage?.StatusCode.ToString() ?? "Connection failed"));
                    lstmgs.AppendLine("---------------------------------------------------------------------------------------------------");
                    lstmgs.AppendLine("REQUEST HEADERS:");
                    foreach (var header in headers)
                    {
                        // Authorization is masked whatever its case; for other headers only the
                        // first value is logged.
                        var headerValue = string.Equals(header.Key, "Authorization", StringComparison.OrdinalIgnoreCase)
                            ? "** content filtered **"
                            : header.Value?.ToList().FirstOrDefault();
                        lstmgs.AppendLine("HEADER: " + header.Key + ": " + headerValue);
                    }
                    lstmgs.AppendLine("---------------------------------------------------------------------------------------------------");
                    lstmgs.AppendLine("REQUEST PARAMS:");
                    // A blank or whitespace-only body is omitted, leaving the section empty.
                    if (!string.IsNullOrWhiteSpace(requestString))
                    {
                        // ToLower makes the URL check case-insensitive.
                        if (request.RequestUri.AbsoluteUri.ToLower().Contains("postmedia"))
                        {
                            requestString = FilterMediaFromJson(requestString);
                        }
                        lstmgs.AppendLine(requestString);
                    }
                    lstmgs.AppendLine("---------------------------------------------------------------------------------------------------");
                    if (responseMessage != null && responseMessage.Headers != null)
                    {
                        lstmgs.AppendLine("RESPONSE HEADERS:");
                        foreach (var header in responseMessage.Headers)
                        {
                            // Response headers are logged unmasked, first value only.
                            lstmgs.AppendLine("HEADER: " + header.Key + ": " + header.Value?.ToList().FirstOrDefault());
                        }
                        lstmgs.AppendLine("---------------------------------------------------------------------------------------------------");
                    }
                    lstmgs.AppendLine("RESPONSE:");
                    if (!string.IsNullOrWhiteSpace(responseString))
                        lstmgs.AppendLine(responseString);
                    lstmgs.AppendLine("===================================================================================================");
                    // Appears only where Debug is enabled for this logger category.
                    _logger.LogDebug("\n{output}", lstmgs);
                }
            }
            else
            {
                // The pass-through path reads no bodies and logs nothing beyond the environment
                // line.
                responseMessage = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            return responseMessage;
        }
        /// <summary>
        /// Returns the JSON rewritten with a top-level MediaFile value replaced; text that is not
        /// valid JSON comes back unchanged, with a newline appended either way.
        /// </summary>
        private string FilterMediaFromJson(string requestString)
        {
            StringBuilder lstmgs = new StringBuilder();
            try
            {
                using (var doc = JsonDocument.Parse(requestString))
                {
                    var element = doc.RootElement;
                    using (var stream = new MemoryStream())
                    {
                        // The writer must be disposed, flushing its buffer into the stream, before
                        // the bytes are read below.
                        using (var writer = new Utf8JsonWriter(stream))
                        {
                            JsonElementToWriterWithoutProperty(element, writer, "MediaFile");
                        }
                        stream.Position = 0;
                        var modifiedJson = Encoding.UTF8.GetString(stream.ToArray());
                        lstmgs.AppendLine(modifiedJson);
                    }
                }
            }
            catch (JsonException)
            {
                lstmgs.AppendLine(requestString);
            }
            return lstmgs.ToString();
        }
        /// <summary>
        /// Only the root object's own properties are checked, by exact case-sensitive name; nested
        /// values and a non-object root are copied unchanged. Example:
        /// {"MediaFile":"abc","Meta":{"MediaFile":"x"}} keeps the nested MediaFile.
        /// </summary>
        private void JsonElementToWriterWithoutProperty(JsonElement element, Utf8JsonWriter writer, string propertyToFilter)
        {
            if (element.ValueKind == JsonValueKind.Object)
            {
                writer.WriteStartObject();
                foreach (var property in element.EnumerateObject())
                {
                    // The property name is kept and only its value is replaced, so the JSON shape
                    // is preserved.
                    if (property.Name == propertyToFilter)
                    {
                        writer.WritePropertyName(property.Name);
                        writer.WriteStringValue("** content filtered **");
                    }
                    else
                    {
                        property.WriteTo(writer);
                    }
                }
                writer.WriteEndObject();
            }
            else
            {
                element.WriteTo(writer);
            }
        }
    }
}
