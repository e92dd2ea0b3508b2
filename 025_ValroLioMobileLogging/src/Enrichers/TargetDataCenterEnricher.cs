/*
 * Serilog enricher that resolves a shared global config through a factory on first use and adds a
 * TargetDataCenter property to the log event only when it has a non-empty value.
 */
using ValroLio.Config.Interfaces;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;

namespace ValroLio.Mobile.Logging.Enrichers;

public sealed class TargetDataCenterEnricher : ILogEventEnricher
{
    public const string PropertyName = "TargetDataCenter";
    /// <summary>
    /// Called from Enrich rather than the constructor, so the config can be built after the logger
    /// is set up.
    /// </summary>
    private readonly Func<IGlobalConfig> _sharedConfigFactory;
    private IGlobalConfig _sharedConfig;
    public TargetDataCenterEnricher(Func<IGlobalConfig> sharedConfigFactory)
    {
        _sharedConfigFactory = sharedConfigFactory;
    }
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        // A null result is not cached, so the factory is tried again on the next event.
        if (_sharedConfig == null)
        {
            _sharedConfig = _sharedConfigFactory();
        }
        if (_sharedConfig == null)
        {
            // Reports through Serilog's internal diagnostics and carries on; a logging failure
            // never throws into the caller.
            SelfLog.WriteLine("Unable to resolve IGlobalConfig");
        }
        var value = string.Empty;
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        // An earlier enricher's value for this property wins.
        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(PropertyName, value));
    }
}
