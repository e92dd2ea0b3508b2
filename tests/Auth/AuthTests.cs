/*
 * xUnit tests that drive the authentication manager and the account-selection, sign-in and
 * developer-settings view models inside an AuthHost. The test plays the sign-in provider, popups
 * and startup through the host's Fakes, and the authentication and config APIs through its
 * ApiServer. Each test builds its own host and disposes it. Results are read back from the Fakes'
 * recorded arguments, the server's request lines in arrival order, the core context and the
 * preferences. Account tests first connect and publish a config whose services all point at the
 * host's server, since the account calls need that URL.
 */
using Microsoft.Identity.Client;
using Tests.Clients;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Core.Interfaces;
using Xunit;

namespace Tests.Auth;

/// <summary>
/// Tests in the same xUnit collection are not run in parallel with each other.
/// </summary>
[Collection("MobileCore")]
public class AuthTests
{
    /// <summary>
    /// One account with a single enabled driver 7 in organisation group 70, used as the cached
    /// account list when comparing drivers.
    /// </summary>
    private static readonly AccountDto Driver7 = new() { DataCentreCode = "EU", Drivers = [new() { DriverId = 7, OrganisationGroupId = 70, Enabled = true }] };

    [Fact]
    public async Task SignInGoesThroughTheB2CServiceAndSetsTheTokenAndSignOutEndsIt()
    {
        using var host = new AuthHost();
        // Two different tokens let the assertions tell an interactive sign-in (id-1) from a cached
        // one (id-2) by the core context's UserToken.
        host.B2C.Answer("SignInAsync", _ => AuthHost.Token("id-1")).Answer("AcquireTokenFromCache", _ => AuthHost.Token("id-2"));
        // Publishes connected but not yet authenticated. When offline, the manager does not ask
        // the provider at all, as the offline part of the cancellation test shows.
        await host.Connected();
        var manager = host.Get<IAuthenticationManager>();
        var context = host.Get<ICoreContext>();
        var phone = host.Get<IPhoneAccountManager>();

        // Not signed in on the device: a silent sign-in is refused (and signs this app out).
        Assert.False(await manager.SignInAsync(silent: true));
        Assert.Empty(host.B2C.ArgsOf("SignInAsync"));
        // The refused silent sign-in already calls the provider's SignOutAsync once, and the final
        // count of two below includes that call.
        Assert.Single(host.B2C.ArgsOf("SignOutAsync"));

        Assert.True(await manager.SignInAsync());
        Assert.Equal(true, Assert.Single(host.B2C.ArgsOf("SignInAsync"))[0]); // no device-wide session: forced login
        Assert.Equal("id-1", context.UserToken);
        Assert.True(context.IsAuthenticated && manager.IsSignedIn && !manager.IsBusySigningIn);
        // The device-wide flag is stored as the text of a bool, so it reads True here and False
        // after sign-out.
        Assert.Equal("True", phone.GetSetting("GlobalSignedIn"));
        // The authentication time is copied into the global preferences, and this stored value is
        // what lets a later offline sign-in succeed.
        Assert.Equal(manager.AuthResponseModel.TokenAuthenticationTime, host.Get<IGlobalPreferences>().Get<string>("TokenAuthenticationTime"));

        // Signed in on the device now: the silent sign-in takes the cached token.
        Assert.True(await manager.SignInAsync(silent: true));
        Assert.Equal("id-2", context.UserToken);

        await manager.SignOutAsync();
        Assert.False(manager.IsSignedIn);
        Assert.Equal("False", phone.GetSetting("GlobalSignedIn"));
        // Sign-out clears that stored time, so Get<string> gives its default, null.
        Assert.Null(host.Get<IGlobalPreferences>().Get<string>("TokenAuthenticationTime"));
        Assert.Equal(2, host.B2C.ArgsOf("SignOutAsync").Length);
    }

