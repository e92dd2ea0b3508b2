/*
 * Builds the four repositories behind ILoggingMobileClient from settings held by
 * SharedApiClientBase. RegisterRepositories, an override of the base class, looks up the logging
 * API URL under one configuration key. It then hands every repository that URL together with the
 * same application name, serializer, HttpClient and HttpRetries instance, so all of them share one
 * HttpClient and one retry setup.
 */
using ValroLio.Config;
using ValroLio.Config.Interfaces;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using ValroLio.Logging.Api.Client.Repositories;

namespace ValroLio.Logging.Api.Client
{
    public class LoggingMobileClient : SharedApiClientBase, ILoggingMobileClient
    {
        /// <summary>
        /// Configuration key whose value becomes the base URL of every repository.
        /// </summary>
        private const string SollazoLoggingApiKey = "LoggingApi";

        public LoggingMobileClient(ILoggerFactory logger, IHttpClientFactory client, IGlobalConfig config)
            : base(logger, client, config) {}

        public Interfaces.IZendeskRepository Zendesk { get; private set; }

        public Interfaces.ISecurityTokenRepository SecurityToken { get; private set; }

        public Interfaces.ISalesForceRepository SalesForce { get; private set; }

        public Interfaces.IAppLogsRepository AppLogsRepository { get; private set; }

        protected override void RegisterRepositories()
        {
            // If the key is missing, all four properties stay null, because their setters are
            // private and only assigned here.
            if (TryGetConfig(SollazoLoggingApiKey, out string loggingApiUrl))
            {
                Zendesk = new ZendeskRepository(
                    loggingApiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);

                SecurityToken = new SecurityTokenRepository(
                    loggingApiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);

                SalesForce = new SalesForceRepository(
                    loggingApiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);

                AppLogsRepository = new AppLogsRepository(
                    loggingApiUrl, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
            }
        }
    }
}
