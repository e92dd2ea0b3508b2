// Stands in for the Android device under MAUI's Essentials: files, preferences and secure storage (a JSON file) in
// the run's folder, app info from the app's manifest, device info, connectivity (online), a position from a setting,
// a media picker that picks the file given, the browser, launcher and share (intents the host prints), the main thread,
// and runtime permissions (granted).
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices.Sensors;

namespace AndroidHost;

public static class Device
{
    // Installs each implementation through the Essentials class's internal SetCurrent/SetDefault, as the platform does.
    public static void Install(HostSettings settings, UiThread ui)
    {
        var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root!;
        XNamespace android = "http://schemas.android.com/apk/res/android";
        var app = new DeviceAppInfo((string)manifest.Attribute("package")!, (string)manifest.Element("application")!.Attribute(android + "label")!,
            (string)manifest.Attribute(android + "versionName")!, (string)manifest.Attribute(android + "versionCode")!);
        var data = Path.Combine(settings.Folder, "data", "data", app.PackageName);
        var store = new JsonStore(Path.Combine(data, "shared_prefs", "essentials.json"));
        Set(typeof(FileSystem), new RunFileSystem(Path.Combine(data, "files"), Path.Combine(data, "cache")));
        // On Android .NET's local application data folder is the app's files folder (on Linux it follows XDG_DATA_HOME).
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, "files"));
        Set(typeof(Preferences), store);
        // Secure storage sits in the same plain JSON file as preferences, under its own section.
        // MAUI on Android instead encrypts each value with a key kept in the Android Keystore.
        Set(typeof(SecureStorage), store);
        Set(typeof(AppInfo), app);
        Set(typeof(DeviceInfo), new DeviceInfoStandIn());
        Set(typeof(DeviceDisplay), new Display());
        Set(typeof(Connectivity), new Online());
        Set(typeof(Geolocation), new FixedGeolocation(settings.Position));
        Set(typeof(MediaPicker), new FileMediaPicker(settings.PickFile));
        Set(typeof(Browser), new Intents());
        Set(typeof(Launcher), new Intents());
        Set(typeof(Share), new Intents());
        Set(typeof(Vibration), new NoVibration());
        Set(typeof(VersionTracking), null); // MAUI's own, made on first use over the preferences and app info above
        Microsoft.Maui.Dispatching.DispatcherProvider.SetCurrent(ui);
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [new Func<bool>(() => ui.IsCurrent), new Action<Action>(ui.Post)]);
    }

    static void Set(Type essentials, object? implementation) =>
        essentials.GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Single(m => m.Name is "SetCurrent" or "SetDefault")
            .Invoke(null, [implementation]);
}

sealed class RunFileSystem(string appData, string cache) : IFileSystem
{
    public string AppDataDirectory { get; } = Directory.CreateDirectory(appData).FullName;
    public string CacheDirectory { get; } = Directory.CreateDirectory(cache).FullName;
    // The app packages no asset files.
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromException<Stream>(new FileNotFoundException(filename));
    /// <summary>
    /// Always false here, whereas MAUI on Android looks the name up among the APK's assets.
    /// </summary>
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

// Preferences (one section per shared name) and secure storage (section "secure") in one JSON file, written on each change.
sealed class JsonStore : IPreferences, ISecureStorage
{
    const string Secure = "secure";
    readonly string file;
    readonly Dictionary<string, Dictionary<string, JsonElement>> sections;

    public JsonStore(string file)
    {
        this.file = file;
        sections = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file))! : new();
    }

    Dictionary<string, JsonElement> Section(string? name)
    {
        name ??= "";
        return sections.TryGetValue(name, out var s) ? s : sections[name] = new();
    }

    T Locked<T>(Func<T> read) { lock (sections) return read(); }

    void Change(Action change)
    {
        lock (sections)
        {
            change();
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, JsonSerializer.Serialize(sections));
        }
    }

    public bool ContainsKey(string key, string? sharedName = null) => Locked(() => Section(sharedName).ContainsKey(key));
    public void Remove(string key, string? sharedName = null) => Change(() => Section(sharedName).Remove(key));
    public void Clear(string? sharedName = null) => Change(() => Section(sharedName).Clear());
    public void Set<T>(string key, T value, string? sharedName = null) =>
        Change(() => { if (value is null) Section(sharedName).Remove(key); else Section(sharedName)[key] = JsonSerializer.SerializeToElement(value); });
    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        Locked(() => Section(sharedName).TryGetValue(key, out var v) ? v.Deserialize<T>()! : defaultValue);

    public Task<string> GetAsync(string key) => Task.FromResult(Get<string>(key, null!, Secure));
    public Task SetAsync(string key, string value) { Set(key, value, Secure); return Task.CompletedTask; }
    public bool Remove(string key)
    {
        var had = ContainsKey(key, Secure);
        if (had) Remove(key, Secure);
        return had;
    }
    public void RemoveAll() => Clear(Secure);
}

