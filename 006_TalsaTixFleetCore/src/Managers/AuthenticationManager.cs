/*
 * Signs a user in to a chosen server, keeps the session alive, and registers the device's push
 * token with the API. Login checks the network, resets the session token, switches server and
 * sends the selected organisation. On success it fills the user settings and starts background
 * work: fetching the organisation session, registering the device token, then loading settings.
 * ResumeSession lets one caller at a time run a callback if the last login is under 180 seconds
 * old. Otherwise it logs in again through TryAutoLoginAsync, and it publishes
 * SessionExpiredMessage if that fails.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Navigation;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;
using System.Threading;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Fleet.Language;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using MvvmCross.ViewModels;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Interfaces;

using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core.Managers
{
    public class AuthenticationManager : IAuthenticationManager
    {
        /// <summary>
        /// Sent as ApplicationId in every device token registration and deregistration built here.
        /// </summary>
        public const string AppID = "TalsaTixFleet Manager";

        #region Services

        private readonly ISystemConfiguration _platformCapabilities;
        private readonly ITalsaTixFleetMobileApiClient _apiDataService;
        private readonly IUserSettings _userSettings;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IUserInteraction _userInteraction;
        private readonly IDataController _dataContext;
        private readonly ISharedContext _sharedContext;
        public IMvxMessenger Messenger { get; set; }
        

        #endregion

        #region Property Values
        /// <summary>
        /// One-slot semaphore that makes ResumeSession callers wait their turn, so concurrent
        /// callers do not each start their own re-login.
        /// </summary>
        SemaphoreSlim _locker = new SemaphoreSlim(1);
        #endregion

        #region Constructors
        public AuthenticationManager(
                    ITalsaTixFleetMobileApiClient apiDataService,
                    ISystemConfiguration platformCapabilities,
                    IMvxMessenger messenger,
                    IUserSettings userSettings,
                    IApplicationConfiguration appConfigService,
                    IUserInteraction userInteraction,
                    IDataController dataContext,
                    ISharedContext sharedContext)
        {
            _apiDataService = apiDataService;
            _platformCapabilities = platformCapabilities;
            Messenger = messenger;
            _userSettings = userSettings;
            _appConfigService = appConfigService;
            _userInteraction = userInteraction;
            _dataContext = dataContext;
            _sharedContext = sharedContext;
        }

        #endregion

        #region Authentication
        /// <summary>
        /// Returns NoConnection without contacting the server when there is no network. Otherwise
        /// it returns the status from LoginAsync. Exceptions are mapped to a status: unauthorized
        /// becomes PasswordInvalid and anything else becomes NoConnection.
        /// </summary>
        public async Task<AuthenticateResultStatus> Login(string username, string password, bool rememberMe, ModelServerEnvironment server, bool autoLogin = false, bool mustClearData = false, bool resetToken = true)
        {
            if (!_platformCapabilities.HasNetworkConnection())
            {
                return AuthenticateResultStatus.NoConnection;
            }

            try
            {
                // The timestamp and the cleared IsLoggedIn flag are written before the server
                // call. A failed attempt therefore still counts as recent, but leaves the user
                // marked logged out, which ResumeSession treats as expired.
                _userSettings.RememberMe = rememberMe;
                _userSettings.LoginTimeStamp = DateTime.Now;
                _userSettings.IsLoggedIn = false;

                if (resetToken)
                    await _apiDataService.ResetSessionTokenAsync();

                // The server is switched before LoginAsync so the credentials go to the
                // environment passed in.
                await _apiDataService.UpdateCurrentServerInstanceAsync(server).ConfigureAwait(false);


                // Zero means no organisation. It stays zero when mustClearData is true or nothing
                // is selected, and zero also skips the organisation-session fetch below.
                var selectedOrganisationId = 0L;

                if (!mustClearData)
                {
                    var currentOrg = await _dataContext.GetSelectedOrganisationAsync().ConfigureAwait(false);

                    if (currentOrg != null)
                        selectedOrganisationId = currentOrg.Id;

                }

                ModelSystemUserSession modelSystemUserSession = await _apiDataService.LoginAsync(username, password, rememberMe, selectedOrganisationId).ConfigureAwait(false);

                if (modelSystemUserSession.Status == AuthenticateResultStatus.Success)
                {
                    // Local data is cleared only after the server accepts the login, so a failed
                    // attempt with mustClearData keeps existing data.
                    if (mustClearData)
                        await Mvx.Resolve<IDataManager>().ClearData().ConfigureAwait(false);

                    // The token is read from the API client's session parameters, which LoginAsync
                    // has just populated.
                    _userSettings.AuthToken = _apiDataService.SessionParameters.SessionToken;
                    _userSettings.Password = password;
                    _userSettings.Username = username;
                    _userSettings.ServerChangedFromSettings = false;

                    _userSettings.IsLoggedIn = true;

                    _userSettings.SystemUserType = modelSystemUserSession.SystemUserType;
                    _userSettings.UserProfile = modelSystemUserSession.SystemUser;
                    // Every successful login enables AutoLogin, which lets TryAutoLoginAsync
                    // replay the stored credentials later.
                    _userSettings.AutoLogin = true;
                    _userSettings.CurrentServer = server;
                    // Underscores become hyphens before the culture is applied, for example
                    // "en_GB" becomes "en-GB"; a null code stays null.
                    _userSettings.LanguageToUse= modelSystemUserSession.SystemUser.LanguageCode?.Replace("_","-");
                    Localise.SetCulture(_userSettings);

                    _sharedContext.UpdatePlatformType(_apiDataService.SessionParameters.PlatformType);
                    // Not awaited, so Login returns before the organisation session is fetched,
                    // and exceptions thrown here are not observed by the caller.
                    _ = Task.Run(async () =>
                                       {
                                           if (selectedOrganisationId != 0L)
                                               await _dataContext.GetSystemUserOrgSessionAsync(null);
                                       });

                    // Settings are fetched in a continuation that runs after the device-token task
                    // whether or not that task faulted. Neither step is awaited by Login.
                    _ = Task.Run(async () =>
                                       {
                                           if (!string.IsNullOrEmpty(_userSettings.DeviceToken))
                                               await StoreDeviceToken().ConfigureAwait(false);
                                       })
                         .ContinueWith(async (arg) => await _dataContext.GetAndStoreSettings())
                            .ConfigureAwait(false);
                }

                return modelSystemUserSession.Status;
            }
            catch (Exception x)
            {
                // Errors are reported here and turned into a status, so callers of Login never see
                // the exception itself.
                ErrorHandler.HandleError(x, false);

                if (x is TalsaTixMobileUnauthorizedException)
                {
                    return AuthenticateResultStatus.PasswordInvalid;
                }
                else
                {
                    return AuthenticateResultStatus.NoConnection;
                }
            }
        }
        #endregion

        #region TryAutoLogin

        /// <summary>
        /// Returns the callback's result, or default(Out) when the callback is null, the session
        /// cannot be resumed, or anything throws. For example, with Out as Task the failure value
        /// is null, which is why StoreDeviceToken checks its retry for null.
        /// </summary>
        public async Task<Out> ResumeSession<Out>(Func<Out> callback)
        {
            try
            {
                await _locker.WaitAsync().ConfigureAwait(false);
                // Example: after a login at 10:00:00, a call at 10:02:00 is inside the window and
                // runs the callback if logged in. A call at 10:03:01 is outside it and triggers a
                // fresh login with a reset token.
                if (_userSettings.LoginTimeStamp.AddSeconds(180) > DateTime.Now)
                {
                    if (_userSettings.IsLoggedIn)
                    {
                         if (callback != null) return callback.Invoke();
                    }
                    else
                    {
                        // A recent attempt that left the user logged out is not retried here;
                        // listeners are told the session expired.
                        Messenger.Publish<SessionExpiredMessage>(new SessionExpiredMessage(this));

                    }
                }
                else
                {
                    _userInteraction.ToastAlert("Session expired. Reconnecting...", 4000);
                    var result = await TryAutoLoginAsync(true).ConfigureAwait(false);

                    if (result == AuthenticateResultStatus.Success)
                    {
                        if (callback != null)
                            return  callback.Invoke();

                    }
                    else
                    {
                        Messenger.Publish<SessionExpiredMessage>(new SessionExpiredMessage(this));
                    }

                }
            }
            catch (Exception)
            {
                // Any exception, including one thrown by the callback, ends as
                // SessionExpiredMessage plus the default return value.
                Messenger.Publish<SessionExpiredMessage>(new SessionExpiredMessage(this));
            }
            finally
            {
                _locker.Release();
            }

            return default(Out);
        }

        public delegate Out CallBackDelegate<Out>();

        /// <summary>
        /// Returns NotValid without any server call when auto login is off, or when the username,
        /// password, server or stored user profile is missing.
        /// </summary>
        public async Task<AuthenticateResultStatus> TryAutoLoginAsync(bool resetToken)
        {
            AuthenticateResultStatus result = AuthenticateResultStatus.NotValid;

            if (!_userSettings.AutoLogin)
                return result;

            if (String.IsNullOrEmpty(_userSettings.Username)
                || String.IsNullOrEmpty(_userSettings.Password) || _userSettings.CurrentServer == null)
            {
                return result;
            }

            if (_userSettings.UserProfile == null || string.IsNullOrEmpty(_userSettings.Username) || string.IsNullOrEmpty(_userSettings.Password))
            {
                return result;
            }

            if (_userSettings.AutoLogin)
            {
                try
                {
                    // mustClearData is left false, so local data and the selected organisation
                    // survive the re-login.
                    result = await Login(_userSettings.Username, _userSettings.Password, _userSettings.RememberMe, _userSettings.CurrentServer, _userSettings.AutoLogin, resetToken: resetToken).ConfigureAwait(false);

                    // Only connectivity-type statuses produce a toast. Credential failures such as
                    // PasswordInvalid are returned silently for the caller to handle.
                    if (result == AuthenticateResultStatus.NoConnection || result == AuthenticateResultStatus.ConnectionProblem || result == AuthenticateResultStatus.ConversionError || result == AuthenticateResultStatus.UnableToResolve || result == AuthenticateResultStatus.Incorrect_app_version)
                    {
                        _userInteraction.ToastErrorAlert(LanguageResolver.LoginConnectivityError, 4000);
                    }
                }
                catch
                {
                    return result;
                }
            }
            return result;
        }
        #endregion

        #region Logout
        /// <summary>
        /// The token is deregistered before the server logout. An exception from RemoveDeviceToken
        /// propagates and skips LogoutAsync.
        /// </summary>
        public async Task Logout()
        {
            await RemoveDeviceToken();
            await _apiDataService.LogoutAsync();
        }
        #endregion

        #region Device Token

        /// <summary>
        /// The public entry point allows one retry through ResumeSession after an unauthorized
        /// error.
        /// </summary>
        public async Task StoreDeviceToken()
        {
            await StoreDeviceToken(true).ConfigureAwait(false);
        }

        /// <summary>
        /// resumeOnUnauthorized is true only on the first attempt. The retry passes false, so a
        /// second unauthorized error is reported instead of looping.
        /// </summary>
        private async Task StoreDeviceToken(bool resumeOnUnauthorized)
        {
            try
            {
                // With no stored device token there is nothing to register, so the method returns
                // without any API call.
                if (string.IsNullOrEmpty(_userSettings.DeviceToken))
                    return;


                var deviceTokenToStore = new ModelDeviceToken
                {
                    AccountId = _userSettings.UserProfile.Id,
                    MobilePlatformType = _appConfigService.GetPlatformType().ToString(),
                    DeviceToken = _userSettings.DeviceToken,
                    ApplicationId = AppID,
                    DeviceKey = Microsoft.Maui.Devices.DeviceInfo.Model + " - " + Microsoft.Maui.Devices.DeviceInfo.Manufacturer + " - " + Microsoft.Maui.Devices.DeviceInfo.Name
                };

                // When MustDeRegister is set, the existing registration is removed before the same
                // token is registered again.
                if (_userSettings.MustDeRegister)
                {
                    await _apiDataService.DeRegisterDeviceToken(deviceTokenToStore).ConfigureAwait(false);
                }

                await _apiDataService.RegisterDeviceToken(deviceTokenToStore).ConfigureAwait(false);

                // Records the day of the last successful registration.
                RunningMode.TokenDate = DateTime.Today;

            }
            catch (Exception x)
            {
                if (x is TalsaTixMobileUnauthorizedException && resumeOnUnauthorized)
                {
                    // ResumeSession only starts the retry inside its lock and hands back the Task
                    // (or null). The rest of the retry is awaited here, after the lock is
                    // released.
                    var retry = await ResumeSession<Task>(() => StoreDeviceToken(false)).ConfigureAwait(false);
                    if (retry != null)
                        await retry.ConfigureAwait(false);
                }
                else
                    ErrorHandler.HandleError(LanguageResolver.StoreDeviceTokenError, x, GetType().Name, Utility.GetMethodName("StoreDeviceToken"));
            }
        }

        /// <summary>
        /// Unlike StoreDeviceToken, this has no empty-token check and no catch, so API errors
        /// propagate to the caller.
        /// </summary>
        public async Task RemoveDeviceToken()
        {
            var deviceToken = _userSettings.DeviceToken;

            var deToken = new ModelDeviceToken
            {
                AccountId = _userSettings.UserProfile.Id,
                MobilePlatformType = _appConfigService.GetPlatformType().ToString(),
                DeviceToken = deviceToken,
                ApplicationId = AppID,
                DeviceKey = Microsoft.Maui.Devices.DeviceInfo.Model + " - " + Microsoft.Maui.Devices.DeviceInfo.Manufacturer + " - " + Microsoft.Maui.Devices.DeviceInfo.Name
            };

           await _apiDataService.DeRegisterDeviceToken(deToken).ConfigureAwait(false);
        }
        #endregion
        #region Data Access
        public Task<bool> IsFirstTimeFor_17_15()
        {
           return _dataContext.IsFirstTimeFor_17_15();
        }
        public async Task ClearCache()
        {
            await _dataContext.ClearCache();
        }
        /// <summary>
        /// Returns true only when the one-time setup actually ran. A later call then finds
        /// IsFirstTimeFor_17_15 already handled, as far as the data controller records it.
        /// </summary>
        public async Task<bool> SetupFirstTimeFor_17_15()
        {
           var isFirstTime = await _dataContext.IsFirstTimeFor_17_15().ConfigureAwait(false);
            if (isFirstTime)
            {
                await _dataContext.SetupFirstTimeFor_17_15().ConfigureAwait(false);
                return true;
            }

            return false;
        }
        #endregion

        #region Session Token
        /// <summary>
        /// Null, empty or whitespace tokens are ignored, so a blank value never overwrites the
        /// stored token.
        /// </summary>
        public void UpdateSessionToken(string sessionToken)
        {
            if (string.IsNullOrWhiteSpace(sessionToken))
                return;

            _userSettings.AuthToken = sessionToken;

            return;
        }
        #endregion
    }
}
