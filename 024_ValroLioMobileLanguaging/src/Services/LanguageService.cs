using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Networking;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Languaging.Client;
using ValroLio.Mobile.Languaging.Models;
using ValroLio.Mobile.Languaging.Options;
using ValroLio.Mobile.Languaging.Persistence;

namespace ValroLio.Mobile.Languaging.Services;

/// <summary>
/// Language service class methods
/// </summary>
public class LanguageService : ILanguageService
{
    private readonly ILogger<LanguageService> _logger;
    private readonly ILanguageClient _languageClient;
    private readonly ILanguageSettings _languageSettings;
    private readonly IConnectivity _connectivity;
    private readonly IGlobalConfig _config;
    private readonly LanguageServiceOptions _options;
    private Dictionary<string, string> _dictionary;
    private DateTimeOffset _lastModifiedDate = DateTimeOffset.MinValue;
    private string? _currentCulture;
    private string? _moduleName;

    /// <summary>
    /// Main constructor
    /// </summary>
    public LanguageService(ILogger<LanguageService> logger,
        ILanguageSettings languageSettings,
        ILanguageClient languageClient,
        IConnectivity connectivity,
        IGlobalConfig config,
        IOptions<LanguageServiceOptions> options)
    {
        _logger = logger;
        _dictionary = new Dictionary<string, string>();
        _languageClient = languageClient;
        _languageSettings = languageSettings;
        _connectivity = connectivity;
        _config = config;
        _options = options.Value;

        // If config is already available at construction, loading starts here without being
        // awaited; otherwise ConfigureLanguageAsync starts it when config arrives.
        if (_config.Configured)
        {
            Initialise(_options.ModuleName);
        }
    }

    /// <summary>
    /// Raised when language is changed
    /// </summary>
    public event EventHandler<string> LanguageChanged;

