// Stands in for Serilog.Sinks.Http: IHttpClient, the formatters and WriteTo.DurableHttpUsingTimeRolledBuffers.
using Microsoft.Extensions.Configuration;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Json;
using Serilog.Sinks.Http;
using Serilog.Sinks.Http.BatchFormatters;
using Serilog.Sinks.Http.LogEventFormatters;

namespace Serilog.Sinks.Http
{
    public interface IHttpClient : IDisposable
    {
        void Configure(IConfiguration configuration);
        Task<HttpResponseMessage> PostAsync(string requestUri, Stream contentStream, CancellationToken cancellationToken);
    }

    /// <summary>Writes a batch of formatted log events as one payload.</summary>
    public interface IBatchFormatter
    {
        void Format(IEnumerable<string> logEvents, TextWriter output);
    }

    public enum BufferRollingInterval { Hour, Day, Month }
}

namespace Serilog.Sinks.Http.BatchFormatters
{
    /// <summary>The batch as a JSON array of the formatted events.</summary>
    public class ArrayBatchFormatter : IBatchFormatter
    {
        public void Format(IEnumerable<string> logEvents, TextWriter output)
        {
            output.Write('[');
            var first = true;
            foreach (var e in logEvents)
            {
                if (string.IsNullOrWhiteSpace(e)) continue;
                if (!first) output.Write(',');
                output.Write(e.Trim());
                first = false;
            }
            output.Write(']');
        }
    }
}

namespace Serilog.Sinks.Http.LogEventFormatters
{
    /// <summary>Each event as JSON with its rendered message.</summary>
    public class NormalRenderedTextFormatter : ITextFormatter
    {
        readonly JsonFormatter _json = new(renderMessage: true);
        public void Format(LogEvent logEvent, TextWriter output) => _json.Format(logEvent, output);
    }
}

namespace Serilog
{
    public static class LoggerSinkConfigurationExtensions
    {
        /// <summary>Events are buffered in files rolled by time, then sent in batches through the HTTP client; a failed batch stays buffered and is sent again.</summary>
        public static LoggerConfiguration DurableHttpUsingTimeRolledBuffers(
            this LoggerSinkConfiguration sinkConfiguration,
            string requestUri,
            string bufferBaseFileName = "Buffer",
            BufferRollingInterval bufferRollingInterval = BufferRollingInterval.Day,
            int? retainedBufferFileCountLimit = 31,
            int? logEventsInBatchLimit = 1000,
            ITextFormatter? textFormatter = null,
            IBatchFormatter? batchFormatter = null,
            LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum,
            LoggingLevelSwitch? levelSwitch = null,
            IHttpClient? httpClient = null,
            IConfiguration? configuration = null)
        {
            // A null client throws here in this stub, whereas the library falls back to its own
            // JSON HTTP client when none is given.
            ArgumentNullException.ThrowIfNull(httpClient);
            if (configuration is not null) httpClient.Configure(configuration);
            var sink = new DurableHttpSink(requestUri, bufferBaseFileName, bufferRollingInterval, retainedBufferFileCountLimit, logEventsInBatchLimit ?? int.MaxValue,
                textFormatter ?? new NormalRenderedTextFormatter(), batchFormatter ?? new ArrayBatchFormatter(), httpClient, TimeSpan.FromSeconds(2));
            return sinkConfiguration.Sink(sink, restrictedToMinimumLevel, levelSwitch);
        }
    }
}
