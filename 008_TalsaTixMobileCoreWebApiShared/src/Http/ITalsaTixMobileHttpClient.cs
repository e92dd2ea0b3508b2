/*
 * Contract for the HTTP client beneath the mobile web API clients: a target url and correlation
 * id, access to an HttpClient, plain GET helpers and the SubmitWebRequestAsync family that returns
 * ITalsaTixHttpMobileResponse. The four SubmitWebRequestAsync overloads differ in two ways: the
 * request goes either as a string dictionary or as a DtoRequestBase, and each form has a variant
 * with an explicit timeout. TalsaTixCoreApiExternalServicesClient uses the DtoRequestBase form
 * without a timeout.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public interface ITalsaTixMobileHttpClient : IDisposable
    {
        string InstanceUrl { get; set; }
        long CorrelationId { get; set; }

        HttpClient GetHttpClient(double timeout = 0);

        Task<TOut> GetStringAsync<TOut>(string requestUrl) where TOut : class;

        Task<TOut> GetAsync<TOut>(string requestUrl) where TOut : class;

        Task<(int, string)> PostTalsatixIdentityForgotPasswordAsync(string requestUrl, object body);

        /// <summary>
        /// The optional TOut argument lets C# infer the result type from a value instead of stating
        /// it.
        /// </summary>
        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(
            WebRouteDefinition webRoute,
            ITalsaTixMobileWebApiParameters sessionParameters,
            System.Collections.Generic.IDictionary<string, string> parameters, bool requiresValidOrg = false,
            TOut t = null) where TOut : class;

        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(
            WebRouteDefinition webRoute,
            ITalsaTixMobileWebApiParameters sessionParameters,
            System.Collections.Generic.IDictionary<string, string> parameters, double timeoutPeriod,
            bool requiresValidOrg = false,
            TOut t = null) where TOut : class;

        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(
            WebRouteDefinition webRoute,
            DtoRequestBase reqData,
            ITalsaTixMobileWebApiParameters sessionParameters, 
            bool requiresValidOrg = false,
            TOut t = null) where TOut : class;

        Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(
            WebRouteDefinition webRoute,
            DtoRequestBase reqData,
            ITalsaTixMobileWebApiParameters sessionParameters, 
            double timeoutPeriod, bool requiresValidOrg = false,
            TOut t = null) where TOut : class;
    }
}
