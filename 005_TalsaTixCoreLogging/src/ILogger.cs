namespace TalsaTix.Core.Logging;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents a logger.
/// </summary>
public interface ILogger
{
    /// <summary>
    /// Occurs when an exception occurs within the logger.
    /// The 2nd parameter returns the batch of logs that was attempted to be flushed.
    /// </summary>
    event Action<Exception, LogEntry[]> OnException;

    /// <summary>
    /// Gets or sets the name of the application.
    /// </summary>
    /// <value>
    /// The name of the application.
    /// </value>
    string ApplicationName { get; set; }

    /// <summary>
    /// Determines whether the logger contain the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <returns>Whether the logger contain the specified logging level.</returns>
    bool ContainsLoggingLevel(string loggingLevel);

    /// <summary>
    /// Configures the logging levels.
    /// </summary>
    /// <param name="loggingLevels">The logging levels.</param>
    void ConfigureLoggingLevels(string[] loggingLevels);

    /// <summary>
    /// Flushes the queued log entries.
    /// </summary>
    void Flush();

    /// <summary>
    /// Flushes the queued log entries asynchronously.
    /// </summary>
    /// <returns>A task.</returns>
    Task FlushAsync();

    /// <summary>
    /// Logs the specified log entry.
    /// </summary>
    /// <param name="logEntry">The log entry.</param>
    void Log(LogEntry logEntry);
}
