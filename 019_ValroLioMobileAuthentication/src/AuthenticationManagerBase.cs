/*
 * Drives a mobile app's sign-in lifecycle against a B2C authentication service: cached or
 * interactive sign-in, sign-out, periodic token refresh and detection of a changed driver account.
 * SignInAsync acquires a token, stores it in the shared core context, publishes a
 * CoreContextUpdateMessage and starts a PeriodicTimer loop that refreshes the token until the
 * timer is disposed. The cached TokenAuthenticationTime preference links these steps: the
 * AuthResponseModel setter writes it, the loop reads it to sign out after 14 days, and sign-out
 * clears it. Derived classes decide where the global signed-in flag and intent are stored.
 */
using ValroLio.Config.Interfaces;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Models;
using ValroLio.Mobile.Core.Managers;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Reactive.Interfaces;
using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Authentication;

public abstract class AuthenticationManagerBase : TalsaTixManager, IAuthenticationManager
{
    private readonly IB2CAuthenticationService _service;
    private readonly IUserAccountInfo _accountInfo;
    private readonly IGlobalPreferences _preferences;
    private readonly ICoreContext _context;
    private readonly IMediator _mediator;
    /// <summary>
    /// Holds the current refresh loop's timer; disposing it makes WaitForNextTickAsync return false
    /// and so ends that loop.
    /// </summary>
    private PeriodicTimer _timer;
    /// <summary>
    /// Set when the interactive sign-in throws MsalClientException, so onErrorFunc can surface the
    /// cancellation.
    /// </summary>
    private bool _userCanceled;
    private AuthResponseModel _authResponseModel;
    protected readonly IConfigManager _configManager;
    protected readonly ILogger<AuthenticationManagerBase> _logger;

    public AuthenticationManagerBase(ILogger<AuthenticationManagerBase> logger, IB2CAuthenticationService service, IGlobalPreferences preferences, IUserAccountInfo accountInfo, ICoreContext context, IMediator mediator, IConfigManager configManager)
    {
        _service = service;
        _preferences = preferences;
        _accountInfo = accountInfo;
        _context = context;
        _configManager = configManager;
        _logger = logger;
        _mediator = mediator;
    }

    public AuthResponseModel AuthResponseModel
    {
        get => _authResponseModel;
        set
        {
            _authResponseModel = value;
            // Assigning null, as RemoveSignedInAccount does, leaves the cached
            // TokenAuthenticationTime untouched; only a non-null model overwrites it.
            if (_authResponseModel != null)
            {
                _logger.LogInformation("Token Authentication Time: " + _authResponseModel.TokenAuthenticationTime);
                _preferences.Set("TokenAuthenticationTime", _authResponseModel.TokenAuthenticationTime);
            }
        }
    }

    public bool IsSignedIn { get; set; }

    public bool IsBusySigningIn { get; set; }

    public bool HasDriverAccounts => _accountInfo.DriverAccounts != null && _accountInfo.DriverAccounts.Count > 0;
    protected IGlobalPreferences Preferences => _preferences;

    /// <summary>
    /// Compares midnight of today in UTC with the cached Unix-seconds authentication time. A token
    /// authenticated 14 days ago at noon gives 13.5 days, so this stays false until the next UTC
    /// day. Throws when the preference is missing or not a whole number.
    /// </summary>
    private bool RefreshTokenExpired
    {
        get
        {
            var tokenAuthTimeString = _preferences.Get<string>("TokenAuthenticationTime");
            if (string.IsNullOrWhiteSpace(tokenAuthTimeString))
            {
                throw new Exception("TokenAuthenticationTime is not cached");
            }

            if (!long.TryParse(tokenAuthTimeString, out var tokenAuthTime))
            {
                throw new Exception("TokenAuthenticationTime is not valid: tokenAuthTimeString");
            }

            return (DateTime.UtcNow.Date - DateTime.UnixEpoch.AddSeconds(tokenAuthTime)).TotalDays >= 14;
        }
    }

