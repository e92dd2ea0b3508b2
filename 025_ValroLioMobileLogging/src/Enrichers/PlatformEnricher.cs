/*
 * Adds the OS platform and its version string, joined by a space, to log events under "Platform".
 * Any value already present is kept.
 */
using Serilog.Core;
using Serilog.Events;
using Microsoft.Maui.Devices;

namespace ValroLio.Mobile.Logging.Enrichers;

public sealed class PlatformEnricher : ILogEventEnricher
{
    public const string PropertyName = "Platform";

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        var platform = DeviceInfo.Current?.Platform;
        string? version = DeviceInfo.Current?.VersionString;
		var dc = $"{platform} {version}";
        // Skips only when both parts render empty, since the space on its own counts as
        // whitespace.
        if (string.IsNullOrWhiteSpace(dc))
            return;

        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(PropertyName, dc));
    }
}
