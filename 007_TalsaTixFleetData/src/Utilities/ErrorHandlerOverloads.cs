using System;

namespace TalsaTix.Fleet.Utilities
{
    public static partial class ErrorHandler
    {
        /// <summary>
        /// An error with no title of its own: the exception's message stands as the title.
        /// </summary>
        public static void HandleError(this Exception exception, bool showError = false)
            => HandleError(exception.Message, exception, exception.TargetSite?.DeclaringType?.Name, exception.TargetSite?.Name, showError);
    }
}
