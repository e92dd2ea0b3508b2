/*
 * Adapts the MSAL logging interface to a Microsoft.Extensions.Logging logger. Each MSAL level is
 * translated once by ToLogLevel, both for the enabled check and for writing, so MSAL only builds
 * messages the logger will actually write.
 */
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Abstractions;

namespace ValroLio.Mobile.Authentication.Logging;

/// <summary>
/// Hands MSAL's log entries to the app's logger.
/// </summary>
public class AuthIdentityLogger : IIdentityLogger
{
    private readonly ILogger _logger;

    public AuthIdentityLogger(ILogger logger)
    {
        _logger = logger;
    }

    public bool IsEnabled(EventLogLevel eventLogLevel) => _logger.IsEnabled(ToLogLevel(eventLogLevel));

    /// <summary>
    /// The MSAL text goes in as the value of the {message} placeholder rather than as the format
    /// string, so braces inside it are never read as placeholders.
    /// </summary>
    public void Log(LogEntry entry) => _logger.Log(ToLogLevel(entry.EventLogLevel), "MSAL: {message}", entry.Message);

    /// <summary>
    /// Verbose maps to Debug because MSAL has no separate debug level; every other level,
    /// Informational included, falls to Information.
    /// </summary>
    private static LogLevel ToLogLevel(EventLogLevel level) => level switch
    {
        EventLogLevel.Critical => LogLevel.Critical,
        EventLogLevel.Error => LogLevel.Error,
        EventLogLevel.Warning => LogLevel.Warning,
        EventLogLevel.Verbose => LogLevel.Debug,
        _ => LogLevel.Information
    };
}
