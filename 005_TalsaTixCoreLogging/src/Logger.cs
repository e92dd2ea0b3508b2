namespace TalsaTix.Core.Logging;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// Logging container. Assuming this is to be used as a static class. This is not a nice singleton, for the sad purpose
/// of hiding complexity :D :D
/// </summary>
public static class Logger
{
    /// <summary>
    /// The machine name.
    /// </summary>
    private static readonly string _machineName = Environment.MachineName;

    /// <summary>
    /// Whether logging is enabled.
    /// </summary>
    private static bool _enabled;

    /// <summary>
    /// The loggers.
    /// </summary>
    public static ILogger[] Loggers;

    /// <summary>
    /// Configures the specified loggers.
    /// </summary>
    /// <param name="loggers">The loggers.</param>
    /// <exception cref="System.ArgumentNullException">loggers</exception>
    public static void Configure(params ILogger[] loggers)
    {
        // An empty set is rejected as well as null, since enabling with no loggers would leave
        // nothing to dispatch to.
        if (loggers == null || loggers.Length == 0)
        {
            throw new ArgumentNullException(nameof(loggers));
        }

        // Enabled is set before Loggers is assigned, so a concurrent reader can briefly see
        // enabled with the old array; IsNotEnabled also checks the array for that reason.
        _enabled = true; // if this was called at all the intention is to enable it.
        Loggers = loggers;
    }

    /// <summary>
    /// Configures the specified loggers.
    /// </summary>
    /// <param name="loggers">The loggers.</param>
    /// <exception cref="System.ArgumentNullException">loggers</exception>
    public static void Configure(IList<ILogger> loggers)
    {
        if (loggers == null || loggers.Count == 0)
        {
            throw new ArgumentNullException(nameof(loggers));
        }

        _enabled = true; // if this was called at all the intention is to enable it.

        // Copies into a fresh array so later changes to the caller's list do not alter the
        // configured loggers.
        var i = 0;
        var arr = new ILogger[loggers.Count];
        foreach (var logger in loggers)
        {
            arr[i] = logger;
            i++;
        }

        Loggers = arr;
    }

    /// <summary>
    /// Configures the logging levels on all instances.
    /// </summary>
    /// <param name="loggingLevels">The logging levels.</param>
    public static void ConfigureLoggingLevels(string[] loggingLevels)
    {
        // Returns quietly when nothing is configured, so the null check on levels only throws once
        // loggers exist.
        if (IsNotEnabled())
        {
            return;
        }

        if (loggingLevels == null || loggingLevels.Length == 0)
        {
            throw new ArgumentNullException(nameof(loggingLevels));
        }

        foreach (var logger in Loggers)
        {
            // Null entries in the array are skipped here and in every other dispatch loop.
            logger?.ConfigureLoggingLevels(loggingLevels);
        }
    }

    /// <summary>
    /// Adds the logger.
    /// </summary>
    /// <param name="logger">The logger.</param>
    public static void AddLogger(ILogger logger)
    {
        // The first logger goes through Configure, which also enables logging; a null logger
        // reaches Configure as a one-element array and is accepted.
        if (Loggers == null)
        {
            Configure(logger);
            return;
        }

        // Builds a new array and swaps the reference, so loops already iterating the old array are
        // not disturbed; concurrent adds can lose one another.
        var loggers = new ILogger[Loggers.Length + 1];
        Array.Copy(Loggers, loggers, Loggers.Length);
        loggers[Loggers.Length] = logger;
        Loggers = loggers;
    }

