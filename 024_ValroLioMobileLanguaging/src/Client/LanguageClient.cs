/*
 * Builds the language repository when RegisterRepositories runs, using the base client's
 * HttpClient and application name. The repository is created only if the "LanguageApi" config
 * entry resolves to a URL; otherwise LanguageRepository stays null, so callers must check it
 * before use.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Config;
using ValroLio.Config.Interfaces;
using ValroLio.Mobile.Languaging.Repositories;
using System.Net.Http;

namespace ValroLio.Mobile.Languaging.Client
{
    public sealed class LanguageClient : SharedApiClientBase, ILanguageClient
    {
        private const string SollazoLanguageApiKey = "LanguageApi";

        public LanguageClient(ILoggerFactory logger, IHttpClientFactory client, IGlobalConfig config) : base(logger, client, config)
        {
        }

        public ILanguageRepository LanguageRepository { get; private set; }

        protected override void RegisterRepositories()
        {
            if (TryGetConfig(SollazoLanguageApiKey, out var url))
            {
                LanguageRepository = new LanguageRepository(url, Options.ApplicationName, HttpClient);
            }
        }
    }
}
