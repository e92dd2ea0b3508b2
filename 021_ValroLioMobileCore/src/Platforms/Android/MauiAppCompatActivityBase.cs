/*
 * Android activity base that pins phones to portrait, passes activity results to MSAL so
 * interactive sign-in can continue, and turns deep-link intents into Shell navigation. Orientation
 * is forced before base creation and again after every configuration change. The host of a new
 * intent's URI becomes the route, and the navigation service parses its query into parameters.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using ValroLio.Mobile.Core.Services.Interfaces;
using Microsoft.Identity.Client;
using Platform = Microsoft.Maui.ApplicationModel.Platform;
using Microsoft.Maui;

namespace ValroLio.Mobile.Core.Platforms.Android
{
    public class MauiAppCompatActivityBase : MauiAppCompatActivity
    {
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ForceAppOrientation();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // MSAL needs the activity result to resume an interactive authentication flow it
            // started in another activity.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // Set ahead of base.OnCreate so the activity starts out with the forced orientation.
            ForceAppOrientation();

            base.OnCreate(savedInstanceState);
        }

        protected override async void OnNewIntent(Intent? intent)
        {
            // Only OnNewIntent reaches ProcessIntent here, so a URI carried by the launching
            // intent is not routed by this class. A null intent throws in ProcessIntent.
            await ProcessIntent(intent!);
        }

        async Task ProcessIntent(Intent intent)
        {
            ArgumentNullException.ThrowIfNull(intent, nameof(intent));

            var uri = intent.Data;

            if (uri is null) return;

            // Example: a URI with host "orders" and query "id=5" navigates to route "orders" with
            // parameters parsed from "id=5". URIs with no host are ignored.
            if (!string.IsNullOrWhiteSpace(uri.Host))
            {
                var navigationService = IPlatformApplication.Current?.Services.GetService<INavigationService>();

                ArgumentNullException.ThrowIfNull(navigationService, nameof(navigationService));

                var navigationParameters = navigationService.ProcessNavigationParameters(uri.Query);

                await navigationService.GoToAsync(uri.Host, navigationParameters);
            }
        }

        private void ForceAppOrientation()
        {
            // Tablets and other idioms follow the user's rotation setting.
            RequestedOrientation = DeviceInfo.Idiom == DeviceIdiom.Phone ? ScreenOrientation.Portrait : ScreenOrientation.User;
        }
    }
}
