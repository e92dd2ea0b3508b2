/*
 * Turns a configuration failure into a more specific exception where it can. Every path throws, so
 * HandleException never returns normally.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.ExceptionServices;

namespace ValroLio.Config.Exceptions;

public static class ConfigExceptionManager
{
    public static void HandleException(string environment, bool configValid, Exception ex)
    {
        // Captured first so each plain rethrow below keeps the original stack trace.
        ExceptionDispatchInfo di = ExceptionDispatchInfo.Capture(ex);
        if (ex is InvalidDataException)
        {
            ConfigInvalidException.ThrowIfInvalid(environment, ex);
        }

        if (ex.InnerException == null)
        {
            di.Throw();
        }

        // An inner WebException is escalated only when the current config is not valid; otherwise
        // the original exception is rethrown.
        if (ex.InnerException is WebException)
        {
            if (!configValid)
            {
                ConfigApiUnavailableException.ThrowIfUnavailable(ex);
            }
        }

        di.Throw();
    }
}