    /// <summary>
    /// Sign on to the server and start things running
    /// </summary>
    /// <returns>True if we signed in succesfully</returns>
    public async Task<bool> SignInAsync(bool silent = false)
    {
        return await ExecuteAsync(async () =>
        {
            // An overlapping call returns false at once; finallyFunc resets the flag whatever the
            // outcome.
            if (IsBusySigningIn)
            {
                return false;
            }

            IsBusySigningIn = true;

            var isGlobalSignedIn = GetGlobalSignedIn();

            // A silent sign-in never revives a session ended globally: it signs out fully and
            // fails.
            if (silent && !isGlobalSignedIn)
            {
                _logger.LogInformation("Signing out because you are signed out globally");
                await SignOutAsync();
                return false;
            }

            AuthResponseModel response = null;
            // When the cached account id matches no first driver of the known accounts, the
            // service session is ended before a token is sought.
            if (IsDifferentDriverSignedIn())
            {
                _logger.LogInformation("DriverId mismatch detected");
                await _service.SignOutAsync();
            }

            if (_context.IsConnected)
            {
                // Only silent calls try the token cache. A null result falls through to the
                // interactive sign-in, which receives true when the global flag is off.
                if (silent)
                {
                    response = await _service.AcquireTokenFromCache();
                }
                // If no token found, prompt sign-in
                if (response == null)
                {
                    try
                    {
                        _userCanceled = false;
                        response = await _service.SignInAsync(!isGlobalSignedIn);
                    }
                    catch (Microsoft.Identity.Client.MsalClientException)
                    {
                        // Set before rethrowing so onErrorFunc can replace the failure with its
                        // own MsalClientException.
                        _userCanceled = true;
                        throw;
                    }
                }

                if (response == null || !response.IsSignedIn)
                {
                    return false;
                }

                // The ID token is stored in the shared context before subscribers are told of the
                // change.
                _context.UserToken = response.IdToken;
                await PublishCoreContextUpdateAsync(response.IsSignedIn, CancellationToken.None);
            }
            else
            {
                //if not connected check for a preferences from login with valid time
                var authTime = _preferences.Get<string>("TokenAuthenticationTime");
                // Offline, sign-in succeeds only if a TokenAuthenticationTime was cached earlier.
                // Response stays null, so AuthResponseModel is set to null below and the timer
                // falls back to 30 minutes.
                if (string.IsNullOrWhiteSpace(authTime))
                {
                    return false;
                }
            }


            IsSignedIn = true;

            SetGlobalSignedIn(true);

            AuthResponseModel = response;

            // Start token refresh timer
            var timeToExpiration = GetTokenExpirationTimeUTC()?.Subtract(DateTime.UtcNow)
                - TimeSpan.FromMinutes(20);

            // With a token expiring in 50 minutes the timer ticks every 30 minutes (50 − 20); with
            // no response, or a token within 20 minutes of expiry, it falls back to 30 minutes.
            var pollingTime = timeToExpiration > TimeSpan.Zero ? timeToExpiration.Value : TimeSpan.FromMinutes(30);
            _logger.LogInformation($"Token polling time set to: {pollingTime.TotalMinutes}");
            // Not awaited: the loop runs until the timer is disposed. Each sign-in replaces _timer
            // and disposes the previous one.
            RunInBackground(pollingTime);

            return true;
        },
        nonDefaultResultOnError: true,
        errorResult: false,
        finallyFunc: async () => IsBusySigningIn = false,
        onErrorFunc: () =>
            {
                // Only a cancellation flagged in the catch above is rethrown; other errors raise
                // nothing here.
                if (_userCanceled)
                {
                    throw new Microsoft.Identity.Client.MsalClientException("User canceled authentication process on browser");
                }

                return Task.CompletedTask;
            });
    }

    public async Task SignOutAsync()
    {
        await ExecuteAsync(async () =>
        {
            _logger.LogInformation("Signing out of app");

            // Offline sign-out skips the service but still clears the local flag, the cached
            // preferences and the refresh timer.
            if (_context.IsConnected)
            {
                await _service.SignOutAsync();
            }

            IsSignedIn = false;
            ClearGlobalPreferences();
            _timer?.Dispose();
        });
    }

    /// <summary>
    /// Removes the auth token (used before redirecting user to signin page,
    /// so they won't be popped right back into the open app)
    /// </summary>
    public void RemoveSignedInAccount()
    {
        AuthResponseModel = null;
    }

    public bool IsDifferentDriverSignedIn()
    {
        // A missing or unparseable CurrentAccountId yields 0.
        _ = long.TryParse(_preferences.Get<string>("CurrentAccountId"), out var globalDriverId);

        var currentDriverId = 0L;
        if (_accountInfo.DriverAccounts != null)
        {
            // Takes the first account whose first driver has the stored id, else 0. With stored
            // "42" and first drivers 7 and 42 this gives 42, so there is no mismatch; with only 7
            // it gives 0 and reports one. A missing id gives 0 on both sides and no mismatch.
            currentDriverId = _accountInfo.DriverAccounts.FirstOrDefault(x => x.Drivers.FirstOrDefault()?.DriverId == globalDriverId)?.Drivers?.FirstOrDefault()?.DriverId ?? 0;
        }

        _logger.LogInformation($"Checking for a mismatch in driverId from current login to global login. Current driverId: {currentDriverId}. Global driverId: {globalDriverId}.");

        return globalDriverId != currentDriverId;
    }

