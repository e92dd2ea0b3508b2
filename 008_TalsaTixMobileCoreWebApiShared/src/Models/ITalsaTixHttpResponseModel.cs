using System;
using System.Diagnostics.CodeAnalysis;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    /// <summary>
    /// Response model with the service's own status fields alongside the HTTP status fields; T is
    /// restricted to reference types.
    /// </summary>
    public interface ITalsaTixHttpResponseModel<T> where T : class
    {
        /// <summary>
        /// The http request correlation id
        /// </summary>
        long CorrelationId { get; set; }
        /// <summary>
        /// The http request status code
        /// </summary>
        int HttpCode { get; set; }
        /// <summary>
        /// The http request response message
        /// </summary>
        string HttpMessage { get; set; }
        /// <summary>
        /// The http request web method
        /// </summary>
        string HttpMethod { get; set; }
        /// <summary>
        /// The TalsaTix web service status code
        /// </summary>
        int TalsaTixCode { get; set; }
        /// <summary>
        /// The TalsaTix web service status message
        /// </summary>
        string TalsaTixMessage { get; set; }
        /// <summary>
        /// The flag indicates if the http request was successful or not
        /// </summary>
        bool IsSuccessful { get; set; }
        /// <summary>
        /// The http request response time
        /// </summary>
        string Time { get; set; }
        /// <summary>
        /// The http request response typed data
        /// </summary>
        T Data { get; set; }
        /// <summary>
        /// The session token
        /// </summary>
        string SessionToken { get; set; }
        /// <summary>
        /// The optional service exception message
        /// </summary>
        string Exception { get; set; }
        /// <summary>
        /// The optional service trace message
        /// </summary>
        string Trace { get; set; }

        /// <summary>
        /// Read-only, with no setter, so implementers derive it instead of it being assigned; it
        /// exposes the payload as a boolean for calls whose result is a single true or false value.
        /// </summary>
        bool BooleanData { get; }

    }
}
