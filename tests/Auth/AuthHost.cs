/*
 * Builds the mobile core app with the authentication module registered, and wires each outside
 * service it talks to either to a recording Fake or to an in-memory store, so a test can drive the
 * app's authentication code and then inspect what was called. Fake is a DispatchProxy that records
 * each call and answers from a per-method table. AuthHost creates five Fakes, registers them as
 * singletons before MobileCoreHost.Build runs, and exposes four of them for assertions. Config API
 * calls go to a local ApiServer, whose URL is set in ConfigManagerOptions before the container is
 * built.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using TalsaTix.Core.Serialization.JsonText;
using Tests.Clients;
using Tests.Languaging;
using Tests.MobileCore;
using Tests.MobileLogging;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Client.Extensions;
using ValroLio.Config.Configuration;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Logging.Extensions;
using ValroLio.Reactive.Interfaces;

namespace Tests.Auth;

/// <summary>A stand-in for an interface: records each call and answers from a table by method name (else default, completed tasks).</summary>
public class Fake : DispatchProxy
{
    /// <summary>
    /// Filled in call order from whatever thread invokes the proxy, and ArgsOf locks it while
    /// reading. A call is recorded before its answer runs, so an answer that throws still shows up
    /// here.
    /// </summary>
    public List<(string Name, object[] Args)> Calls { get; } = new();
    /// <summary>
    /// Keyed by method name only, so overloads share one answer, and a later Answer for the same
    /// name replaces the earlier one.
    /// </summary>
    private Dictionary<string, Func<object[], object>> _answers = new();

    public Fake Answer(string method, Func<object[], object> answer) { _answers[method] = answer; return this; }
    public object[][] ArgsOf(string method) { lock (Calls) return Calls.Where(c => c.Name == method).Select(c => c.Args).ToArray(); }

    protected override object Invoke(MethodInfo m, object[] args)
    {
        lock (Calls) Calls.Add((m.Name, args));
        // With no answer, r is null, and the return type then decides the result below.
        var r = _answers.TryGetValue(m.Name, out var f) ? f(args) : null;
        var t = m.ReturnType;
        // An answer that already gives a Task is passed through untouched, which lets a test
        // return its own task.
        if (r is Task || t == typeof(void)) return r;
        if (t == typeof(Task)) return Task.CompletedTask;
        // Task<T> is built by reflection: an answer of true for a Task<bool> method becomes
        // Task.FromResult<bool>(true). With no answer, null is passed, which reflection turns into
        // the zero value for a value type.
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Task<>))
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(t.GenericTypeArguments[0]).Invoke(null, [r]);
        // Plain return types get the answer, or else a zero value for value types. A bool or int
        // method without an answer therefore returns false or 0 instead of failing to unbox null.
        return r ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
    }

    /// <summary>
    /// Create builds the proxy as T, but the object is a Fake underneath, hence the cast through
    /// object to hand back the recording side.
    /// </summary>
    public static T Of<T>(out Fake fake) { var p = Create<T, Fake>(); fake = (Fake)(object)p; return p; }
}

/// <summary>The mobile core as the app joins it, with 019 joined through RegisterAuthentication; the test plays the sign-in provider, popups, navigation and the app's startup service.</summary>
public sealed class AuthHost : IDisposable
{
    public ApiServer Server { get; } = new();
    public Fake B2C { get; }
    public Fake Navigation { get; }
    public Fake Popups { get; }
    public Fake Startup { get; }
    public MemoryPreferences Preferences { get; } = new();
    public MauiApp App { get; }

    public AuthHost()
    {
        var b2c = Fake.Of<IB2CAuthenticationService>(out var b2cFake);
        var navigation = Fake.Of<INavigationService>(out var navigationFake);
        var popups = Fake.Of<IPopupService>(out var popupsFake);
        var startup = Fake.Of<IStartupService>(out var startupFake);
        var language = Fake.Of<ILanguageService>(out var languageFake);
        (B2C, Navigation, Popups, Startup) = (b2cFake, navigationFake, popupsFake, startupFake);
        // Translate echoes its key argument, so any text the view models translate stays readable
        // as its key. English is the one supported and current language.
        languageFake.Answer("Translate", a => a[0]).Answer("GetCurrentLanguage", _ => "en_GB")
            .Answer("GetSupportedLanguages", _ => new List<ValroLio.Mobile.Languaging.Models.Language> { new() { Code = "en_GB", Name = "English" } });
        // Every OnAccountSelected call returns true rather than the default.
        startupFake.Answer("OnAccountSelected", _ => true);
        App = MobileCoreHost.Build(builder =>
        {
            builder.Services.AddSingleton(b2c).AddSingleton(navigation).AddSingleton(popups).AddSingleton(startup).AddSingleton(language)
                .AddSingleton<IPreferences>(Preferences).AddSingleton<IGlobalPreferences, TestPreferences>()
                .AddSingleton(DeviceValues.Of<IVersionTracking>(new() { ["CurrentVersion"] = "3.1", ["CurrentBuild"] = "310" }))
                .RegisterConfigApiClient().RegisterHttpClient().RegisterConfig()
                .Configure<ConfigManagerOptions>(o => o.ServiceUrl = Server.Url)
                .Configure<AppOptions>(o =>
                {
                    o.ApplicationName = "Vehicle Check";
                    o.HomePage = "DashboardPage";
                    o.ApiConfig = new ApiConfig { ApiIdentifier = "Sollazo.VehicleInspection", RetryStrategy = ConfigConstants.DefaultRetryStrategy, Serializer = new JsonTextSerializer(false, true), Timeout = TimeSpan.FromSeconds(20) };
                });
            builder.UseLoggingService().RegisterAuthentication();
        });
        Get<IPhoneAccountManager>().SetSetting("GlobalSignedIn", null); // the device's shared account store outlives a run
    }

    /// <summary>
    /// Resolves from the built app's container and throws if the type is not registered, so it only
    /// works once App is set.
    /// </summary>
    public T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    /// <summary>The core context follows what the connectivity monitor would publish.</summary>
    public Task Connected(bool connected = true, bool authenticated = false) =>
        Get<IMediator>().PublishAsync(new CoreContextUpdateMessage(authenticated, connected));

    /// <summary>
    /// Builds a signed-in response that is valid from now for one hour. Both times are Unix seconds
    /// written as strings, and the authentication time is what sign-in later copies into the global
    /// preferences.
    /// </summary>
    public static AuthResponseModel Token(string idToken) => new()
    {
        IdToken = idToken,
        IsSignedIn = true,
        TokenExpirationTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds().ToString(),
        TokenAuthenticationTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()
    };

    public void Dispose()
    {
        App.Dispose();
        Server.Dispose();
    }
}
