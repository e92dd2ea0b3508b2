/*
 * A screen model for editing the user's regional settings (country, language, measurement and
 * consumption units, display format, timezone abbreviations) and the map refresh rate, and for
 * opening the server list. Initialize calls LoadDataAsync, which fetches the option lists from the
 * settings manager and selects the entries that match the stored profile. Each picker command
 * opens a selection screen, passing the current choice, and takes back its result. DoSaveAsync
 * writes the choices onto the profile and sends it to the settings manager. Only if that save
 * succeeds does it update local settings and culture, publish change messages, optionally clear
 * cached trips, and close the screen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    public class RegionalAndProfileSettingsViewModel : BaseViewModel, IDirtyCheckViewModel
    {
        private readonly IUserSettings _userSettings;
        private readonly ISettingsManager _settingsManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IEventManager _eventManager;

        /// <summary>
        /// Selects which tab is shown: true for personal details, false for regional settings.
        /// </summary>
        private bool _isPersonalDetailsSelected;
        private LanguageEntity _language;
        private CountryEntity _country;
        private MeasurementUnitTypeEntity _measurementUnitType;
        private ConsumptionUnitTypeEntity _consumptionUnitType;
        /// <summary>
        /// Not filled by LoadDataAsync, so it stays null until the user picks a rate, and the
        /// stored refresh value is used for display until then.
        /// </summary>
        private MapRefreshRate _mapRefreshRateObj;
        private DisplayFormatEntity _displayFormat;
        private bool _displayTimezone;

        private IMvxCommand _personalDetailsCommand;
        private IMvxCommand _regionalSettingsCommand;
        private IMvxAsyncCommand _countryCommand;
        private IMvxAsyncCommand _languangeCommand;
        private IMvxAsyncCommand _measurementTypeCOmmand;
        private IMvxAsyncCommand _consumptionTypeCommand;
        private IMvxAsyncCommand _displayFormatCommand;
        private IMvxAsyncCommand _mapRefreshRateCommand;
        private IMvxAsyncCommand _serverCommand;
        private IMvxAsyncCommand _saveCommand;
        private IMvxCommand _displayTimezoneCommand;
        /// <summary>
        /// Starts true; when false, ServerCommand does nothing.
        /// </summary>
        private bool _isServerListVisible = true;

        public RegionalAndProfileSettingsViewModel(IUserSettings userSettings, ISettingsManager settingsManager, IUserInteraction userInteraction, IEventManager eventManager,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _userSettings = userSettings;
            _settingsManager = settingsManager;
            _userInteraction = userInteraction;
            _eventManager = eventManager;
            NavbarTitle = LanguageResolver.Profile;
        }
       
        public override Task Initialize() => LoadDataAsync();

        /// <summary>
        /// Set once the user picks a measurement type; tells a successful save to delete cached
        /// trips.
        /// </summary>
        private bool MustClearCache { get; set; }

        public bool IsPersonalDetailsSelected
        {
            get => _isPersonalDetailsSelected;
            // IsRegionalSettingsSelected is derived from this flag, so both notifications are
            // raised to keep the two tab bindings in step.
            set 
            { 
                _isPersonalDetailsSelected = value; 
                RaisePropertyChanged(() => IsPersonalDetailsSelected); 
                RaisePropertyChanged(() => IsRegionalSettingsSelected); 
            }
        }

        public bool IsServerListVisible
        {
            get => _isServerListVisible;
            set
            {
                _isServerListVisible = value;
                RaisePropertyChanged(() => IsServerListVisible);
            }
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateDirtyCheckButtons();
        }

        public bool IsRegionalSettingsSelected => IsPersonalDetailsSelected == false;

        public string RegionalSettingsLabel => LanguageResolver.RegionalSettings.ToUpperInvariant();

        public string PersonalDetailsLabel => LanguageResolver.PersonalDetails.ToUpperInvariant();

        public string CountryLabel => LanguageResolver.Country;

        public string LanguageLabel => LanguageResolver.Language;

        public string MeasurementUnitsLabel => LanguageResolver.MeasurementUnits;

        public string ConsumptionUnitsLabel => LanguageResolver.ConsumptionUnits;

        public string DisplayFormatLabel => LanguageResolver.DisplayFormat;

        public string DateFormatLabel => LanguageResolver.DateFormat;

        public string TimeFormatLabel => LanguageResolver.TimeFormat;

        public string NumberFormatLabel => LanguageResolver.NumberFormat;

        public string DisplayTimezoneAbbreviationsLabel => LanguageResolver.DisplayTimezoneAbbreviations;

        /// <summary>
        /// Like the other selection properties below, the setter raises an IsDirty notification so
        /// dirty-state bindings and the save button state are re-read.
        /// </summary>
        public LanguageEntity Language
        {
            get => _language;
            set 
            { 
                _language = value; 
                RaisePropertyChanged(() => Language);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public CountryEntity Country 
        { 
            get => _country;
            set
            {
                _country = value;
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => Country);
            }
        }

        public MeasurementUnitTypeEntity MeasurementUnitType 
        { 
            get => _measurementUnitType;
            set
            {
                _measurementUnitType = value;
                RaisePropertyChanged(() => MeasurementUnitType);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public ConsumptionUnitTypeEntity ConsumptionUnitType 
        { 
            get => _consumptionUnitType;
            set
            {
                _consumptionUnitType = value;
                RaisePropertyChanged(() => ConsumptionUnitType);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public MapRefreshRate MapRefreshRateObj
        {
            get => _mapRefreshRateObj;
            // Also raises MapRefreshRate, because that display string is derived from this object.
            set 
            {
                _mapRefreshRateObj = value;
                RaisePropertyChanged(() => MapRefreshRateObj);
                RaisePropertyChanged(() => MapRefreshRate);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public DisplayFormatEntity DisplayFormat 
        { 
            get => _displayFormat;
            set
            {
                _displayFormat = value;
                RaisePropertyChanged(() => DisplayFormat);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public bool DisplayTimezone 
        { 
            get => _displayTimezone;
            set 
            {
                _displayTimezone = value;
                RaisePropertyChanged(() => DisplayTimezone);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        /// <summary>
        /// With no picked rate, the stored float is formatted with the invariant culture; for
        /// example 2.5 becomes "2.5" on any device, matching the invariant parse used when saving.
        /// </summary>
        public string MapRefreshRate => MapRefreshRatesHelper.GetMapRefreshRateDisplayName(MapRefreshRateObj is not null ? MapRefreshRateObj.Name : this._userSettings.RefreshMap.ToString(CultureInfo.InvariantCulture));

        public string ServerName => _userSettings.CurrentServer.FriendlyName;

        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public IMvxCommand PersonalDetailsCommand =>
            _personalDetailsCommand ??=
            new MvxCommand(DoPersonalDetails);
                
        public IMvxCommand RegionalSettingsCommand =>
            _regionalSettingsCommand ??=
            new MvxCommand(DoRegionalSettings);
                
        public IMvxAsyncCommand CountryCommand =>
            _countryCommand ??=
            new MvxAsyncCommand(DoSetCountryAsync);
            
        public IMvxAsyncCommand LanguageCommand =>
            _languangeCommand ??= 
            new MvxAsyncCommand(DoSetLanguageAsync);
            
        public IMvxAsyncCommand MeasurementTypeCommand =>
            _measurementTypeCOmmand ??=
            new MvxAsyncCommand(DoSetMeasurementTypeAsync);

        public IMvxAsyncCommand ConsumptionTypeCommand =>
            _consumptionTypeCommand ??=
            new MvxAsyncCommand(DoSetConsumptionTypeAsync);

        public IMvxAsyncCommand DisplayFormatCommand =>
            _displayFormatCommand ??=
            new MvxAsyncCommand(DoSetDisplayFormatAsync);

        public IMvxAsyncCommand MapRefreshRateCommand =>
            _mapRefreshRateCommand ??=
            new MvxAsyncCommand(DoSetMapRefreshRateAsync);

        public IMvxAsyncCommand ServerCommand =>
            _serverCommand ??=
                new MvxAsyncCommand(DoSetServer);

        /// <summary>
        /// Save can run only while there are unsaved changes and no load or save is in progress.
        /// </summary>
        public IMvxAsyncCommand SaveCommand =>
            _saveCommand ??=
            new MvxAsyncCommand(
                DoSaveAsync,
                () => IsDirty && !IsLoading);
                
        public IMvxCommand DisplayTimezoneCommand =>
            _displayTimezoneCommand ??=
            new MvxCommand(DoSetDisplayTimezone);
        
        /// <summary>
        /// Fills every selection from the stored profile; each lookup yields null when no list
        /// entry matches.
        /// </summary>
        public async Task LoadDataAsync()
        {
            try
            {
                IsLoading = true;
                // Resets to the regional settings tab each time the data loads.
                IsPersonalDetailsSelected = false;

                // The five lists are awaited one after another; any failure jumps to the catch
                // block.
                var languageList = await _settingsManager.GetLanguageList();
                var countryList = await _settingsManager.GetCountryList();
                var measurementTypeList = await _settingsManager.GetMeasurementUnitTypeList();
                var consumptionTypeList = await _settingsManager.GetConsumptionUnitTypeList();
                var displayFormatList = await _settingsManager.GetDisplayFormatList();

                // With no stored language, it matches on the device culture; for example a culture
                // whose two-letter name is "de" selects the first entry whose code or name
                // contains "de", ignoring case.
                if (string.IsNullOrWhiteSpace(_userSettings.LanguageToUse))
                {
                    Language = languageList?.FirstOrDefault(x => x.Code.ToLowerInvariant().Contains(CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLowerInvariant())
                                                                    || x.Name.ToLowerInvariant().Contains(CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLowerInvariant()));
                }
                else
                {
                    // A stored language code is matched by case-insensitive substring against each
                    // entry's code or name, skipping entries where either is null.
                    Language = languageList?.FirstOrDefault(x => (x.Code != null && x.Code.ToLowerInvariant().Contains(_userSettings.LanguageToUse.ToLowerInvariant()))
                                                                    || (x.Name != null && x.Name.ToLowerInvariant().Contains(_userSettings.LanguageToUse.ToLowerInvariant())));
                }
                // If nothing matched, it falls back to the first language in the list.
                Language = Language ?? languageList.FirstOrDefault();

                // Country is matched by exact code; the unit types and display format are matched
                // by numeric id against the profile values.
                Country = countryList?.FirstOrDefault(x => x.Code == _userSettings.UserProfile.CountryCode);

                MeasurementUnitType = measurementTypeList?.FirstOrDefault(x => x.Id == (int)_userSettings.UserProfile.MeasurementType);

                ConsumptionUnitType = consumptionTypeList?.FirstOrDefault(x => x.Id == (int)_userSettings.UserProfile.ConsumptionType);
                
                DisplayFormat = displayFormatList?.FirstOrDefault(x => x.Id == _userSettings.UserProfile.LocaleId);

                DisplayTimezone = _userSettings.UserProfile.ShowTimezoneAbbreviations;

                // Each setter above raised an IsDirty notification, so the flag is cleared only
                // after all of them have run.
                IsDirty = false;
                IsLoading = false;
            }
            catch (Exception e)
            {
                // Loading is switched off here as well, but IsDirty is not reset on this path.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        void DoRegionalSettings()
        {
            IsPersonalDetailsSelected = false;
        }

        void DoPersonalDetails()
        {
            IsPersonalDetailsSelected = true;
        }

        async Task DoSetCountryAsync()
        {
            // Like the other pickers, it passes the current choice's identifier to the selection
            // screen and awaits its result; a null result leaves the current value unchanged.
            var newCountry = await NavigationService.Navigate<CountryViewModel, string, CountryEntity>(Country?.Id).ConfigureAwait(false);
            if (newCountry is not null)
            {
                this.Country = newCountry;
            }
        }

        async Task DoSetDisplayFormatAsync()
        {
            var newDisplayFormat = await NavigationService.Navigate<DisplayFormatViewModel, string, DisplayFormatEntity>(DisplayFormat?.Name).ConfigureAwait(false);
            if (newDisplayFormat is not null)
            {
                this.DisplayFormat = newDisplayFormat;
            }
        }

        async Task DoSetConsumptionTypeAsync()
        {
            var newMeasurementType = await NavigationService.Navigate<ConsumptionUnitTypeViewModel, string, ConsumptionUnitTypeEntity>(this.ConsumptionUnitType?.Name).ConfigureAwait(false);
            if (newMeasurementType is not null)
            {
                this.ConsumptionUnitType = newMeasurementType;
            }
        }
        
        async Task DoSetMeasurementTypeAsync()
        {
            var newMeasurementType = await NavigationService.Navigate<MeasurementUnitTypeViewModel, string, MeasurementUnitTypeEntity>(this.MeasurementUnitType?.Name).ConfigureAwait(false);
            if (newMeasurementType is not null)
            {
                this.MeasurementUnitType = newMeasurementType;
                // Only this picker sets the cache flag.
                MustClearCache = true;
            }
        }

        async Task DoSetLanguageAsync()
        {
            var newLanguage = await NavigationService.Navigate<LanguageSelectionViewModel, string, LanguageEntity>(this.Language?.Code).ConfigureAwait(false);
            if (newLanguage is not null)
            {
                this.Language = newLanguage;
            }
        }

        async Task DoSetMapRefreshRateAsync()
        {
            // The refresh rate picker takes and returns the MapRefreshRate object itself rather
            // than an identifier.
            var newMapRefreshRate = await NavigationService.Navigate<MapRefreshRatesViewModel, MapRefreshRate, MapRefreshRate>(this.MapRefreshRateObj).ConfigureAwait(false);
            
            if (newMapRefreshRate is not null)
            {
                this.MapRefreshRateObj = newMapRefreshRate;
            }
        }

        Task DoSetServer()
        {
            // Opens the server list only while it is visible; otherwise it returns an already
            // finished task.
            return IsServerListVisible ? NavigationService.Navigate<ServersViewModel>() : Task.CompletedTask;
        }

        void DoSetDisplayTimezone()
        {
            // Gives haptic feedback before flipping the flag; the setter then raises the IsDirty
            // notification.
            UserInteraction.Vibrate();
            DisplayTimezone = !DisplayTimezone;
        }

        /// <summary>
        /// Writes the edited values onto the profile, persists it, and applies local side effects
        /// only when the settings manager reports success.
        /// </summary>
        async Task DoSaveAsync()
        {
            UserInteraction.Vibrate();
            IsLoading = true;

            var userProfile = _userSettings.UserProfile;

            // Without a selected country the profile keeps its existing code.
            userProfile.CountryCode = Country?.Code ?? userProfile.CountryCode;
            userProfile.LanguageCode = this.Language.Code;
            // The entity's integer id is turned into the enum by parsing its decimal string; for
            // example id 2 becomes "2" and then the enum value 2.
            userProfile.MeasurementType = (CoreEnums.MeasurementType)Enum.Parse(typeof(CoreEnums.MeasurementType), MeasurementUnitType.Id.ToString());
            userProfile.ConsumptionType = (CoreEnums.ConsumptionType)Enum.Parse(typeof(CoreEnums.ConsumptionType), ConsumptionUnitType.Id.ToString());
            userProfile.LocaleId = (int)DisplayFormat.Id;
            userProfile.ShowTimezoneAbbreviations = this.DisplayTimezone;

            // Success of this call gates every local change below; on failure only a toast is
            // shown and nothing local changes.
            if (await _settingsManager.SaveSettings(userProfile))
            {
                if(MapRefreshRateObj is not null)
                {
                    // The picked rate's name is parsed with the invariant culture into the stored
                    // float, then listeners are told about the new rate and the map is asked to
                    // refresh.
                    _userSettings.RefreshMap = Convert.ToSingle(MapRefreshRateObj.Name, CultureInfo.InvariantCulture);
                    Messenger.Publish(new SettingChangedMessage(this, SettingUpdateType.MapRefreshRate, MapRefreshRateObj));
                    Messenger.Publish(new MapRefreshMessage(new ViewModels.Maps.MapParameter()));
                }

                // The language code is stored before SetCulture runs, so the settings object it
                // receives already carries the new code.
                _userSettings.LanguageToUse = this.Language.Code;
                Localise.SetCulture(_userSettings);
                // The edited profile is handed back to the settings only after the server accepted
                // it.
                _userSettings.UserProfile = userProfile;

                // Published on every successful save with no payload, whether or not the
                // measurement type changed.
                Messenger.Publish(new SettingChangedMessage(this, SettingUpdateType.MeasurementType, null));
                if (MustClearCache)
                {
                    // Cached trips are deleted only when a measurement type was picked during this
                    // visit.
                    await _eventManager.DeleteTripsFromCache();
                }
                // The screen is closed before the success toast is shown.
                await NavigationService.Close(this);
                _userInteraction.ToastAlert(LanguageResolver.SaveSettingsSuccess, 4000);
            }
            else
            {
                _userInteraction.ToastAlert(LanguageResolver.SaveSettingsFailed, 4000);
            }
            // Runs on both the success and the failure paths so the screen leaves the loading
            // state.
            IsLoading = false;
        }
        
        /// <summary>
        /// Supplies the snapshot used by the dirty-check support that also builds the app bar
        /// buttons.
        /// </summary>
        public BaseDirtyCheckModel FetchCheckModel() => this.CreateCheckModel();
    }
}
