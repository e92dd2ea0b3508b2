/*
 * Adds the app's version string to each log event under "Version". Events are left unchanged when
 * the version is unavailable, and an existing "Version" property is kept.
 */
using Serilog.Core;
using Serilog.Events;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.Mobile.Logging.Enrichers;

public sealed class AppVersionEnricher : ILogEventEnricher
{
    public const string PropertyName = "Version";

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        var tenantId = AppInfo.Current?.VersionString;

        if (string.IsNullOrEmpty(tenantId))
            return;

        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(PropertyName, tenantId));
    }
}
