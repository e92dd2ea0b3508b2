/*
 * Contract for getting auth responses from the cache or by sign-in, signing out, checking cached
 * accounts and handling configuration updates.
 */
using ValroLio.Config.Messages;
using ValroLio.Mobile.Authentication.Models;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IB2CAuthenticationService
{
    Task ConfigUpdatedAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken);

    Task<AuthResponseModel> AcquireTokenFromCache();

    Task<AuthResponseModel> SignInAsync(bool forceLogin);

    Task SignOutAsync();

    Task<bool> HasCachedAuthAccounts();
}
