/*
 * Extends the MAUI app builder with one call that wires up sign-in: the authentication client,
 * platform essentials, shared services, two ISubscription entries, three pages with their view
 * models, and two Shell routes. It must run before the app is built, while the service collection
 * can still change.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ValroLio.Authentication.Api.Client.Extensions;
using ValroLio.Mobile.Authentication.Constants;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Pages;
using ValroLio.Mobile.Authentication.Services;
using ValroLio.Mobile.Authentication.Subscriptions;
using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Authentication.Extensions;

public static class BuilderExtensions
{
    /// <summary>
    /// Registers sign-in, account selection and developer settings: services, pages, routes and
    /// subscriptions. TryAdd keeps what the app registered before, so it can supply its own
    /// IB2CAuthenticationService or IOrganizationSettingsService.
    /// </summary>
    public static MauiAppBuilder RegisterAuthentication(this MauiAppBuilder builder)
    {
        var services = builder.Services;
        // Adds the authentication client's own registrations to the same collection before the
        // services below.
        services.ConfigureAuthenticationClient();

        // In the factory form these platform defaults are read only when first resolved, not while
        // the app is being built.
        services.TryAddSingleton<IPreferences>(_ => Preferences.Default);
        services.TryAddSingleton(_ => VersionTracking.Default);
        services.TryAddSingleton(_ => Browser.Default);
        services.TryAddSingleton(_ => Vibration.Default);

        // As singletons, each service is created once and shared by every page and view model that
        // asks for it.
        services.TryAddSingleton<IB2CAuthenticationService, B2CAuthenticationService>();
        services.TryAddSingleton<IAuthenticationManager, AuthenticationManager>();
        services.TryAddSingleton<IUserAccountInfo, UserAccountInfoService>();
        services.TryAddSingleton<IAccountService, AccountService>();
        services.TryAddSingleton<IProfileService, ProfileService>();
        services.TryAddSingleton<IOrganizationSettingsService, OrganizationSettingsServiceBase>();

        // TryAddEnumerable skips only an identical service and implementation pair, so other
        // ISubscription entries stay and these two sit beside them.
        services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, B2CConfigSubscription>());
        services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, AuthenticationConnectivitySubscription>());

        // The sign-in page is the shell's root and stays; the others start afresh on each visit.
        services.TryAddSingleton<SignInViewModel>();
        services.TryAddSingleton<SignInPage>();
        services.TryAddTransient<AccountSelectionViewModel>();
        services.TryAddTransient<AccountSelectionPage>();
        services.TryAddTransient<DeveloperSettingsViewModel>();
        services.TryAddTransient<DeveloperSettingsPage>();

        // Route names map to page types in Shell's static routing table, which lives outside the
        // service collection.
        Routing.RegisterRoute(AuthenticationRoutes.AccountSelectionRoute, typeof(AccountSelectionPage));
        Routing.RegisterRoute(AuthenticationRoutes.DeveloperSettingsRoute, typeof(DeveloperSettingsPage));

        // Returns the same builder so that registration calls can be chained.
        return builder;
    }
}
