/*
 * Defines a disposable client that submits requests to web routes relative to a settable instance
 * URL and returns typed TalsaTix responses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public interface ISynchServiceHttpClient : IDisposable
    {
        string InstanceUrl { get; set; }
        /// <summary>
        /// Exposes the underlying HttpClient that is used for the requests.
        /// </summary>
        HttpClient HttpClientInstance { get; }
        /// <summary>
        /// Overload for a request with no body: parameters must be passed, and isSyncResultFormat
        /// defaults to true.
        /// </summary>
        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(
            WebRouteDefinition webRoute, IDictionary<string, string> parameters, bool isSyncResultFormat = true) where TOut : class;
        /// <summary>
        /// Overload that sends reqData of type TIn; parameters may be left null.
        /// </summary>
        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TIn, TOut>(WebRouteDefinition webRoute,
            TIn reqData, IDictionary<string, string> parameters = null, bool isSyncResultFormat = true) where TIn : class where TOut : class;
    }
}
