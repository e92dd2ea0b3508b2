/*
 * Exception constructed with status 403. The base constructors set 500, and Initialised then
 * overwrites it in every constructor.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public sealed class TalsaTixMobileForbiddenException : TalsaTixMobileBaseException
    {
        public TalsaTixMobileForbiddenException(string message)
            : base(message)
        {
            Initialised();
        }

        public TalsaTixMobileForbiddenException(string message, Exception inner)
            : base(message, inner)
        {
            Initialised();
        }

        /// <summary>
        /// The string becomes the message of a new inner Exception; a null string gives no inner
        /// exception.
        /// </summary>
        public TalsaTixMobileForbiddenException(string message, string exception)
            : this(message, exception != null ? new Exception(exception) : null)
        {
            Initialised();
        }

        /// <summary>
        /// This runs after the base constructor, so 403 replaces 500.
        /// </summary>
        private void Initialised()
        {
            StatusCode = 403;
        }
    }

}