    public void CheckSignInAndToken()
    {
        // Runs detached: the caller returns immediately and does not observe exceptions from the
        // task.
        _ = Task.Run(async () =>
        {
            // Read before any await, so both branches act on the page shown when the check began.
            var page = Shell.Current.CurrentPage;

            // The driver check is skipped while a sign-in is in progress.
            if (!IsBusySigningIn && IsDifferentDriverSignedIn())
            {
                _logger.LogInformation("DriverId mismatch detected");
                RemoveSignedInAccount();
                IsSignedIn = false;
                _timer?.Dispose();

                if (page is Pages.SignInPage)
                {
                    // The cast requires the sign-in page's BindingContext to be a SignInViewModel.
                    var vm = (ViewModels.SignInViewModel)page.BindingContext;
                    await Task.Delay(200);
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await vm.InitializeAsync();
                    });
                }
                else
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // Navigates to the sign-in route with Reload set to true.
                        await Shell.Current.GoToAsync("//SignInPage", new Dictionary<string, object> { { "Reload", true } });
                    });
                }

                return;
            }

            // Token refresh logic
            await RefreshAuthToken();

            // A global sign-out recorded in the settings store ends the local session too.
            if (IsSignedIn && !GetGlobalSignedIn())
            {
                _logger.LogInformation("Signing out because you are signed out globally");
                await SignOutAsync();
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.GoToAsync("//SignInPage");
                });
            }
            else if (page is Pages.SignInPage && !IsBusySigningIn)
            {
                var vm = (ViewModels.SignInViewModel)page.BindingContext;
                await Task.Delay(200);
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await vm.InitializeAsync();
                });
            }
        });
    }
    #region Helpers

    protected async Task<bool> CheckConfigAsync()
    {
        try
        {
            // Any exception from the environment check is logged and reported as false.
            return await _configManager.CheckCurrentEnvironmentAsync(_context.IsConnected);
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "CheckConfigAsync Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
            return false;
        }

    }

    protected async Task RefreshAuthToken(bool forceRefresh = false)
    {
        // Does nothing offline. Without a model the expiry is null, and null <= now is false, so
        // only a forced refresh acquires a token then. A null cached result sets the context token
        // to null and publishes authenticated false.
        if (!_context.IsConnected)
        {
            return;
        }

        var tokenExpirationTime = GetTokenExpirationTimeUTC();

        if (forceRefresh || tokenExpirationTime <= DateTime.UtcNow)
        {
            AuthResponseModel = await _service.AcquireTokenFromCache();

            _logger.LogInformation("Auth token refreshed");
            _logger.LogInformation($"New token: {AuthResponseModel?.IdToken}, AuthResponseModel.IsSignedIn: {AuthResponseModel?.IsSignedIn}");

            _context.UserToken = AuthResponseModel?.IdToken;

            await PublishCoreContextUpdateAsync(AuthResponseModel?.IsSignedIn ?? false, CancellationToken.None);
        }
    }

    private void ClearGlobalPreferences()
    {
        // After this, RefreshTokenExpired throws until a non-null model is set again, because
        // TokenAuthenticationTime is gone.
        SetGlobalSignedIn(false);
        _preferences.Clear("TokenAuthenticationTime");
        _preferences.Clear("CurrentAccountId");
        _preferences.Clear("CurrentOrgId");
    }


    private async Task RunInBackground(TimeSpan pollingTime)
    {
        // Disposing the previous timer makes its loop exit, so the old loop stops once the new one
        // takes over.
        var timer = new PeriodicTimer(pollingTime);
        _timer?.Dispose();
        _timer = timer;

        while (await timer.WaitForNextTickAsync())
        {
            // SignOutAsync disposes the current _timer. When that is this loop's timer, the loop
            // ends after navigating to the sign-in page.
            if (RefreshTokenExpired)
            {
                _logger.LogInformation("Refresh token expired...signing out");
                await SignOutAsync();

                await Shell.Current.GoToAsync("//SignInPage");
            }
            else
            {
                _logger.LogInformation("Refreshing auth token");
                // Otherwise the token is refreshed on every tick, whether or not it has expired.
                await RefreshAuthToken(true);
            }
        }
    }

    /// <summary>
    /// SignInAsync sets this flag to true and ClearGlobalPreferences sets it to false; SignInAsync
    /// and CheckSignInAndToken read it back through GetGlobalSignedIn.
    /// </summary>
    public abstract void SetGlobalSignedIn(bool value);

    public abstract bool GetGlobalSignedIn();

    public abstract void SetGlobalIntent(Dictionary<string, string> value);

    public abstract Dictionary<string, string> GetGlobalIntent();

    private DateTime? GetTokenExpirationTimeUTC()
    {
        if (AuthResponseModel == null)
        {
            return null;
        }

        // TokenExpirationTime is read as Unix seconds, so "3600" becomes one hour past the Unix
        // epoch. An unparseable value throws rather than returning null.
        if (!double.TryParse(AuthResponseModel.TokenExpirationTime, out var tokenExparationTime))
        {
            throw new Exception("AuthResponseModel.TokenExpirationTime could not convert: " + AuthResponseModel.TokenExpirationTime);
        }

        var tokenExpirationDateTime = DateTime.UnixEpoch.AddSeconds(tokenExparationTime);

        _logger.LogInformation($"Auth token expiration time: {tokenExpirationDateTime}");

        return tokenExpirationDateTime;
    }

    private async Task PublishCoreContextUpdateAsync(
        bool authenticated,
        CancellationToken cancellationToken)
    {
        // Carries the authentication result and the current connectivity. A canceled token stops
        // publishing, though callers here always pass CancellationToken.None.
        var message = new CoreContextUpdateMessage(authenticated, _context.IsConnected);

        cancellationToken.ThrowIfCancellationRequested();

        await _mediator.PublishAsync(message);
    }

    #endregion
}
