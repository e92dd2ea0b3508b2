/*
 * Builds the app the menu tests drive. It installs in-memory or recording implementations behind
 * MAUI's static FileSystem, Preferences, AppInfo, DeviceInfo, VersionTracking, Browser and
 * Launcher. It then builds the app through MobileCoreHost with the logging, controls,
 * authentication, main menu and language registrations. Finally it creates a Shell window whose
 * handler lends the app's services to routed pages, and selects an account for driver 42 of
 * organisation 9. Tests call LoadConfigAsync to point the APIs at the in-process server, then
 * OpenMenuAsync. Popups are read from the Mopups stack, and Dispose clears them and deletes the
 * temporary root.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using Mopups.Pages;
using Mopups.Services;
using TalsaTix.Core.Serialization.JsonText;
using Tests.Clients;
using Tests.Languaging;
using Tests.MobileCore;
using Tests.MobileLogging;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Client.Extensions;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Models;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Services;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Data;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Languaging.ValueConverters;
using ValroLio.Mobile.Logging.Extensions;
using ValroLio.Mobile.MainMenu.Configuration;
using ValroLio.Mobile.MainMenu.Extensions;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.Mobile.MainMenu.Services;
using ValroLio.Mobile.MainMenu.ViewModels;
using Xunit;

namespace Tests.Menu;

/// <summary>
/// Tests run one at a time because each host replaces process-wide statics and Shell.Current.
/// </summary>
[CollectionDefinition("Menu", DisableParallelization = true)]
public class MenuCollection { }

/// <summary>The app's menu view model (003's MainMenuViewModel is missing): the selected driver's ids and this app's scheme.</summary>
public sealed class MenuViewModel(IAuthenticationManager auth, IPopupService popups, ILanguageService language, IMainMenuService menu,
    ILogger<MainMenuViewModelBase> logger, IOptions<MenuPageOptions> options, ICoreContext context, IGlobalPreferences preferences, IUserAccountInfo account)
    : MainMenuViewModelBase(auth, popups, language, menu, logger, options, context, preferences)
{
    /// <summary>
    /// The ids are read from the selected account's driver profile on every access. That account is
    /// set at the end of the MenuHost constructor.
    /// </summary>
    public override long DriverId => account.SelectedAccount!.DriverProfile!.DriverId;
    public override long OrganisationId => account.SelectedAccount!.DriverProfile!.OrganisationId;
    /// <summary>
    /// This scheme matches the first app in the test profile. The app-button test expects tapping
    /// that app to leave the menu instead of recording a URL.
    /// </summary>
    public override string AppScheme => "vehiclecheck://";
}

public sealed class MenuSettingsService : SettingsServiceBase
{
    /// <summary>
    /// An organisation change always reports success.
    /// </summary>
    public override Task<bool> OnOrganisationChange() => Task.FromResult(true);
}

/// <summary>Records the addresses the app opens in the browser or hands to other apps.</summary>
public sealed class Opened : IBrowser, ILauncher
{
    /// <summary>
    /// Addresses are queued in the order they were opened, and recorded whether or not a matching
    /// app is installed.
    /// </summary>
    public ConcurrentQueue<string> Urls { get; } = new();
    /// <summary>
    /// Holds bare schemes such as "trips", compared against Uri.Scheme.
    /// </summary>
    public HashSet<string> Installed { get; } = new();
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Urls.Enqueue(uri.OriginalString); return Task.FromResult(true); }
    /// <summary>
    /// The launcher path records the address first and then reports whether the scheme is
    /// installed. A missing app therefore still appears in Urls while the call returns false.
    /// </summary>
    public Task<bool> OpenAsync(Uri uri) { Urls.Enqueue(uri.OriginalString); return CanOpenAsync(uri); }
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(Installed.Contains(uri.Scheme));
    /// <summary>
    /// File requests are never opened.
    /// </summary>
    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

/// <summary>Runs a test on one thread with its own synchronization context, as the app runs on its main thread: every await resumes there.</summary>
public sealed class UiThread : SynchronizationContext
{
    /// <summary>
    /// Holds callbacks posted by awaits in the test until the test thread drains them.
    /// </summary>
    private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new();

    public override void Post(SendOrPostCallback d, object state)
    {
        try { _queue.Add((d, state)); } catch (InvalidOperationException) { } // posted after the test ended
    }

    /// <summary>
    /// Starts a dedicated thread, makes this context current on it and calls the test. It then runs
    /// posted callbacks until the test task finishes, and rethrows the test's exception through the
    /// returned task. RunContinuationsAsynchronously keeps the caller's continuation off this
    /// thread.
    /// </summary>
    public static Task Run(Func<Task> test)
    {
        var ui = new UiThread();
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        new Thread(() =>
        {
            SetSynchronizationContext(ui);
            try
            {
                var task = test();
                // The continuation runs on the thread pool. Whichever thread completes the test,
                // the queue then stops accepting work and the drain loop below ends.
                task.ContinueWith(_ => ui._queue.CompleteAdding(), TaskScheduler.Default);
                // Every continuation of the test's awaits runs here, on this one thread.
                foreach (var (callback, state) in ui._queue.GetConsumingEnumerable()) callback(state);
                // The task has already finished here, so GetResult only surfaces a failure with
                // its original exception.
                task.GetAwaiter().GetResult();
                done.SetResult();
            }
            catch (Exception e) { ui._queue.CompleteAdding(); done.SetException(e); }
        }).Start();
        return done.Task;
    }
}

/// <summary>
/// The vehicle check app's joining of the menu (UseLogging, controls, RegisterAuthentication, UseMainMenu, the app's
/// language module, MenuPageOptions, the MenuPage route) on a Shell window, with a signed-in driver and the
/// authentication and logging APIs served on 127.0.0.1.
/// </summary>
public sealed class MenuHost : IDisposable
{
    /// <summary>
    /// Loads the light theme and adds the converter under "languageConverter" so page resources can
    /// look it up. The window is a Shell with one "menuhome" route showing a page titled Dashboard,
    /// from which GoToAsync reaches MenuPage.
    /// </summary>
    private sealed class MenuApp : Application
    {
        public MenuApp(LanguageConverter languageConverter)
        {
            AppTheme.Light.LoadTheme();
            Resources.Add("languageConverter", languageConverter);
        }

        protected override Window CreateWindow(IActivationState activationState) =>
            new(new Shell { Items = { new ShellContent { Route = "menuhome", Content = new ContentPage { Title = "Dashboard" } } } });
    }

    /// <summary>
    /// Cache and app data both point at Root, so the Logs folder the ticket tests wait for is
    /// created there. The app has no package files.
    /// </summary>
    private sealed class TempFileSystem(string root) : IFileSystem
    {
        public string CacheDirectory => root;
        public string AppDataDirectory => root;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    /// <summary>
    /// Made IPlatformApplication.Current, so code that resolves services through the current
    /// platform app gets this app's container.
    /// </summary>
    private sealed class PlatformApp(IServiceProvider services) : IPlatformApplication
    {
        public IServiceProvider Services => services;
        public IApplication Application => services.GetRequiredService<IApplication>();
    }

    /// <summary>What the platform window's handler gives MAUI: the app's services, from which Shell builds routed pages.</summary>
    private sealed class WindowHandler(IMauiContext context) : IElementHandler
    {
        /// <summary>
        /// There is no platform view. Property updates and commands are ignored, so only the MAUI
        /// context matters.
        /// </summary>
        public object PlatformView => null;
        public IElement VirtualView { get; private set; }
        public IMauiContext MauiContext => context;
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() { }
    }

    /// <summary>
    /// Calls a static non-public setter of a MAUI static class with one argument.
    /// </summary>
    private static void Install(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);

    /// <summary>
    /// Written as "METHOD path" to match ApiServer replies. The ids in the path are those of
    /// Driver.
    /// </summary>
    public const string Profile = "GET /profile/driver/42/organisation/9";
    /// <summary>
    /// The same driver and organisation ids that the selected account and the profile request use.
    /// </summary>
    public static readonly DriverProfileDto Driver = new() { DriverId = 42, OrganisationId = 9, OrganisationName = "Acme", FirstName = "Ann", LastName = "Lee" };

    /// <summary>
    /// A per-host temporary directory that holds app files, the LiteDB database and the logs.
    /// </summary>
    public string Root { get; } = Directory.CreateTempSubdirectory("menu-tests").FullName;
    public ApiServer Server { get; } = new();
    public Opened Opened { get; } = new();
    public TestPreferences Preferences { get; } = new();
    public MauiApp App { get; }

    public MenuHost()
    {
        // All statics are installed before Build, so the services built from them see these
        // values.
        Install(typeof(FileSystem), "SetCurrent", new TempFileSystem(Root));
        Install(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", new MemoryPreferences());
        // Property values are given by name. VersionString and BuildString are the "3.1 (310)" the
        // About test looks for.
        Install(typeof(AppInfo), "SetCurrent", DeviceValues.Of<IAppInfo>(new() { ["Name"] = "Vehicle Check", ["PackageName"] = "com.example.vehiclecheck", ["VersionString"] = "3.1", ["BuildString"] = "310", ["RequestedTheme"] = AppTheme.Light, ["RequestedLayoutDirection"] = LayoutDirection.LeftToRight }));
        Install(typeof(DeviceInfo), "SetCurrent", DeviceValues.Of<IDeviceInfo>(new() { ["Platform"] = DevicePlatform.Android, ["VersionString"] = "14", ["DeviceType"] = DeviceType.Physical,
            ["Manufacturer"] = "GOOGLE", ["Model"] = "Pixel 7", ["Name"] = "Pixel", ["Idiom"] = DeviceIdiom.Phone }));
        Install(typeof(VersionTracking), "SetDefault", DeviceValues.Of<IVersionTracking>(new() { ["CurrentVersion"] = "3.1", ["CurrentBuild"] = "310" }));
        // One Opened serves both the browser and the launcher, so every outgoing address lands in
        // one queue.
        Install(typeof(Browser), "SetDefault", Opened);
        Install(typeof(Launcher), "SetDefault", Opened);
        App = MobileCoreHost.Build(builder =>
        {
            builder.UseMauiApp<MenuApp>();
            // DatabaseOptions places the database under Root, so Dispose removes it with the rest.
            builder.Services.AddSingleton<ICoreContext>(new TestCoreContext { UserToken = "id-token", DataCentre = "EU" })
                .AddSingleton<IGlobalPreferences>(Preferences)
                .AddSingleton(new DatabaseOptions { DatabaseName = "app", DatabasePath = Path.Combine(Root, "app.litedb") })
                .AddSingleton<IMainMenuViewModel, MenuViewModel>().AddSingleton<ISettingsService, MenuSettingsService>()
                .RegisterConfigApiClient().RegisterHttpClient().RegisterConfig()
                .Configure<AppOptions>(o =>
                {
                    o.ApplicationName = "Vehicle Check";
                    o.HomePage = "DashboardPage";
                    o.ApiConfig = new ApiConfig { ApiIdentifier = "Sollazo.VehicleInspection", RetryStrategy = ConfigConstants.DefaultRetryStrategy, Serializer = new JsonTextSerializer(false, true), Timeout = TimeSpan.FromSeconds(20) };
                })
                .ConfigureOptions<MenuPageOptions>();
            builder.UseLogging().ConfigureTalsaTixControls().RegisterAuthentication().UseMainMenu().UseLanguageService("sollazo_vehicleinspection");
            // A global route, so GoToAsync(nameof(MenuPage)) can find the page.
            Routing.RegisterRoute(nameof(MenuPage), typeof(MenuPage));
        });
        // Set before the window is created, so the pages Shell builds can already reach the app's
        // services.
        IPlatformApplication.Current = new PlatformApp(App.Services);
        // Calls MenuApp.CreateWindow directly with no activation state, which gives the Shell that
        // Shell.Current returns.
        var window = (Window)App.Services.GetRequiredService<IApplication>().CreateWindow(null);
        // The handler supplies the MauiContext from which Shell creates routed pages through the
        // container.
        window.Handler = new WindowHandler(new MauiContext(App.Services));
        // MenuViewModel reads the driver and organisation ids from this account.
        Get<IUserAccountInfo>().SelectedAccount = new AccountDto { DmxAccountId = 42, DriverProfile = Driver };
    }

    public T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    /// <summary>The config service hands out this server as the authentication and logging APIs.</summary>
    public Task LoadConfigAsync()
    {
        // The config is built around the server's URL. The Azure settings are added so the
        // authentication registrations have values to read.
        var config = ClientsHost.Config(Server.Url);
        config.AzureConfig = new AzureConfig { B2CHostname = "login.example", Tenant = "tenant", PolicySignUpSignIn = "B2C_1_signin", ClientId = "client" };
        return Get<IGlobalConfig>().UpdateCurrentConfigAsync(config, CancellationToken.None);
    }

    /// <summary>
    /// Only one Shell window exists, so this is the page the tests are on.
    /// </summary>
    public static Page Current => Shell.Current.CurrentPage;

    /// <summary>Opens the menu from the dashboard as the app does, once it shows the driver's apps.</summary>
    public async Task<MenuPage> OpenMenuAsync()
    {
        await Shell.Current.GoToAsync(nameof(MenuPage));
        var page = Assert.IsType<MenuPage>(Current);
        // Waits until the view model is no longer busy and has loaded the driver's details. Only
        // then do the carousel and labels reflect the profile.
        await MobileLoggingHost.WaitFor(() => page.BindingContext is IMainMenuViewModel { IsBusy: false } vm && vm.DriverInfo != null, done => done);
        return page;
    }

    /// <summary>
    /// Returns the topmost popup once it is of type T.
    /// </summary>
    public static Task<T> Popup<T>() where T : PopupPage =>
        MobileLoggingHost.WaitFor(() => MopupService.Instance.PopupStack.LastOrDefault() as T, p => p != null);

    public void Dispose()
    {
        // The stack is copied because removing pages changes it. The removals are started but not
        // awaited.
        foreach (var left in MopupService.Instance.PopupStack.ToList())
            _ = MopupService.Instance.RemovePageAsync(left);
        App.Dispose();
        Server.Dispose();
        // An IOException is ignored so Dispose can finish when files under Root are still held
        // open.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
