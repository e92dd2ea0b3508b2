/*
 * Exception constructed with status 401. Initialised overwrites the base default of 500 after the
 * base constructor runs.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public sealed class TalsaTixMobileUnauthorizedException : TalsaTixMobileBaseException
    {
        public TalsaTixMobileUnauthorizedException(string message)
            : base(message)
        {
            Initialised();
        }

        public TalsaTixMobileUnauthorizedException(string message, Exception inner)
            : base(message, inner)
        {
            Initialised();
        }

        /// <summary>
        /// The string is wrapped as the message of a new inner Exception; null means no inner
        /// exception.
        /// </summary>
        public TalsaTixMobileUnauthorizedException(string message, string exception)
            : this(message, exception != null ? new Exception(exception) : null)
        {
            Initialised();
        }

        /// <summary>
        /// This must run after the base constructor, otherwise 500 would remain.
        /// </summary>
        private void Initialised()
        {
            StatusCode = 401;
        }
    }
}
