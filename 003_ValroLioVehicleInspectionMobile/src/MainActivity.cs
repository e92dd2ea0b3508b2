/*
 * Android launcher activity, also opened by links using the custom scheme in the intent filter.
 * Single-top launch mode sends such links to the running instance through OnNewIntent. It replaces
 * the system back behaviour with a callback that walks Shell's modal and navigation stacks, and
 * forwards activity results to the MSAL continuation helper. Unhandled exceptions from three
 * sources all go to one logger, which OnCreate takes from the MAUI service provider.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Activity;
using AndroidX.Lifecycle;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Platforms.Android;
using ValroLio.VehicleInspection.Mobile.Constants;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.Mobile.MainMenu.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace ValroLio.VehicleInspection.Mobile
{
    [Activity(Theme = "@style/Maui.SplashTheme",
        Name = "com.mixtelematics.mobile.sollazo.vehicle.inspection.MainActivity",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density,
        ScreenOrientation = ScreenOrientation.Portrait, AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "mixvehicleinspectionapp")]
    public class MainActivity : AuthenticationAppCompatActivityBase
    {
        // Created enabled (true passed to the base), so it receives every back press instead of
        // the system default. The checks run in order: open modal, non-dashboard page, visible
        // history page, then quit.
        private class BackPress : OnBackPressedCallback
        {
            public BackPress() : base(true) { }

            public override void HandleOnBackPressed()
            {
                if (Shell.Current != null && Shell.Current.Navigation != null)
                {
                    // Back pops while a modal is open or any page other than the dashboard is on
                    // top. An open modal is popped before the navigation stack.
                    if (Shell.Current.Navigation.ModalStack.Count() > 0)
                    {
                        Shell.Current.Navigation.PopModalAsync();
                    }
                    else if (Shell.Current.Navigation.NavigationStack.Last() is not DashboardPage)
                    {
                        Shell.Current.Navigation.PopAsync();
                    }
                    else if (TabViewNavigationState.IsHistoryPageVisible)
                    {
                        // When navigating from history page to dashboard
                        TabViewNavigationState.IsHistoryPageVisible = false;
                        Shell.Current.GoToAsync(nameof(DashboardPage));
                    }
                    else
                    {
                        Microsoft.Maui.Controls.Application.Current?.Quit();
                    }
                }
            }
        }

        // Stays null until OnCreate assigns it, so every use goes through null-conditional access
        // and logging is skipped for anything arriving earlier.
        private ILogger<MainApplication> _logger = default!;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // custom implementation of back press
            RequestedOrientation = ScreenOrientation.Portrait;
            // Registered with this activity as lifecycle owner, so the dispatcher drops the
            // callback when the activity is destroyed.
            OnBackPressedDispatcher.AddCallback(this, new BackPress());

            // Retrieve the IServiceProvider from the platform application
            var serviceProvider = Microsoft.Maui.IPlatformApplication.Current!.Services;

            // Get the ILogger instance
            _logger = serviceProvider.GetRequiredService<ILogger<MainApplication>>();

            // Handling Exceptions (any thread)
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Handling Exceptions (async exceptions)
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // Handling Exceptions (droid exceptions)
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
        }

        // Logs the link's host and query, then moves to the main thread. If the menu page is
        // showing, it is popped before the base handler receives the intent, so the intent is
        // handled with the menu closed.
        protected override async void OnNewIntent(Intent? intent)
        {
            _logger?.LogDebug($"OnNewIntent - intent.Data.Host: {intent?.Data?.Host}, " + $"intent.Data.Query: {intent?.Data?.Query}");
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (Shell.Current.CurrentPage is MenuPage page)
                {
                    await Shell.Current.Navigation.PopAsync();
                }
                base.OnNewIntent(intent);
            });
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Hands the result of an external sign-in activity to MSAL so an interactive token
            // request waiting on it can complete.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object; if it is not an Exception, ex is null and the
            // log entry has empty fields.
            var ex = e.ExceptionObject as Exception;
            LogException(ex, nameof(CurrentDomain_UnhandledException));
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            var ex = e.Exception;
            // Marking the exception observed stops the task scheduler from escalating it; it is
            // logged either way.
            e.SetObserved();
            LogException(ex, nameof(TaskScheduler_UnobservedTaskException));
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            var ex = e.Exception;
            // Handled is left unset, so the Android runtime still treats the throwable as
            // unhandled after it is logged.
            LogException(ex, nameof(AndroidEnvironment_UnhandledExceptionRaiser));
        }

        private void LogException(Exception ex, string context)
        {
            // Named placeholders bind by position to the arguments that follow. Null-conditional
            // access means a null exception or a missing inner exception cannot throw inside a
            // handler.
            _logger?.LogError("{Context} exception occurred: {Message}\n" + "Stack Trace: {StackTrace}\n" + "Inner Exception: {InnerExceptionMessage}\n" + "Inner Exception Stack Trace: {InnerExceptionStackTrace}", context, ex?.Message, ex?.StackTrace, ex?.InnerException?.Message, ex?.InnerException?.StackTrace);
        }

    }
}
