/*
 * Wires logging into the MAUI host. It registers the log-file options, then builds three Serilog
 * sub-loggers with different minimum levels, and the root logger passes every event to all three.
 * The debug sub-logger writes Debug and above to the debugger output. The file sub-logger writes
 * Information and above to rolling files. The HTTP sub-logger buffers only Fatal events on disk
 * and forwards them through AppLogsHttpClient. Finally it registers the logging API client and the
 * Zendesk, SalesForce and S3 logging services.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using ValroLio.Core.Configuration;
using ValroLio.Logging.Api.Client.Extensions;
using ValroLio.Mobile.Logging.HttpClient;
using ValroLio.Mobile.Logging.Options;
using ValroLio.Mobile.Logging.Services.SalesForce;
using ValroLio.Mobile.Logging.Services.S3;
using ValroLio.Mobile.Logging.Services.Zendesk;
using Serilog;
using Serilog.Debugging;
using Serilog.Exceptions;
using Serilog.HttpClient.Extensions;
using Serilog.Sinks.Http;
using Serilog.Sinks.Http.BatchFormatters;
using Serilog.Sinks.Http.LogEventFormatters;
using ValroLio.Logging.Api.Client;
using ValroLio.Mobile.Logging.Formatters;
using Microsoft.Maui;
using ValroLio.Mobile.Core.Extensions;

namespace ValroLio.Mobile.Logging.Extensions;

public static class BuilderExtensions
{
    public static MauiAppBuilder UseLogging(this MauiAppBuilder builder)
    {
        // ConfigureOptions registers LogFileOptions as both configurator and validator, so reading
        // Value applies its defaults and runs Validate, throwing if a check fails. The singleton
        // lets LogFileOptions be injected directly.
        builder.Services
            .AddOptions()
            .ConfigureOptions<LogFileOptions>()
            .AddSingleton(provider => provider.GetRequiredService<IOptions<LogFileOptions>>().Value);

        builder.Services.AddSerilog((provider, configure) =>
        {
            // Both are resolved when the logger is built, so AppOptions must already be registered
            // or GetRequiredService throws.
            var options = provider.GetRequiredService<LogFileOptions>();
            var appOptions = provider.GetRequiredService<AppOptions>();

            var debugSink = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .Enrich.FromLogContext()
                .Enrich.WithExceptionDetails()
                .Enrich.WithDemystifiedStackTraces()
                .Enrich.WithThreadId()
                .WriteTo.Async(x => x.Debug(
                    outputTemplate:
                        "{Timestamp:u} [{Level:u3}] [Thread:{ThreadId:D2}] [{SourceContext}] {Message:lj}{NewLine}{Exception}"))
                .AddJsonDestructuringPolicies()
                .CreateLogger();

            // Files roll both on the configured interval and on reaching FileSize. With the
            // LogFileOptions defaults that means daily or at 2 MiB, with 14 files kept.
            var fileSink = new LoggerConfiguration()
                .MinimumLevel.Information()
                .Enrich.FromLogContext()
                .Enrich.WithExceptionDetails()
                .Enrich.WithDemystifiedStackTraces()
                .WriteTo.Async(x => x.File(
                    Path.Combine(options.FilePath, options.FileName),
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information,
                    outputTemplate: "{Timestamp:u} [{Level:u3}] [{SourceContext}] {Message:lj}{NewLine}{Exception}",
                    rollingInterval: options.Interval, retainedFileCountLimit: options.FileCount,
                    encoding: System.Text.Encoding.UTF8, fileSizeLimitBytes: options.FileSize,
                    rollOnFileSizeLimit: true,
                    flushToDiskInterval: options.FlushInterval,
                    hooks: new Serilog.Sinks.File.Header.HeaderWriter(LogExtensions.AppendLogHeaderInfo, true))
                    .AddJsonDestructuringPolicies()
                    )
                .CreateLogger();
            
            // Events are written first to day-rolled buffer files under the app data directory,
            // with 31 kept, and posted in batches of at most 1000. AppLogsHttpClient never reads
            // the request URI. The client is looked up through IPlatformApplication.Current only
            // when a post happens, so it need not exist while the container is being built.
            var httpSink = new LoggerConfiguration()
                .MinimumLevel.Fatal()
                .Enrich.FromLogContext()
                .Enrich.WithExceptionDetails()
                .Enrich.WithDemystifiedStackTraces()
                .WriteTo.DurableHttpUsingTimeRolledBuffers(
                    requestUri: string.Empty,
                    bufferBaseFileName: Path.Combine(FileSystem.AppDataDirectory, "Buffer"),
                    bufferRollingInterval: BufferRollingInterval.Day,
                    retainedBufferFileCountLimit: 31,
                    logEventsInBatchLimit: 1000,
                    textFormatter: new LogEntryCompactFormatter(new LogEntryCompactFormatterOptions(appOptions.ApplicationName, DeviceInfo.Current.Idiom.ToString())),
                    batchFormatter: null,
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Fatal,
                    levelSwitch: null,
                    httpClient: new AppLogsHttpClient(() => IPlatformApplication.Current!.Services.GetService<ILoggingMobileClient>()),
                    configuration: null
                    )
                .CreateLogger();

            configure
                .WriteTo.Logger(debugSink)
                .WriteTo.Logger(fileSink)
                .WriteTo.Logger(httpSink);

            // Serilog's internal diagnostic messages go to a handler that drops them.
            SelfLog.Enable(msg => { });
        });

		return builder.UseLoggingService();
    }

    /// <summary>
    /// UseLogging already ends by calling this, so a host that calls UseLogging gets these
    /// registrations without a second call.
    /// </summary>
    public static MauiAppBuilder UseLoggingService(
			    this MauiAppBuilder builder)
    {
			builder.Services
					.ConfigureLoggingApiClient();

			// With transient lifetime, each resolution creates a new service instance.
			builder.Services.AddTransient<IZendeskLoggingService, ZendeskLoggingService>();
			builder.Services.AddTransient<ISalesForceLoggingService, SalesForceLoggingService>();
			builder.Services.AddTransient<IS3LoggingService, S3LoggingService>();

			return builder;
    }
}
