/*
 * Adds the main menu module to a MAUI app builder. UseMainMenu is the only public entry; it chains
 * private steps that each return the same builder, registering Shell routes, view models, pages,
 * platform services and the menu service, then the authentication client and the language service.
 * The TryAdd calls keep any registration already made for the same service type, so an app that
 * registers its own first keeps it. The AddTransient calls always add.
 */
using ValroLio.Authentication.Api.Client.Extensions;
using ValroLio.Mobile.Authentication;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.Mobile.MainMenu.Services;
using ValroLio.Mobile.MainMenu.ViewModels;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ValroLio.Mobile.Logging;
using ValroLio.Logging.Api.Shared.Dto;
using Microsoft.Maui.Media;

namespace ValroLio.Mobile.MainMenu.Extensions
{
    public static class BuilderExtensions
    {
        public static MauiAppBuilder UseMainMenu(this MauiAppBuilder builder)
        {
            builder
                .RegisterRoutes()
                .RegisterPages()
                .RegisterPlatformServices()
                .RegisterServices();

            builder.Services.ConfigureAuthenticationClient();

			// Runs after the registrations above, with the base module that holds the menu's strings.
			builder.UseLanguageService("sollazo_baseapp");
            return builder;
        }

        private static MauiAppBuilder RegisterRoutes(this MauiAppBuilder builder)
        {
            // Routes go into MAUI's static, app-wide Routing table rather than the builder, so
            // they take effect as soon as this runs.
            Routing.RegisterRoute("DefaultAboutPage", typeof(DefaultAboutPage));
            Routing.RegisterRoute("DefaultLogSupportPage", typeof(DefaultLogSupportPage));
            Routing.RegisterRoute("DefaultSettingsPage", typeof(DefaultSettingsPage));
            Routing.RegisterRoute("DefaultSupportPage", typeof(DefaultSupportPage));
            return builder;
        }

        private static MauiAppBuilder RegisterPages(this MauiAppBuilder builder)
        {
            IServiceCollection services = builder.Services;
            
            // NB: ViewModels cannot be transient as they are used by controls etc.
			services.TryAddSingleton<DefaultSupportViewModel>();
			services.TryAddSingleton<DefaultAboutViewModel>();
			services.TryAddSingleton<DefaultSettingsViewModel>();
            // Only this view model is registered against an interface, so consumers must ask for
            // ILogSupportViewModel; the other three resolve by concrete type.
            services.TryAddSingleton<ILogSupportViewModel, DefaultLogSupportViewModel>();

			// MenuPage gets no route above.
			services.AddTransient<MenuPage>();
			services.AddTransient<DefaultSupportPage>();
			services.AddTransient<DefaultLogSupportPage>();
			services.AddTransient<DefaultAboutPage>();
			services.AddTransient<DefaultSettingsPage>();
			return builder;
        }
        private static MauiAppBuilder RegisterPlatformServices(this MauiAppBuilder builder)
        {
            IServiceCollection services = builder.Services;
 
            // MediaPicker.Default is read now and stored as an instance, while the three below use
            // factories that read Default on first resolution.
            builder.Services.TryAddSingleton(MediaPicker.Default);
            services.TryAddSingleton(_ => VersionTracking.Default);
            services.TryAddSingleton(_ => Browser.Default);
            services.TryAddSingleton(_ => Vibration.Default);
			// TryAdd lets an app supply its own IAuthenticationManager by registering it before
			// calling UseMainMenu.
			services.TryAddSingleton<IAuthenticationManager, AuthenticationManager>();
			return builder;
        }

        private static MauiAppBuilder RegisterServices(this MauiAppBuilder builder)
        {
            IServiceCollection services = builder.Services;

            // Transient, so each resolution creates a new MainMenuService.
            services.AddTransient<IMainMenuService, MainMenuService>();
            return builder;
        }
    }
}
