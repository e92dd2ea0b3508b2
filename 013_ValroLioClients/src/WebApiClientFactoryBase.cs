/*
 * Caches API clients and repositories per data centre, keyed by the TargetDataCentre header or tdc
 * query value of the current request. GetClient and GetClientRepository look in the cache first.
 * On a miss they call the subclass's InitialiseClient, which must fill Clients and Repositories
 * for the current data centre, then read the cache again. Subclasses use the protected config,
 * retry factory, timeout and application name to build those clients.
 */
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Shared.Dto;
using TalsaTix.Core.Retries;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ValroLio.Clients.Interfaces;
using Microsoft.Extensions.Options;
namespace ValroLio.Clients
{
    public abstract class WebApiClientFactoryBase : IClientFactory
    {
        public WebApiClientFactoryBase(IHttpContextAccessor contextAccessor, IOptions<InternalServiceCollection> config, string applicationName, Func<RetryStrategy> retryFactory = null, TimeSpan timeout = default)
        {
            _config = config.Value;
            _contextAccessor = contextAccessor;
            // Without a supplied factory, retries come from a NoRetryStrategy built with true; an
            // unset timeout is TimeSpan.Zero.
            _retryFactory = retryFactory ?? DefaultRetryFactory;
            _applicationName = applicationName;
            _timeout = timeout;
            _clients = new ConcurrentDictionary<string, object>();
            _repositories = new ConcurrentDictionary<string, Dictionary<Type, object>>();
            _applicationName = applicationName;
        }
        public T GetClient<T>()
        {
            // The lookup ignores T: each data centre holds one client, and casting it to a
            // different type throws InvalidCastException.
            Clients.TryGetValue(TargetDataCentreHeaderValue, out var client);
            if (client != null)
                return (T)client;
            // Concurrent misses for the same data centre can each run InitialiseClient.
            InitialiseClient();
            var result = Clients.GetValueOrDefault(TargetDataCentreHeaderValue);
            // Still missing after initialisation means the subclass supplies no client for this
            // data centre.
            if (result is null)
                throw new NotImplementedException();
            return (T)result;
        }
        public T GetClientRepository<T>()
        {
            Repositories.TryGetValue(TargetDataCentreHeaderValue, out var tenantClient);
            // Once the data centre has an entry, a missing type throws at once without calling
            // InitialiseClient again.
            if (tenantClient != null)
            {
                object repositoryclient = tenantClient.GetValueOrDefault(typeof(T));
                if (repositoryclient is null)
                    throw new NotImplementedException();
                return (T)repositoryclient;
            }
            InitialiseClient();
            // The indexer throws KeyNotFoundException if InitialiseClient added no entry for this
            // data centre.
            var result = Repositories[TargetDataCentreHeaderValue].GetValueOrDefault(typeof(T));
            if (result is null)
                throw new NotImplementedException();
            return (T)result;
        }
        protected string GetClientApiUrl(string serviceType)
        {
            // Resolves the URL for the current request's data centre, for subclasses building
            // clients.
            return Config.GetServiceUrl(TargetDataCentreHeaderValue, serviceType);
        }
        protected abstract void InitialiseClient();
        private RetryStrategy DefaultRetryFactory()
        {
            return new NoRetryStrategy(true);
        }
        protected string TargetDataCentreHeaderValue
        {
            get
            {
                // Re-read from the current request on every call; the header beats the tdc query
                // value, and with neither an ArgumentNullException is thrown.
                if (string.IsNullOrEmpty(ContextAccessor.HttpContext.Request.Headers[TargetDcHeaderName]))
                {
                    if (ContextAccessor.HttpContext.Request.Query.TryGetValue(TargetDcParameterName, out var routingDataCenter)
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
                    return ContextAccessor.HttpContext.Request.Headers[TargetDcHeaderName].ToString();
            }
        }
        private const string TargetDcHeaderName = "TargetDataCentre";
        private const string TargetDcParameterName = "tdc";
        private readonly string _applicationName;
        private readonly ConcurrentDictionary<string, object> _clients;
        private readonly InternalServiceCollection _config;
        private readonly IHttpContextAccessor _contextAccessor;
        private readonly ConcurrentDictionary<string, Dictionary<Type, object>> _repositories;
        private readonly Func<RetryStrategy> _retryFactory;
        private readonly TimeSpan _timeout;
        protected string ApplicationName => _applicationName;
        protected ConcurrentDictionary<string, object> Clients
                    => _clients;
        protected InternalServiceCollection Config => _config;
        protected IHttpContextAccessor ContextAccessor => _contextAccessor;
        protected ConcurrentDictionary<string, Dictionary<Type, object>> Repositories => _repositories;
        protected Func<RetryStrategy> RetryFactory => _retryFactory;
        protected TimeSpan Timeout => _timeout;
    }
}
