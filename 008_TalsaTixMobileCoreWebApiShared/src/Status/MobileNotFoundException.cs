/*
 * Exception whose status code is 404. The base constructor first sets its default of 500, and
 * Initialised then overwrites it.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    /// <summary>
    /// Every constructor sets StatusCode to 404, so ExceptionType reports MethodNotFound.
    /// </summary>
    public sealed class MobileNotFoundException : TalsaTixMobileBaseException
    {
        public MobileNotFoundException(string message)
            : base(message)
        {
            Initialised();
        }

        public MobileNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
            Initialised();
        }

        /// <summary>
        /// This runs in each constructor body, after the base constructor has finished, so the 404
        /// replaces the base's 500.
        /// </summary>
        private void Initialised()
        {
            StatusCode = 404;
        }

    }
}
