namespace TalsaTix.Core.Logging;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Container for log entries.
/// </summary>
public class LogEntry
{
    /// <summary>
    /// Prefix for log entries that are exceptions.
    /// </summary>
    public const string ExceptionLogEntryPrefix = "EXCEPTION!";

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    public LogEntry()
    {
        // Timestamp is not set here, so it stays DateTime.MinValue until a caller assigns it; only
        // TraceId is captured from the ambient activity.
        this.TraceId = Activity.Current?.TraceId.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="machineName">Name of the machine.</param>
    public LogEntry(string loggingLevel, string text, string machineName)
    {
        this.Timestamp = DateTime.UtcNow;
        this.Level = loggingLevel;
        this.Text = text;
        this.Machine = machineName;
        // TraceId is null when no Activity is current on this thread or async flow.
        this.TraceId = Activity.Current?.TraceId.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="machineName">Name of the machine.</param>
    /// <param name="memberName">Name of the calling member.</param>
    public LogEntry(string loggingLevel, string text, string machineName, string memberName)
    {
        this.Timestamp = DateTime.UtcNow;
        this.Level = loggingLevel;
        this.Text = text;
        this.Machine = machineName;
        this.Member = memberName;
        this.TraceId = Activity.Current?.TraceId.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="machineName">Name of the machine.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the calling member.</param>
    public LogEntry(string loggingLevel, string text, string machineName, string correlationId, string memberName)
    {
        this.Timestamp = DateTime.UtcNow;
        this.Level = loggingLevel;
        this.Text = text;
        this.Machine = machineName;

        // Null or empty member and correlation ids leave the properties null rather than empty, so
        // serializers can drop them.
        if (!string.IsNullOrEmpty(memberName))
        {
            this.Member = memberName;
        }

        if (!string.IsNullOrEmpty(correlationId))
        {
            this.CorrelationId = correlationId;
        }

        this.TraceId = Activity.Current?.TraceId.ToString();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="logInnerExceptions">Whether to also log inner exceptions.</param>
    /// <param name="machineName">Name of the machine.</param>
    public LogEntry(string loggingLevel, Exception exception, bool logInnerExceptions, string machineName)
        : this(loggingLevel, LogEntry.GenerateExceptionString(exception, logInnerExceptions), machineName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="logInnerExceptions">Whether to also log inner exceptions.</param>
    /// <param name="machineName">Name of the machine.</param>
    /// <param name="memberName">Name of the calling member.</param>
    public LogEntry(string loggingLevel, Exception exception, bool logInnerExceptions, string machineName, string memberName)
        : this(loggingLevel, LogEntry.GenerateExceptionString(exception, logInnerExceptions), machineName, memberName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogEntry"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="logInnerExceptions">Whether to also log inner exceptions.</param>
    /// <param name="machineName">Name of the machine.</param>
    /// <param name="correlationId">The correlation identifier.</param>
    /// <param name="memberName">Name of the calling member.</param>
    public LogEntry(string loggingLevel, Exception exception, bool logInnerExceptions, string machineName, string correlationId, string memberName)
        : this(loggingLevel, LogEntry.GenerateExceptionString(exception, logInnerExceptions), machineName, correlationId, memberName)
    {
    }

    /// <summary>
    /// Gets or sets the timestamp.
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    public string Level { get; set; }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the correlation identifier.
    /// </summary>
    public string CorrelationId { get; set; }

    /// <summary>
    /// Gets or sets the trace identifier.
    /// </summary>
    public string TraceId { get; set; }

    /// <summary>
    /// Gets or sets the machine.
    /// </summary>
    public string Machine { get; set; }

    /// <summary>
    /// Gets or sets the remote service.
    /// </summary>
    public string RemoteSvc { get; set; }

    /// <summary>
    /// Gets or sets the name of the application.
    /// </summary>
    public string AppName { get; set; }

    /// <summary>
    /// Gets or sets the team.
    /// </summary>
    public string Team { get; set; }

    /// <summary>
    /// Gets or sets the environment.
    /// </summary>
    public string Env { get; set; }

    /// <summary>
    /// Gets or sets the member.
    /// </summary>
    public string Member { get; set; }

    /// <summary>
    /// Gets or sets the other data.
    /// </summary>
    public Dictionary<string, string> OtherData { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// Determines whether the other data should be serialized.
    /// </summary>
    public bool ShouldSerializeOtherData()
    {
        // Null-conditional keeps this false when OtherData has been set to null, so an empty or
        // missing dictionary is not written out.
        return this.OtherData?.Count > 0;
    }

    /// <summary>
    /// Gets a value indicating whether the log entry refers to an exception.
    /// </summary>
    public bool IsException => this.Text != null && this.Text.StartsWith(LogEntry.ExceptionLogEntryPrefix, StringComparison.Ordinal);

    /// <summary>
    /// Determines whether the property should be serialized.
    /// </summary>
    /// <returns>Always returns false. This is on purpose.</returns>
    public bool ShouldSerializeIsException()
    {
        // IsException is derived from Text, so writing it would only duplicate information already
        // carried by the prefix.
        return false;
    }

    /// <summary>
    /// Generates an exception string from an exception.
    /// </summary>
    /// <param name="exception">The exception being used.</param>
    /// <param name="includeInnerExceptions">If set to <c>true</c> inner exceptions will be included.</param>
    /// <param name="logText">Existing logging text. This is mostly used for recursion.</param>
    /// <returns>A string containing the exception text.</returns>
    private static string GenerateExceptionString(Exception exception, bool includeInnerExceptions, StringBuilder logText = null)
    {
        // Callers pass no builder; a supplied one is appended to, so its existing text is kept
        // ahead of the exception text.
        if (logText == null)
        {
            logText = new StringBuilder();
        }

        // Walks the inner exception chain iteratively, so deep nesting cannot overflow the stack;
        // a null exception throws on the first Message access.
        while (true)
        {
            // Each exception in the chain gets its own prefix, so a chain of three yields three
            // "EXCEPTION!" blocks and IsException still holds on the first.
            logText.Append(LogEntry.ExceptionLogEntryPrefix);
            logText.Append(" ");
            logText.Append(exception.Message);
            logText.Append("\r\n\tException Type: ");
            logText.Append(exception.GetType().FullName);
            // Exceptions that were never thrown have no stack trace, so the section is omitted
            // instead of printing an empty label.
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                logText.Append("\r\n\tStack trace ");
                logText.Append(exception.StackTrace);
            }

            logText.Append("\r\n");

            // Without inner exceptions only the outermost exception is written.
            if (!includeInnerExceptions || exception.InnerException == null)
            {
                break;
            }

            exception = exception.InnerException;
        }

        return logText.ToString();
    }
}
