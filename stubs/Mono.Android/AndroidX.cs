// Stands in for Xamarin.AndroidX.Activity / Lifecycle: the component activity and its back-press dispatcher.
namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner { }
}

namespace AndroidX.Activity
{
    public abstract class OnBackPressedCallback(bool enabled) : Java.Lang.Object
    {
        internal OnBackPressedDispatcher? dispatcher;
        public bool Enabled { get; set; } = enabled;
        public abstract void HandleOnBackPressed();
        public void Remove() => dispatcher?.Remove(this);
    }

    // The most recently added enabled callback handles a back press; with none, the fallback (finishing the activity) runs.
    public sealed class OnBackPressedDispatcher(Action? fallbackOnBackPressed) : Java.Lang.Object
    {
        readonly List<OnBackPressedCallback> callbacks = new();

        public void AddCallback(OnBackPressedCallback onBackPressedCallback) { lock (callbacks) callbacks.Add(onBackPressedCallback); onBackPressedCallback.dispatcher = this; }
        /// <summary>
        /// The owner is ignored here, while AndroidX enables the callback only while its owner is
        /// started and removes it when the owner is destroyed.
        /// </summary>
        public void AddCallback(AndroidX.Lifecycle.ILifecycleOwner owner, OnBackPressedCallback onBackPressedCallback) => AddCallback(onBackPressedCallback);
        internal void Remove(OnBackPressedCallback callback) { lock (callbacks) callbacks.Remove(callback); }

        public void OnBackPressed()
        {
            OnBackPressedCallback? top;
            lock (callbacks) top = callbacks.LastOrDefault(c => c.Enabled);
            if (top != null) top.HandleOnBackPressed(); else fallbackOnBackPressed?.Invoke();
        }
    }

    public class ComponentActivity : Android.App.Activity, AndroidX.Lifecycle.ILifecycleOwner
    {
        public ComponentActivity() => OnBackPressedDispatcher = new(Finish);
        public OnBackPressedDispatcher OnBackPressedDispatcher { get; }
    }
}
