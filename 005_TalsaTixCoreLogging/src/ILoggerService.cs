namespace TalsaTix.Core.Logging;

using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Wrapper service around static loggers
/// </summary>
public interface ILoggerService
{
    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    void Log(string loggingLevel, string text, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "");

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception.</param>
    /// <param name="memberName">Name of the member.</param>
    void Log(string loggingLevel, Exception exception, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "");
}
