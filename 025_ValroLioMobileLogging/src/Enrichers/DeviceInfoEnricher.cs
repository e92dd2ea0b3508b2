/*
 * Adds the device maker and model, upper-cased and joined by a space, to log events under
 * "DeviceInfo". Any value already on the event is kept.
 */
using Serilog.Core;
using Serilog.Events;
using Microsoft.Maui.Devices;

namespace ValroLio.Mobile.Logging.Enrichers;

public sealed class DeviceInfoEnricher : ILogEventEnricher
{
    public const string PropertyName = nameof(DeviceInfo);

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        string? manufacturer = DeviceInfo.Current?.Manufacturer;
        string? model = DeviceInfo.Current?.Model;
        string deviceInfo = $"{manufacturer} {model}".ToUpper();
        // The joined text always contains the separating space, so this skips only when both parts
        // are null, empty or whitespace.
        if (string.IsNullOrWhiteSpace(deviceInfo))
            return;

        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(PropertyName, deviceInfo));
    }
}
