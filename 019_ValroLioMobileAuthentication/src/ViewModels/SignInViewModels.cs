/*
 * Drives the sign-in screen. Each activation subscribes to connectivity status messages through
 * the message broker. On first show, or when navigation sets Reload, it also configures and starts
 * the connectivity monitor. Each connectivity message then reruns a status flow: it checks and
 * loads the environment configuration, attempts a sign-in, and either navigates to the account
 * selection page or enables the sign-in button. CanSignIn, LoadingMessage and IsBusy carry the
 * screen state across these steps, deactivation unsubscribes the same handler instance, and
 * commands cover explicit sign-in, the terms of use and a gated developer settings page.
 */
using System.ComponentModel.Design;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ValroLio.Config;
using ValroLio.Config.Exceptions;
using ValroLio.Config.Interfaces;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Logging;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Reactive.Interfaces;
using Microsoft.Identity.Client;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using System.Diagnostics;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Core.Interfaces;
using System.Reactive.Disposables;

namespace ValroLio.Mobile.Authentication.ViewModels
{

    [QueryProperty(nameof(Reload), nameof(Reload))]
    public partial class SignInViewModel : ViewModelBase
    {
        private readonly AppOptions _appOptions;
        private readonly IAuthenticationManager _authManager;
        private readonly IBrowser _browser;
        private readonly IConfigManager _configManager;
        private readonly IConnectivityMonitorService _connectivityMonitorService;
        private readonly ILanguageService _languageService;
        private readonly ILogger<SignInViewModel> _logger;
        private readonly INavigationService _navigationService;
        private readonly IPopupService _popupService;
        private readonly ITimedAllowedResponseService _timedService;
        private readonly IVersionTracking _versionTracking;
        private readonly IVibration _vibration;
        private readonly IMessageBroker _messageBroker;
        private readonly ICoreContext _context;
        /// <summary>
        /// Holds the exact delegate passed to SubscribeAsync so that OnDeactivatedAsync can
        /// unsubscribe that same instance.
        /// </summary>
        private Func<ConnectivityStatusMessage, Task>? _connectionStatusChanged;

        /// <summary>
        /// The toolkit generates the observable CanSignIn property from this field. Sign-in is
        /// disabled when the configuration check fails and enabled once the silent attempt finds no
        /// session.
        /// </summary>
        [ObservableProperty] private bool _canSignIn;
        /// <summary>
        /// Shown to the user: it is cleared at the start of each status flow and set to a reason
        /// when the configuration check throws.
        /// </summary>
        [ObservableProperty] private string _loadingMessage;

        public string SignInButtonText { get; set; } = "Sign in";
        public string TermsOfUseButtonText { get; set; } = "Terms of use";


        public SignInViewModel(IConfigManager configManager,
                               IAuthenticationManager authManager,
                               IVibration vibration,
                               IBrowser browser,
                               INavigationService navigationService,
                               IPopupService popupService,
                               IVersionTracking versionTracking,
                               ITimedAllowedResponseService timedService,
                               IOptions<AppOptions> appOptions,
                               ILanguageService languageService,
                               ILogger<SignInViewModel> logger,
                               IConnectivityMonitorService connectivityMonitorService,
                               ICoreContext context,
                               IMessageBroker messageBroker)
        {
            _configManager     = configManager;
            _authManager       = authManager;
            _vibration         = vibration;
            _browser           = browser;
            _navigationService = navigationService;
            _popupService      = popupService;
            _versionTracking   = versionTracking;
            _timedService      = timedService;
            _appOptions        = appOptions.Value;
            _languageService   = languageService;
            _logger            = logger;
            _messageBroker = messageBroker;
            _context = context;

            DevModeCommand    = new AsyncRelayCommand(ActivateDeveloperMode);
            SignInCommand     = new AsyncRelayCommand(SignIn);
            TermsOfUseCommand = new AsyncRelayCommand(ShowTermsOfUse);
            Reload            = false;

            // Language changes re-raise notifications for both button texts so that bindings read
            // them again.
            _languageService.LanguageChanged += LanguageService_LanguageChanged;
            _connectivityMonitorService = connectivityMonitorService;
        }

