/*
 * Builds an instance of T whose constructor takes a service URL first. That URL comes from
 * configuration, chosen by the caller's data centre and the service type fixed at construction.
 * The data centre is read from the current HTTP request, so CreateInstance works only while a
 * request is in progress.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using System;
namespace ValroLio.Clients
{
    public class InternalApiInstanceCreator<T>
    {
        private readonly IHttpContextAccessor _contextAccessor;
        private readonly ValroLio.Config.Api.Shared.Dto.InternalServiceCollection _config;
        private readonly string _serviceType;
        public InternalApiInstanceCreator(IHttpContextAccessor contextAccessor, IOptions<ValroLio.Config.Api.Shared.Dto.InternalServiceCollection> config, string serviceType)
        {
            this._contextAccessor = contextAccessor;
            this._config = config.Value;
            this._serviceType = serviceType;
        }
        public T CreateInstance(params object[] args)
        {
            var parameter = GetClientApiUrl();
            object[] finalParameters = AddObjectAtFirstPosition(args, parameter);
            // Activator picks the constructor of T that matches the final argument list; args (a,
            // b) become (url, a, b), and with no matching constructor it throws
            // MissingMethodException.
            return (T)Activator.CreateInstance(typeof(T), finalParameters);
        }
        private static object[] AddObjectAtFirstPosition(object[] originalArray, object newObject)
        {
            // Empty args yields a one-element array holding just the URL.
            object[] newArray = new object[originalArray.Length + 1];
            newArray[0] = newObject;
            Array.Copy(originalArray, 0, newArray, 1, originalArray.Length);
            return newArray;
        }
        protected string TargetDataCentreHeaderValue
        {
            get
            {
                // The header wins over the tdc query parameter; when neither is non-empty, an
                // ArgumentNullException aborts creation.
                if (string.IsNullOrEmpty(_contextAccessor.HttpContext.Request.Headers[TargetDcHeaderName]))
                {
                    if (_contextAccessor.HttpContext.Request.Query.TryGetValue(TargetDcParameterName, out var routingDataCenter)
                        && !string.IsNullOrEmpty(routingDataCenter.ToString()))
                    {
                        return routingDataCenter.ToString();
                    }
                    else
                    {
                        throw new ArgumentNullException("Routing header value not specified");
                    }
                }
                else
                    return _contextAccessor.HttpContext.Request.Headers[TargetDcHeaderName].ToString();
            }
        }
        private string GetClientApiUrl()
        {
            return _config.GetServiceUrl(TargetDataCentreHeaderValue, _serviceType);
        }
        private const string TargetDcHeaderName = "TargetDataCentre";
        private const string TargetDcParameterName = "tdc";
    }
}