    /// <summary>
    /// Determines whether the loggers contain the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <returns>Whether any of the loggers contain the specified logging level.</returns>
    public static bool ContainsLoggingLevel(string loggingLevel)
    {
        if (IsNotEnabled())
        {
            return false;
        }

        foreach (var logger in Loggers)
        {
            if (logger?.ContainsLoggingLevel(loggingLevel) == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Flushes all loggers.
    /// </summary>
    public static void Flush()
    {
        if (IsNotEnabled())
        {
            return;
        }

        foreach (var logger in Loggers)
        {
            logger?.Flush();
        }
    }

    /// <summary>
    /// Flushes all loggers asynchronously.
    /// </summary>
    /// <returns>A task.</returns>
    public static async Task FlushAsync()
    {
        if (IsNotEnabled())
        {
            return;
        }

        foreach (var logger in Loggers)
        {
            if (logger != null)
            {
                // Loggers are flushed one after another, not in parallel, so a slow logger delays
                // the rest.
                await logger.FlushAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Logs the specified entry.
    /// </summary>
    /// <param name="logEntry">The log entry.</param>
    public static void Log(LogEntry logEntry)
    {
        if (IsNotEnabled())
        {
            return;
        }

        foreach (var logger in Loggers)
        {
            // Each logger filters by its own levels; an entry with a level no logger accepts is
            // dropped silently.
            if (logger?.ContainsLoggingLevel(logEntry.Level) == true)
            {
                logger.Log(logEntry);
            }
        }
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(string loggingLevel, string text, [CallerMemberName] string memberName = "")
    {
        // The correlation id comes from the trace correlation manager, which is null when no
        // activity id has been set.
        Log(new LogEntry(loggingLevel, text, _machineName, correlationId: GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="createText">The create text.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(string loggingLevel, Func<string> createText, [CallerMemberName] string memberName = "")
    {
        // The text delegate runs even when no logger will accept the level, because filtering
        // happens only inside Log(LogEntry).
        Log(new LogEntry(loggingLevel, createText(), _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the member.</param>
    [Obsolete("This method has been deprecated, please use Log(string loggingLevel, string text, string correlationId, [CallerMemberName] string memberName = \"\") instead")]
    public static void Log(string loggingLevel, string text, long? correlationId, [CallerMemberName] string memberName = "")
    {
        // A missing id becomes an empty string, which the LogEntry constructor then stores as
        // null.
        var correlationIdAsStr = correlationId.HasValue
            ? correlationId.ToString()
            : string.Empty;

        Log(loggingLevel, text, correlationIdAsStr, memberName);
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(string loggingLevel, string text, string correlationId, [CallerMemberName] string memberName = "")
    {
        Log(new LogEntry(loggingLevel, text, _machineName, correlationId, memberName));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="logInnerExceptions">whether or not to log inner exceptions</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(string loggingLevel, Exception exception, string correlationId, bool logInnerExceptions = true, string memberName = "")
    {
        Log(new LogEntry(loggingLevel, exception, logInnerExceptions, _machineName, correlationId, memberName));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception.</param>
    /// <param name="logInnerExceptions">whether or not to log inner exceptions</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(string loggingLevel, Exception exception, bool logInnerExceptions = true, [CallerMemberName] string memberName = "")
    {
        Log(new LogEntry(loggingLevel, exception, logInnerExceptions, _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void Log(Exception exception, [CallerMemberName] string memberName = "")
    {
        // Inner exceptions are always included on this overload.
        Log(new LogEntry(LoggingLevel.Exception, exception, true, _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the timed action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="memberName">The member name.</param>
    /// <param name="format">The format.</param>
    /// <returns>A task.</returns>
    public static async Task LogTimedAction(Task action, [CallerMemberName] string memberName = "", string format = "{0} in {1} ms")
    {
        // Timing starts before awaiting, but the task may already be running, so the figure covers
        // only the time spent waiting from this call onwards.
        var startTicks = StopwatchSlim.GetStartTicks();

        await action.ConfigureAwait(false);

        var invariantCulture = CultureInfo.InvariantCulture;
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(startTicks);

        // The message is formatted and logged at Debug even when Debug is disabled; only the final
        // dispatch filters it.
        Log(LoggingLevel.Debug, string.Format(format, memberName, elapsed.ToString(invariantCulture)), memberName);
    }

    /// <summary>
    /// Logs the timed action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="memberName">The name of the member.</param>
    /// <param name="format">The format.</param>
    public static void LogTimedAction(Action action, [CallerMemberName] string memberName = "", string format = "{0} in {1} ms")
    {
        var startTicks = StopwatchSlim.GetStartTicks();

        // If the action throws, no timing entry is written, since the log call comes after it.
        action();

        var invariantCulture = CultureInfo.InvariantCulture;
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(startTicks);

        Log(LoggingLevel.Debug, string.Format(format, memberName, elapsed.ToString(invariantCulture)), memberName);
    }

    /// <summary>
    /// Logs the timed action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="memberName">The member name of the log caller.</param>
    /// <param name="format">The format.</param>
    /// <typeparam name="T">An entity.</typeparam>
    /// <returns>A typed entity.</returns>
    public static T LogTimedAction<T>(Func<T> action, [CallerMemberName] string memberName = "", string format = "{0} in {1} ms")
    {
        var startTicks = StopwatchSlim.GetStartTicks();
        var result = action();
        var invariantCulture = CultureInfo.InvariantCulture;
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(startTicks);

        Log(LoggingLevel.Debug, string.Format(format, memberName, elapsed.ToString(invariantCulture)), memberName);

        return result;
    }

    /// <summary>
    /// Logs the timed action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="memberName">The member name.</param>
    /// <param name="format">The format.</param>
    /// <typeparam name="T">An entity.</typeparam>
    /// <returns>A task of a typed entity.</returns>
    public static async Task<T> LogTimedAction<T>(Func<Task<T>> action, [CallerMemberName] string memberName = "", string format = "{0} in {1} ms")
    {
        var startTicks = StopwatchSlim.GetStartTicks();
        var result = await action().ConfigureAwait(false);
        var invariantCulture = CultureInfo.InvariantCulture;
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(startTicks);

        Log(LoggingLevel.Debug, string.Format(format, memberName, elapsed.ToString(invariantCulture)), memberName);

        return result;
    }

    /// <summary>
    /// Logs the timed action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="memberName">The member name.</param>
    /// <param name="format">The format.</param>
    /// <typeparam name="T">An entity.</typeparam>
    /// <returns>A task of a typed list.</returns>
    public static async Task<List<T>> LogTimedAction<T>(Func<Task<List<T>>> action, string memberName, string format = "{0} in {1} ms. Result.Count: {2}")
    {
        var startTicks = StopwatchSlim.GetStartTicks();
        var result = await action().ConfigureAwait(false);
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(startTicks);
        var invariantCulture = CultureInfo.InvariantCulture;

        // A null result list gives an empty count slot in the message rather than throwing.
        Log(LoggingLevel.Debug, string.Format(format, memberName, elapsed.ToString(invariantCulture), result?.Count), memberName);

        return result;
    }

    /// <summary>
    /// Logs the production action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogProduction(string text, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Production, text, GetActivityId(), memberName);
    }

    /// <summary>
    /// Logs the production action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogProduction(string text, string correlationId, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Production, text, correlationId, memberName);
    }

    /// <summary>
    /// Logs the debug action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogDebug(string text, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Debug, text, GetActivityId(), memberName);
    }

    /// <summary>
    /// Logs the debug action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogDebug(string text, string correlationId, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Debug, text, correlationId, memberName);
    }

    /// <summary>
    /// Logs the debug action.
    /// </summary>
    /// <param name="createText">The create text function.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogDebug(Func<string> createText, [CallerMemberName] string memberName = "")
    {
        Log(new LogEntry(LoggingLevel.Debug, createText(), _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the information action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogInformation(string text, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Information, text, GetActivityId(), memberName);
    }

    /// <summary>
    /// Logs the information action.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogInformation(string text, string correlationId, [CallerMemberName] string memberName = "")
    {
        Log(LoggingLevel.Information, text, correlationId, memberName);
    }

    /// <summary>
    /// Logs the information action.
    /// </summary>
    /// <param name="createText">The create text function.</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogInformation(Func<string> createText, [CallerMemberName] string memberName = "")
    {
        Log(new LogEntry(LoggingLevel.Information, createText(), _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Logs the exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="logInnerExceptions">whether or not to log inner exceptions</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogException(Exception exception, string correlationId, bool logInnerExceptions = true, string memberName = "")
    {
        Log(new LogEntry(LoggingLevel.Exception, exception, logInnerExceptions, _machineName, correlationId, memberName));
    }

    /// <summary>
    /// Logs the exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="logInnerExceptions">whether or not to log inner exceptions</param>
    /// <param name="memberName">Name of the member.</param>
    public static void LogException(Exception exception, bool logInnerExceptions = true, [CallerMemberName] string memberName = "")
    {
        Log(new LogEntry(LoggingLevel.Exception, exception, logInnerExceptions, _machineName, GetActivityId(), memberName));
    }

    /// <summary>
    /// Gets the activity identifier.
    /// </summary>
    /// <returns>The tracking activity identifier.</returns>
    public static string GetActivityId()
    {
        var activityId = System.Diagnostics.Trace.CorrelationManager.ActivityId;
        // An empty Guid means no activity is set, so null is returned and the entry gets no
        // correlation id.
        return activityId != Guid.Empty ? activityId.ToString() : null;
    }

    /// <summary>
    /// Determines whether loggers are not set up.
    /// </summary>
    /// <returns>Whether loggers are not set up.</returns>
    private static bool IsNotEnabled()
    {
        // Any of the three conditions disables every public operation, so calls made before
        // Configure are ignored.
        return !_enabled || Loggers == null || Loggers.Length == 0;
    }
}