        public string AppName =>
            _appOptions.ApplicationName ?? AppInfo.Current.Name;

        /// <summary>
        /// Shows the version with the build in brackets, for example "v 1.2 (34)".
        /// </summary>
        public string AppVersionNumber =>
            $"v {_versionTracking.CurrentVersion} ({_versionTracking.CurrentBuild})";

        public IAsyncRelayCommand DevModeCommand { get; }

        public bool Reload { get; set; }

        public IAsyncRelayCommand        SignInCommand     { get; }
        public IAsyncRelayCommand        TermsOfUseCommand { get; }

        /// <summary>
        /// Turns any exception into a false result with a user message and disables sign-in:
        /// ConfigApiUnavailableException reports an unavailable service, and anything else reports
        /// an invalid configuration.
        /// </summary>
        public async Task<bool> CheckConfigAsync()
        {
            try
            {
                _logger.LogInformation("Checking current environment");
                return await _configManager.CheckCurrentEnvironmentAsync(_context.IsConnected);
            }
            catch(Exception ex)
            {
                _logger.LogError("CheckConfigAsync Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                CanSignIn = false;
                switch (ex)
                {
                    case ConfigApiUnavailableException _:
                        LoadingMessage = "Required service temporarily unavailable";
                        return false;
                    default:
                        LoadingMessage = "Current configuration invalid";
                        return false;
                }
            }
        }

        /// <summary>
        /// When already initialized with Reload set, only the status flow reruns and connectivity
        /// monitoring is not set up again.
        /// </summary>
        public override async Task InitializeAsync()
        {
            if (IsInitialized && Reload)
            {
                await InitializeWithStatusAsync();
                return;
            }

            // Nothing in this method clears IsBusy; the status flow, started by a connectivity
            // message, sets it back to false at its end.
            IsBusy = true;

            // The first continuation runs whether or not ConfigureAsync succeeded, and it starts
            // monitoring only on success. Because that continuation is an async lambda,
            // ContinueWith yields a Task<Task>. Its outer task completes as soon as the lambda
            // returns its inner task, so UpdateInitialized sees that outer task rather than the
            // finished StartMonitorAsync call.
            await _connectivityMonitorService.ConfigureAsync(CancellationToken.None)
                                             .ContinueWith(async x =>
                                              {
                                                  if (x.IsCompletedSuccessfully)
                                                  {
                                                      await _connectivityMonitorService.StartMonitorAsync(CancellationToken.None);
                                                  }
                                              })
                                             .ContinueWith(UpdateInitialized);
        }

        /// <summary>
        /// Every connectivity message, whatever state it reports, reruns the full status flow.
        /// </summary>
        public async Task ConnectionStateChanged(ConnectivityStatusMessage e)
        {
            _logger.LogInformation("Current connection state {@state}", e);
            await InitializeWithStatusAsync();
        }

        /// <summary>
        /// The order matters: configuration is checked before it is loaded, and loaded before
        /// sign-in is attempted. A failed check or load ends the chain without this method touching
        /// CanSignIn, and IsBusy is cleared at the end of every run that does not throw.
        /// </summary>
        public async Task InitializeWithStatusAsync()
        {
            LoadingMessage = string.Empty;
            IsBusy         = true;

            if (await CheckConfigAsync())
            {
                if (await LoadConfigAsync())
                {
                    if (await SilentSignInAsync())
                    {
                        // Navigation starts while IsBusy is still true; the flag is cleared only
                        // after GoToAsync returns.
                        await _navigationService.GoToAsync("AccountSelectionPage");
                    }
                    else
                    {
                        CanSignIn      = true;
                        LoadingMessage = string.Empty;
                    }
                }
            }

            IsBusy = false;
        }

        public async Task<bool> LoadConfigAsync()
        {
            _logger.LogInformation("Loading current environment");
            // The shared context receives the config manager's environment before the load starts,
            // so it is set even when the load returns false.
            _context.Environment = _configManager.Environment;
            return await _configManager.LoadCurrentEnvironmentAsync(_context.IsConnected);
        }

        public void OnSignedIn()
        {
            IsBusy    = false;
            CanSignIn = true;
        }

        /// <summary>
        /// Waits 200 ms, then calls the authentication manager with true, whereas the sign-in
        /// command passes false. An MsalClientException counts as not signed in, and other
        /// exceptions propagate to the status flow.
        /// </summary>
        public async Task<bool> SilentSignInAsync()
        {
            _logger.LogInformation("Authenticating current user");
            await Task.Delay(200);
            try
            {
                return await _authManager.SignInAsync(true);
            }
            catch (MsalClientException)
            {
                return false;
            }
        }

        public async override Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
            // Subscribes on every activation; the stored delegate is replaced each time and
            // removed again on deactivation.
            _connectionStatusChanged = ConnectionStateChanged;
            await _messageBroker.SubscribeAsync(_connectionStatusChanged);

            // Reload is never reset in this class after construction, so once navigation sets it,
            // every later activation reruns initialization until navigation changes it.
            if (!IsInitialized || Reload)
            {
                await InitializeAsync();
            }
        }

