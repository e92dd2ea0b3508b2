using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using TalsaTix.Core.Serialization.JsonText;
using Tests.Clients;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Client.Extensions;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Config.Interfaces;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Data;
using ValroLio.Mobile.Logging.Extensions;
using ValroLio.Reactive.Extensions;
using Xunit;

namespace Tests.MobileLogging;

[CollectionDefinition("MobileLogging", DisableParallelization = true)]
public class MobileLoggingCollection { }

/// <summary>Returns the named property values of a device interface (what the platform would answer).</summary>
public class DeviceValues : DispatchProxy
{
    /// <summary>
    /// Keys are property names. Invoke drops the first four characters of the getter name, so
    /// get_Model looks up "Model".
    /// </summary>
    private Dictionary<string, object> _values = new();
    // A value the test did not give comes back as the type's default, whichever test installed the proxy last.
    protected override object Invoke(MethodInfo m, object[] args) =>
        _values.TryGetValue(m.Name[4..], out var v) ? v : m.ReturnType.IsValueType && m.ReturnType != typeof(void) ? Activator.CreateInstance(m.ReturnType)! : null!;
    /// <summary>
    /// Create returns T, so the cast back to the proxy is needed to hand it the values.
    /// </summary>
    public static T Of<T>(Dictionary<string, object> values) { var p = Create<T, DeviceValues>(); ((DeviceValues)(object)p)._values = values; return p; }
}

/// <summary>The app's logging joined as 003 joins it (UseLogging, clients, config, Start), on a temp app-data folder.</summary>
public sealed class MobileLoggingHost : IDisposable
{
    /// <summary>
    /// Unlike the data host, each instance gets its own root folder.
    /// </summary>
    private sealed class TempFileSystem(string root) : IFileSystem
    {
        public string CacheDirectory => root;
        public string AppDataDirectory => root;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    /// <summary>
    /// Application is left null; only Services is given, and it points at this host's provider.
    /// </summary>
    private sealed class PlatformApp(IServiceProvider services) : IPlatformApplication
    {
        public IServiceProvider Services => services;
        public IApplication Application => null!;
    }

    /// <summary>
    /// MAUI's SetCurrent hooks are non-public static methods, so they are installed through
    /// reflection.
    /// </summary>
    private static void Install(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);

    /// <summary>
    /// A Guid subfolder per host keeps one test's log file from satisfying another test's wait.
    /// </summary>
    public string Root { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mlog-tests", Guid.NewGuid().ToString("N"))).FullName;
    public ApiServer Server { get; } = new();
    public MauiApp App { get; }

    public MobileLoggingHost()
    {
        Install(typeof(FileSystem), "SetCurrent", new TempFileSystem(Root));
        Install(typeof(AppInfo), "SetCurrent", DeviceValues.Of<IAppInfo>(new() { ["Name"] = "Vehicle Check", ["VersionString"] = "3.1", ["BuildString"] = "310", ["RequestedTheme"] = AppTheme.Light, ["RequestedLayoutDirection"] = LayoutDirection.LeftToRight }));
        Install(typeof(DeviceInfo), "SetCurrent", DeviceValues.Of<IDeviceInfo>(new() { ["Platform"] = DevicePlatform.Android, ["VersionString"] = "14", ["DeviceType"] = DeviceType.Physical,
            ["Manufacturer"] = "GOOGLE", ["Model"] = "Pixel 7", ["Name"] = "Pixel", ["Idiom"] = DeviceIdiom.Phone }));
        Install(typeof(Connectivity), "SetCurrent", DeviceValues.Of<IConnectivity>(new() { ["NetworkAccess"] = NetworkAccess.Internet, ["ConnectionProfiles"] = new[] { ConnectionProfile.WiFi } }));
        var builder = MauiApp.CreateBuilder();
        builder.Services.AddSingleton<ICoreContext>(new TestCoreContext { UserToken = "id-token", DataCentre = "EU" })
            .AddSingleton<IGlobalPreferences, TestPreferences>()
            .AddSingleton(DeviceValues.Of<IVersionTracking>(new() { ["CurrentVersion"] = "3.1", ["CurrentBuild"] = "310" }))
            .AddSingleton(new DatabaseOptions { DatabaseName = "app", DatabasePath = Path.Combine(Root, "app.litedb") })
            .RegisterConfigApiClient().RegisterHttpClient().RegisterReactive().RegisterConfig()
            .AddOptions().Configure<AppOptions>(o =>
            {
                o.ApplicationName = "Vehicle Check";
                o.HomePage = "DashboardPage";
                o.ApiConfig = new ApiConfig { ApiIdentifier = "Sollazo.VehicleInspection", RetryStrategy = ConfigConstants.DefaultRetryStrategy, Serializer = new JsonTextSerializer(false, true), Timeout = TimeSpan.FromSeconds(20) };
            });
        builder.UseLogging();
        App = builder.Build();
        // IPlatformApplication.Current is static, so the host built last owns it.
        IPlatformApplication.Current = new PlatformApp(App.Services);
        App.InitializeServiceHelper();
        App.ActivateSubscriptions();
    }

    public T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    /// <summary>The config service hands out this server as the logging API.</summary>
    public Task LoadConfigAsync() => Get<IGlobalConfig>().UpdateCurrentConfigAsync(ClientsHost.Config(Server.Url), CancellationToken.None);

    /// <summary>
    /// Polls every 50 ms and returns the first value that passes done. It fails the test after 15
    /// s.
    /// </summary>
    public static async Task<T> WaitFor<T>(Func<T> read, Func<T, bool> done)
    {
        for (var end = DateTime.UtcNow.AddSeconds(15); ; await Task.Delay(50))
        {
            var value = read();
            if (done(value)) return value;
            Assert.True(DateTime.UtcNow < end, "not reached in 15 s");
        }
    }

    /// <summary>The text of the day's log file once it holds <paramref name="text"/>.</summary>
    public Task<string> LogFileContaining(string text) => WaitFor(() =>
    {
        // The Logs folder and file appear only after the first write. Until then "" is returned
        // and polling goes on.
        var file = Directory.Exists(Path.Combine(Root, "Logs")) ? Directory.GetFiles(Path.Combine(Root, "Logs"), "Vehicle Check*.log").FirstOrDefault() : null;
        if (file == null) return "";
        // The sharing flags let the read proceed while the logger still holds the file open.
        using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
        return reader.ReadToEnd();
    }, t => t.Contains(text));

    public void Dispose()
    {
        App.Dispose();
        // Cleared before the server goes away, so a later host's S3 client is not pointed at a
        // closed port.
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", null);
        Server.Dispose();
        // Only IOException is swallowed, for files still held open when the folder is deleted.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