    /// <summary>
    /// Configures language service
    /// </summary>
    /// <param name="e">The config</param>
    /// <param name="cancellationToken"></param>
    public Task ConfigureLanguageAsync(ConfigUpdatedMessage e,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (e.Configured)
        {
            // Initialise is not awaited, so the returned task completes before the dictionary is
            // loaded; LanguageChanged signals when it is ready.
            Initialise(_options.ModuleName);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Get Current Language
    /// </summary>
    /// <param name="supportedLanguages">Supported languages</param>
    /// <returns>the language code as string</returns>
    public string? GetCurrentLanguage(List<Language> supportedLanguages)
    {
        return _languageSettings.GetCurrentLanguage(supportedLanguages);
    }

    /// <summary>
    /// Get All Supported languages
    /// </summary>
    /// <returns>List of languages</returns>
    public async Task<List<Language>?> GetSupportedLanguages()
    {
        var languages = _languageSettings.GetSupportedLanguages();

        //Check if they are locally stored
        if (languages is null)
        {
            //If not call the api
            languages = await _languageClient.LanguageRepository.GetSupportedLanguages();

            //Save the retrieved items if they are not null
            _languageSettings.SaveSupportedLanguages(languages);
        }

        return languages;
    }

    /// <summary>
    /// It initialize the language dictionary
    /// </summary>
    /// <param name="moduleName"></param>
    /// <returns></returns>
    public async Task Initialise(string moduleName)
    {
        if (string.IsNullOrEmpty(moduleName))
        {
            return;
        }

        _moduleName = moduleName;

        // Get supported languages
        List<Language>? supportedLanguages = await GetSupportedLanguages();

        // Chosen from the supported list, which may be null when both local storage and the API
        // returned nothing.
        _currentCulture = _languageSettings.GetCurrentLanguage(supportedLanguages);

        //Check if the app is offline
        if (_connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            //Set Dictionnary from local storage
            await SetDictionary();
        }
        else
        {
            //If dictionnary was already stored
            if (HasDictionary())
            {
                // Backdates the stored date by two days, past the one-day threshold.
                // _lastModifiedDate was already read by HasDictionary, so this only affects later
                // reads.
                _languageSettings.SetLastModifiedDate(_currentCulture!, DateTime.UtcNow.AddDays(-2));

                //Set Dictionnary from local storage
                await SetDictionary();

                //Check if the local version is the same than the ServerVersion
                CheckAndUpdateLanguageSet();
            }
            else
            {
                //Download dictionary
                await SetLanguage(_currentCulture!);
            }
        }
    }

    /// <summary>
    /// Sets the language
    /// </summary>
    /// <param name="languageCode">Language Code.</param>
    /// <returns></returns>
    public async Task SetLanguage(string languageCode)
    {
        string? jsonStream = await GetLanguageSet(languageCode);

        // Check if the language exists
        if (string.IsNullOrEmpty(jsonStream))
        {
            return;
        }

        //Save and apply the language
        _languageSettings.SaveLanguageFile(jsonStream, languageCode);

        // Only saved after the server returned text, so a failed download leaves the previous
        // language and file in place.
        _languageSettings.SaveCurrentLanguage(languageCode);

        //Get and Set characters set
        _languageSettings.SetLastModifiedDate(languageCode, DateTime.UtcNow);

        //Set Current Language
        _currentCulture = languageCode;

        //Set Dictionnary
        await SetDictionary();
    }

    /// <summary>Translates the specified key.</summary>
    /// <param name="key">The key.</param>
    /// <returns>string</returns>
    public string? Translate(string key)
    {
        // Missing keys and whitespace values both return the key, so the result is never null for
        // a non-null key.
        if (_dictionary.TryGetValue(key, out var value))
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
        }

        return key;
    }

    /// <summary>Translates and replaces the specified value.</summary>
    /// <param name="value">The value.</param>
    /// <param name="parameters">The replacement values parameters.</param>
    /// <returns>string</returns>
    public string? Translate(string value, params object[] parameters)
    {
        var text = Translate(value);
        return ReplaceLanguageTokens(text, GetReplacementTokens(parameters));
    }

    private static IList<string> GetTokens(string source, char start, char end)
    {
        // Duplicates collapse to one entry, so "{0} of {0}" counts as one token and needs one
        // replacement value.
        var tokens = Regex.Matches(source, @"\" + start + @"([^}]*)\" + end).GroupBy(mc => mc.Value).Select(grp => grp.First().Value).ToList();
        return tokens;
    }

    private static string? ReplaceLanguageTokens(string? source, params string[] replacementValues)
    {
        var tokens = GetTokens(source, '{', '}');
        // Replacement happens only when the distinct token count equals the value count; on any
        // mismatch the text is returned with placeholders intact.
        if (tokens.Count == replacementValues.Length)
        {
            // Replace tokens
            for (var i = 0; i < tokens.Count; i++)
            {
                // Tokens are matched to values by order of first appearance, not by the number
                // inside the braces.
                source = source.Replace(tokens[i], replacementValues[i]);
            }
        }

        return source;
    }

    private async Task<string?> GetLanguageSet(string languageCode = "en_GB")
    {
        if(string.IsNullOrEmpty(_moduleName))
        {
            throw new ArgumentException("Language module not set");
        }

        if (_languageClient.LanguageRepository is null)
        {
            _logger.LogWarning("Language repository not initialized");
            return string.Empty;
        }

        var jsonResult = string.Empty;

        try
        {
            // A failed fetch is logged and leaves an empty result, so SetLanguage then keeps the
            // current language.
            jsonResult = await _languageClient.LanguageRepository.GetLanguageSet(_moduleName!, languageCode);
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        // The module's texts are laid over the shared base set: module keys win and new keys are
        // added. The base module itself is not merged with itself.
        if (_moduleName != "sollazo_baseapp" && !string.IsNullOrEmpty(jsonResult))
        {
            // A failed fetch of the base set is logged and leaves the module set as it is.
            var baseLanguage = string.Empty;
            try
            {
                baseLanguage = await _languageClient.LanguageRepository.GetLanguageSet("sollazo_baseapp", languageCode);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            var lang = JsonSerializer.Deserialize<LanguageSet>(jsonResult);
            var langBase = string.IsNullOrEmpty(baseLanguage) ? null : JsonSerializer.Deserialize<LanguageSet>(baseLanguage);

            // Merge base language with module language
            if(lang?.LanguageStrings.Count > 0 && langBase?.LanguageStrings is not null)
            {
                foreach (var item in lang.LanguageStrings)
                {
                    // Replace language item
                    if (langBase.LanguageStrings.ContainsKey(item.Key))
                    {
                        langBase.LanguageStrings[item.Key] = item.Value;
                    }
                    else // Add language item if not exist on Base Language
                    {
                        langBase.LanguageStrings.Add(item.Key, item.Value);
                    }
                }
            }

            if (langBase?.LanguageStrings is not null)
            {
                jsonResult = JsonSerializer.Serialize(langBase);
            }
        }

        return jsonResult;
    }

    private string[] GetReplacementTokens(object[] parameters)
    {
        // Nulls are removed before counting, so a null binding value reduces the count and can
        // block all replacement.
        return [.. parameters.Where(x => x is not null).Select(x => x.ToString())];
    }

    private Task SetDictionary()
    {
        _dictionary = _languageSettings.GetDictionary(_currentCulture!);
        // Raised on every load, including offline loads of the cached set, so listeners can
        // refresh bound texts.
        LanguageChanged?.Invoke(this, _currentCulture);

        return Task.CompletedTask;
    }

    private async Task CheckAndUpdateLanguageSet()
    {
        //Check the las modified date to validate if the dictionnary can be updated
        if (_lastModifiedDate < DateTimeOffset.UtcNow.AddDays(-1))
        {
            await SetLanguage(_currentCulture!);
        }
    }

    private bool HasDictionary()
    {
        //Get the las modified date to validate if the dictionnary can be updated
        _lastModifiedDate = _languageSettings.GetLastModifiedDate(_currentCulture!);

        // MinValue means nothing was ever stored for this culture.
        return _lastModifiedDate != DateTimeOffset.MinValue;
    }
}