        public async override Task OnDeactivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnDeactivatedAsync(cancellationToken);
            if (_connectionStatusChanged is not null)
            {
                await _messageBroker.UnsubscribeAsync(_connectionStatusChanged);
            }
        }

        private void WorkingConnectionStatusEstablished(object? sender, EventArgs e)
        {
            if (IsInitialized && !CanSignIn)
            {
                Task.Run(InitializeWithStatusAsync);
            }
        }

        private void LanguageService_LanguageChanged(object? sender, string e)
        {
            OnPropertyChanged(nameof(SignInButtonText));
            OnPropertyChanged(nameof(TermsOfUseButtonText));
        }

        private async Task ActivateDeveloperMode()
        {
            // Ignores the action unless the timed response service accepts it.
            if (!_timedService.IsUserActionValid())
            {
                return;
            }

            // Vibration failures, for example on hardware without a vibrator, are swallowed so
            // they cannot stop the navigation that follows.
            try
            {
                _vibration.Vibrate(TimeSpan.FromSeconds(1));
            }
            catch
            {
                // ignored
            }

            // The developer settings page opens only while the context reports a connection.
            if (_context.IsConnected)
            {
                await _navigationService.GoToAsync("DeveloperSettingsPage");
            }
        }

        private async Task ShowTermsOfUse()
        {
            // When offline, a translated alert is shown and no page opens.
            if (!_context.IsConnected)
            {
                await _popupService.Alert(
                                          _languageService.Translate(
                                                              "Connect your device to the internet to view the terms and conditions."),
                                          _languageService.Translate("No internet connection"),
                                          string.Empty,
                                          _languageService.Translate("Back"),
                                          true);
                return;
            }

            try
            {
                // If the TermsAndConditions service entry is absent, nothing opens; an exception
                // from the lookup or from opening the browser falls back to a fixed agreement
                // address.
                if (_configManager.ServiceTryGet("TermsAndConditions", out string termsAndConditions))
                {
                    await _browser.OpenAsync(termsAndConditions);
                }
            }
            catch (Exception)
            {
                await _browser.OpenAsync("https://compliance.example/products/mobile-application-end-user-license-agreement");
            }
        }

        /// <summary>
        /// Passes false to the authentication manager. On success IsBusy stays true during
        /// navigation, a false result shows an alert and clears it, and an MsalClientException
        /// clears it without an alert.
        /// </summary>
        private async Task SignIn()
        {
            try
            {
                IsBusy = true;
                if (await _authManager.SignInAsync(false))
                {
                    _logger.LogInformation("Signed in, loading");
                    await _navigationService.GoToAsync("AccountSelectionPage");
                }
                else
                {
                    await _popupService.Alert(
                                              "We are not able to access your account at the moment",
                                              "",
                                              "",
                                              "Ok",
                                              true);
                    IsBusy = false;
                }
            }
            catch (MsalClientException)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Assigns the outer continuation's success to IsInitialized and returns that same value.
        /// </summary>
        private bool UpdateInitialized(Task<Task> x) => IsInitialized = x.IsCompletedSuccessfully;
    }
}
