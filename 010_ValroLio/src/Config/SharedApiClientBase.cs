/*
 * Base for API clients that build HTTP access from the shared app options and register their
 * repositories once a config update reports success. The options, HTTP client and retry helper are
 * read afresh on each access, so they follow the current global config.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Core.Configuration;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization;

namespace ValroLio.Config
{
    public abstract class SharedApiClientBase : ISharedApiClient
    {
        protected SharedApiClientBase(ILoggerFactory logger, IHttpClientFactory client, IGlobalConfig config)
        {
            _logger = logger;
            _httpClient = client;
            _configManager = config;
        }

        protected abstract void RegisterRepositories();

        protected AppOptions Options => _configManager.Options;
        /// <summary>
        /// Each access asks the factory for a new named client.
        /// </summary>
        protected HttpClient HttpClient => _httpClient.CreateClient(Constants.ConfigConstants.HttpClientName);
        
        /// <summary>
        /// Each access builds a new helper from a fresh client plus the serializer and retry
        /// factory in Options.ApiConfig.
        /// </summary>
        protected HttpRetries HttpRetries =>
            RestRepositoryBase.HttpRetriesFactory.Invoke(HttpClient, Options.ApiConfig.Serializer, Options.ApiConfig.RetryStrategy);
        
        protected ILoggerFactory Logger => _logger;
        
        /// <summary>
        /// Cancellation is checked before any work. Registration runs only for a Configured
        /// message, and the returned task is already complete.
        /// </summary>
        public virtual Task UpdateConfigAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (e.Configured)
            {
                RegisterRepositories();
            }

            return Task.CompletedTask;
        }

        protected bool TryGetConfig(string key, out string value)
        {
            return _configManager.ServicesTryGet(key, out value);
        }

        private ILoggerFactory _logger;
        private IHttpClientFactory _httpClient;
        private IGlobalConfig _configManager;
    }
}
