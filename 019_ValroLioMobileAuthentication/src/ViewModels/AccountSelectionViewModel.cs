/*
 * Chooses which organisation account a signed-in driver works under, then runs the startup
 * sequence and navigates to the configured home page. InitializeAsyncWithStatus reads the stored
 * organisation and account ids from preferences and checks them against the shared user account
 * info. It then either resumes the stored account directly, or loads the account list, keeps the
 * enabled drivers, loads each profile and fills OrgSelections for the user to pick from.
 * ItemSelected handles that pick after a confirmation popup. Both paths end in StartupSequence,
 * which writes the chosen ids back to preferences. The _succeeded field carries the outcome
 * between these methods and their finally blocks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.Authentication.ViewModels
{
    public partial class AccountSelectionViewModel : ViewModelBase
    {
        private readonly IAccountService _accountService;
        private readonly AppOptions _appOptions;
        private readonly IAuthenticationManager _authenticationManager;
        private readonly ICoreContext _context;
        private readonly ILanguageService _languageService;
        private readonly ILogger<AccountSelectionViewModel> _logger;
        private readonly INavigationService _navigation;
        private readonly IPopupService _popupService;
        private readonly IGlobalPreferences _preferences;
        private readonly IProfileService _profileService;
        private readonly IStartupService _startupService;
        private readonly IUserAccountInfo _userAccount;
        private readonly IOrganizationSettingsService _organizationSettingsService;
        /// <summary>
        /// Backing field for OrgSelections, holding one profile per enabled account that has a
        /// loaded profile.
        /// </summary>
        private ObservableCollection<DriverProfileDto> _driverInfo;
        private string _headerText;
        /// <summary>
        /// Default header, shown when the organisation list is built normally.
        /// </summary>
        private readonly string _defaultHeaderText = "Your sign in credentials are associated with the organisations listed below. Choose one of the options to set it as your default.";
        /// <summary>
        /// Shown instead when a stored organisation or driver can no longer be matched to any
        /// loaded account.
        /// </summary>
        private readonly string _profileDisabledHeaderText = "The selected sign-in organisation is no longer available. Please select another option or contact your supervisor.";
        [ObservableProperty]
        private string _loadingMessage;
        private DriverProfileDto _selectedOrg;
        private bool _showOrgChoice;
        [ObservableProperty]
        private bool _showSignout;
        [ObservableProperty]
        private bool _startupSucceeded;
        /// <summary>
        /// Shared by InitializeAsyncWithStatus, ItemSelected and StartupSequence; StartupSequence
        /// may set it from the startup service and also returns it, and callers assign that return
        /// value back.
        /// </summary>
        private bool _succeeded;

        public AccountSelectionViewModel(
            ILogger<AccountSelectionViewModel> logger,
            IOptions<AppOptions> appOptions,
            IAccountService accountService,
            IAuthenticationManager authenticationManager,
            IProfileService profileService,
            INavigationService navigationService,
            IUserAccountInfo userAccount,
            IServiceProvider provider,
            IPopupService popupService,
            ILanguageService languageService,
            ICoreContext context,
            IGlobalPreferences preferences,
            IOrganizationSettingsService organizationSettingsService) 
        {
            _accountService = accountService;
            _appOptions = appOptions.Value;
            _authenticationManager = authenticationManager;
            _profileService = profileService;
            _navigation = navigationService;
            _userAccount = userAccount;
            _popupService = popupService;
            _languageService = languageService;
            _logger = logger;
            // GetService returns null when no IStartupService is registered; every use below
            // checks for null, so the view model also runs without one.
            _startupService = provider.GetService<IStartupService>()!;
            SignOutCommand = new AsyncRelayCommand(SignOut);
            _context = context;
            _preferences = preferences;
            _organizationSettingsService = organizationSettingsService;
        }

        /// <summary>
        /// Falls back to the platform app name only when the option is null; an empty string is
        /// kept.
        /// </summary>
        public string AppName => _appOptions.ApplicationName ?? AppInfo.Current.Name;

        public string? HeaderText
        {
            get 
            {
                return _headerText; 
            }
            set
            {
                SetProperty(ref _headerText, value); 
            }
        }

        public ObservableCollection<DriverProfileDto> OrgSelections
        {
            get
            {
                return _driverInfo;
            }
            set
            {
                SetProperty(ref _driverInfo, value);
            }
        }

        public DriverProfileDto SelectedOrg
        {
            get
            {
                return _selectedOrg;
            }

            set
            {
                SetProperty(ref _selectedOrg, value);
                // Each selection change also raises a change notification for OrgSelections, so
                // bindings on the list refresh too.
                OnPropertyChanged(nameof(OrgSelections));
            }
        }

        public bool ShowOrgChoice
        {
            get
            {
                return _showOrgChoice;
            }

            set
            {
                SetProperty(ref _showOrgChoice, value);
            }
        }

        public IAsyncRelayCommand SignOutCommand { get; }

        public override async Task InitializeAsync()
        {
            await InitializeAsyncWithStatus();
        }

        public async Task InitializeAsyncWithStatus()
        {
            _logger.LogDebug("Inside AccountSelectionViewModel - InitializeAsyncWithStatus");
            // Starts true only when no startup service is registered; the branches that just show
            // the choice list leave it at this value.
            _succeeded = _startupService == null;
            try
            {
                LoadingMessage = string.Empty;
                IsBusy = true;

                long currentOrgId = 0;
                long currentDriverId = 0;
                // TryParse leaves 0 when the preference is missing or not numeric, so 0 means
                // nothing is stored.
                long.TryParse(_preferences.Get<string>("CurrentOrgId"), out currentOrgId);
                long.TryParse(_preferences.Get<string>("CurrentAccountId"), out currentDriverId);

                _logger.LogDebug($"Current OrgId: {currentOrgId}");
                _logger.LogDebug($"Current DriverId: {currentDriverId}");

                // Offline, the driver counts as enabled whenever both ids are stored; when
                // connected, the server answer below replaces this.
                bool isDriverEnabled = currentOrgId != 0 && currentDriverId != 0;

                if (currentDriverId != 0 && _context.IsConnected)
                {
                    var result = await _accountService.GetDriverEnabled(currentDriverId);
                    isDriverEnabled = result.IsDriverEnabled;
                    _logger.LogDebug($"Is driver enabled: {isDriverEnabled}");
                }

                if (_userAccount.DriverAccounts != null)
                {
                    // Yields the stored driver id if some account's first driver has it, otherwise
                    // 0. Example: stored 42 with accounts for drivers 7 and 9 gives 0, which
                    // differs from 42 and clears data; with nothing stored, both sides are 0 and
                    // nothing is cleared.
                    var driverDto = _userAccount.DriverAccounts
                        .FirstOrDefault(x => x.Drivers.FirstOrDefault()?.DriverId == currentDriverId)?
                        .Drivers.FirstOrDefault()?.DriverId ?? 0;

                    _logger.LogDebug($"DriverAccounts count: {_userAccount.DriverAccounts.Count}, storedDriverId: {driverDto}");

                    if (driverDto != currentDriverId)
                    {
                        _logger.LogDebug("Driver mismatch detected, clearing data of previous user");
                        if (_startupService != null)
                            await _startupService.ClearData();
                        // Swapping in an empty list makes the check below fail, so control falls
                        // into the branch that reloads accounts when connected.
                        _userAccount.DriverAccounts = new List<AccountDto>();
                    }
                }

                // Fast path: a stored organisation, known accounts and an enabled driver resume
                // that account without showing the list.
                if (currentOrgId != 0 && _userAccount.DriverAccounts != null && _userAccount.DriverAccounts.Count > 0 && isDriverEnabled)
                {
                    _userAccount.SelectedAccount = _userAccount.DriverAccounts.FirstOrDefault(x => x.Drivers.FirstOrDefault()?.DriverId == currentDriverId);

                    if (_userAccount.SelectedAccount != null)
                    {
                        var driver = _userAccount.SelectedAccount.Drivers.First();
                        var driverProfile = _profileService.GetDriverProfileFromLocalStorage(driver.DriverId, driver.OrganisationGroupId);

                        // The cached profile is used only when offline and present; otherwise the
                        // context's data centre is set to the account's code before the remote
                        // fetch.
                        if (driverProfile == null || _context.IsConnected)
                        {
                            _context.DataCentre = _userAccount.SelectedAccount.DataCentreCode;
                            driverProfile = await _profileService.GetDriverProfileAsync(driver.DriverId, driver.OrganisationGroupId);
                        }

                        _userAccount.SelectedAccount.DriverProfile = driverProfile;

                        ShowOrgChoice = false;
                        _succeeded = await StartupSequence();
                    }
                    else
                    {
                        // The stored driver is not among the known accounts, so the user must
                        // choose again.
                        ShowOrgChoice = true;
                        HeaderText = _profileDisabledHeaderText;
                    }
                }
                else
                {
                    // Offline, the cached DriverAccounts is used as is; if it is null, the Select
                    // below throws and the catch shows sign-out.
                    if (_context.IsConnected)
                    {
                        _userAccount.DriverAccounts = await LoadDriverAccounts();
                    }
                    var driverAccounts = _userAccount.DriverAccounts.Select(x => x.Drivers.FirstOrDefault()).Where(x => x is not null).Select(x => x!.OrganisationGroupId).ToList();
                    // Receives the organisation group id of each account's first driver; the
                    // RemoveAll after it keeps only accounts whose first driver has Enabled set to
                    // true, dropping false, null or driverless ones.
                    await _organizationSettingsService.EnabledDriverAccounts(driverAccounts);
                    _userAccount.DriverAccounts.RemoveAll(x => x.Drivers.FirstOrDefault()?.Enabled != true);


                    if (_userAccount.DriverAccounts.Count > 0)
                    {
                        foreach (var account in _userAccount.DriverAccounts)
                        {
                            var driver = account.Drivers.First();
                            _logger.LogDebug($"Driver account - DriverId: {driver.DriverId}, OrganisationGroupId: {driver.OrganisationGroupId}");
                            // The data centre is switched per account before its profile load, so
                            // after the loop the context holds the last account's code until
                            // StartupSequence sets it again.
                            _context.DataCentre = account.DataCentreCode;
                            var driverInfo = await LoadDriverInformation(driver.DriverId, driver.OrganisationGroupId);
                            account.DriverProfile = driverInfo;
                        }
                        // The list is sorted by organisation name for display; an account without a
                        // profile is left out.
                        OrgSelections = new ObservableCollection<DriverProfileDto>(_userAccount.DriverAccounts.Select(x => x.DriverProfile).Where(x => x != null).OrderBy(x => x.OrganisationName));

                        HeaderText = _defaultHeaderText;

                        // With no stored organisation, several accounts go to the choice list,
                        // while exactly one is selected and started straight away.
                        if (currentOrgId == 0)
                        {
                            if (_userAccount.DriverAccounts.Count > 1)
                            {
                                ShowOrgChoice = true;
                            }
                            else
                            {
                                ShowOrgChoice = false;
                                _userAccount.SelectedAccount = _userAccount.DriverAccounts.FirstOrDefault();
                                _succeeded = await StartupSequence();
                            }
                        }
                        else
                        {
                            // Matches the profile's OrganisationId against the stored organisation
                            // id, whereas the fast path matches on driver id.
                            _userAccount.SelectedAccount = _userAccount.DriverAccounts.FirstOrDefault(x => x.DriverProfile?.OrganisationId == currentOrgId);

                            if (_userAccount.SelectedAccount == null)
                            {
                                ShowOrgChoice = true;
                                HeaderText = _profileDisabledHeaderText;
                            }
                            else
                            {
                                _succeeded = await StartupSequence();
                            }
                        }
                    }
                    else
                    {
                        // Every account was filtered out as disabled, so only sign-out is offered.
                        _succeeded = false;
                        ShowSignout = true;
                        LoadingMessage = "No driver accounts loaded for this user";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including rethrows from LoadDriverAccounts and
                // LoadDriverInformation, ends in sign-out being offered.
                _logger.LogError(ex, "InitializeAsyncWithStatus Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                _succeeded = false;
                ShowSignout = true;
            }
            finally
            {
                StartupSucceeded = !_succeeded;
                // The finally block runs on success, failure and exception alike, so the busy
                // indicator is always cleared.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Anything other than a confirmed answer in the popup returns before any state changes.
        /// </summary>
        public async Task ItemSelected()
        {
            if (await _popupService.Confirmation(
                _languageService.Translate("Your default organisation has been chosen. You can modify this preference in Settings."),
                _languageService.Translate("Organisation selected"),
                _languageService.Translate("Done"),
                _languageService.Translate("Back"),
                true
                ) != ConfirmationResult.Confirmed)
            {
                return;
            }

            IsBusy = true;
            await Task.Delay(300);

            try
            {
                LoadingMessage = string.Empty;
                // Find returns null when no account's profile has the selected driver id;
                // StartupSequence then fails on the null account inside its own try and returns
                // false.
                _userAccount.SelectedAccount = _userAccount.DriverAccounts.Find(x => x.DriverProfile?.DriverId == SelectedOrg.DriverId);
                _succeeded = await StartupSequence();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ItemSelected Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                _succeeded = false;
            }
            finally
            {
                StartupSucceeded = !_succeeded;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sets the message and rethrows, so the caller's catch decides what the user sees.
        /// </summary>
        private async Task<List<AccountDto>> LoadDriverAccounts()
        {
            try
            {
                return await _accountService.GetAccountListAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LoadDriverAccounts Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                LoadingMessage = "No driver accounts loaded for this user";
                throw;
            }
        }

        /// <summary>
        /// Loads from the server when connected and from local storage otherwise; a null from local
        /// storage is returned as is and that account is later left out of OrgSelections. A
        /// rethrown error aborts the whole account loop in the caller.
        /// </summary>
        private async Task<DriverProfileDto> LoadDriverInformation(long driverId, long organizationId)
        {
            try
            {
                DriverProfileDto? driverProfile;

                if (_context.IsConnected) driverProfile = await _profileService.GetDriverProfileAsync(driverId, organizationId);
                else driverProfile = _profileService.GetDriverProfileFromLocalStorage(driverId, organizationId);

                return driverProfile;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LoadDriverInformation Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                LoadingMessage = "There was an error loading your information";
                throw;
            }
        }

        /// <summary>
        /// Signs out first, then navigates one level up, passing Reload set to true.
        /// </summary>
        private async Task SignOut()
        {
            await _authenticationManager.SignOutAsync();
            await _navigation.GoToAsync("..", new Dictionary<string, object>() { { "Reload", true } });
        }

        /// <summary>
        /// The order is data centre, then saved ids, then the startup service, then the home page
        /// check. The ids are saved before the home page check, so they persist even when it
        /// returns false. A null profile saves null for both ids.
        /// </summary>
        private async Task<bool> StartupSequence()
        {
            try
            {
                _context.DataCentre = _userAccount.SelectedAccount.DataCentreCode;
                _preferences.Set<string>("CurrentOrgId", _userAccount.SelectedAccount.DriverProfile?.OrganisationId.ToString());
                _preferences.Set<string>("CurrentAccountId", _userAccount.SelectedAccount.DriverProfile?.DriverId.ToString());

                // Without a startup service, _succeeded keeps whatever value it held before this
                // call.
                if (_startupService != null)
                    _succeeded = await _startupService.OnAccountSelected(true);

                // A missing home page returns false even after a successful startup service call,
                // and no navigation happens.
                if (string.IsNullOrEmpty(_appOptions.HomePage))
                {
                    LoadingMessage = "Startup not configured";
                    return false;
                }
                LoadingMessage = string.Empty;

                if (_succeeded)
                {
                    // Names are masked word by word: each space-separated word keeps its first
                    // three characters and the rest become asterisks, while words of three or
                    // fewer characters are fully starred. Example: "Alexander Li" is logged as
                    // "Ale****** **".
                    _logger.LogDebug($"User Login Information: Id '{_userAccount.SelectedAccount.DriverProfile?.DriverId}', " +
                    $"Name '{string.Join(" ", _userAccount.SelectedAccount.DriverProfile?.FirstName.Split(' ').Select(word => word.Length > 3 ? word.Substring(0, 3) + new string('*', word.Length - 3) : new string('*', word.Length)))}', " +
                    $"Surname '{string.Join(" ", _userAccount.SelectedAccount.DriverProfile?.LastName.Split(' ').Select(word => word.Length > 3 ? word.Substring(0, 3) + new string('*', word.Length - 3) : new string('*', word.Length)))}', " +
                    $"Organisation Id '{_userAccount.SelectedAccount.DriverProfile?.OrganisationId}', " +
                    $"Organisation Name '{string.Join(" ", _userAccount.SelectedAccount.DriverProfile?.OrganisationName.Split(' ').Select(word => word.Length > 3 ? word.Substring(0, 3) + new string('*', word.Length - 3) : new string('*', word.Length)))}', " +
                    $"Available Apps '{string.Join(",", _userAccount.SelectedAccount.DriverProfile?.AvailableApps?.Select(x => x?.Name.ToString()).ToList())}'");

                    // Navigation to the home page happens only when startup succeeded.
                    await _navigation.GoToAsync(_appOptions.HomePage);
                }

                return _succeeded;
            }
            catch (Exception ex)
            {
                // Every exception becomes false here, so callers see a failed startup rather than
                // an exception.
                _logger.LogError(ex, "StartupSequence Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                return false;
            }
        }
    }
}
