/*
 * Builds the authentication API client on top of SharedApiClientBase, which supplies the logger,
 * HttpClient, retry policy and options. When RegisterRepositories runs, it looks up the API URL in
 * configuration and creates both repositories sharing one HttpClient, serializer and retry policy.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Authentication.Api.Client.Repositories;
using ValroLio.Authentication.Api.Client.Repositories.Interfaces;
using ValroLio.Config;
using ValroLio.Config.Interfaces;
using System.Net.Http;

namespace ValroLio.Authentication.Api.Client
{
    public class AuthenticationApiClient : SharedApiClientBase, IAuthenticationApiClient
    {
        /// <summary>
        /// Configuration key whose value is used as the base URL of every repository route.
        /// </summary>
        private const string SollazoAuthenticationApiKey = "AuthenticationApi";

        public AuthenticationApiClient(ILoggerFactory logger,
                   IHttpClientFactory client,
                   IGlobalConfig config) : base(logger, client, config)
        {
        }

        public IAccountRepository AccountRepository { get; private set; }
        public IProfileRepository ProfileRepository { get; private set; }

        protected override void RegisterRepositories()
        {
            // If the key lookup fails, both repository properties stay null, so callers must not
            // assume they are set.
            if (TryGetConfig(SollazoAuthenticationApiKey, out var apiUrl))
            {
                AccountRepository = new AccountRepository(apiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                ProfileRepository = new ProfileRepository(apiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
            }
        }
    }
}