    [Fact]
    public void ADifferentDriverIsToldApartByTheFirstDriverOfTheCachedAccounts()
    {
        using var host = new AuthHost();
        var manager = host.Get<IAuthenticationManager>();
        var preferences = host.Get<IGlobalPreferences>();
        // Nothing is cached yet, so there is no driver to compare with and the answer is false.
        Assert.False(manager.IsDifferentDriverSignedIn());

        host.Get<IUserAccountInfo>().DriverAccounts = [Driver7];
        preferences.Set("CurrentAccountId", "7");
        // A saved account of 7 matches driver 7 of the first account, giving false; a saved 8
        // differs, giving true.
        Assert.False(manager.IsDifferentDriverSignedIn());
        preferences.Set("CurrentAccountId", "8");
        Assert.True(manager.IsDifferentDriverSignedIn());
    }

    [Fact]
    public async Task ACancelledPromptIsRethrownOtherFailuresGiveFalseAndOfflineNeedsAnEarlierSignIn()
    {
        using var host = new AuthHost();
        var manager = host.Get<IAuthenticationManager>();
        await host.Connected();

        host.B2C.Answer("SignInAsync", _ => throw new MsalClientException("authentication_canceled"));
        // A cancelled prompt reaches the caller as the MsalClientException itself, not as false.
        await Assert.ThrowsAsync<MsalClientException>(() => manager.SignInAsync());
        // The busy flag is cleared even on that throwing path.
        Assert.False(manager.IsBusySigningIn);

        // Any other exception from the provider, and below a null response, gives false and leaves
        // the manager signed out.
        host.B2C.Answer("SignInAsync", _ => throw new HttpRequestException());
        Assert.False(await manager.SignInAsync());
        host.B2C.Answer("SignInAsync", _ => null);
        Assert.False(await manager.SignInAsync());
        Assert.False(manager.IsSignedIn || manager.IsBusySigningIn);

        // Offline only a cached sign-in time lets the driver in; the provider is not asked.
        await host.Connected(false);
        // Counted before going offline, so the check below proves that no provider call of any
        // kind was made.
        var calls = host.B2C.Calls.Count;
        // No sign-in has succeeded in this host, so no TokenAuthenticationTime is stored and the
        // offline attempt fails.
        Assert.False(await manager.SignInAsync());
        host.Get<IGlobalPreferences>().Set("TokenAuthenticationTime", "1700000000");
        // Storing a time directly, without any provider call, is enough for the offline sign-in to
        // succeed.
        Assert.True(await manager.SignInAsync());
        Assert.Equal(calls, host.B2C.Calls.Count);
    }

    /// <summary>
    /// Three accounts: driver 7 (EU) and driver 8 (US) are enabled, and driver 9 (EU) is disabled.
    /// Profiles are served only for 7 and 8, and a status only for 8; the disabled driver is never
    /// asked for, as the request list in the next test shows. The caller owns and disposes the
    /// host.
    /// </summary>
    private static AuthHost AccountsHost()
    {
        var host = new AuthHost();
        host.Server.Reply("GET /accounts/list", """
            [{"DataCentreCode":"EU","Drivers":[{"DriverId":7,"OrganisationGroupId":70,"Enabled":true}]},
             {"DataCentreCode":"US","Drivers":[{"DriverId":8,"OrganisationGroupId":80,"Enabled":true}]},
             {"DataCentreCode":"EU","Drivers":[{"DriverId":9,"OrganisationGroupId":90,"Enabled":false}]}]
            """)
            .Reply("GET /profile/driver/7/organisation/70", """{"DriverId":7,"OrganisationId":70,"OrganisationName":"Zeta Freight","FirstName":"Anna","LastName":"Lee","AvailableApps":[]}""")
            .Reply("GET /profile/driver/8/organisation/80", """{"DriverId":8,"OrganisationId":80,"OrganisationName":"Acme Haulage","FirstName":"Anna","LastName":"Lee","AvailableApps":[]}""")
            .Reply("GET /accounts/driver/8/status", """{"IsDriverEnabled":true}""");
        return host;
    }

