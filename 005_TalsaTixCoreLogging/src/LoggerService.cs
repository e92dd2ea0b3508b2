namespace TalsaTix.Core.Logging;

using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Wrapper service around static loggers
/// </summary>
public class LoggerService : ILoggerService
{
    /// <summary>
    /// Use fully qualified name within logging
    /// </summary>
    private bool _useFullMemberName;

    /// <summary>
    /// Initializes a new instance of the <see cref="LoggerService" /> class.
    /// </summary>
    /// <param name="useFullMemberName">if set to <c>true</c> [use alt member name].</param>
    public LoggerService(bool useFullMemberName = false)
    {
        _useFullMemberName = useFullMemberName;
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="text">The text.</param>
    /// <param name="memberName">Name of the member.</param>
    public void Log(string loggingLevel, string text, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
    {
        // The resolved name is passed by name as the memberName argument; the correlation id
        // comes from the trace activity id.
        Logger.Log(loggingLevel, text, memberName: GetMemberName(memberName, filePath));
    }

    /// <summary>
    /// Logs the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <param name="exception">The exception.</param>
    /// <param name="memberName">Name of the member.</param>
    public void Log(string loggingLevel, Exception exception, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
    {
        // Inner exceptions are always included, and the resolved name arrives as the memberName
        // argument of the exception overload.
        Logger.Log(loggingLevel, exception, true, GetMemberName(memberName, filePath));
    }

    /// <summary>
    /// Gets fully qualified method name
    /// </summary>
    /// <param name="memberName">Name of the member.</param>
    /// <param name="filePath">Path of the calling source file.</param>
    /// <returns>The member name, prefixed with the file name when full member names are used.</returns>
    internal string GetMemberName(string memberName, string filePath)
    {
        // With full names off, the compiler-supplied member name is used unchanged.
        if (!_useFullMemberName)
        {
            return memberName;
        }
        else
        {
            // Get the class name from the file path
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            // Return the file/class name and member name
            return fileName + "." + memberName;
        }
    }
}
