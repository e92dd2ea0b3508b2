using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using ValroLio.Logging.Api.Client;
using ValroLio.Mobile.Logging.Extensions;
using ValroLio.Mobile.Logging.Formatters;
using ValroLio.Mobile.Logging.HttpClient;
using Serilog;
using Serilog.Sinks.Http;

namespace ValroLio.Mobile.Logging.Providers;

/// <summary>
///     Provides a static method to create a <see cref="LoggerConfiguration"/> for Serilog.
/// </summary>
public static class SerilogConfigProvider
{
    /// <summary>
    ///     Creates a <see cref="LoggerConfiguration"/> for logging errors with specific properties.
    /// </summary>
    /// <param name="appName">
    ///     The name of the application.
    /// </param>
    /// <param name="includeProperties">
    ///     Additional properties to include in the log output.
    /// </param>
    /// <remarks>
    ///     This method configures Serilog to log only error-level messages, enriching them with device information,
    ///     platform details, and application version. The logs are formatted using a custom formatter and sent to a HTTP sink
    /// </remarks>
    /// <returns>
    ///     A  <see cref="LoggerConfiguration"/> for logging errors with specific properties.
    /// </returns>
    public static LoggerConfiguration CreateAppLogsErrorConfig(string appName,
        params string[] includeProperties)
    {
        // The four names listed here are the properties the enrichers below add, so renaming an
        // enricher property means updating this list too.
        var formatterOptions = new LogEntryCompactFormatterOptions(
            appName,
            DeviceInfo.Current.Idiom.ToString(),
            ["DeviceInfo", "Platform", "Version", "TargetDataCenter"],
            true);

        // A null or empty params array leaves the default property list untouched.
        if (includeProperties is {Length : > 0})
        {
            formatterOptions.IncludeProperties.AddRange(includeProperties);
        }
        
        // The logging client is resolved lazily through a delegate, so it is looked up when the
        // sink sends, not when this configuration is built.
        var logHttpSinkClient = new AppLogsHttpClient(() => 
            IPlatformApplication.Current.Services.GetService<ILoggingMobileClient>());
        
        // Only Error and above reach the sink; lower levels are dropped before enrichment or
        // buffering.
        return new LoggerConfiguration()
            .MinimumLevel.Error()
            .Enrich.WithDeviceInfo()
            .Enrich.WithPlatform()
            .Enrich.WithAppVersion()
            .Enrich.WithTargetDataCenter()
            .WriteTo.DurableHttpUsingTimeRolledBuffers(
                requestUri: string.Empty,
                bufferBaseFileName: Path.Combine(FileSystem.AppDataDirectory, "Logs", "exceptions"),
                bufferRollingInterval: BufferRollingInterval.Day,
                retainedBufferFileCountLimit: 31,
                textFormatter: new LogEntryCompactFormatter(formatterOptions),
                httpClient: logHttpSinkClient);
    }    
}