    private static async Task ConfigureAsync(AuthHost host)
    {
        // Connected and authenticated first, then a config whose authentication, logging and
        // vehicle-inspection services all use the host's server URL. Without it the account calls
        // have nowhere to go.
        await host.Connected(authenticated: true);
        await host.Get<IGlobalConfig>().UpdateCurrentConfigAsync(ClientsHost.Config(host.Server.Url), CancellationToken.None);
    }

    [Fact]
    public async Task AccountsComeFromTheAuthenticationApiAndChoosingOneStartsTheApp()
    {
        using var host = AccountsHost();
        await ConfigureAsync(host);
        // Every confirmation is accepted, so the selection goes through.
        host.Popups.Answer("Confirmation", _ => ConfirmationResult.Yes);
        var vm = host.Get<AccountSelectionViewModel>();

        await vm.InitializeAsync();
        Assert.True(vm.ShowOrgChoice);
        // The organisation of driver 8 comes first although its account is second, so the list is
        // not in account order. The disabled driver 9 gets no entry.
        Assert.Equal(["Acme Haulage", "Zeta Freight"], vm.OrgSelections.Select(p => p.OrganisationName));
        Assert.Equal(["GET /accounts/list", "GET /profile/driver/7/organisation/70", "GET /profile/driver/8/organisation/80"], host.Server.Lines);
        // Each profile is asked for in its account's data centre.
        Assert.Equal(["EU", "US"], host.Server.Requests.Skip(1).Select(r => r.Headers["TargetDataCentre"]));
        // Loading the list alone starts nothing.
        Assert.Empty(host.Startup.Calls);

        // Index 0 is driver 8 in organisation 80, whose account is in the US data centre.
        vm.SelectedOrg = vm.OrgSelections[0];
        await vm.ItemSelected();

        var preferences = host.Get<IGlobalPreferences>();
        // The choice is saved as strings, and the data centre switches to that account's, so later
        // requests carry US.
        Assert.Equal(("80", "8"), (preferences.Get<string>("CurrentOrgId"), preferences.Get<string>("CurrentAccountId")));
        Assert.Equal("US", host.Get<ICoreContext>().DataCentre);
        Assert.Equal(80, host.Get<IUserAccountInfo>().SelectedAccount.DriverProfile.OrganisationId);
        // OnAccountSelected gets true as its first argument, and navigation goes to
        // AppOptions.HomePage.
        Assert.Equal(true, Assert.Single(host.Startup.ArgsOf("OnAccountSelected"))[0]);
        Assert.Equal("DashboardPage", Assert.Single(host.Navigation.ArgsOf("GoToAsync"))[0]);
        // Both loaded profiles are kept in device storage under DriverProfiles.
        Assert.Equal(2, host.Preferences.TryGetLocalStorage<List<DriverProfileDto>>("DriverProfiles").Count);

        // The next start reuses the saved choice: the driver's status is checked and the app starts without the list.
        var next = host.Get<AccountSelectionViewModel>();
        await next.InitializeAsync();
        Assert.False(next.ShowOrgChoice);
        // Only the status of the saved driver 8 and its profile are fetched; the account list is
        // not requested again.
        Assert.Equal(["GET /accounts/driver/8/status", "GET /profile/driver/8/organisation/80"], host.Server.Lines[^2..]);
        Assert.Equal(2, host.Startup.ArgsOf("OnAccountSelected").Length);
    }

    [Fact]
    public async Task AnAccountWithoutAProfileIsLeftOutOfTheOrganisationList()
    {
        using var host = AccountsHost();
        // Replaces the earlier reply with a JSON null profile for driver 7, which drops that
        // account from the list.
        host.Server.Reply("GET /profile/driver/7/organisation/70", "null");
        await ConfigureAsync(host);
        var vm = host.Get<AccountSelectionViewModel>();

        await vm.InitializeAsync();

        Assert.True(vm.ShowOrgChoice);
        Assert.Equal(["Acme Haulage"], vm.OrgSelections.Select(p => p.OrganisationName));
    }

