namespace TalsaTix.Core.Logging;

/// <summary>
/// The various logging levels.
/// </summary>
/// <remarks>
/// Extending this class allows for adding logging levels.
/// </remarks>
public static class LoggingLevel
{
    /// <summary>
    /// Levels are compared as plain strings with ordinal equality, so the exact spelling and casing
    /// must match what loggers are configured with.
    /// </summary>
    public const string Debug = "Debug";
    public const string Information = "Information";
    public const string Warning = "Warning";
    public const string Exception = "Exception";
    public const string Production = "Production";
}
