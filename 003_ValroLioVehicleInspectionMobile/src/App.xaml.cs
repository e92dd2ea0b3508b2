/*
 * Sets up the application object. It keeps the service provider and language service in static
 * properties so code without constructor injection can reach them, and registers the two language
 * converters as application resources. It applies the platform theme and re-applies it whenever
 * the requested theme changes, then shows the shell. On each resume it clears data if a different
 * driver is signed in, then re-checks sign-in and token.
 */
using System;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Languaging.ValueConverters;

namespace ValroLio.VehicleInspection.Mobile
{
	public partial class App : Application
	{
		public const string ApiIdentifier = "Sollazo.VehicleInspection"; 

		public static IServiceProvider ServiceProvider { get; set; } = default!;
		public static ILanguageService LanguageService { get; set; } = default!;
		
		// Token management
		private readonly IAuthenticationManager _authManager;
		private readonly IStartupService _startupService;

        public App(IServiceProvider serviceProvider, IAuthenticationManager authManager, ILanguageService languageService, LanguageConverter languageConverter, LanguageTokenConverter languageTokenConverter, IStartupService startupService)
		{
			InitializeComponent();

			_authManager = authManager;
			ServiceProvider = serviceProvider;
			_startupService = startupService;
            VersionTracking.Track();

			LoadTheme();
			InitializeLanguageService(languageService, languageConverter, languageTokenConverter);
			InitializeTheme();
			MainPage = new AppShell();
        }

		protected override void OnResume()
		{
			base.OnResume();
			// Data is cleared only when no sign-in is in progress, so resuming during an
			// interactive sign-in leaves its state intact; the sign-in and token check still runs
			// on every resume.
			if (_authManager.IsBusySigningIn == false && _authManager.IsDifferentDriverSignedIn())
			{
				_startupService.ClearData();
			}
			_authManager.CheckSignInAndToken();
		}

		static void InitializeTheme()
	    {
	    	Microsoft.Maui.Controls.Application.Current?.PlatformAppTheme.LoadTheme();
			Application.Current.RequestedThemeChanged += (sender, e) => e.RequestedTheme.LoadTheme();
		}

		static void LoadTheme() 
		{
	        var app = Application.Current;
	        if (app == null) 
	            return;
		    
	        app.PlatformAppTheme.LoadTheme();
	    }

		private void InitializeLanguageService(ILanguageService languageService, LanguageConverter languageConverter, LanguageTokenConverter languageTokenConverter)
		{
			LanguageService = languageService;
			// Registered under these keys so markup or code can look the converters up from
			// application resources.
			Resources.Add("languageConverter", languageConverter);
			Resources.Add("languageTokenConverter", languageTokenConverter);
		}

	}
}
