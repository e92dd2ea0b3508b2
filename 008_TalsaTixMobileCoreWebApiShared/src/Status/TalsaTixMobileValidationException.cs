/*
 * Exception constructed with status 400, set by Initialised after the base constructor's default
 * of 500.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public sealed class TalsaTixMobileValidationException : TalsaTixMobileBaseException
    {
        public TalsaTixMobileValidationException(string message)
            : base(message)
        {
            Initialised();
        }

        public TalsaTixMobileValidationException(string message, Exception inner)
            : base(message, inner)
        {
            Initialised();
        }

        /// <summary>
        /// A non-null string becomes the message of a new inner Exception; a null string leaves the
        /// inner exception null.
        /// </summary>
        public TalsaTixMobileValidationException(string message, string exception)
            : this(message, exception != null ? new Exception(exception) : null)
        {
            Initialised();
        }

        /// <summary>
        /// This overwrites the 500 that the base constructor set.
        /// </summary>
        private void Initialised()
        {
            StatusCode = 400;
        }
    }
}
