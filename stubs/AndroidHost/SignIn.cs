// Stands in for the B2C sign-in (019 B2CAuthenticationService over MSAL, which needs a browser and the B2C tenant):
// signing in signs in the driver account named by the host's setting and returns an id token built for it.
using System.Text;
using System.Text.Json;
using Microsoft.Identity.Client;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Models;

namespace AndroidHost;

public sealed class SignInStandIn(string? accountId, string? name) : IB2CAuthenticationService
{
    AuthResponseModel? cached;

    public Task ConfigUpdatedAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken) => Task.CompletedTask;

    // A silent sign-in renews the cached account's token; its authentication time stays.
    public Task<AuthResponseModel> AcquireTokenFromCache() => Task.FromResult(cached is null ? null! : cached = Token(cached.AccountId, long.Parse(cached.TokenAuthenticationTime)));

    // With no driver set, the user closes the sign-in page, as MSAL reports it.
    public Task<AuthResponseModel> SignInAsync(bool forceLogin) => accountId is null
        ? throw new MsalClientException(MsalError.AuthenticationCanceledError, "User canceled authentication.")
        : Task.FromResult(cached = Token(accountId, DateTimeOffset.UtcNow.ToUnixTimeSeconds()));

    public Task SignOutAsync()
    {
        cached = null;
        return Task.CompletedTask;
    }

    public Task<bool> HasCachedAuthAccounts() => Task.FromResult(cached is not null);

    // An unsigned id token (header.payload.) with the claims the app and the servers read.
    AuthResponseModel Token(string id, long authTime)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var parts = (name ?? "Driver").Split(' ', 2);
        var claims = new Dictionary<string, object>
        {
            ["name"] = parts[0], ["family_name"] = parts.ElementAtOrDefault(1) ?? "", ["accountId"] = id, ["oid"] = id, ["sub"] = id,
            ["exp"] = now + 3600, ["auth_time"] = authTime, ["iat"] = now, ["nbf"] = now
        };
        static string Encode(object o) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(o)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        return new AuthResponseModel
        {
            IdToken = $"{Encode(new { alg = "none", typ = "JWT" })}.{Encode(claims)}.",
            Name = parts[0], FamilyName = (string)claims["family_name"], AccountId = id, IsSignedIn = true,
            TokenExpirationTime = (now + 3600).ToString(), TokenAuthenticationTime = authTime.ToString(), TokenIssuedTime = now.ToString(), TokenNotBeforeTime = now.ToString()
        };
    }
}
