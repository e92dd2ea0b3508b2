using Serilog;
using Serilog.Configuration;
using Serilog.Events;

namespace ValroLio.Mobile.Logging.Extensions;

/// <summary>
///     Provides extension methods for enriching <see cref="LogEvent"/>.
/// </summary>
public static class EnricherExtensions
{
    /// <summary>
    ///     Enriches the log event with device information.
    /// </summary>
    /// <param name="config">
    ///     The <see cref="LoggerEnrichmentConfiguration"/> to extend.
    /// </param>
    /// <returns>
    ///     A <see cref="LoggerConfiguration"/> with the device information enriched.
    /// </returns>
    public static LoggerConfiguration WithDeviceInfo(this LoggerEnrichmentConfiguration config)
    {
        // Each extension wraps a single enricher so the setup can chain them fluently, and each
        // returns the parent configuration for further chaining.
        return config.With(new DeviceInfoEnricher());
    }
    
    /// <summary>
    ///     Enriches the log event with platform information.
    /// </summary>
    /// <param name="config">
    ///     The <see cref="LoggerEnrichmentConfiguration"/> to extend.
    /// </param>
    /// <returns>
    ///     A <see cref="LoggerConfiguration"/> with the platform information enriched.
    /// </returns>
    public static LoggerConfiguration WithPlatform(this LoggerEnrichmentConfiguration config)
    {
        return config.With(new PlatformEnricher());
    }
    
    /// <summary>
    ///     Enriches the log event with application version information.
    /// </summary>
    /// <param name="config">
    ///     The <see cref="LoggerEnrichmentConfiguration"/> to extend.
    /// </param>
    /// <returns>
    ///     A <see cref="LoggerConfiguration"/> with the application version information enriched.
    /// </returns>
    public static LoggerConfiguration WithAppVersion(this LoggerEnrichmentConfiguration config)
    {
        return config.With(new AppVersionEnricher());
    }
    
    /// <summary>
    ///     Enriches the log event with target data center information.
    /// </summary>
    /// <param name="config">
    ///     The <see cref="LoggerEnrichmentConfiguration"/> to extend.
    /// </param>
    /// <returns>
    ///     A <see cref="LoggerConfiguration"/> with the target data center information enriched.
    /// </returns>
    public static LoggerConfiguration WithTargetDataCenter(this LoggerEnrichmentConfiguration config)
    {
        // This enricher adds the TargetDataCenter property that the error log formatter includes
        // by name.
        return config.With(new TargetDataCenterEnricher());
    }
}
