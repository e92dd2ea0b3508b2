/*
 * Describes a mobile HTTP response that carries the HTTP status and a separate TalsaTix service
 * status, plus typed payload data, timing, caching, diagnostic messages and a session token.
 */
using System.Net;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public interface ISynchHttpMobileResponse<T> where T : class
    {
        int HttpStatusCode { get; set; }
        string HttpPathName { get; set; }
        int TalsaTixStatusCode { get; set; }
        string TalsaTixStatusMessage { get; set; }
        /// <summary>
        /// Has no setter, so callers cannot assign it and each implementation supplies its own
        /// value.
        /// </summary>
        bool IsSuccessful { get; }
        string ExecutionTime { get; set; }
        bool IsCached { get; set; }
        T ResponseData { get; set; }
        string ExceptionMessage { get; set; }
        string TraceMessage { get; set; }
        string SessionToken { get; set; }

        /// <summary>
        /// Builds a response around a payload of another reference type, TT.
        /// </summary>
        ISynchHttpMobileResponse<TT> Response<TT>(TT responseData, string executionTime) where TT : class;
    }
}
