/*
 * Abstract root of the mobile exceptions, adding a settable integer StatusCode that defaults to
 * 500. Every constructor resets it to 500 through Initialise, and the constructors that take a
 * status then overwrite it.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public abstract class TalsaTixMobileBaseException : Exception
    {
        protected TalsaTixMobileBaseException()
        {
            Initialise();
        }

        protected TalsaTixMobileBaseException(string message)
            : base(message)
        {
            Initialise();
        }

        protected TalsaTixMobileBaseException(int statusCode)
        {
            // Initialise must run before the assignment, or the given code would be replaced by
            // 500.
            Initialise();
            StatusCode = statusCode;
        }

        /// <summary>
        /// this(message) already initialises, and the status is assigned last so that it wins.
        /// </summary>
        protected TalsaTixMobileBaseException(int statusCode, string message)
            : this(message)
        {
            Initialise();
            StatusCode = statusCode;
        }

        protected TalsaTixMobileBaseException(string message, Exception inner)
            : base(message, inner)
        {
            Initialise();
        }

        protected TalsaTixMobileBaseException(int statusCode, string message, Exception inner)
            : this(message, inner)
        {
            Initialise();
            StatusCode = statusCode;
        }

        private void Initialise()
        {
            StatusCode = 500;
        }

        public int StatusCode { get; set; }
    }

}
