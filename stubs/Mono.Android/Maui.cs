// Stands in for MAUI's Android-only pieces (MauiApplication, MauiAppCompatActivity, Platform.CurrentActivity/AppContext,
// Android colour and bitmap helpers, the Android views behind Entry/Editor handlers), MSAL's Android-only
// AuthenticationContinuationHelper and the Android resource designer base classes.
using System.Runtime.CompilerServices;
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) => Current = this;
        public static MauiApplication Current { get; private set; } = null!;
        public IServiceProvider Services { get; protected set; } = null!;
        public IApplication Application { get; protected set; } = null!;
        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            IPlatformApplication.Current = this;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    // Opens the app's window when created and reports the activity's lifecycle to it (Created on post-create,
    // Activated on resume, Deactivated on pause, Stopped on stop, Resumed on restart, Destroying on destroy).
    public class MauiAppCompatActivity : AndroidX.Activity.ComponentActivity
    {
        IWindow? window;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var platformApp = IPlatformApplication.Current!;
            window = platformApp.Application.CreateWindow(new ActivationState(new MauiContext(platformApp.Services)));
        }

        protected override void OnPostCreate(Bundle? savedInstanceState) { base.OnPostCreate(savedInstanceState); window?.Created(); }
        protected override void OnResume() { base.OnResume(); window?.Activated(); }
        protected override void OnPause() { window?.Deactivated(); base.OnPause(); }
        protected override void OnStop() { window?.Stopped(); base.OnStop(); }
        protected override void OnRestart() { base.OnRestart(); window?.Resumed(); }
        protected override void OnDestroy() { window?.Destroying(); base.OnDestroy(); }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatformExtensions
    {
        extension(Platform)
        {
            // The activity created or resumed last, until it is destroyed.
            public static Activity? CurrentActivity => Activity.current != null && Activity.current.TryGetTarget(out var a) ? a : null;
            public static Android.Content.Context AppContext => Android.App.Application.Context;
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ColorExtensions
    {
        public static Android.Graphics.Color ToPlatform(this Microsoft.Maui.Graphics.Color self)
            => new((byte)(self.Red * 255), (byte)(self.Green * 255), (byte)(self.Blue * 255), (byte)(self.Alpha * 255));
    }

    // On Android an Entry/Editor handler's PlatformView is an EditText; on net10.0 it is typed object, so the EditText
    // properties the app sets are kept per view here.
    public static class EditTextExtensions
    {
        sealed class State { public Android.Content.Res.ColorStateList? Tint; public readonly Android.Graphics.Drawables.Drawable Cursor = new(); }
        static readonly ConditionalWeakTable<object, State> states = new();

        extension(object view)
        {
            public Android.Content.Res.ColorStateList? BackgroundTintList { get => states.GetOrCreateValue(view).Tint; set => states.GetOrCreateValue(view).Tint = value; }
            public Android.Graphics.Drawables.Drawable? TextCursorDrawable => states.GetOrCreateValue(view).Cursor;
        }
    }
}

namespace Microsoft.Maui.Graphics.Platform
{
    public static class GraphicsExtensions
    {
        // Scales down to fit maxWidth x maxHeight keeping the aspect ratio; a bitmap that already fits is returned as is.
        public static Android.Graphics.Bitmap Downsize(this Android.Graphics.Bitmap target, int maxWidth, int maxHeight, bool dispose)
        {
            var scale = Math.Min((double)maxWidth / target.Width, (double)maxHeight / target.Height);
            if (scale >= 1) return target;
            var result = Android.Graphics.Bitmap.CreateScaledBitmap(target, (int)Math.Round(target.Width * scale), (int)Math.Round(target.Height * scale), true);
            if (dispose) target.Dispose();
            return result;
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color self) => Microsoft.Maui.Platform.ColorExtensions.ToPlatform(self);
    }
}

namespace Microsoft.Identity.Client
{
    public static class AuthenticationContinuationHelper
    {
        // On Android this hands the system browser's result to a pending interactive sign-in. MSAL for net8.0 runs its
        // own browser flow and never waits on an activity result, so there is nothing to continue.
        public static void SetAuthenticationContinuationEventArgs(int requestCode, Result resultCode, Android.Content.Intent? data) { }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class Resource { }
    public class ResourceConstant { }
}
