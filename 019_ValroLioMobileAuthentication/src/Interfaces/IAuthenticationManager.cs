/*
 * Contract for the central sign-in state: the current auth response, busy and signed-in flags,
 * global intent and signed-in values, and sign-in, sign-out and driver checks.
 */
using ValroLio.Mobile.Authentication.Models;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IAuthenticationManager
{
    AuthResponseModel AuthResponseModel { get; set; }

    bool IsBusySigningIn { get; set; }

    bool IsSignedIn { get; set; }

    bool HasDriverAccounts { get; }

    void CheckSignInAndToken();

    Dictionary<string, string> GetGlobalIntent();

    bool GetGlobalSignedIn();

    void RemoveSignedInAccount();

    void SetGlobalIntent(Dictionary<string, string> value);

    void SetGlobalSignedIn(bool value);

    /// <summary>
    /// Passing true asks for a silent sign-in; when omitted, it defaults to false.
    /// </summary>
    Task<bool> SignInAsync(bool silent = false);

    Task SignOutAsync();

    bool IsDifferentDriverSignedIn();
}
