/*
 * Wraps an MSAL public client application for Azure AD B2C sign-in. ConfigUpdatedAsync builds that
 * client from the current Azure settings, and it has to run with a configured message before any
 * other member, because every token and account call goes through the client. Sign-in first tries
 * a silent, force-refreshed token for the account that matches the sign-up/sign-in policy. It
 * falls back to the system browser when MSAL demands user interaction. Each successful result
 * becomes an AuthResponseModel built from the claims in the ID token's payload.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Abstractions;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Logging;
using ValroLio.Mobile.Authentication.Models;
using ValroLio.Mobile.Core.Constants;
using Microsoft.Identity.Client;
using Microsoft.Maui.ApplicationModel;
using System;
using AuthenticationResult = Microsoft.Identity.Client.AuthenticationResult;

namespace ValroLio.Mobile.Authentication.Services
{
    public class B2CAuthenticationService : IB2CAuthenticationService
    {
        private readonly ILogger<B2CAuthenticationService> _logger;
        private readonly IGlobalConfig _config;

        /// <summary>
        /// Null until ConfigUpdatedAsync receives a configured message; each such message replaces
        /// it with a new instance.
        /// </summary>
        private IPublicClientApplication _pca;
        private string                   _authorityBase;
        /// <summary>
        /// Full B2C authority for the sign-up/sign-in policy, shared by the silent and interactive
        /// requests so both target the same policy.
        /// </summary>
        private string                   _authoritySignUpSignIn;

        public B2CAuthenticationService(
            ILogger<B2CAuthenticationService> logger,
            IGlobalConfig                     config
        )
        {
            _logger = logger;
            _config = config;
        }

        public Task ConfigUpdatedAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // An unconfigured message leaves any existing client and authorities untouched.
            if (!e.Configured)
            {
                return Task.CompletedTask;
            }

            var identityLogger =
                new AuthIdentityLogger(_logger);

            _authorityBase         = $"https://{_config.Current.AzureConfig.B2CHostname}/tfp/{_config.Current.AzureConfig.Tenant}/";
            _authoritySignUpSignIn = _authorityBase + _config.Current.AzureConfig.PolicySignUpSignIn;
            // The redirect URI has the form msal{ClientId}://{package name}, and the browser flow
            // returns to it; passing false to WithLogging keeps personal data out of MSAL's log
            // output.
            _pca = PublicClientApplicationBuilder.Create(_config.Current.AzureConfig.ClientId)
                                                 .WithB2CAuthority(_authoritySignUpSignIn)
                                                 .WithIosKeychainSecurityGroup("group.com.example.mobile.sollazo")
                                                 .WithRedirectUri($"msal{_config.Current.AzureConfig.ClientId}://{AppInfo.PackageName}")
                                                 .WithLogging(identityLogger,
                                                              false)
                                                 .Build();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only an MsalUiRequiredException from the silent attempt leads to the interactive flow;
        /// any other exception propagates unchanged. forceLogin matters only on the interactive
        /// path.
        /// </summary>
        public async Task<AuthResponseModel> SignInAsync(bool forceLogin)
        {
            AuthResponseModel newContext;
            try
            {
                newContext = await AcquireTokenSilent();
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    newContext = await SignInInteractively(forceLogin);
                }
                catch (MsalClientException ex)
                {
                    // Any MsalClientException from the browser flow is replaced by a new
                    // MsalClientException built from a fixed prefix plus the original message.
                    throw new MsalClientException("User canceled authentication process on browser: " + ex.Message);
                }
            }

            return newContext;
        }

        /// <summary>
        /// Returns null when MSAL needs user interaction, so callers can test for a cached session
        /// without opening a browser; other exceptions still propagate.
        /// </summary>
        public async Task<AuthResponseModel?> AcquireTokenFromCache()
        {
            try
            {
                return await AcquireTokenSilent();
            }
            catch (MsalUiRequiredException)
            {
                return null;
            }
        }


        /// <summary>
        /// Removes accounts one at a time and re-reads the list after each removal until none
        /// remain; any failure, including a call made before the client exists, is logged and
        /// swallowed.
        /// </summary>
        public async Task SignOutAsync()
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();
                while (accounts.Any())
                {
                    await _pca.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await _pca.GetAccountsAsync();
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "{message}", ex.Message);
            }
        }

        /// <summary>
        /// Needs the client built by ConfigUpdatedAsync; unlike SignOutAsync, nothing here catches
        /// a failure.
        /// </summary>
        public async Task<bool> HasCachedAuthAccounts()
        {
            var accounts = await _pca.GetAccountsAsync();

            if (accounts.Any())
            {
                return true;
            }

            return false;
        }

        private async Task<AuthResponseModel> AcquireTokenSilent()
        {
            // Fails fast with ArgumentNullException if ConfigUpdatedAsync has not yet built the
            // client.
            ArgumentNullException.ThrowIfNull(_pca,
                                              nameof(_pca));

            var accounts = await _pca.GetAccountsAsync();

            // Picks the cached account matching the sign-up/sign-in policy; WithForceRefresh(true)
            // makes MSAL request new tokens from the authority instead of returning a cached
            // access token.
            var result = await _pca.AcquireTokenSilent(GlobalPreferencesConstants.Scopes,
                                                       GetAccountByPolicy(
                                                                          accounts,
                                                                          _config.Current.AzureConfig.
                                                                              PolicySignUpSignIn))
                                   .WithB2CAuthority(_authoritySignUpSignIn)
                                   .WithForceRefresh(true)
                                   .ExecuteAsync();
            return UpdateUserInfo(result);
        }

        // ReSharper disable once InconsistentNaming
        private async Task<AuthResponseModel> SignInInteractively(bool forceLogin)
        {
            var builder = _pca.AcquireTokenInteractive(GlobalPreferencesConstants.Scopes)
                              .WithB2CAuthority(_authoritySignUpSignIn)
                              .WithParentActivityOrWindow(Platform.CurrentActivity)
                              .WithUseEmbeddedWebView(false);

            // ForceLogin makes the user enter credentials again even with an existing browser
            // session, while NoPrompt asks for no extra prompt.
            if (forceLogin)
            {
                builder.WithPrompt(Prompt.ForceLogin);
            }
            else
            {
                builder.WithPrompt(Prompt.NoPrompt);
            }

            var result = await builder.ExecuteAsync();

            return UpdateUserInfo(result);
        }

        /// <summary>
        /// Matches when the first dot-separated part of an account's object id ends with the
        /// lowercased policy name; for example, object id abc-b2c_1_susi.xyz with policy B2C_1_SUSI
        /// matches on abc-b2c_1_susi. Returns null when no account matches.
        /// </summary>
        private IAccount GetAccountByPolicy(IEnumerable<IAccount> accounts,
                                            string        policy)
        {
            foreach (var account in accounts)
            {
                var userIdentifier = account.HomeAccountId.ObjectId.Split('.')[0];
                if (userIdentifier.EndsWith(policy.ToLower()))
                {
                    return account;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns base64url into standard base64 and restores padding before decoding the bytes as
        /// UTF-8. A 6-character segment gets (4 - 6 % 4) % 4 = 2 '=' characters, and an 8-character
        /// one gets (4 - 0) % 4 = 0.
        /// </summary>
        private string Base64UrlDecode(string s)
        {
            s = s.Replace('-',
                          '+')
                 .Replace('_',
                          '/');
            s = s.PadRight(s.Length     + (4 - s.Length % 4)
                               % 4,
                           '=');
            var byteArray = Convert.FromBase64String(s);
            var rc        = System.Text.Encoding.UTF8.GetString(byteArray,
                                                                0,
                                                                byteArray.Count());
            return rc;
        }


        /// <summary>
        /// IsSignedIn is set to true even when the result carries no ID token; in that case every
        /// claim field stays unset.
        /// </summary>
        private AuthResponseModel UpdateUserInfo(AuthenticationResult ar)
        {
            AuthResponseModel authResponse = new AuthResponseModel();

            if (!string.IsNullOrWhiteSpace(ar.IdToken))
            {
                var idTokenClaims = ParseIdToken(ar.IdToken);
                authResponse.IdToken              = ar.IdToken;
                // Each claim is read by name from the payload JSON, and the ?. operator leaves a
                // field null when its claim is absent. Numeric claims such as exp, iat and nbf
                // become their number text, in seconds since the epoch.
                authResponse.Name                 = idTokenClaims["name"]?.ToString();
                authResponse.FamilyName           = idTokenClaims["family_name"]?.ToString();
                authResponse.TokenExpirationTime  = idTokenClaims["exp"]?.ToString();
                authResponse.TokenAuthenticationTime = idTokenClaims["auth_time"]?.ToString();
                authResponse.TokenIssuedTime      = idTokenClaims["iat"]?.ToString();
                authResponse.TokenNotBeforeTime   = idTokenClaims["nbf"]?.ToString();
                authResponse.AccountId            = idTokenClaims["accountId"]?.ToString();
            }

            authResponse.IsSignedIn = true;
            return authResponse;
        }

        private JsonNode ParseIdToken(string idToken)
        {
            // Get the claims object from the token
            var token = idToken;

            // A JWT is header.payload.signature, so index 1 is the base64url-encoded claims
            // payload.
            token = token.Split('.')[1];
            // Fix padding

            token = Base64UrlDecode(token);
            var parsedToken = JsonNode.Parse(token);
            return parsedToken;
        }
    }
}
