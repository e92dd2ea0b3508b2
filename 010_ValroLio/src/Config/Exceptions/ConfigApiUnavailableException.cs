/*
 * Exception raised when the config API cannot be reached, offering the usual three constructors
 * plus a helper that throws it.
 */
using System;

namespace ValroLio.Config.Exceptions;

public class ConfigApiUnavailableException : Exception
{
    private const string UnavailableMessage = "Config Api Temporarily Unavailable";
    public ConfigApiUnavailableException() { }

    public ConfigApiUnavailableException(string message) : base(message) { }

    public ConfigApiUnavailableException(string message, Exception ex) : base(message, ex) { }

    /// <summary>
    /// Throws unconditionally, always with the fixed message, wrapping the given exception as
    /// inner; that inner may be null.
    /// </summary>
    public static void ThrowIfUnavailable(Exception? ex = null)
    {
        throw new ConfigApiUnavailableException(UnavailableMessage, ex);
    }
}
