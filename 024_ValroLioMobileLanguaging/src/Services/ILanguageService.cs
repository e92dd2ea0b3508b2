/*
 * Defines the contract for a service that loads a module's translations, tracks and switches the
 * current language, reacts to configuration updates, and looks up translated text by key.
 * TranslatableString subscribes to LanguageChanged so that bindings re-read their value after a
 * switch.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging.Client;
using ValroLio.Mobile.Languaging.Helpers;
using ValroLio.Mobile.Languaging.Models;
using ValroLio.Mobile.Languaging.Options;
using ValroLio.Mobile.Languaging.Persistence;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Languaging.Services
{
    public interface ILanguageService
    {
        event EventHandler<string> LanguageChanged;

        Task ConfigureLanguageAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken);

        string GetCurrentLanguage(List<Language> supportedLanguages);

        Task<List<Language>> GetSupportedLanguages();

        Task Initialise(string moduleName);

        Task SetLanguage(string languageCode);

        string Translate(string key);

        string Translate(string value, params object[] parameters);
    }
}
