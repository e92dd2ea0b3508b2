/*
 * Exercises the language service end to end. Each test builds a MAUI app with the HTTP client,
 * reactive, config and language registrations, and publishes a config whose LanguageApi URL points
 * at an in-process ApiServer holding canned master and langset replies. It then checks the
 * requests made, the stored files and preferences, and the translated texts. The constructor moves
 * XDG_DATA_HOME to a fresh temporary directory, installs in-memory static Preferences and sets the
 * culture to es-ES, and Dispose restores the culture and variable before deleting the directory.
 * Start must run before Configure, and Configure waits for the first LanguageChanged.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using TalsaTix.Core.Serialization.JsonText;
using Tests.Clients;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Models;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.Languaging.Models;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Languaging.ValueConverters;
using ValroLio.Reactive.Extensions;
using ValroLio.Reactive.Interfaces;
using Xunit;

namespace Tests.Languaging;

/// <summary>
/// Parallelization is off because every test changes process-wide state: the current culture, an
/// environment variable, and the static Preferences and Connectivity defaults.
/// </summary>
[CollectionDefinition("Languaging", DisableParallelization = true)]
public class LanguagingCollection { }

/// <summary>Static MAUI preferences kept in memory, as the device stand-in keeps them.</summary>
public sealed class MemoryPreferences : IPreferences
{
    /// <summary>
    /// Values are stored as object and cast back to T in Get. sharedName is ignored throughout, so
    /// every shared container reads and writes this one store.
    /// </summary>
    private readonly ConcurrentDictionary<string, object> _values = new();
    public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey(key);
    public void Remove(string key, string? sharedName = null) => _values.TryRemove(key, out _);
    public void Clear(string? sharedName = null) => _values.Clear();
    public void Set<T>(string key, T value, string? sharedName = null) => _values[key] = value;
    public T Get<T>(string key, T defaultValue, string? sharedName = null) => _values.TryGetValue(key, out var v) ? (T)v : defaultValue;
}

/// <summary>
/// Reports a fixed network state and a single WiFi profile. The ConnectivityChanged accessors do
/// nothing, so subscribers never hear of a change and the state given to Start holds for that app's
/// lifetime.
/// </summary>
public sealed class TestConnectivity(NetworkAccess access) : IConnectivity
{
    public NetworkAccess NetworkAccess => access;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

[Collection("Languaging")]
public class LanguagingTests : IDisposable
{
    /// <summary>
    /// The Preferences and Connectivity setters these tests call are static and non-public, so they
    /// are reached through reflection with these flags.
    /// </summary>
    private const BindingFlags Internal = BindingFlags.Static | BindingFlags.NonPublic;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own directory. Stored
    /// language files only carry over between the two apps built inside one test.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("lang-tests").FullName;
    /// <summary>
    /// Kept so Dispose can put the variable back. It is null when the variable was unset, and
    /// setting null removes it again.
    /// </summary>
    private readonly string _xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
    private readonly TestPreferences _global = new();
    /// <summary>
    /// Replies are keyed by "METHOD path". The master lists two languages. The es_ES module set
    /// holds a key whose text is a single space and a two-placeholder format, and its "Back"
    /// overlaps the base set. The en_GB sets carry no Direction, and nothing here answers fr_FR or
    /// de_DE.
    /// </summary>
    private readonly ApiServer _server = new ApiServer()
        .Reply("GET /master.json", """{"SupportedLanguages":[{"Code":"es_ES","Name":"Spanish","TranslatedName":"Español","UseTranslatedName":true},{"Code":"en_GB","Name":"English","TranslatedName":"English"}]}""")
        .Reply("GET /sollazo_vehicleinspection/es_ES/langset.json", """{"LanguageCode":"es_ES","Direction":"ltr","LanguageStrings":{"Back":"Volver","Blank":" ","Step {0} of {1}":"Paso {0} de {1}"}}""")
        .Reply("GET /sollazo_baseapp/es_ES/langset.json", """{"LanguageCode":"es_ES","Direction":"ltr","LanguageStrings":{"Back":"Atrás","Close":"Cerrar"}}""")
        .Reply("GET /sollazo_vehicleinspection/en_GB/langset.json", """{"LanguageCode":"en_GB","LanguageStrings":{"Back":"Go back"}}""")
        .Reply("GET /sollazo_baseapp/en_GB/langset.json", """{"LanguageCode":"en_GB","LanguageStrings":{"Close":"Close"}}""");

    public LanguagingTests()
    {
        // LanguageSettings keeps its files under LocalApplicationData (XDG_DATA_HOME here).
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dir);
        // Replaces the static default behind Preferences so the app reads and writes memory, not
        // platform storage. This has to happen before Start builds the app.
        typeof(Preferences).GetMethod("SetDefault", Internal)!.Invoke(null, [new MemoryPreferences()]);
        // Language selection follows the phone culture, so es-ES is what makes Configure expect
        // es_ES.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
    }

    /// <summary>The app's registrations that the language service rests on, then UseLanguageService as 003 calls it.</summary>
    private MauiApp Start(NetworkAccess access = NetworkAccess.Internet)
    {
        // Installed on each Start rather than once, so a second app in the same test can start
        // offline.
        typeof(Connectivity).GetMethod("SetCurrent", Internal)!.Invoke(null, [new TestConnectivity(access)]);
        var builder = MauiApp.CreateBuilder();
        builder.Services.AddSingleton<ICoreContext>(new TestCoreContext()).AddSingleton<IGlobalPreferences>(_global)
            .RegisterHttpClient().RegisterReactive().RegisterConfig()
            .Configure<AppOptions>(o =>
            {
                o.ApplicationName = "Vehicle Check";
                o.HomePage = "DashboardPage";
                o.ApiConfig = new ApiConfig { ApiIdentifier = "Sollazo.VehicleInspection", RetryStrategy = ConfigConstants.DefaultRetryStrategy, Serializer = new JsonTextSerializer(false, true), Timeout = TimeSpan.FromSeconds(20) };
            });
        // The module name given here is the first path segment of the module langset request, as
        // the request lines asserted below show.
        builder.UseLanguageService("sollazo_vehicleinspection");
        var app = builder.Build();
        // Activated right after Build and before Configure publishes anything, so the config
        // update reaches the subscriptions.
        app.Services.GetRequiredService<ISubscriptionManager>().ActivateSubscriptions(CancellationToken.None);
        return app;
    }

    /// <summary>Publishes a config (fresh, or the stored one) and waits for the language it loads.</summary>
    private async Task<ILanguageService> Configure(MauiApp app, bool stored = false)
    {
        var service = app.Services.GetRequiredService<ILanguageService>();
        // RunContinuationsAsynchronously keeps the awaiting test from resuming inline inside the
        // event handler. TrySetResult ignores any later raise.
        var changed = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Subscribed before the config is published, so the first change cannot be missed.
        service.LanguageChanged += (_, code) => changed.TrySetResult(code);
        var config = app.Services.GetRequiredService<IGlobalConfig>();
        // With stored set, the config saved by an earlier app in the same directory is reloaded
        // instead of a new one being built.
        if (stored)
            await config.LoadConfigAsync(CancellationToken.None);
        else
            await config.UpdateCurrentConfigAsync(new CurrentConfig
            {
                Environment = "PROD", AzureConfig = new AzureConfig { Tenant = "tenant" },
                Services = [new ServiceDefinitions { Name = "LanguageApi", Url = _server.Url }]
            }, CancellationToken.None);
        // The timeout turns an event that never fires into a failure instead of a hang.
        Assert.Equal("es_ES", await changed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        return service;
    }

    [Fact]
    public async Task ConfigUpdateLoadsThePhoneLanguageOverTheBaseSetAndTheConvertersTranslate()
    {
        using var app = Start();
        var service = await Configure(app);

        // The master comes first, then the module set, then the base set: three requests in all.
        Assert.Equal(["GET /master.json", "GET /sollazo_vehicleinspection/es_ES/langset.json", "GET /sollazo_baseapp/es_ES/langset.json"], _server.Lines);
        // The header value is the ApplicationName set in AppOptions.
        Assert.Equal("Vehicle Check", _server.Requests.First().Headers["X-Forwarded-Service"]);
        Assert.Equal("es_ES", _global.Get<string>("CurrentLanguage"));
        // The loaded set is written under Languages in the data directory. This is the copy the
        // offline restart test reads back.
        Assert.True(File.Exists(Path.Combine(_dir, "Languages", "es_ES.json")));
        // Module text wins over the base set; base keys are kept; unknown keys and blank texts fall back to the key.
        Assert.Equal(["Volver", "Cerrar", "Unknown", "Blank"], new[] { "Back", "Close", "Unknown", "Blank" }.Select(service.Translate));

        var converter = app.Services.GetRequiredService<LanguageConverter>();
        // Keys go through the same translation. A missing key comes back unchanged and a null
        // value stays null.
        Assert.Equal("Cerrar", converter.Convert("Close", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("Unknown", converter.Convert("Unknown", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Null(converter.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        var tokens = app.Services.GetRequiredService<LanguageTokenConverter>();
        // The first element is the key and the rest are the values. The translated format "Paso
        // {0} de {1}" is filled with 2 and 5.
        Assert.Equal("Paso 2 de 5", tokens.Convert(["Step {0} of {1}", 2, 5], typeof(string), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public async Task AFailedDownloadKeepsTheLanguageAndASwitchLoadsTheNewSet()
    {
        using var app = Start();
        var service = await Configure(app);

        // No reply exists for fr_FR, so the download fails. The test expects the Spanish texts and
        // the saved preference to stay as they were.
        await service.SetLanguage("fr_FR");
        Assert.Equal("Volver", service.Translate("Back"));
        Assert.Equal("es_ES", _global.Get<string>("CurrentLanguage"));

        // "en" is asked for as en_GB.
        await service.SetLanguage("en");
        Assert.Contains("GET /sollazo_vehicleinspection/en_GB/langset.json", _server.Lines);
        // "Go back" comes from the en_GB module set and "Close" from the en_GB base set, so none
        // of the Spanish texts remain.
        Assert.Equal(["Go back", "Close"], new[] { "Back", "Close" }.Select(service.Translate));
    }

    [Fact]
    public async Task AModuleSetWithoutABaseSetOnTheServerStillLoads()
    {
        using var app = Start();
        var service = await Configure(app);
        // This reply is registered after Configure, and no base set exists for de_DE, so only the
        // module set can answer.
        _server.Reply("GET /sollazo_vehicleinspection/de_DE/langset.json", """{"LanguageCode":"de_DE","LanguageStrings":{"Back":"Zurück"}}""");

        await service.SetLanguage("de_DE");
        Assert.Equal("Zurück", service.Translate("Back"));
    }

    [Fact]
    public async Task OfflineRestartTakesTheLanguagesAndTextsFromLocalStorage()
    {
        // The first app downloads and stores the config, the language list and the es_ES set under
        // _dir. It is disposed before the second app starts.
        using (var first = Start())
            await Configure(first);
        using var app = Start(NetworkAccess.None);

        var service = await Configure(app, stored: true);

        Assert.Equal("Volver", service.Translate("Back"));
        // The count is still the three requests made by the first app, so the offline app made
        // none.
        Assert.Equal(3, _server.Requests.Count);
        // "Español" appears because its entry sets UseTranslatedName. The test expects it after
        // "English", which is the reverse of the master's order.
        Assert.Equal(["English", "Español"], (await service.GetSupportedLanguages()).Select(l => l.DisplayName));
    }

    /// <summary>
    /// Rows: es-ES matches es_ES exactly. fr-CA has no fr_CA entry, but the list holds a bare "fr".
    /// de-DE matches nothing and the test expects en_GB. A saved "PigLatin" wins over the culture
    /// even though it is not in the list.
    /// </summary>
    [Theory]
    [InlineData("es-ES", null, "es_ES")]
    [InlineData("fr-CA", null, "fr")]
    [InlineData("de-DE", null, "en_GB")]
    [InlineData("de-DE", "PigLatin", "PigLatin")]
    public void CurrentLanguageFollowsThePhoneCultureUnlessPigLatinIsChosen(string culture, string? saved, string expected)
    {
        using var app = Start();
        // The saved choice is written before the culture changes. A null value means nothing was
        // chosen.
        _global.Set("CurrentLanguage", saved);
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        List<Language> languages = [new() { Code = "en_GB" }, new() { Code = "es_ES" }, new() { Code = "fr" }];

        Assert.Equal(expected, app.Services.GetRequiredService<ILanguageService>().GetCurrentLanguage(languages));
    }

    /// <summary>
    /// Rows: "{0} of {0}" has one distinct placeholder, so a single value fills both. "Step {0} of
    /// {1}" with only one value comes back unfilled. The null is expected to be skipped, so "Ann"
    /// fills {0}.
    /// </summary>
    [Theory]
    [InlineData(new object[] { "{0} of {0}", 3 }, "3 of 3")]
    [InlineData(new object[] { "Step {0} of {1}", 1 }, "Step {0} of {1}")]
    [InlineData(new object[] { "Hi {0}", null, "Ann" }, "Hi Ann")]
    public void TokensAreFilledOnlyWhenTheValuesMatchTheDistinctPlaceholders(object[] values, string expected)
    {
        using var app = Start();
        var tokens = app.Services.GetRequiredService<LanguageTokenConverter>();

        Assert.Equal(expected, tokens.Convert(values, typeof(string), null, CultureInfo.InvariantCulture));
        object[] keyOnly = ["Back"];
        // A key with no values is returned as the very same array instance, not as a string.
        Assert.Same(keyOnly, tokens.Convert(keyOnly, typeof(string), null, CultureInfo.InvariantCulture));
    }

    public void Dispose()
    {
        // The server is stopped before the directory is deleted; the environment and culture are
        // restored in between.
        _server.Dispose();
        CultureInfo.CurrentCulture = _culture;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _xdg);
        Directory.Delete(_dir, true);
    }
}
