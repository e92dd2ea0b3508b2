// Stands in for Xamarin.GooglePlayServices.Tasks / Maps and Xamarin.Google.MLKit barcode scanning.
using Android.Content;
using Task = Android.Gms.Tasks.Task;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener { void OnSuccess(Java.Lang.Object? result); }
    public interface IOnFailureListener { void OnFailure(Java.Lang.Exception e); }
    public interface IOnCanceledListener { void OnCanceled(); }

    // A Play services task: listeners added before completion run when it completes, those added after run at once.
    public class Task : Java.Lang.Object
    {
        readonly List<Action> pending = new();
        public bool IsComplete { get; private set; }
        public bool IsCanceled { get; private set; }
        public bool IsSuccessful => IsComplete && !IsCanceled && Exception is null;
        public Java.Lang.Object? Result { get; private set; }
        public Java.Lang.Exception? Exception { get; private set; }

        public Task AddOnSuccessListener(IOnSuccessListener listener) => When(() => { if (IsSuccessful) listener.OnSuccess(Result); });
        public Task AddOnFailureListener(IOnFailureListener listener) => When(() => { if (Exception is { } e) listener.OnFailure(e); });
        public Task AddOnCanceledListener(IOnCanceledListener listener) => When(() => { if (IsCanceled) listener.OnCanceled(); });

        Task When(Action listener)
        {
            lock (pending) { if (!IsComplete) { pending.Add(listener); return this; } }
            // Listeners run on the caller's thread, not on the main thread as Play services runs
            // them.
            listener();
            return this;
        }

        internal void Complete(Java.Lang.Object? result, Java.Lang.Exception? exception, bool canceled)
        {
            Action[] run;
            lock (pending) { (IsComplete, Result, Exception, IsCanceled) = (true, result, exception, canceled); run = pending.ToArray(); pending.Clear(); }
            foreach (var listener in run) listener();
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string description) => Description = description;
        internal string Description { get; }
        public override string ToString() => Description;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromAsset(string assetName) => new("asset:" + assetName);
        public static BitmapDescriptor DefaultMarker(float hue) => new("marker:" + hue);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public BitmapDescriptor? Icon { get; private set; }
        public MarkerOptions SetIcon(BitmapDescriptor? iconDescriptor) { Icon = iconDescriptor; return this; }
    }
}

namespace Xamarin.Google.MLKit.Vision.Barcode.Common
{
    public class Barcode : Java.Lang.Object
    {
        public const int FormatQrCode = 256;
        internal Barcode(string? rawValue) => RawValue = rawValue;
        public string? RawValue { get; }
    }
}

namespace Xamarin.Google.MLKit.Vision.CodeScanner
{
    public interface IGmsBarcodeScanner { Task StartScan(); }

    public class GmsBarcodeScannerOptions : Java.Lang.Object
    {
        internal int[] Formats { get; private init; } = [];

        public class Builder : Java.Lang.Object
        {
            int[] formats = [];
            public Builder SetBarcodeFormats(int format, params int[] moreFormats) { formats = [format, .. moreFormats]; return this; }
            public GmsBarcodeScannerOptions Build() => new() { Formats = formats };
        }
    }

    public static class GmsBarcodeScanning
    {
        /// <summary>
        /// The context and options are ignored, so the chosen barcode formats never filter what
        /// Camera returns.
        /// </summary>
        public static IGmsBarcodeScanner GetClient(Context context, GmsBarcodeScannerOptions options) => new Scanner();

        // What the scanner's camera reads, as the host sets it: the code's text, or null when the user closes the scanner.
        public static Func<string?>? Camera { get; set; }

        // The scanner's camera screen cannot open on this host: a scan reads the camera above, else ends as if the user closed it.
        sealed class Scanner : Java.Lang.Object, IGmsBarcodeScanner
        {
            public Task StartScan()
            {
                var task = new Task();
                var code = Camera?.Invoke();
                // The task completes before StartScan returns, unlike Play services, which
                // completes later; every listener added afterwards runs at once inside its Add
                // call.
                task.Complete(code is null ? null : new global::Xamarin.Google.MLKit.Vision.Barcode.Common.Barcode(code), null, canceled: code is null);
                return task;
            }
        }
    }
}
