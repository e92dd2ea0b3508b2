/*
 * Base MAUI activity that takes the data URI from the launching or incoming intent and stores its
 * host and query as "PageName" and "Parameters" in the authentication manager. A new intent is
 * stored, and normal handling skipped, while a different driver is signed in or no driver accounts
 * exist. Otherwise the base activity handles it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Platforms.Android;

namespace ValroLio.Mobile.Authentication.Platforms.Android
{
    public class AuthenticationAppCompatActivityBase : MauiAppCompatActivityBase
    {
        protected override void OnNewIntent(Intent intent)
        { 
            var authManager = IPlatformApplication.Current.Services.GetService<IAuthenticationManager>();
            // In this branch base.OnNewIntent is never called.
            if (authManager.IsDifferentDriverSignedIn() || !authManager.HasDriverAccounts)
            {
                var uri = intent.Data;
                // Without a URI the intent is dropped, and base handling is still skipped.
                if (uri is null) return;
                authManager.SetGlobalIntent(new Dictionary<string, string>
                {
                    { "PageName", uri.Host },
                    { "Parameters", uri.Query }
                });    
                return;
            }

            base.OnNewIntent(intent);
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // Runs before base.OnCreate, so the manager already holds the page name and parameters
            // when base setup starts.
            SetGlobalIntent();
            base.OnCreate(savedInstanceState);
        }

        private void SetGlobalIntent()
        {
            var authManager = IPlatformApplication.Current.Services.GetService<IAuthenticationManager>();
            // Unlike OnNewIntent, a missing manager throws here rather than failing on first use.
            ArgumentNullException.ThrowIfNull(authManager);
            var uri = Intent?.Data;
            if (uri is null) return;
            authManager.SetGlobalIntent(new Dictionary<string, string>
            {
                { "PageName", uri.Host },
                { "Parameters", uri.Query }
            });
        }
    }
}
