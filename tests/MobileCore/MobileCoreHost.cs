using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Reactive.Extensions;
using Xunit;

namespace Tests.MobileCore;

[CollectionDefinition("MobileCore", DisableParallelization = true)]
public class MobileCoreCollection { }

/// <summary>Joins 021 on a MauiApp as the app does (RegisterReactive, UseMobileCore, service locator, subscriptions).</summary>
public static class MobileCoreHost
{
    public sealed class TestConnectivity : IConnectivity
    {
        public NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public void Change(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }

    // Runs dispatched work inline on the calling thread.
    private sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
        public IDispatcher GetForCurrentThread() => this;
    }

    public static TestConnectivity Connectivity { get; } = new();

    public static MauiApp Build(Action<MauiAppBuilder> configure = null)
    {
        typeof(Microsoft.Maui.Networking.Connectivity).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [Connectivity]);
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        if (Android.App.Application.Context is null)
            _ = new Android.App.Application(); // Android has started the app: the phone account store is reachable.
        var builder = MauiApp.CreateBuilder();
        configure?.Invoke(builder);
        builder.Services.RegisterReactive();
        builder.UseMobileCore();
        var app = builder.Build();
        app.InitializeServiceHelper();
        return app.ActivateSubscriptions();
    }
}
