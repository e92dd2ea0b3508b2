namespace TalsaTix.Core.Logging;

using System;
using System.Globalization;
using System.Runtime.CompilerServices;

/// <summary>
/// Logs the timed operation.
/// </summary>
public sealed class LogTimedOperation : IDisposable
{
    /// <summary>
    /// The start ticks.
    /// </summary>
    private readonly long _startTicks;

    /// <summary>
    /// The logging level.
    /// </summary>
    private readonly string _loggingLevel;

    /// <summary>
    /// The member name.
    /// </summary>
    private readonly string _memberName;

    /// <summary>
    /// The format.
    /// </summary>
    private readonly string _format;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogTimedOperation"/> class.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="memberName">The member name.</param>
    /// <param name="format">The format.</param>
    public LogTimedOperation(string loggingLevel = LoggingLevel.Debug, [CallerMemberName] string memberName = "", string format = "{0} in {1} ms")
    {
        this._startTicks = StopwatchSlim.GetStartTicks();
        this._loggingLevel = loggingLevel;
        this._memberName = memberName;
        this._format = format;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or
    /// resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // Elapsed time runs from construction to disposal, so a using block times exactly its
        // body.
        var elapsed = StopwatchSlim.GetElapsedMilliseconds(this._startTicks);
        // The timed member is passed in place of Logger's caller member name.
        Logger.Log(this._loggingLevel, string.Format(this._format, this._memberName, elapsed.ToString(CultureInfo.InvariantCulture)), this._memberName);
    }
}
