using System;
using System.Diagnostics;
using MvvmCross;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;

namespace TalsaTix.Fleet.Utilities
{
    public static partial class ErrorHandler
    {
        /// <summary>
        /// Logs a handled error with its title and where it happened; showError also shows the title to the user.
        /// </summary>
        public static void HandleError(string title, Exception exception, string className, string methodName, bool showError = false)
        {
            Trace.TraceError("{0} [{1}.{2}]: {3}", title, className, methodName, exception);
            if (showError) Mvx.Resolve<IUserInteraction>().ToastErrorAlert(title);
        }
    }
}
