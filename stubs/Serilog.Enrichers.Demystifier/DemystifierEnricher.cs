// Stands in for Serilog.Enrichers.Demystifier: rewrites a logged exception's stack trace in Ben.Demystifier's readable form.
using System.Diagnostics;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog;

public static class LoggerEnrichmentConfigurationExtensions
{
    public static LoggerConfiguration WithDemystifiedStackTraces(this LoggerEnrichmentConfiguration enrich) => enrich.With(new DemystifiedStackTraceEnricher());
}

sealed class DemystifiedStackTraceEnricher : ILogEventEnricher
{
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory) => logEvent.Exception?.Demystify();
}
