// Stands in for Mono.Android's Android.Content, Android.Content.PM/Res, Android.Net, Android.OS, Android.Provider and Android.Manifest.
using Android.Accounts;
using Android.Content.PM;
using Android.Runtime;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AccountService = "account";
        static readonly ContentResolver resolver = new();

        public Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // Raised for each intent the app hands to the system (activities of other apps, broadcasts), so the host can show it.
        public static event EventHandler<Intent>? IntentSent;

        public ContentResolver? ContentResolver => resolver;
        public ApplicationInfo? ApplicationInfo { get; } = new();
        public PackageManager? PackageManager { get; } = new();
        /// <summary>
        /// Any name other than AccountService gives null here, unlike Android, which returns the
        /// matching system service.
        /// </summary>
        public Java.Lang.Object? GetSystemService(string name) => name == AccountService ? AccountManager.Get(this) : null;
        /// <summary>
        /// Nothing is launched: the intent only goes to IntentSent handlers, and with none attached
        /// it is dropped.
        /// </summary>
        public void StartActivity(Intent? intent) => IntentSent?.Invoke(this, intent!);
        public void SendBroadcast(Intent? intent) => IntentSent?.Invoke(this, intent!);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        public Intent() { }
        public Intent(string? action) => Action = action;
        public Intent(string? action, Uri? uri) : this(action) => Data = uri;
        public string? Action { get; set; }
        public Uri? Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Android.OS.Bundle? Extras { get; private set; }
        public Intent SetData(Uri? data) { Data = data; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent PutExtra(string name, string? value) { (Extras ??= new()).PutString(name, value); return this; }
        public string? GetStringExtra(string name) => Extras?.GetString(name);
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object?> values = new();
        public void Put(string key, string? value) => values[key] = value;
        public void Put(string key, int value) => values[key] = value;
        public void Put(string key, long value) => values[key] = value;
        public void Put(string key, bool value) => values[key] = value;
        /// <summary>
        /// A stored bool comes back as "True" or "False" here, unlike Android, which gives "true"
        /// or "false".
        /// </summary>
        public string? GetAsString(string key) => values.GetValueOrDefault(key) is { } v ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
        public void Clear() => values.Clear();
    }

    // The media provider: a row per inserted item; its bytes go to <external storage>/<relative_path>/<_display_name>.
    public class ContentResolver : Java.Lang.Object
    {
        readonly Dictionary<string, ContentValues> rows = new();
        int lastId;

        public Uri? Insert(Uri url, ContentValues? values)
        {
            lock (rows)
            {
                var uri = Uri.Parse($"{url}/{++lastId}");
                var row = new ContentValues();
                foreach (var kv in values?.values ?? []) row.values[kv.Key] = kv.Value;
                rows[uri.ToString()] = row;
                return uri;
            }
        }

        /// <summary>
        /// The where clause and selectionArgs are ignored: only the row stored under exactly this
        /// URI string changes, so the result is 0 or 1.
        /// </summary>
        public int Update(Uri uri, ContentValues? values, string? where, string[]? selectionArgs)
        {
            lock (rows)
            {
                if (!rows.TryGetValue(uri.ToString(), out var row)) return 0;
                foreach (var kv in values?.values ?? []) row.values[kv.Key] = kv.Value;
                return 1;
            }
        }

        public Stream? OpenOutputStream(Uri uri)
        {
            ContentValues? row;
            lock (rows) rows.TryGetValue(uri.ToString(), out row);
            if (row is null) throw new FileNotFoundException(uri.ToString());
            var dir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, row.GetAsString(Android.Provider.MediaStore.IMediaColumns.RelativePath) ?? "");
            Directory.CreateDirectory(dir);
            return File.Create(Path.Combine(dir, row.GetAsString(Android.Provider.MediaStore.IMediaColumns.DisplayName) ?? uri.Path!));
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public class PackageManager : Java.Lang.Object { }

    public class ApplicationInfo : Java.Lang.Object
    {
        // The label Android shows for the app is the one MAUI's AppInfo reports.
        public string LoadLabel(PackageManager? pm) => Microsoft.Maui.ApplicationModel.AppInfo.Current.Name;
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object { }

    public class ColorStateList(Android.Graphics.Color color) : Java.Lang.Object
    {
        public int DefaultColor { get; } = color;
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new(color);
    }
}

namespace Android.Net
{
    // A hierarchical URI (scheme://host/path?query#fragment); Host keeps its case and Query is decoded, as on Android.
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            var rest = text;
            var hash = rest.IndexOf('#');
            if (hash >= 0) rest = rest[..hash];
            var q = rest.IndexOf('?');
            if (q >= 0) { Query = System.Uri.UnescapeDataString(rest[(q + 1)..]); rest = rest[..q]; }
            var colon = rest.IndexOf(':');
            if (colon > 0 && !rest[..colon].Contains('/')) { Scheme = rest[..colon]; rest = rest[(colon + 1)..]; }
            if (rest.StartsWith("//"))
            {
                rest = rest[2..];
                var slash = rest.IndexOf('/');
                var authority = slash >= 0 ? rest[..slash] : rest;
                rest = slash >= 0 ? rest[slash..] : "";
                authority = authority[(authority.LastIndexOf('@') + 1)..];
                var port = authority.LastIndexOf(':');
                Host = port >= 0 ? authority[..port] : authority;
            }
            Path = System.Uri.UnescapeDataString(rest);
        }

        public string? Scheme { get; }
        public string? Host { get; }
        public string? Path { get; }
        public string? Query { get; }
        public static Uri Parse(string uriString) => new(uriString);
        public static Uri FromFile(Java.IO.File file) => new(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, string?> values = new();
        /// <summary>
        /// A null key is stored under "", so null and "" name the same entry, unlike Android's
        /// Bundle, which keeps them apart.
        /// </summary>
        public void PutString(string? key, string? value) => values[key ?? ""] = value;
        public string? GetString(string? key) => values.GetValueOrDefault(key ?? "");
    }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    public enum BuildVersionCodes { P = 28, Q = 29 }

    public static class Build
    {
        // The same level OperatingSystem.IsAndroidVersionAtLeast gives on this host (below 29).
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.P; }
    }

    // The device's storage lies under "android" in the folder the program runs in.
    public class Environment : Java.Lang.Object
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryMovies = "Movies";
        static readonly string root = System.IO.Path.Combine(System.Environment.CurrentDirectory, "android");
        public static Java.IO.File DataDirectory { get; } = new(System.IO.Path.Combine(root, "data"));
        public static Java.IO.File ExternalStorageDirectory { get; } = new(System.IO.Path.Combine(root, "sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string? type)
        {
            // The directory is created here, unlike Android, which returns the path without
            // creating it.
            var dir = System.IO.Path.Combine(ExternalStorageDirectory.Path, type ?? "");
            Directory.CreateDirectory(dir);
            return new(dir);
        }
    }
}

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public interface IMediaColumns
        {
            const string DisplayName = "_display_name", MimeType = "mime_type", DateAdded = "date_added", IsPending = "is_pending", Size = "_size", RelativePath = "relative_path";
        }

        public static class Images { public static class Media { public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/images/media"); } }

        public static class Video { public static class Media { public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/video/media"); } }
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string ReadMediaVideo = "android.permission.READ_MEDIA_VIDEO";
        }
    }
}
