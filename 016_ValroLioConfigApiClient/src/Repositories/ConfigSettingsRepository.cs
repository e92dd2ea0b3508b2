/*
 * Calls the configuration-settings REST endpoints with GET requests. Each method joins ApiUrl,
 * RoutePrefix and an endpoint path into one route, then hands HttpRetries a factory that builds
 * the request and awaits the deserialized result. The two constructors differ only in whether an
 * HttpClient reaches RestRepositoryBase, and both record the application name with SetServiceName.
 */
using ValroLio.Config.Api.Client.Interfaces;
using ValroLio.Config.Api.Shared.Dto;
using ValroLio.Config.Api.Shared.Extensions;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValroLio.Config.Api.Client.Repositories
{
    internal sealed class ConfigSettingsRepository : RestRepositoryBase, IConfigSettingsRepository
    {
        public ConfigSettingsRepository(
            string applicationName, 
            string serverApiUrl, 
            string routePrefix, 
            ISerializer serializer, 
            Func<RetryStrategy> retryFactory,
            TimeSpan timeout) 
            : base(routePrefix, serverApiUrl, serializer, retryFactory, timeout)
        {
            SetServiceName(applicationName);
        }

        public ConfigSettingsRepository(
            string applicationName,
            string serverApiUrl,
            string routePrefix,
            ISerializer serializer,
            Func<RetryStrategy> retryFactory,
            TimeSpan timeout,
            HttpClient client)
            : base(routePrefix, serverApiUrl, serializer, retryFactory, timeout, client)
        {
            SetServiceName(applicationName);
        }

        public async Task<SollazoServicesCollection> GetSollazoServicesAsync()
        {
            // string.Join puts one slash between parts, so "/api", "config-settings" and the
            // endpoint path give "/api/config-settings/" followed by that path.
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("sollazo-services", new Dictionary<string, string>()));

            // A lambda rather than one request lets HttpRetries build a fresh message per attempt;
            // ConfigureAwait(false) skips the captured context, which matters because
            // BuilderExtensions waits on these tasks with .Result.
            return await HttpRetries.GetAsync<SollazoServicesCollection>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        public async Task<SollazoAppConfigurations> GetSollazoServicesByEnvironmentAsync(string environmentName)
        {
            // The placeholder name and the caller's value go to RouteBuilder; the route is
            // computed once, outside the lambda, so every attempt hits the same address.
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("sollazo-services/{environmentName}", "environmentName", environmentName));

            return await HttpRetries.GetAsync<SollazoAppConfigurations>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }
        public async Task<string[]> GetAvailableDataCentersAsync()
        {
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("available-datacenters", new Dictionary<string, string>()));

            return await HttpRetries.GetAsync<string[]>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        public async Task<string[]> GetAvailableEnvironmentsAsync()
        {
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("available-environments", new Dictionary<string, string>()));

            return await HttpRetries.GetAsync<string[]>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// RegisterDataCentreLayerServiceOptions blocks on this call when its options are first
        /// resolved.
        /// </summary>
        public async Task<InternalServiceCollection> GetInternalServicesAsync()
        {
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("internal-services", new Dictionary<string, string>()));

            return await HttpRetries.GetAsync<InternalServiceCollection>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The template key here is dataCentre, not the parameter name, so the second argument must
        /// match the placeholder text.
        /// </summary>
        public async Task<System.Collections.Generic.List<ServiceConfig>> GetInternalServicesByDataCentreAsync(string dataCentreName)
        {
            var route = string.Join("/",
                ApiUrl,
                RoutePrefix,
                RouteBuilder.SetQueryParameters("internal-services/{dataCentre}", "dataCentre", dataCentreName));

            return await HttpRetries.GetAsync<System.Collections.Generic.List<ServiceConfig>>(() => NewGetRequest(route))
                .ConfigureAwait(false);
        }
    }
}