sealed class DeviceAppInfo(string packageName, string name, string version, string build) : IAppInfo
{
    public string PackageName => packageName;
    public string Name => name;
    public string VersionString => version;
    public Version Version => Version.Parse(version);
    public string BuildString => build;
    /// <summary>
    /// Prints an intent line instead of opening the system's settings page for the app.
    /// </summary>
    public void ShowSettingsUI() => Intents.Print($"settings of {packageName}");
    /// <summary>
    /// Fixed at Light; MAUI reports the device's current night-mode setting.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

// The Android level matches the one the Android stand-in's Build.VERSION reports (28, Android 9).
sealed class DeviceInfoStandIn : IDeviceInfo
{
    public string Model => "AndroidHost";
    public string Manufacturer => "AndroidHost";
    public string Name => "AndroidHost";
    public string VersionString => "9";
    public Version Version => new(9, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class Display : IDeviceDisplay
{
    /// <summary>
    /// Only stores the flag; MAUI also sets the window's keep-screen-on flag.
    /// </summary>
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
    /// <summary>
    /// Never raised here; MAUI raises it when the display's size, density or rotation changes.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class Online : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    /// <summary>
    /// Never raised, and access stays Internet over WiFi; MAUI follows the real network state.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

// The device stands still at the set position; without one it has no fix.
sealed class FixedGeolocation(Location? position) : IGeolocation
{
    Location? Now() => position is null ? null : new Location(position.Latitude, position.Longitude, DateTimeOffset.UtcNow) { Accuracy = 5 };
    public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult(Now());
    /// <summary>
    /// The request's accuracy and timeout and the cancellation token are ignored.
    /// </summary>
    public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Now());
    public bool IsListeningForeground { get; private set; }
    public bool IsEnabled => position is not null;

    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
    {
        IsListeningForeground = true;
        // Raises LocationChanged once, at start; MAUI keeps raising it as new fixes arrive.
        if (Now() is { } l) LocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(l));
        return Task.FromResult(true);
    }

    public void StopListeningForeground() => IsListeningForeground = false;
    public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed { add { } remove { } }
}

// Picking or capturing returns the file given to the host; without one the user cancels (null).
sealed class FileMediaPicker(string? file) : IMediaPicker
{
    FileResult? Pick() => file is null ? null : (FileResult)Activator.CreateInstance(ReadableFileResult.Type, Path.GetFullPath(file))!;
    /// <summary>
    /// Capturing returns the given file rather than opening the camera, and every options argument
    /// is ignored.
    /// </summary>
    public bool IsCaptureSupported => true;
    public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => Task.FromResult(Pick());
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) => Task.FromResult(Pick() is { } f ? new List<FileResult> { f } : []);
    public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => Task.FromResult(Pick());
    public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => Task.FromResult(Pick());
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => PickPhotosAsync(options);
    public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => Task.FromResult(Pick());
}

// A FileResult that reads its file as Android's does: MAUI reads through FileBase's platform part, internal to MAUI
// Essentials and missing on plain net10.0, so the type that supplies it is made at run time in an assembly let see it.
public static class ReadableFileResult
{
    public static readonly Type Type = Make();

    public static Task<Stream> Open(string path) => Task.FromResult<Stream>(File.OpenRead(path));

    static Type Make()
    {
        var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("AndroidHost.Files"), AssemblyBuilderAccess.Run);
        assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(IgnoresAccessChecksToAttribute).GetConstructor([typeof(string)])!, [typeof(FileBase).Assembly.GetName().Name!]));
        var type = assembly.DefineDynamicModule("AndroidHost.Files").DefineType("ReadableFileResult", TypeAttributes.Public | TypeAttributes.Sealed, typeof(FileResult));
        var il = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, [typeof(string)]).GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldarg_1);
        il.Emit(OpCodes.Call, typeof(FileResult).GetConstructor([typeof(string)])!);
        il.Emit(OpCodes.Ret);
        var platformRead = typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        var read = type.DefineMethod(platformRead.Name, MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), Type.EmptyTypes);
        il = read.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, typeof(FileBase).GetProperty(nameof(FileBase.FullPath))!.GetMethod!);
        il.Emit(OpCodes.Call, typeof(ReadableFileResult).GetMethod(nameof(Open))!);
        il.Emit(OpCodes.Ret);
        type.DefineMethodOverride(read, platformRead);
        return type.CreateType();
    }
}

// What the app hands to other apps (browser, launched apps, share sheet) goes to the host's output.
sealed class Intents : IBrowser, ILauncher, IShare
{
    public static void Print(string text) => Console.WriteLine($"[intent] {text}");
    static Task<bool> Open(object what) { Print($"view {what}"); return Task.FromResult(true); }
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Open(uri);
    /// <summary>
    /// Always true here; MAUI's launcher asks Android whether any installed activity can handle the
    /// URI.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) => Open(uri);
    public Task<bool> OpenAsync(OpenFileRequest request) => Open(request.File?.FullPath ?? "");
    public Task<bool> TryOpenAsync(Uri uri) => Open(uri);
    public Task RequestAsync(ShareTextRequest request) => Open($"share: {request.Title} {request.Text} {request.Uri}");
    public Task RequestAsync(ShareFileRequest request) => Open($"share: {request.Title} {request.File?.FullPath}");
    public Task RequestAsync(ShareMultipleFilesRequest request) => Open($"share: {request.Title} {string.Join(", ", request.Files?.Select(f => f.FullPath) ?? [])}");
}

// The user has granted the app's runtime permissions (camera, location, storage), so none is ever refused.
sealed class GrantedPermissions : ValroLio.Mobile.Core.Services.Interfaces.IPermissionService
{
    public event EventHandler<Type>? PromptUserToEnableSettings { add { } remove { } }
    public event EventHandler<Type>? ShowRationaleInfo { add { } remove { } }
    public Task<PermissionStatus> CheckAndRequestLocationPermission() => Task.FromResult(PermissionStatus.Granted);
    public Task<PermissionStatus> CheckAndRequestCameraPermission() => Task.FromResult(PermissionStatus.Granted);
    public Task<PermissionStatus> CheckAndRequestStoragePermission() => Task.FromResult(PermissionStatus.Granted);
    public int GetDenialCount<TPermission>() => 0;
}

sealed class NoVibration : IVibration
{
    /// <summary>
    /// Claims support but every call does nothing; MAUI drives the device's vibrator.
    /// </summary>
    public bool IsSupported => true;
    public void Vibrate() { }
    public void Vibrate(TimeSpan duration) { }
    public void Cancel() { }
}
