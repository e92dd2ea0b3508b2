/*
 * General API exception that stores an HttpStatusCode as its integer StatusCode. Constructors that
 * take no status keep the base default of 500.
 */
using System;
using System.Net;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public class TalsaTixMobileApiException : TalsaTixMobileBaseException
    {
        public TalsaTixMobileApiException()
        {
        }

        /// <summary>
        /// The enum name becomes the message: HttpStatusCode.NotFound gives StatusCode 404 and the
        /// message "NotFound".
        /// </summary>
        public TalsaTixMobileApiException(HttpStatusCode statusCode)
            :
                base((int)statusCode, statusCode.ToString())
        {
        }

        public TalsaTixMobileApiException(HttpStatusCode statusCode, string message)
            :
                base((int)statusCode, message)
        {
        }

        /// <summary>
        /// There is no status argument, so StatusCode stays 500.
        /// </summary>
        public TalsaTixMobileApiException(string message, Exception innerException)
            :
                base(message, innerException)
        {
        }

        public TalsaTixMobileApiException(HttpStatusCode statusCode, string message, Exception innerException)
            :
                base((int)statusCode, message, innerException)
        {
        }

    }
}
