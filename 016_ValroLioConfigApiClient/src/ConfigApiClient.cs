/*
 * Builds the client's one repository for the configuration-settings API, either from an explicit
 * URL and application name or from injected options and an IHttpClientFactory. Both constructors
 * pass into RegisterRepository, which checks the inputs, trims the URL and sets ConfigSettings.
 */
using ValroLio.Config.Api.Client.Interfaces;
using ValroLio.Config.Api.Client.Repositories;
using ValroLio.Config.Configuration;
using ValroLio.Core.Configuration;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization.JsonText;
using System;
using System.Net.Http;

namespace ValroLio.Config.Api.Client
{
    public class ConfigApiClient : IConfigApiClient
    {
        /// <summary>
        /// Name passed to IHttpClientFactory.CreateClient, so client settings registered under this
        /// name apply to the repository's requests.
        /// </summary>
        public const string HttpClientName = "SollazoClient";

        /// <summary>
        /// No factory is passed, so this path uses no injected HttpClient, NoRetryStrategy(true)
        /// and the zero TimeSpan default timeout.
        /// </summary>
        public ConfigApiClient(string configUrl, string applicationName)
        {
            RegisterRepository(configUrl, applicationName);
        }

        /// <summary>
        /// Factory path: the server URL comes from ConfigManagerOptions.ServiceUrl; retry strategy and timeout come from the
        /// options' ApiConfig.
        /// </summary>
        public ConfigApiClient(IHttpClientFactory factory, AppOptions options, ConfigManagerOptions managerOptions)
        {
            RegisterRepository(managerOptions.ServiceUrl, 
                options.ApplicationName, 
                factory, 
                options.ApiConfig.RetryStrategy, 
                options.ApiConfig.Timeout);
        }

        public IConfigSettingsRepository ConfigSettings { get; private set; }

        /// <summary>
        /// The null and zero defaults are what the string constructor relies on; an empty or
        /// whitespace URL or name throws before any repository exists.
        /// </summary>
        private void RegisterRepository(string serverUrl, string applicationName, 
            IHttpClientFactory factory = null, Func<RetryStrategy> retryFactory = null, TimeSpan timeout = new TimeSpan())
        {
            if (String.IsNullOrWhiteSpace(serverUrl))
                throw new ArgumentNullException($"'{nameof(serverUrl)}' has to be set ");

            if (String.IsNullOrWhiteSpace(applicationName))
                throw new ArgumentNullException($"'{nameof(applicationName)}' has to be set");

            // Trailing slashes are removed so the repository gets a bare base, e.g. "/api//"
            // becomes "/api"; the route prefix is fixed to config-settings here.
            if(factory is null)
                ConfigSettings = new ConfigSettingsRepository(
                    applicationName, 
                    serverUrl.TrimEnd('/'),
                    "config-settings",
                    new JsonTextSerializer(false, true),
                    retryFactory ?? (() => new NoRetryStrategy(true)),
                    timeout);

            if (factory is not null)
            {
                // The factory branch differs only in handing this named HttpClient to the
                // repository; retry and timeout still come from the caller or the same defaults.
                var httpClient = factory.CreateClient(HttpClientName);
                ConfigSettings = new ConfigSettingsRepository(
                    applicationName,
                    serverUrl.TrimEnd('/'),
                    "config-settings",
                    new JsonTextSerializer(false, true),
                    retryFactory ?? (() => new NoRetryStrategy(true)),
                    timeout,
                    httpClient);
            }
        }
    }
}