    [Fact]
    public async Task ABackedOutChoiceChangesNothingAndNoEnabledAccountOffersSignOut()
    {
        using var host = AccountsHost();
        await ConfigureAsync(host);
        // Every confirmation is now cancelled.
        host.Popups.Answer("Confirmation", _ => ConfirmationResult.Cancel);
        var vm = host.Get<AccountSelectionViewModel>();
        await vm.InitializeAsync();
        // Index 1 is the organisation of driver 7.
        vm.SelectedOrg = vm.OrgSelections[1];
        await vm.ItemSelected();
        Assert.Empty(host.Startup.Calls);
        // Nothing was saved and startup was not called.
        Assert.Null(host.Get<IGlobalPreferences>().Get<string>("CurrentOrgId"));

        // Only the disabled account is left, so no account can be offered.
        host.Server.Reply("GET /accounts/list", """[{"DataCentreCode":"EU","Drivers":[{"DriverId":9,"OrganisationGroupId":90,"Enabled":false}]}]""");
        var none = host.Get<AccountSelectionViewModel>();
        await none.InitializeAsync();
        Assert.True(none.ShowSignout && !none.ShowOrgChoice);
        // The sign-out option is shown with this message instead of a list.
        Assert.Equal("No driver accounts loaded for this user", none.LoadingMessage);
        Assert.Empty(host.Startup.Calls);
    }

    [Fact]
    public async Task DeveloperSettingsListTheConfigEnvironmentsAndASwitchReloadsTheConfig()
    {
        using var host = new AuthHost();
        // Builds a services body for the given environment whose only service, AuthenticationApi,
        // points at the host's server. The double-dollar raw string takes {{env}} as its
        // interpolation.
        string Services(string env) => $$"""{"Environment":"{{env}}","AzureB2CConfig":{"Tenant":"tenant","ClientId":"cid"},"Services":[{"ServiceType":"AuthenticationApi","ServerUrl":"{{host.Server.Url}}"}]}""";
        host.Server.Reply("GET /config-settings/available-environments", """["UAT","PROD"]""")
            .Reply("GET /config-settings/sollazo-services/PROD", Services("PROD"))
            .Reply("GET /config-settings/sollazo-services/UAT", Services("UAT"));
        // The single-select popup always picks UAT, which is what the environment command below
        // ends up with.
        host.Popups.Answer("SingleSelect", _ => "UAT");
        await host.Connected();
        var signIn = host.Get<SignInViewModel>();
        await signIn.InitializeWithStatusAsync();
        // Sign-in becomes possible after the status initialisation.
        Assert.True(signIn.CanSignIn);

        var settings = host.Get<DeveloperSettingsViewModel>();
        await settings.InitializeAsync();
        Assert.Equal(["UAT", "PROD"], settings.EnvironmentList);
        // PROD is selected before any change.
        Assert.Equal("PROD", settings.SelectedEnvironment);
        await settings.EnvironmentSelectionCommand.ExecuteAsync(null);
        Assert.Equal("UAT", settings.SelectedEnvironment);
        // Saving navigates back with a Reload parameter set to true, rather than reloading on the
        // settings page.
        await settings.SaveSettingsCommand.ExecuteAsync(null);
        var back = Assert.Single(host.Navigation.ArgsOf("GoToAsync"));
        Assert.Equal("..", back[0]);
        Assert.Equal(true, ((Dictionary<string, object>)back[1])["Reload"]);

        // Back on the sign-in page with Reload: the config of the new environment is loaded and handed to the sign-in service.
        var updates = host.B2C.ArgsOf("ConfigUpdatedAsync").Length;
        // Sets the flags the sign-in page would have on return with Reload, then runs its
        // initialisation again.
        signIn.IsInitialized = signIn.Reload = true;
        await signIn.InitializeAsync();
        Assert.Equal("UAT", host.Get<IConfigManager>().Environment);
        Assert.Contains("GET /config-settings/sollazo-services/UAT", host.Server.Lines);
        var configured = host.B2C.ArgsOf("ConfigUpdatedAsync");
        // After the reload, a new ConfigUpdatedAsync call reaches the sign-in service, and its
        // message has Configured set to true.
        Assert.True(configured.Length > updates && ((ConfigUpdatedMessage)configured[^1][0]).Configured);
    }
}
