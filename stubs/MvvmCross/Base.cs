// Stands in for MvvmCross's main-thread dispatching (MvvmCross.Base), weak property subscriptions (MvvmCross.WeakSubscription) and setup (MvvmCross.Core).
using System.ComponentModel;
using System.Reflection;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace MvvmCross.Base
{
    // The host registers one in Mvx; without it, actions run on the calling thread.
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }

    internal static class MvxMainThread
    {
        internal static Task Run(Action action)
        {
            if (Mvx.TryResolve<IMvxMainThreadAsyncDispatcher>(out var dispatcher)) return dispatcher.ExecuteOnMainThreadAsync(action);
            action();
            return Task.CompletedTask;
        }
    }
}

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        public static MvxNotifyPropertyChangedEventSubscription WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> eventHandler)
            => new(source, null, eventHandler);

        public static MvxNotifyPropertyChangedEventSubscription WeakSubscribe(this INotifyPropertyChanged source, string propertyName, EventHandler<PropertyChangedEventArgs> eventHandler)
            => new(source, propertyName, eventHandler);
    }

    // Holds the handler's target weakly; once the target is collected the subscription removes itself.
    public sealed class MvxNotifyPropertyChangedEventSubscription : IDisposable
    {
        readonly WeakReference<INotifyPropertyChanged> _source;
        readonly WeakReference _target;
        readonly MethodInfo _method;
        readonly string _propertyName;

        public MvxNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, string propertyName, EventHandler<PropertyChangedEventArgs> eventHandler)
        {
            _source = new WeakReference<INotifyPropertyChanged>(source);
            _target = eventHandler.Target == null ? null : new WeakReference(eventHandler.Target);
            _method = eventHandler.Method;
            _propertyName = propertyName;
            source.PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_propertyName != null && !string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _propertyName) return;
            var target = _target?.Target;
            if (_target != null && target == null) { Dispose(); return; }
            _method.Invoke(target, new[] { sender, e });
        }

        public void Dispose()
        {
            if (_source.TryGetTarget(out var source)) source.PropertyChanged -= OnPropertyChanged;
        }
    }
}

namespace MvvmCross.Core
{
    // Registers the framework services (log provider, messenger, navigation) a composition root needs.
    public static class MvxSetup
    {
        public static void RegisterServices(IMvxLogProvider logProvider)
        {
            Mvx.RegisterSingleton(logProvider);
            Mvx.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            Mvx.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
        }
    }
}
