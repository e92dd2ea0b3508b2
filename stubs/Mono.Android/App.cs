// Stands in for Mono.Android's Android.App: application, activity, service and the manifest attributes.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Context
    {
        public Application() => Context = this;
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Context = this;
        public static Context Context { get; private set; } = null!;
        public virtual void OnCreate() { }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public abstract IBinder? OnBind(Intent? intent);
    }

    // The lifecycle methods are protected as on Android; the host drives them through the Perform* methods, as Android's activity thread does.
    public class Activity : Context
    {
        internal static WeakReference<Activity>? current;

        public Activity() => Window = new Android.Views.Window();
        public Intent? Intent { get; set; }
        public Android.Views.Window? Window { get; }
        /// <summary>
        /// The value is only stored; unlike Android, setting it never rotates the screen or
        /// triggers a configuration change.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// Only the flag is set: unlike Android, where finishing an activity goes on to run its
        /// pause, stop and destroy callbacks, no lifecycle method runs here.
        /// </summary>
        public virtual void Finish() => IsFinishing = true;

        protected virtual void OnCreate(Bundle? savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle? savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent? intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public void PerformCreate(Bundle? savedInstanceState) => Run(() => { current = new(this); OnCreate(savedInstanceState); OnPostCreate(savedInstanceState); });
        public void PerformResume() => Run(() => { current = new(this); OnResume(); });
        public void PerformPause() => Run(OnPause);
        public void PerformStop() => Run(OnStop);
        public void PerformRestart() => Run(OnRestart);
        public void PerformDestroy() => Run(() => { OnDestroy(); if (current != null && current.TryGetTarget(out var a) && a == this) current = null; });
        public void PerformNewIntent(Intent? intent) => Run(() => OnNewIntent(intent));
        public void PerformActivityResult(int requestCode, Result resultCode, Intent? data) => Run(() => OnActivityResult(requestCode, resultCode, data));

        static void Run(Action callback)
        {
            try { callback(); }
            catch (System.Exception e) when (AndroidEnvironment.Raise(e)) { }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Name { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string? Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
        public string? Resource { get; set; }
    }
}
