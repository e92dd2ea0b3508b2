/*
 * Exposes the device, platform, app-version and target-data-center enrichers as fluent Enrich
 * calls on a Serilog configuration. Each call attaches a new enricher instance.
 */
using Serilog;
using Serilog.Configuration;
using ValroLio.Mobile.Logging.Enrichers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using ValroLio.Config.Interfaces;

namespace ValroLio.Mobile.Logging.Extensions;

public static class EnricherExtensions
{
    public static LoggerConfiguration WithDeviceInfo(
        this LoggerEnrichmentConfiguration enrichmentConfiguration)
    {
        return enrichmentConfiguration.With(new DeviceInfoEnricher());
    }
    
    public static LoggerConfiguration WithPlatform(
        this LoggerEnrichmentConfiguration enrichmentConfiguration)
    {
        return enrichmentConfiguration.With(new PlatformEnricher());
    }
    
    public static LoggerConfiguration WithAppVersion(
        this LoggerEnrichmentConfiguration enrichmentConfiguration)
    {
        return enrichmentConfiguration.With(new AppVersionEnricher());
    }

    public static LoggerConfiguration WithTargetDataCenter(
        this LoggerEnrichmentConfiguration enrichmentConfiguration)
    {
        // The IGlobalConfig lookup is wrapped in a lambda, so IPlatformApplication.Current is read
        // only when the factory is invoked, not when the logger is configured. Current must be set
        // by that time.
        return enrichmentConfiguration.With(new TargetDataCenterEnricher(() => IPlatformApplication.Current!.Services.GetService<IGlobalConfig>()));
    }

    public static LoggerConfiguration WithTargetDataCenter(
        this LoggerEnrichmentConfiguration enrichmentConfiguration, Func<IGlobalConfig?> sharedConfigFactory)
    {
        // Takes the IGlobalConfig factory from the caller instead of reaching through
        // IPlatformApplication.Current.
        return enrichmentConfiguration.With(new TargetDataCenterEnricher(sharedConfigFactory));
    }
}
