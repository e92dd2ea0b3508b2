// Stands in for Android starting the inspection app: the device stand-in, the app's addresses pointed at the servers
// stand-in, MainApplication (which builds the app), the sign-in stand-in, then MainActivity created and resumed on
// the main thread; back presses and deep links reach the activity as Android delivers them, and the QR scanner's camera
// reads the code written in a file.
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices.Sensors;
using ValroLio.Config.Constants;
using ValroLio.Mobile.Authentication;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile;

namespace AndroidHost;

// Each setting is "--name value" on the command line, else the environment variable ANDROIDHOST_NAME.
// ScanFile (--scan) holds the text of the QR code the scanner's camera reads; without the file the driver closes the scanner.
public sealed record HostSettings(string Folder, string Server, string? Driver, string? DriverName, Location? Position, string? PickFile, string? ScanFile = null)
{
    public static HostSettings From(string[] args)
    {
        string? Get(string name)
        {
            var i = Array.IndexOf(args, "--" + name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("ANDROIDHOST_" + name.Replace('-', '_').ToUpperInvariant());
        }
        var position = Get("position")?.Split(',').Select(p => double.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        return new(Path.GetFullPath(Get("folder") ?? "android"), Get("server") ?? "http://127.0.0.1:5080", Get("driver"), Get("driver-name"),
            position is [var lat, var lon] ? new Location(lat, lon) : null, Get("pick"), Get("scan"));
    }
}

public sealed class Host : IAsyncDisposable
{
    public sealed record Snapshot(string Text, IReadOnlyList<Screen.Item> Items, Page? Page);

    Host(UiThread ui) => Ui = ui;

    public UiThread Ui { get; }
    public MainActivity Activity { get; private set; } = null!;
    public IServiceProvider Services => IPlatformApplication.Current!.Services;
    public bool Finished => Activity.IsFinishing;

    // The file whose text the QR scanner's camera reads (the setting, or changed while the app runs).
    public string? ScanFile { get; set; }

    // The page as last shown: commands refer to its numbers.
    public Snapshot Shown { get; private set; } = new("", [], null);

    public static async Task<Host> StartAsync(HostSettings settings)
    {
        var host = new Host(new UiThread());
        Device.Install(settings, host.Ui);
        var server = settings.Server.TrimEnd('/') + "/";
        Environment.SetEnvironmentVariable("CONFIG_API_URL", server);
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", server);
        ConfigConstants.ValidationUrls = [server + "heartbeat"];
        Context.IntentSent += (_, intent) => Intents.Print($"{intent.Action} {intent.Data}");
        host.ScanFile = settings.ScanFile;
        Xamarin.Google.MLKit.Vision.CodeScanner.GmsBarcodeScanning.Camera = () => host.ScanFile is { } file && File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        await host.Ui.Invoke(() =>
        {
            var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            // The app was built with B2CAuthenticationService; the sign-in stand-in takes its place in the authentication manager.
            typeof(AuthenticationManagerBase).GetField("_service", BindingFlags.NonPublic | BindingFlags.Instance)!
                .SetValue(application.Services.GetRequiredService<IAuthenticationManager>(), new SignInStandIn(settings.Driver, settings.DriverName));
            // MAUI's Permissions have no platform here: the device's answers take the place of PermissionService in the services handed it.
            foreach (var holder in new[] { typeof(IMediaService), typeof(IGeolocationService), typeof(IMobileMediaService), typeof(IMobileGeolocationService) }.Select(application.Services.GetRequiredService))
                foreach (var field in holder.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(IPermissionService)))
                    field.SetValue(holder, new GrantedPermissions());
            host.Activity = new MainActivity { Intent = new Intent("android.intent.action.MAIN") };
            var context = new MauiContext(application.Services);
            ((IElement)application.Application).Handler = new Handler(context, host.Activity.Finish);
            host.Activity.PerformCreate(null);
            ((IElement)application.Application.Windows[0]).Handler = new Handler(context);
            host.Activity.PerformResume();
            return Task.CompletedTask;
        });
        return host;
    }

    public Task<Snapshot> ReadAsync() => Ui.Invoke(() =>
    {
        var (text, items, page) = Screen.Read();
        return Task.FromResult(new Snapshot(text, items, page));
    });

    public void Show(Snapshot snapshot) => Shown = snapshot;

    // Waits until the page has stopped changing (and, if given, shows what is awaited), then shows it.
    public async Task<Snapshot> SettleAsync(Func<Snapshot, bool>? until = null, int quietMs = 500, int maxMs = 30000)
    {
        var last = await ReadAsync();
        var since = Environment.TickCount64;
        for (var end = since + maxMs; Environment.TickCount64 < end; await Task.Delay(100))
        {
            var now = await ReadAsync();
            if (now.Text != last.Text) (last, since) = (now, Environment.TickCount64);
            else if (Environment.TickCount64 - since >= quietMs && !Ui.IsBusy && (until == null || until(now))) break;
        }
        Show(last);
        return last;
    }

    // tap N | type N text (no text clears it) | back | open URI: null when done, else why not.
    public Task<string?> RunAsync(string command)
    {
        var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var item = parts.Length > 1 && int.TryParse(parts[1], out var n) && n >= 1 && n <= Shown.Items.Count ? Shown.Items[n - 1] : null;
        Action? action = parts.FirstOrDefault() switch
        {
            "tap" when item?.Tap != null => item.Tap,
            "type" when item?.Type != null => () => item.Type(parts.Length > 2 ? parts[2] : ""),
            "back" => Activity.OnBackPressedDispatcher.OnBackPressed,
            "open" when parts.Length > 1 => () => Activity.PerformNewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(command.Trim()[5..].Trim()))),
            _ => null
        };
        if (action is null) return Task.FromResult<string?>(parts.FirstOrDefault() is "tap" or "type" ? "no such item" : "commands: tap N | type N text | back | open URI | quit");
        return Ui.Invoke(() => { action(); return Task.FromResult<string?>(null); });
    }

    public async ValueTask DisposeAsync()
    {
        await Ui.Invoke(() =>
        {
            Activity.PerformPause();
            Activity.PerformStop();
            Activity.PerformDestroy();
            return Task.CompletedTask;
        });
    }

    // The application's and the window's handlers: they carry the app's MAUI context (services for pages made from
    // templates); Application.Quit reaches the platform through the application's, and on Android finishes the activity.
    sealed class Handler(IMauiContext context, Action? terminate = null) : IElementHandler
    {
        public object? PlatformView => null;
        public IElement? VirtualView { get; private set; }
        public IMauiContext? MauiContext { get; private set; } = context;
        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object? args = null) { if (command == "Terminate") terminate?.Invoke(); }
        public void DisconnectHandler() { }
    }
}
