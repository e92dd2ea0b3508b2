/*
 * A MAUI view that lets a signed-in user choose which organisation's account is their default. The
 * constructor resolves its services through the service locator and shows the organisation of the
 * account that is already selected. The bound command fetches the accounts, keeps only those with
 * an enabled first driver, loads a driver profile for each and offers the organisation names in a
 * single-select popup. A different choice passes through the settings service's change and
 * selection hooks, which may roll it back. The outcome is then stored in global preferences and
 * logged with the name masked.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.Authentication.Controls
{
	public partial class AccountSelector : ContentView
	{
		private readonly IUserAccountInfo _userAccountInfo;
		private readonly IAccountService _accountService;
		private readonly IProfileService _profileService;
		private readonly IPopupService _popupService;
		private readonly ILanguageService _languageService;
		private readonly IAuthenticationManager _authenticationManager;
		private readonly Microsoft.Extensions.Logging.ILogger<AccountSelector> _logger;
		private readonly IGlobalPreferences _preferences;
		private readonly ISettingsService _settingsService;
		private readonly ICoreContext _context;
		private readonly IOrganizationSettingsService _organizationSettingsService;

		public AccountSelector()
		{
			InitializeComponent();
			_userAccountInfo = ServiceLocator.Get<IUserAccountInfo>();
			_accountService = ServiceLocator.Get<IAccountService>();
			_profileService = ServiceLocator.Get<IProfileService>();
			_popupService = ServiceLocator.Get<IPopupService>();
			_languageService = ServiceLocator.Get<ILanguageService>();
			_authenticationManager = ServiceLocator.Get<IAuthenticationManager>();
			_logger = ServiceLocator.Get<Microsoft.Extensions.Logging.ILogger<AccountSelector>>();
			_preferences = ServiceLocator.Get<IGlobalPreferences>();
			_settingsService = ServiceLocator.Get<ISettingsService>();
			_context = ServiceLocator.Get<ICoreContext>();
			_organizationSettingsService = ServiceLocator.Get<IOrganizationSettingsService>();

			// Only these six services are checked. If any is missing, an alert is shown when the
			// popup service exists, and SetOrgSelectionInfo is skipped, so SelectedOrg stays null.
			if (_userAccountInfo == null || _accountService == null || _profileService == null || _popupService == null || _languageService == null || _authenticationManager == null)
			{
				_popupService?.Alert("Your application does not implement one or more services needed for the account selector control. Please contact your system administrator", "", "", "Close", true);
				return;
			}

			SetOrgSelectionInfo();
		}
		/// <summary>
		/// TwoWay by default, so a parent can both observe and set the busy state this control
		/// raises while loading.
		/// </summary>
		public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
nameof(IsBusy), typeof(bool), typeof(AccountSelector), false, BindingMode.TwoWay);

		public bool IsBusy
		{
			get => (bool)GetValue(IsBusyProperty);
			set => SetValue(IsBusyProperty, value);
		}

		private string? _selectedOrg;

		public string? SelectedOrg
		{
			get => _selectedOrg;
			set
			{
				_selectedOrg = value;
				OnPropertyChanged(nameof(SelectedOrg));
			}
		}

		private ICommand? _orgSelectCommand;
		/// <summary>
		/// Created on first access and cached, so every binding receives the same command instance.
		/// </summary>
		public ICommand OrgSelectCommand => _orgSelectCommand ??= new Command(async () => await ExecuteOrgSelectCommand());

		private void SetOrgSelectionInfo()
		{
			// Yields null when no account is selected or it has no profile, leaving SelectedOrg
			// null.
			var selected = _userAccountInfo.SelectedAccount?.DriverProfile;
			SelectedOrg = selected?.OrganisationName;
		}

		private async Task ExecuteOrgSelectCommand()
		{
			// Checked before IsBusy is set, so the offline path never toggles the busy state.
			if (!_context.IsConnected)
			{
				await _popupService.Alert(_languageService.Translate("Connect your device to the internet to get the available accounts."),
					_languageService.Translate("No internet connection"), string.Empty, _languageService.Translate("Back"), true);
				return;
			}
			try
			{
				IsBusy = true;

				var accounts = await _accountService.GetAccountListAsync();
				// Accounts without drivers are dropped here because every later step calls
				// Drivers.First() on each account.
				accounts = accounts.Where(x => x.Drivers.Count > 0).ToList();

				// Remove accounts that exist but has been disabled on Organisation Level
				var enabledAccounts = await _organizationSettingsService.EnabledDriverAccounts(accounts.Select(x => x.Drivers.First()).Select(x => x.OrganisationGroupId).ToList());
				// Only each account's first driver counts. The account is removed if that driver
				// is disabled or its organisation group is not in the enabled list.
				accounts.RemoveAll(x => !x.Drivers.First().Enabled || !enabledAccounts.Contains(x.Drivers.First().OrganisationGroupId));

				foreach (var account in accounts)
				{
					// Profiles are fetched one request per account, in sequence. The current
					// selection is matched by organisation name, not by id.
					account.DriverProfile = await _profileService.GetDriverProfileAsync(account.Drivers.First().DriverId, account.Drivers.First().OrganisationGroupId);
					if (account.DriverProfile != null)
						account.DriverProfile.IsSelected = account.DriverProfile.OrganisationName == SelectedOrg ? true : false;
				}

				// Cleared before the popup so the busy state is off while the user chooses. The
				// finally block clears it again on error paths.
				IsBusy = false;

				// Accounts whose profile came back null are skipped. If the current organisation
				// is "B" and the others are "C" and "A", the list reads B, A, C.
				var options = accounts.Select(x => x.DriverProfile).Where(x => x != null).OrderByDescending(x => x!.IsSelected).ThenBy(x => x!.OrganisationName).Select(x => x!.OrganisationName);
				var newOrg = await _popupService.SingleSelect(_languageService.Translate("Organisations"), options.ToList(), SelectedOrg,
					_languageService.Translate("Back"), _languageService.Translate("Your sign in credentials are associated with the organisations listed below. Choose one of the options to set it as your default."), true);

				// A blank result means the user backed out, and choosing the current organisation
				// again also changes nothing.
				if (!string.IsNullOrWhiteSpace(newOrg))
				{
					if (SelectedOrg != newOrg)
					{
						// Without a settings service, the change is always allowed.
						var canChangeOrg = _settingsService is not null ? await _settingsService.OnOrganisationChange() : true;
						if (canChangeOrg)
						{
							var oldOrg = SelectedOrg;
							SelectedOrg = newOrg;
							// Find returns the first account whose profile has this organisation
							// name.
							_userAccountInfo.SelectedAccount = accounts.Find(x => x.DriverProfile?.OrganisationName == SelectedOrg);

							var selectAccount = _settingsService is not null ? await _settingsService.OnAccountSelected() : true;

							if (!selectAccount)
							{
								// A refused selection restores both the name and the account,
								// looking the account up by the old name.
								SelectedOrg = oldOrg;
								_userAccountInfo.SelectedAccount = accounts.Find(x => x.DriverProfile?.OrganisationName == SelectedOrg);
							}
							else
								await _popupService.Alert(_languageService.Translate("The selected option will apply to all installed Tellarel applications."),
									"", "", _languageService.Translate("Close"), true);

							// Written whether the choice was kept or rolled back, so the
							// preferences follow whichever account ends up selected.
							_preferences.Set("CurrentOrgId", _userAccountInfo.SelectedAccount.DriverProfile?.OrganisationId.ToString());
							_preferences.Set("CurrentAccountId", _userAccountInfo.SelectedAccount.DriverProfile?.DriverId.ToString());
							// Masks each word of the name: "Acme Logistics Ltd" logs as "Acm*
							// Log****** ***". Words of three or fewer characters are fully
							// starred.
							_logger.LogInformation($"Company: Id {_userAccountInfo.SelectedAccount.DriverProfile?.OrganisationId}, " +
							                       $"Name {string.Join(" ", SelectedOrg.Split(' ').Select(word => word.Length > 3 ? word.Substring(0, 3) + new string('*', word.Length - 3) : new string('*', word.Length)))}");
						}
					}
				}

			}
			catch (Exception ex)
			{
				// Any failure in fetching, profile loading or the hooks is shown as the raw
				// exception message.
				await _popupService.Alert("Error in AccountSelector::ExecuteOrgSelectCommand - " + ex.Message, "", "", _languageService.Translate("Close"), true);
			}
			finally
			{
				IsBusy = false;
			}

		}
	}
}
