/*
 * Backs the screen for creating or editing one notification rule: the assets and drivers it
 * covers, the events that trigger it, location triggers, weekdays and a daily time window.
 * Initialize takes the edit path when the navigation parameter carries any asset or driver ID and
 * loads every field from it; otherwise it starts a blank rule of type AssetsOnly. Each selection
 * command opens a picker view model with the current ID list, and a non-null result replaces that
 * list and raises the matching display and validity properties. DoSaveAsync validates with
 * NotificationValidator, derives RuleType from which ID lists are non-empty, passes the whole view
 * model to the notification manager and closes with true when it gets a response. Setters raise
 * "IsDirty" so dirty-check bindings re-evaluate, and the Is*Invalid flags only turn true after the
 * first save attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Fleet.Core.Validation.Validators;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    /// <summary>
    /// Closes with a bool result and also serves as a selectable item (ISelection) and a
    /// dirty-checked form (IDirtyCheckViewModel) for the base view model's buttons.
    /// </summary>
    public class NotificationRuleViewModel : BaseViewModel<NotificationRuleEntity, bool>, ISelection, IDirtyCheckViewModel
    {
        /// <summary>
        /// Lower bound in minutes for the duration-at-location trigger;
        /// IsDurationAtLocationTimeValid pairs it with an upper bound of 3600, and it is also the
        /// text shown when a rule has no stored duration.
        /// </summary>
        const int MinimumDurationAtLocationTime = 5;

        readonly IDriverManager _driverManager;
        readonly IAssetManager _assetManager;
        readonly IEventManager _eventManager;
        readonly ILocationManager _locationManager;
        readonly INotificationManager _notificationManager;
        readonly IUserInteraction _userInteraction;
        readonly IApplicationConfiguration _appConfigService;
        readonly IValidateRequest _validateRequest;
        readonly IUserSettings _userSettings;


        /// <summary>
        /// Null until first read: the EventIds getter then builds it from the event manager's
        /// selected notification events.
        /// </summary>
        List<long> _eventsIds;
        /// <summary>
        /// Null until first read; the AssetIds getter swaps null for a new empty list, so readers
        /// never see null.
        /// </summary>
        List<long> _assetIds;
        List<long> _driverIds;
        private MvxAsyncCommand _selectAssetsCommand;
        private MvxAsyncCommand _selectDriversCommand;
        private MvxAsyncCommand _selectEventsCommand;
        private MvxAsyncCommand _selectEntryLocationsCommand;
        private MvxAsyncCommand _selectExitLocationsCommand;
        private MvxAsyncCommand _selectStartLocationsCommand;
        private MvxAsyncCommand _selectStopLocationsCommand;
        private MvxAsyncCommand _selectDurationAtLocationsCommand;
        private MvxAsyncCommand _saveCommand;
        /// <summary>
        /// Set on the first save attempt and never cleared; the Is*Invalid properties and
        /// IsAssetsAndDriversSelectionValid use it so no error shows before the user has tried to
        /// save.
        /// </summary>
        private bool _hasAttemptedSave;
        private CoreEnums.NotificationRuleType _ruleType;
        private List<EventViewModel> _eventList;
        /// <summary>
        /// Cache filled on first read of SelectedAssets from the asset manager's loaded list; later
        /// changes to AssetIds do not rebuild it.
        /// </summary>
        private List<AssetViewModel> _selectedAssets;
        /// <summary>
        /// Cache filled on first read of SelectedDrivers in the same way, from the driver manager's
        /// loaded list.
        /// </summary>
        private List<DriverViewModel> _selectedDrivers;
        private bool _selected;
        private string _notificationName = string.Empty;
        private bool _editMode;
        private bool _isSaving;
        private string _eventsTextString;
        private List<Rule> _ruleItems;
        private string _namePlaceholder;
        private string _recipientName;
        /// <summary>
        /// Location ID lists start empty, and their setters turn a null value into a new empty
        /// list, so these fields are never null.
        /// </summary>
        private List<long> _selectedEntryLocations = new List<long>();
        private List<long> _selectedExitLocations = new List<long>();
        private List<long> _selectedStopLocations = new List<long>();
        private List<long> _selectedStartLocations = new List<long>();
        private List<long> _selectedDurationAtLocations = new List<long>();
        private bool _locationEntrySelected;
        private bool _movementBetweenSelected;
        private bool _locationExitSelected;
        private bool _locationStartSelected;
        private bool _locationStoppedSelected;
        private bool _durationAtLocationSelected;
        private bool _isDurationAtLocationCorrect;
        /// <summary>
        /// Kept as text because it is bound to an input field; it is converted to a number only
        /// during validation.
        /// </summary>
        private string _durationAtLocationInMinutes = MinimumDurationAtLocationTime.ToString();
        private bool _mondaySelected;
        private bool _tuesdaySelected;
        private bool _wednesdaySelected;
        private bool _thursdaySelected;
        private bool _fridaySelected;
        private bool _saturdaySelected;
        private bool _sundaySelected;
        private MvxAsyncCommand<NotificationEvents> _eventCheckboxCommand;
        private MvxAsyncCommand<CoreEnums.ServerSideEventType> _locationsCheckBoxCommand;
        private MvxAsyncCommand<DaysOfTheWeek> _daysOfTheWeekCheckBoxCommand;
        private DateTimeOffset _fromTime;
        private string _fromTimeString;
        private string _toTimeString;
        private string _drawable = "talsatix_btn_check_off_holo_light";
        private DateTimeOffset _toTime;
        private string _locationEntrySelectionText;
        private string _locationExitSelectionText;
        private string _locationStartSelectionText;
        private string _locationStoppedSelectionText;
        private string _durationAtLocationSelectionText;
        /// <summary>
        /// Starts as AssetsWithDrivers, but Initialize always assigns RuleType, whose setter
        /// replaces this with the matching entry from RuleItems.
        /// </summary>
        private Rule _selectedRuleItem = new Rule(CoreEnums.NotificationRuleType.AssetsWithDrivers);

        /// <summary>
        /// Only stores the injected services; all loading happens in Initialize, which the
        /// navigation framework runs after construction.
        /// </summary>
        public NotificationRuleViewModel(IDriverManager driverManager,
                                          IAssetManager assetManager,
                                          IEventManager eventManager,
                                          ILocationManager locationManager,
                                          INotificationManager notificationManager,
                                          IUserInteraction userInteraction,
                                          IApplicationConfiguration appConfigService,
                                          IUserSettings userSettings,
                                          IValidateRequest validateRequest,
                                          IMvxLogProvider logProvider,
                                          IMvxNavigationService navigationService)
            : base(logProvider: logProvider, navigationService: navigationService)
        {
            _driverManager = driverManager;
            _assetManager = assetManager;
            _eventManager = eventManager;
            _notificationManager = notificationManager;
            _userInteraction = userInteraction;
            _appConfigService = appConfigService;
            _validateRequest = validateRequest;
            _userSettings = userSettings;
            _locationManager = locationManager;
        }

        /// <summary>
        /// App bar buttons come from the dirty-check helper so their state follows this view
        /// model's IsDirty.
        /// </summary>
        protected override MvxObservableCollection<TalsaTix.Fleet.Core.ViewModels.Common.AppBarButtonViewModel> CreateAppBarButtons()
        {
            return ViewModels.Common.AppBarButtonViewModelExtensions.CreateDirtyCheckButtons(this);
        }

        /// <summary>
        /// Only when the view is finishing: the dirty flag is cleared, the event selection is
        /// emptied on a thread-pool task that is not awaited, and the event manager clears its
        /// notification state.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            if (viewFinishing)
            {
                IsDirty = false;

                Task.Run(() =>
                {
                    ClearListSelections();
                });
                _eventManager.ClearNotifications();
            }
        }

        /// <summary>
        /// The recipient is the signed-in user, read fresh from the user profile on each access.
        /// </summary>
        public long RecipientId => _userSettings.UserProfile.Id;

        /// <summary>
        /// Picks the edit path when the parameter is non-null and has at least one asset or driver
        /// ID; for example AssetIds [12] with no drivers edits, while a parameter with only event
        /// IDs starts a new rule. Counts read "Loading" while IsLoading is true, so they are
        /// re-raised at the end.
        /// </summary>
        public override async Task Initialize()
        {
            var rule = NavigationParameter;
            RecipientName = $"{_userSettings.UserProfile.FirstName} {_userSettings.UserProfile.LastName}";

            if (rule != null && ((rule.AssetIds != null && rule.AssetIds.Count > 0) || (rule.DriverIds != null && rule.DriverIds.Count > 0)))
            {
                // A rule opened from the map is shown with the "add" title even though EditMode is
                // set and its values are loaded.
                NavbarTitle = rule.NavigatingFromMap ? LanguageResolver.AddEventNotification : LanguageResolver.EditEventNotification;
                IsLoading = true;
                EditMode = true;
                AssetIds = rule.AssetIds;
                DriverIds = rule.DriverIds;
                // Event IDs are resolved to event view models first so that, in light mode, events
                // that are not device events can be dropped before they reach EventIds.
                List<EventViewModel> testName = await _eventManager.GetEventsByIds(rule.EventIds);
                // This is the first assignment of EventIds, so its setter also loads EventList and
                // builds the events summary text.
                EventIds = testName
                    .Where(x => !SharedContext.IsLight || x.IsDeviceEvent)
                    .Select(x => x.EventId)
                    .ToList();
                NotificationId = rule.NotificationId;
                NotificationName = rule.NotificationName;
                // The stored type name is parsed with Enum.Parse, which throws on a name the enum
                // lacks. The RuleType setter runs after AssetIds and DriverIds are set, so a
                // DriversOnly rule empties AssetIds here and an AssetsOnly rule empties DriverIds.
                RuleType = (CoreEnums.NotificationRuleType)Enum.Parse(typeof(CoreEnums.NotificationRuleType), rule.RuleType);
                // ToList gives this view model its own list; a null collection reaches the setter
                // as null and becomes an empty list.
                SelectedEntryLocations = rule.EntryLocationIdCollection?.ToList();
                LocationEntrySelected = rule.EntryLocationIdCollection != null && rule.EntryLocationIdCollection.Count > 0;
                SelectedExitLocations = rule.ExitLocationIdCollection?.ToList();
                LocationExitSelected = rule.ExitLocationIdCollection != null && rule.ExitLocationIdCollection.Count > 0;
                SelectedStartLocations = rule.StartedLocationIdCollection?.ToList();
                LocationStartSelected = rule.StartedLocationIdCollection != null && rule.StartedLocationIdCollection.Count > 0;
                SelectedStopLocations = rule.StoppedLocationIdCollection?.ToList();
                LocationStoppedSelected = rule.StoppedLocationIdCollection != null && rule.StoppedLocationIdCollection.Count > 0;
                SelectedDurationAtLocations = rule.DurationAtLocationIdCollection?.ToList();
                // A stored duration of zero or less falls back to the minimum: 0 gives "5", while
                // 30 gives "30".
                DurationAtLocationInMinutes = rule.DurationAtLocationInMinutes > 0 ? rule.DurationAtLocationInMinutes.ToString() : MinimumDurationAtLocationTime.ToString();
                DurationAtLocationSelected = rule.DurationAtLocationIdCollection != null && rule.DurationAtLocationIdCollection.Count > 0;
                MovementBetweenSelected = rule.MovementBetweenSelected;
                // The SelectedWeekDays setter only switches days on, which is enough here because
                // every day starts unselected.
                SelectedWeekDays = rule.DayOfWeekCollection;
                // A null start time leaves the default value, and the FromTime getter then
                // substitutes 08:00 today; ToTime likewise falls back to 17:00.
                FromTime = rule.StartTime != null ? rule.StartTime.ToDateTimeFromDateTimeString() : default(DateTimeOffset);
                ToTime = rule.EndTime != null ? rule.EndTime.ToDateTimeFromDateTimeString() : default(DateTimeOffset);
                // Loading values through the setters above raised "IsDirty"; the form is reset to
                // clean once it matches the stored rule.
                IsDirty = false;
                Selected = false;

                // The four fetches run together; locations are fetched only in light mode.
                // SelectedAssets, SelectedDrivers and the single-item names read the asset and
                // driver lists these fetches fill.
                await Task.WhenAll(_assetManager.FetchNotificationAssets(),
                    _driverManager.FetchNotificationDrivers(),
                    _eventManager.FetchNotificationEvents(),
                    SharedContext.IsLight ? _locationManager.FetchLocationsAsync() : Task.CompletedTask);
            }
            else
            {
                NavbarTitle = LanguageResolver.AddEventNotification;
                RuleType = CoreEnums.NotificationRuleType.AssetsOnly;
            }

            // Reached on both paths; the count texts are raised again because they showed
            // "Loading" while IsLoading was true.
            IsLoading = false;
            RaisePropertyChanged(() => SelectedAssetsCountText);
            RaisePropertyChanged(() => SelectedDriversCountText);
            RaisePropertyChanged(() => SelectedEventsCountText);
            IsDirty = false;
        }

        /// <summary>
        /// Clears the list in place, so the AssetIds setter does not run: no validation and no
        /// "IsDirty" notification, only the count text is raised.
        /// </summary>
        public void ClearSelectedAssets()
        {
            AssetIds.Clear();
            RaisePropertyChanged(() => SelectedAssetsCountText);
        }

        public void ClearSelectedDrivers()
        {
            DriverIds.Clear();
            RaisePropertyChanged(() => SelectedDriversCountText);
        }

        /// <summary>
        /// Reading EventIds may first build the list from the event manager before it is cleared.
        /// </summary>
        public void ClearSelectedEvents()
        {
            EventIds.Clear();
            RaisePropertyChanged(() => SelectedEventsCountText);
        }
 
        /// <summary>
        /// Validates the whole view model, stores the errors for the view, and raises the four
        /// flags views bind for inline errors; those flags are computed from this view model's
        /// state and _hasAttemptedSave rather than from Errors.
        /// </summary>
        public bool ValidateInputs()
        {
            var validateResult = _validateRequest.Validate<NotificationRuleViewModel, NotificationValidator>(this, true );

            Errors = validateResult.Errors;

            RaisePropertyChanged("IsEventSelectionInvalid");
            RaisePropertyChanged("IsDurationAtLocationTimeInvalid");
            RaisePropertyChanged("IsMovementBetweenSelectionInvalid");
            RaisePropertyChanged("IsAssetsAndDriversSelectionValid");

            return validateResult.IsValid;
        }
        /// <summary>
        /// Each command is created on first read and kept in its field, so bindings always get the
        /// same instance.
        /// </summary>
        public ICommand SelectEntryLocationsCommand => _selectEntryLocationsCommand =
                                                    _selectEntryLocationsCommand ?? new MvxAsyncCommand(DoSelectEntryLocationsAsync);
        public ICommand SelectExitLocationsCommand => _selectExitLocationsCommand =
                                                    _selectExitLocationsCommand ?? new MvxAsyncCommand(DoSelectExitLocationsAsync);
        public ICommand SelectStartLocationsCommand => _selectStartLocationsCommand =
                                                    _selectStartLocationsCommand ?? new MvxAsyncCommand(DoSelectStartLocationsAsync);
        public ICommand SelectStopLocationsCommand => _selectStopLocationsCommand =
                                                    _selectStopLocationsCommand ?? new MvxAsyncCommand(DoSelectStopLocationsAsync);
        public ICommand SelectDurationAtLocationsCommand => _selectDurationAtLocationsCommand =
                                                   _selectDurationAtLocationsCommand ?? new MvxAsyncCommand(DoSelectDurationAtLocationsAsync);

        #region Location selection
        /// <summary>
        /// Opens the location picker with the current entry list; a null result leaves the
        /// selection untouched, and a new list replaces it and refreshes the count text. The
        /// checkbox flag is only re-raised, not changed.
        /// </summary>
        async Task DoSelectEntryLocationsAsync()
        {
            var result = await NavigationService.Navigate<NotificationLocationSelectionViewModel, List<long>, List<long>>(SelectedEntryLocations);
            if (result != null)
            {
                SelectedEntryLocations = result;
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged(() => SelectedEntryLocationsDisplayText);
                RaisePropertyChanged("LocationEntrySelected");
            }
        }

        async Task DoSelectExitLocationsAsync()
        {
            var result = await NavigationService.Navigate<NotificationLocationSelectionViewModel, List<long>, List<long>>(SelectedExitLocations);
            if (result != null)
            {
                SelectedExitLocations = result;
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged(() => SelectedExitLocationsDisplayText);
                RaisePropertyChanged("LocationExitSelected");
            }
        }
        async Task DoSelectStartLocationsAsync()
        {
            var result = await NavigationService.Navigate<NotificationLocationSelectionViewModel, List<long>, List<long>>(SelectedStartLocations);
            if (result != null)
            {
                SelectedStartLocations = result;
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged(() => SelectedStartLocationsDisplayText);
                RaisePropertyChanged("LocationStartSelected");
            }
        }
        async Task DoSelectStopLocationsAsync()
        {
            var result = await NavigationService.Navigate<NotificationLocationSelectionViewModel, List<long>, List<long>>(SelectedStopLocations);
            if (result != null)
            {
                SelectedStopLocations = result;
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged(() => SelectedStopLocationsDisplayText);
                RaisePropertyChanged("LocationStoppedSelected");
            }
        }

        /// <summary>
        /// Same picker flow as the other location lists, applied to the duration-at-location list.
        /// </summary>
        public async Task DoSelectDurationAtLocationsAsync()
        {
            var result = await NavigationService.Navigate<NotificationLocationSelectionViewModel, List<long>, List<long>>(SelectedDurationAtLocations);
            if (result != null)
            {
                SelectedDurationAtLocations = result;
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged(() => SelectedDurationAtLocationsDisplayText);
                RaisePropertyChanged("DurationAtLocationSelected");
            }
        }
        #endregion

        public ICommand SelectAssetsCommand => _selectAssetsCommand =
                                                    _selectAssetsCommand ?? new MvxAsyncCommand(DoSelectAssetsAsync);

        /// <summary>
        /// Opens the asset picker with the current IDs; a new list also refreshes the combined
        /// asset-and-driver check, which needs at least one ID once a save has been tried.
        /// </summary>
        async Task DoSelectAssetsAsync()
        {
            var result = await NavigationService.Navigate<NotificationAssetSelectionViewModel, List<long>, List<long>>(AssetIds);

            if (result != null)
            {
                AssetIds = result;
                RaisePropertyChanged(() => SelectedAssetsCountText);
                RaisePropertyChanged("IsAssetsAndDriversSelectionValid");
            }
        }

        public ICommand SelectDriversCommand => _selectDriversCommand =
                                                     _selectDriversCommand ?? new MvxAsyncCommand(DoSelectDriversAsync);

        /// <summary>
        /// Same flow as the asset picker, for driver IDs.
        /// </summary>
        async Task DoSelectDriversAsync()
        {
            var result = await NavigationService.Navigate<NotificationDriverSelectionViewModel, List<long>, List<long>>(DriverIds);

            if (result != null)
            {
                DriverIds = result;
                RaisePropertyChanged(() => SelectedDriversCountText);
                RaisePropertyChanged("IsAssetsAndDriversSelectionValid");
            }
        }

        public ICommand SelectEventsCommand => _selectEventsCommand =
                                                  _selectEventsCommand ?? new MvxAsyncCommand(DoSelectEventsAsync);

        /// <summary>
        /// The returned list replaces EventIds through its setter, which validates it; EventList
        /// and the summary text keep what they had from the first assignment.
        /// </summary>
        async Task DoSelectEventsAsync()
        {
            var result = await NavigationService.Navigate<NotificationEventSelectionViewModel, List<long>, List<long>>(EventIds);

            if (result != null)
            {
                EventIds = result;
                RaisePropertyChanged("SelectedEventsCountText");
                RaisePropertyChanged("IsEventSelectionInvalid");
            }
        }

        /// <summary>
        /// Can execute only while the form is dirty and no save is running, so an in-flight save
        /// cannot be started a second time through this command.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(DoSaveAsync, () => IsDirty && !IsSaving));

        /// <summary>
        /// _hasAttemptedSave is set before validation so the Invalid flags raised by ValidateInputs
        /// can report errors on this first attempt.
        /// </summary>
        async Task DoSaveAsync()
        {
            _hasAttemptedSave = true;            
            IsSaving = true;
            UserInteraction.Vibrate();
            if (ValidateInputs())
            {
                IsLoading = true;
                // Light mode always saves AssetsOnly, and the RuleType setter then clears any
                // driver IDs. Otherwise the type follows the lists: assets [3] with no drivers
                // gives AssetsOnly, drivers alone give DriversOnly, both give AssetsWithDrivers,
                // and two empty lists keep the current type.
                if (SharedContext.IsLight)
                    RuleType = CoreEnums.NotificationRuleType.AssetsOnly;
                else
                {
                    bool assets = AssetIds.Any();
                    bool drivers = DriverIds.Any();

                    if (assets && drivers)
                        RuleType = CoreEnums.NotificationRuleType.AssetsWithDrivers;
                    else if (assets)
                        RuleType = CoreEnums.NotificationRuleType.AssetsOnly;
                    else if (drivers)
                        RuleType = CoreEnums.NotificationRuleType.DriversOnly;
                }

                // The whole view model is handed to the notification manager. A non-null response
                // counts as success: its ID is stored, a toast is shown and the screen closes with
                // result true. On a null response both busy flags are reset and the form stays
                // open.
                var response = await _notificationManager.SaveNotificationRule(this);
                if (response != null)
                {
                    NotificationId = response.NotificationId;
                    _userInteraction.ToastAlert(LanguageResolver.NotificationSaved, 4000);
                    await NavigationService.Close(this, true).ConfigureAwait(false);
                }
                IsLoading = false;
                IsSaving = false;
            }
            else
                IsSaving = false;
        }

        /// <summary>
        /// Only the event selection is cleared; asset, driver and location selections keep their
        /// values.
        /// </summary>
        public void ClearListSelections()
        {
            ClearSelectedEvents();
           
        }

        /// <summary>
        /// Returns the first selected asset's image URL, or, when that is null, the first asset's
        /// type image as the second item: (url, null) or (null, typeImage). With no selected assets
        /// both items are null.
        /// </summary>
        public (string, string) AssetImageUrl
        {
            get
            {
                var imageUrl = SelectedAssets?.Select(a => a.ImageUrl).FirstOrDefault();
                string imageUrlType = null;
                if (imageUrl == null)
                {
                    imageUrlType = SelectedAssets?.FirstOrDefault()?.AssetTypeImage;
                }
                return (imageUrl, imageUrlType);
            }
        }

        /// <summary>
        /// Returns the first selected driver's image URL, or null when no selected driver is
        /// loaded.
        /// </summary>
        public string DriverImageUrl => SelectedDrivers.Select(a => a.ImageUrl).FirstOrDefault();

        /// <summary>
        /// Assets win when any are selected; otherwise the driver's URL is returned with no type
        /// image.
        /// </summary>
        public (string, string) SingleViewImageUrl => AssetIds.Count != 0 ? AssetImageUrl : (DriverImageUrl, null);

        /// <summary>
        /// Shows the asset summary when any asset is selected, otherwise the driver summary.
        /// </summary>
        public string SingleViewText => AssetIds.Count != 0 ? NotificationRuleAssetCount : NotificationRuleDriverCount;

        /// <summary>
        /// A stacked image is shown when either list holds more than one ID.
        /// </summary>
        public bool ShouldShowSingleViewStackImage => AssetIds.Count > 1 || DriverIds.Count > 1;

        /// <summary>
        /// True when exactly one of the two lists is non-empty: two assets and no drivers gives
        /// true, while one asset with one driver gives false.
        /// </summary>
        public bool ShouldShowSingleView => (AssetIds.Count >= 1 && DriverIds.Count == 0) || (DriverIds.Count >= 1 && AssetIds.Count == 0);

        public bool DriversOnlyCard =>  AssetIds.Count == 0 && DriverIds.Count >= 1;

        public bool ShouldShowAssetStackImage => AssetIds.Count > 1;

        public bool ShouldShowDriverStackImage => DriverIds.Count > 1;

        /// <summary>
        /// The stack cases (more than one of either, or one asset with one driver) return the
        /// Android stack resource name, or an empty string on other platforms. One asset alone
        /// returns its image URL, which requires SelectedAssets to hold exactly one item; one
        /// driver alone returns DriverImageUrl; no selection returns an empty string.
        /// </summary>
        public string StackImageUrlDelete
        {
            get
            {
                if (AssetIds.Count > 1 || DriverIds.Count > 1 || (AssetIds.Count == 1 && DriverIds.Count == 1))
                {
                    return _appConfigService.GetPlatformType() == PlatformType.Android ? "bg_stack_delete" : string.Empty;
                }

                return AssetIds.Count == 1 && DriverIds.Count == 0 ? SelectedAssets.Select(a => a.ImageUrl).Single() :
                    (AssetIds.Count == 0 && DriverIds.Count == 1) ? DriverImageUrl : string.Empty;
            }
        }
        /// <summary>
        /// Setting the type clears the list it excludes: AssetsOnly clears drivers, DriversOnly
        /// clears assets, and AssetsWithDrivers keeps both.
        /// </summary>
        public CoreEnums.NotificationRuleType RuleType
        {
            get => _ruleType;
            set
            {
                _ruleType = value;
                if(_ruleType == CoreEnums.NotificationRuleType.AssetsOnly)
                    ClearSelectedDrivers();
                if (_ruleType == CoreEnums.NotificationRuleType.DriversOnly)
                    ClearSelectedAssets();

                // Writes the backing field rather than SelectedRuleItem, because that setter
                // assigns RuleType and the two setters would call each other without end.
                _selectedRuleItem = RuleItems.FirstOrDefault(r => r.RuleType == _ruleType);
                RaisePropertyChanged(() => SelectedRuleItem);
                RaisePropertyChanged(() => RuleType);

                RaisePropertyChanged(() => IsDirty);
            }
        }
        /// <summary>
        /// Filled from the navigation parameter when editing and from the save response after a
        /// successful save.
        /// </summary>
        public string NotificationId { get; set; }

        /// <summary>
        /// On first read the list is built from the event manager's events that are selected, are
        /// not the "all" option and, in light mode, are device events; with no manager events it is
        /// empty. The result is assigned through the setter, so validation and the EventList load
        /// run as well.
        /// </summary>
        public List<long> EventIds
        {
            get
            {
                if (_eventsIds == null)
                {
                    EventIds = _eventManager.NotificationEvents != null ? _eventManager.NotificationEvents
                    .Where(x => x.Selected && !x.AllOption && (!SharedContext.IsLight || x.IsDeviceEvent))
                    .Select(x => x.EventId).ToList() : new List<long>();
                }
                return _eventsIds;
            }
            set
            {
                _eventsIds = value;
                // EventList is loaded only while it is still null; later assignments leave it, and
                // so the events summary text, unchanged.
                if (_eventList == null)
                {
                    EventList = Task.Run(async () => await _eventManager.GetEventsByIds(EventIds)).Result;
                }
                // Validates just this property so its error can update while the user edits.
                this.ValidateChange<NotificationRuleViewModel, NotificationValidator>(_validateRequest, this, false, nameof(this.EventIds));
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Both checkbox commands take the item that was tapped as their parameter and are created
        /// once.
        /// </summary>
        public ICommand LocationsCheckBoxCommand =>
            _locationsCheckBoxCommand ??
            (_locationsCheckBoxCommand = new MvxAsyncCommand<CoreEnums.ServerSideEventType>(DoLocationsCheckboxSelection));

        public ICommand DaysOfTheWeekCheckBoxCommand =>
            _daysOfTheWeekCheckBoxCommand ??
            (_daysOfTheWeekCheckBoxCommand = new MvxAsyncCommand<DaysOfTheWeek>(DoDaysOfWeekCheckboxSelection));

        /// <summary>
        /// Each branch reads the backing field and writes the property, so tapping a day flips it
        /// and raises both its own change and "IsDirty". The completed task satisfies the async
        /// command's signature.
        /// </summary>
        Task DoDaysOfWeekCheckboxSelection(DaysOfTheWeek dayOfTheWeek)
        {
            UserInteraction.Vibrate();
            switch (dayOfTheWeek)
            {
                case DaysOfTheWeek.Monday:
                    MondaySelected = !_mondaySelected;
                    break;
                case DaysOfTheWeek.Tuesday:
                    TuesdaySelected = !_tuesdaySelected;
                    break;
                case DaysOfTheWeek.Wednesday:
                    WednesdaySelected = !_wednesdaySelected;
                    break;
                case DaysOfTheWeek.Thursday:
                    ThursdaySelected = !_thursdaySelected;
                    break;
                case DaysOfTheWeek.Friday:
                    FridaySelected = !_fridaySelected;
                    break;
                case DaysOfTheWeek.Saturday:
                    SaturdaySelected = !_saturdaySelected;
                    break;
                case DaysOfTheWeek.Sunday:
                    SundaySelected = !_sundaySelected;
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The getter lists selected days from Monday to Sunday, so Friday and Monday selected
        /// gives [Monday, Friday].
        /// </summary>
        public IList<DayOfWeek> SelectedWeekDays
        {
            get
            {
                var weekDaysList = new List<DayOfWeek>();
                if (MondaySelected)
                    weekDaysList.Add(DayOfWeek.Monday);
                if (TuesdaySelected)
                    weekDaysList.Add(DayOfWeek.Tuesday);
                if (WednesdaySelected)
                    weekDaysList.Add(DayOfWeek.Wednesday);
                if (ThursdaySelected)
                    weekDaysList.Add(DayOfWeek.Thursday);
                if (FridaySelected)
                    weekDaysList.Add(DayOfWeek.Friday);
                if (SaturdaySelected)
                    weekDaysList.Add(DayOfWeek.Saturday);
                if (SundaySelected)
                    weekDaysList.Add(DayOfWeek.Sunday);

                return weekDaysList;
            }
            // Only switches days on and ignores null: assigning [Tuesday] while Monday is already
            // selected leaves both selected.
            set
            {
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        switch (item)
                        {
                            case DayOfWeek.Monday:
                                MondaySelected = true;
                                break;
                            case DayOfWeek.Tuesday:
                                TuesdaySelected = true;
                                break;
                            case DayOfWeek.Wednesday:
                                WednesdaySelected = true;
                                break;
                            case DayOfWeek.Thursday:
                                ThursdaySelected = true;
                                break;
                            case DayOfWeek.Friday:
                                FridaySelected = true;
                                break;
                            case DayOfWeek.Saturday:
                                SaturdaySelected = true;
                                break;
                            case DayOfWeek.Sunday:
                                SundaySelected = true;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles one location trigger flag. These flags are what light-mode event validation and
        /// the events summary text read.
        /// </summary>
        Task DoLocationsCheckboxSelection(CoreEnums.ServerSideEventType notificationLocationPosition)
        {
            UserInteraction.Vibrate();
            switch (notificationLocationPosition)
            {
                case CoreEnums.ServerSideEventType.LocationEntry:
                    LocationEntrySelected = !_locationEntrySelected;
                    break;
                case CoreEnums.ServerSideEventType.LocationExit:
                    LocationExitSelected = !_locationExitSelected;
                    break;
                case CoreEnums.ServerSideEventType.LocationStarted:
                    LocationStartSelected = !_locationStartSelected;
                    break;
                case CoreEnums.ServerSideEventType.LocationStopped:
                    LocationStoppedSelected = !_locationStoppedSelected;
                    break;
                case CoreEnums.ServerSideEventType.LocationMovementBetween:
                    MovementBetweenSelected = !_movementBetweenSelected;
                    break;
                case CoreEnums.ServerSideEventType.LocationDurationAt:
                    DurationAtLocationSelected = !_durationAtLocationSelected;
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Union drops repeated values, so an asset and a driver with the same numeric ID count
        /// once; only Any() is read from it here.
        /// </summary>
        public IEnumerable<long> AssetAndDriverIds => AssetIds.Union(DriverIds);

        /// <summary>
        /// The setter accepts null, but the next read replaces it with a new empty list. Each
        /// assignment validates the property and raises "IsDirty".
        /// </summary>
        public List<long> AssetIds
        {
            get
            {
                return _assetIds ?? (_assetIds = new List<long>());
            }
            set
            {
                _assetIds = value;
                this.ValidateChange<NotificationRuleViewModel, NotificationValidator>(_validateRequest, this, false, nameof(this.AssetIds));
                RaisePropertyChanged("IsDirty");
            }
        }

        public List<long> DriverIds
        {
            get
            {
                return _driverIds ?? (_driverIds = new List<long>());
            }
            set
            {
                _driverIds = value;
                this.ValidateChange<NotificationRuleViewModel, NotificationValidator>(_validateRequest, this, false, nameof(this.DriverIds));
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// The name is validated on every change so a missing name can be flagged as the user
        /// types.
        /// </summary>
        public string NotificationName
        {
            get => _notificationName;
            set
            {
                _notificationName = value;
                RaisePropertyChanged(() => NotificationName);
                this.ValidateChange<NotificationRuleViewModel, NotificationValidator>(_validateRequest, this, false, nameof(this.NotificationName));
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// An unset text falls back to the localized "select location" prompt.
        /// </summary>
        public string LocationEntrySelectionText
        {
            get => string.IsNullOrEmpty(_locationEntrySelectionText) ? LanguageResolver.SelectLocation : _locationEntrySelectionText;
            set
            {
                _locationEntrySelectionText = value;
                RaisePropertyChanged(() => LocationEntrySelectionText);
                RaisePropertyChanged("IsDirty");
            }
        }
        public string LocationStartSelectionText
        {
            get => string.IsNullOrEmpty(_locationStartSelectionText) ? LanguageResolver.SelectLocation : _locationStartSelectionText;
            set
            {
                _locationStartSelectionText = value;
                RaisePropertyChanged(() => LocationStartSelectionText);
                RaisePropertyChanged("IsDirty");
            }
        }

        public string LocationStoppedSelectionText
        {
            get => string.IsNullOrEmpty(_locationStoppedSelectionText) ? LanguageResolver.SelectLocation : _locationStoppedSelectionText;
            set
            {
                _locationStoppedSelectionText = value;
                RaisePropertyChanged(() => LocationStoppedSelectionText);
                RaisePropertyChanged("IsDirty");
            }
        }

        public string LocationExitSelectionText
        {
            get => string.IsNullOrEmpty(_locationExitSelectionText) ? LanguageResolver.SelectLocation : _locationExitSelectionText;
            set
            {
                _locationExitSelectionText = value;
                RaisePropertyChanged(() => LocationExitSelectionText);
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Falls back to the localized duration-at-location label instead of the location prompt.
        /// </summary>
        public string DurationAtLocationSelectionText
        {
            get => string.IsNullOrEmpty(_durationAtLocationSelectionText) ? LanguageResolver.DurationAtLocation : _durationAtLocationSelectionText;
            set
            {
                _durationAtLocationSelectionText = value;
                RaisePropertyChanged(() => DurationAtLocationSelectionText);
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Invalid or empty input is ignored and the previous time kept. A valid value goes through
        /// FromTime, whose setter overwrites the stored text with "HH:mm": typing "9:05 PM" leaves
        /// FromTime at 21:05 today and the text "21:05". Before any assignment the getter shows
        /// "HH:mm:ss".
        /// </summary>
        public string FromTimeString
        {
            get => string.IsNullOrEmpty(_fromTimeString) ? FromTime.ToString("HH:mm:ss") : _fromTimeString;
            set
            {
                if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out DateTime result))
                {
                    _fromTimeString = value;
                    FromTime = result;
                    RaisePropertyChanged(() => FromTimeString);
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("FromTime");
                }
            }
        }

        /// <summary>
        /// The current culture's short time pattern, for views that format the time themselves.
        /// </summary>
        public string TimeDisplayFormat => System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
        

        /// <summary>
        /// The default value stands for "unset": the first read substitutes 08:00 today and keeps
        /// it. The DateTime has no kind, so the conversion to DateTimeOffset uses the local offset.
        /// </summary>
        public DateTimeOffset FromTime
        {
            get
            {
                if (_fromTime == default)
                {
                    var refTime = DateTime.Now;
                    _fromTime = new DateTime(refTime.Year, refTime.Month, refTime.Day,8,0,0);
                }
                
                return _fromTime;
            } 
            set
            {
                _fromTime = value;
                _fromTimeString = value.ToString("HH:mm");
                RaisePropertyChanged(() => FromTime);
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("FromTimeString");
            } 
        }
        /// <summary>
        /// Works like FromTimeString, but the ToTime setter does not rewrite the stored text, so
        /// the value keeps the text as typed ("5:30 PM" stays "5:30 PM" while ToTime holds 17:30).
        /// Before any assignment the getter shows "HH:mm".
        /// </summary>
        public string ToTimeString
        {
            get => string.IsNullOrEmpty(_toTimeString) ? ToTime.ToString("HH:mm") : _toTimeString;
            set
            {
                if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out DateTime result))
                {
                    _toTimeString = value;
                    ToTime = result;
                    RaisePropertyChanged(() => ToTimeString);
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("ToTime");
                }
            }
        }

        /// <summary>
        /// An unset end time becomes 17:00 today on first read, stored the same way as FromTime.
        /// </summary>
        public DateTimeOffset ToTime
        {
            get
            {
                if (_toTime == default)
                {                    
                    var refTime = DateTime.Now;
                    _toTime = new DateTime(refTime.Year, refTime.Month, refTime.Day, 17, 0, 0);
                }

                return _toTime;
            }
            set
            {
                _toTime = value;
                RaisePropertyChanged(() => ToTime);
                RaisePropertyChanged("IsDirty");
            } 
        }

        /// <summary>
        /// Each assignment rebuilds EventsTextString from the new list.
        /// </summary>
        public List<EventViewModel> EventList
        {
            get => _eventList;
            set
            {
                _eventList = value;
                RaisePropertyChanged(() => EventList);
                CreateEventsTextString();
            }
        }

        /// <summary>
        /// Built on first read from the asset manager's loaded assets whose IDs are in AssetIds, so
        /// it needs FetchNotificationAssets to have run; IDs missing from that list are left out.
        /// </summary>
        public List<AssetViewModel> SelectedAssets
        {
            get
            {
                if (_selectedAssets == null)
                {
                    _selectedAssets = _assetManager.NotificationAssets
                                    .Where(x => AssetIds.Contains(x.AssetId))
                                    .ToList();
                }

                return _selectedAssets;
            }
        }

        /// <summary>
        /// Built on first read from the driver manager's loaded drivers whose IDs are in DriverIds,
        /// with the same dependence on the driver fetch.
        /// </summary>
        public List<DriverViewModel> SelectedDrivers
        {
            get
            {
                if (_selectedDrivers == null)
                {
                    _selectedDrivers = _driverManager.NotificationDrivers
                                    .Where(x => DriverIds.Contains(x.DriverId))
                                    .ToList();
                }
                return _selectedDrivers;
            }
        }
        /// <summary>
        /// SetProperty raises the change for this property; null becomes an empty list so the
        /// display text and pickers always get a list.
        /// </summary>
        public List<long> SelectedEntryLocations
        {
            get => _selectedEntryLocations;
            set
            {
                SetProperty(ref _selectedEntryLocations, value ?? new List<long>());
                RaisePropertyChanged("IsDirty");
            }
        }
        public List<long> SelectedExitLocations
        {
            get => _selectedExitLocations;
            set
            {
                SetProperty(ref _selectedExitLocations, value ?? new List<long>());
                RaisePropertyChanged("IsDirty");
            }
        }
        public List<long> SelectedStartLocations
        {
            get => _selectedStartLocations;
            set
            {
                SetProperty(ref _selectedStartLocations, value ?? new List<long>());
                RaisePropertyChanged("IsDirty");
            }
        }
        public List<long> SelectedStopLocations
        {
            get => _selectedStopLocations;
            set
            {
                SetProperty(ref _selectedStopLocations, value ?? new List<long>());
                RaisePropertyChanged("IsDirty");
            }
        }
        public List<long> SelectedDurationAtLocations
        {
            get => _selectedDurationAtLocations;
            set
            {
                SetProperty(ref _selectedDurationAtLocations, value ?? new List<long>());
                RaisePropertyChanged("IsDirty");
            }
        }
        /// <summary>
        /// Any text is accepted here; the 5 to 3600 range is enforced only in
        /// IsDurationAtLocationTimeValid.
        /// </summary>
        public string DurationAtLocationInMinutes 
        { 
            get => _durationAtLocationInMinutes; 
            set
            {
                SetProperty(ref _durationAtLocationInMinutes, value);
                RaisePropertyChanged("IsDirty");
            }
        }
        public string SelectedEntryLocationsDisplayText => GetLocationDisplayText(_selectedEntryLocations);
        public string SelectedExitLocationsDisplayText => GetLocationDisplayText(_selectedExitLocations);
        public string SelectedStopLocationsDisplayText => GetLocationDisplayText(_selectedStopLocations);
        public string SelectedStartLocationsDisplayText => GetLocationDisplayText(_selectedStartLocations);
        public string SelectedDurationAtLocationsDisplayText => GetLocationDisplayText(_selectedDurationAtLocations);

        /// <summary>
        /// An empty or null list shows the location prompt; otherwise the count fills the localized
        /// pattern, so three IDs format SelectedLocationCount with 3.
        /// </summary>
        string GetLocationDisplayText(List<long> list)
        {
            return list == null || list.Count == 0
                ? LanguageResolver.SelectLocation
                : string.Format(LanguageResolver.SelectedLocationCount, list.Count);
        }
    
        /// <summary>
        /// Shows "Loading" during Initialize. Zero assets shows the asset or vehicle prompt, and
        /// light mode uses the vehicle wording for the count.
        /// </summary>
        public string SelectedAssetsCountText
        {
            get
            {
                if (IsLoading)
                    return LanguageResolver.Loading;
                var count = AssetIds?.Count;
                var assetCount = SharedContext.IsLight
                    ? LanguageResolver.SelectedVehicleCount
                    : LanguageResolver.SelectedAssetCount;
                return count == null || count == 0 ? SelectAssetsOrVehiclesPlaceHolder : string.Format(assetCount, count);
            }
        }

        /// <summary>
        /// Zero drivers shows the "none selected" label rather than a prompt.
        /// </summary>
        public string SelectedDriversCountText
        {
            get
            {
                if (IsLoading)
                    return LanguageResolver.Loading;
                var count = DriverIds?.Count;
                return count == null || count == 0 ? LanguageResolver.NoneSelectedLabel : string.Format(LanguageResolver.SelectedDriverCount, count);
            }
        }

        /// <summary>
        /// Reading EventIds here can build the lazy event list on first access.
        /// </summary>
        public string SelectedEventsCountText
        {
            get
            {
                if(IsLoading)
                    return LanguageResolver.Loading;
                var count = EventIds?.Count;
                return count == null || count == 0 ? LanguageResolver.NoneSelectedLabel : string.Format(LanguageResolver.SelectedEventCount, count);
            }
        }

        /// <summary>
        /// With exactly one asset, returns that asset's name, which requires the ID to appear
        /// exactly once in the asset manager's loaded list. Otherwise four IDs give "4" followed by
        /// the localized plural, and none gives an empty string.
        /// </summary>
        public string NotificationRuleAssetCount
        {
            get
            {
                if (AssetIds.Count == 1)
                {
                    return _assetManager.NotificationAssets
                        .Where(s => s.AssetId == AssetIds.First())
                        .Select(s => s.Name)
                        .Single();
                }

                var assets = SharedContext.IsLight
                    ? LanguageResolver.Vehicles
                    : LanguageResolver.Assets;
                if (AssetIds == null || AssetIds.Count == 0)
                {
                    return "";
                }
                return $"{AssetIds.Count} {assets}";
            }
        }

        /// <summary>
        /// Same rules as the asset summary, using the driver list and the users or drivers wording.
        /// </summary>
        public string NotificationRuleDriverCount
        {
            get
            {
                if (DriverIds.Count == 1)
                {
                    return _driverManager.NotificationDrivers
                        .Where(s => s.DriverId == DriverIds.First())
                        .Select(s => s.Name)
                        .Single();
                }

                var drivers = SharedContext.IsLight
                    ? LanguageResolver.Users
                    : LanguageResolver.Drivers;
                if (DriverIds == null || DriverIds.Count == 0)
                {
                    return "";
                }
                return $"{DriverIds.Count} {drivers}";
            }
        }

        /// <summary>
        /// Light mode and a form that has not been saved yet always pass; after a save attempt at
        /// least one asset or driver ID is needed.
        /// </summary>
        public bool IsAssetsAndDriversSelectionValid => SharedContext.IsLight || !_hasAttemptedSave || AssetAndDriverIds.Any();

        /// <summary>
        /// The rule type picker is hidden in light mode, where the save always uses AssetsOnly.
        /// </summary>
        public bool ChooseRuleVisible => !SharedContext.IsLight;
    
        public string SelectAssetsOrVehiclesPlaceHolder => SharedContext.IsLight ? LanguageResolver.SelectAVehicle : LanguageResolver.SelectAnAsset;

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public string Drawable
        {
            get => _drawable;
            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
            }
        }

        public bool EditMode
        {
            get => _editMode;
            set
            {
                _editMode = value;
                RaisePropertyChanged(() => EditMode);
            }
        }
        public bool IsSaving
        {
            get => _isSaving;
            set
            {
                _isSaving = value;
                RaisePropertyChanged(() => IsSaving);
            }
        }

        public string EventsTextString
        {
            get => _eventsTextString;
            set
            {
                _eventsTextString = value;
                RaisePropertyChanged(() => EventsTextString);
            }
        }

        /// <summary>
        /// In light mode only device events are named, followed by fixed labels for each selected
        /// location trigger in a set order. For events A and B with entry selected this gives "3
        /// &lt;Events&gt;: A, B, Location Entry", with no comma after the last name. The flags are
        /// read only when the text is rebuilt, which happens when EventList is assigned.
        /// </summary>
        void CreateEventsTextString()
        {
            var list = SharedContext.IsLight
                ? EventList.Where(x => x.IsDeviceEvent).Select(x => x.Name).ToList()
                : EventList.Select(x => x.Name).ToList();
            if (SharedContext.IsLight)
            {
                if (LocationStartSelected)
                    list.Add("Started in Location");
                if (LocationStoppedSelected)
                    list.Add("Stopped in Location");
                if (LocationEntrySelected)
                    list.Add("Location Entry");
                if (LocationExitSelected)
                    list.Add("Location Exit");
                if (DurationAtLocationSelected)
                    list.Add("Duration at Location");
                if (MovementBetweenSelected)
                    list.Add("Movement Between");
            }
            var sbList = new System.Text.StringBuilder();
            sbList.Append(list.Count.ToString() + " " + LanguageResolver.Events + ": ");
            for (int x = 0; x < list.Count; x++)
            {
                sbList.Append(list[x]);
                sbList.Append(x == list.Count - 1 ? "" : ", ");
            }

            EventsTextString = sbList.ToString();
        }

        /// <summary>
        /// Returns a snapshot built by the dirty-check helper, used to compare the form against its
        /// saved state.
        /// </summary>
        public BaseDirtyCheckModel FetchCheckModel() => this.CreateCheckModel();

        public string RecipientName
        {
            get => _recipientName;
            set
            {
                _recipientName = value;
                RaisePropertyChanged(() => RecipientName);
            }
        }
        public bool SavedSuccessfully { get; set; }

        public string CancelText => LanguageResolver.Cancel;
        public string DoneText => LanguageResolver.Save;
        public string NameLabelText => LanguageResolver.NotificationName;
        public string ChooseRuleLabel => LanguageResolver.ChooseRuleLabel;
        public string SelectAssetsText => SharedContext.IsLight ? LanguageResolver.SelectionVehicles : LanguageResolver.SelectionAssets;
        public string SelectDriversText => SharedContext.IsLight ? LanguageResolver.SelectUsersText : LanguageResolver.SelectDriversText;
        public string SelectEventsText => LanguageResolver.SelectEventsText;
        public string NamePlaceholder => SharedContext.IsLight ? LanguageResolver.LightNotificationNamePlaceholder : LanguageResolver.NamePlaceholder;
    
        public string FieldRequired5To3600 => LanguageResolver.FieldRequired5To3600;

        /// <summary>
        /// Built once with one Rule per enum value; Distinct drops repeated values so each type
        /// appears once in the picker.
        /// </summary>
        public List<Rule> RuleItems
        {
            get
            {
                if (_ruleItems == null)
                {
                    _ruleItems = new List<Rule>();
                    foreach (var ruleType in Enum.GetValues(typeof(CoreEnums.NotificationRuleType)).Cast<CoreEnums.NotificationRuleType>().Distinct())
                    {
                        _ruleItems.Add(new Rule(ruleType));
                    }
                }
                return _ruleItems;
            }
            set
            {
                _ruleItems = value;
                RaisePropertyChanged(() => RuleItems);
            }
        }

        /// <summary>
        /// The value must be non-null, since its RuleType is read at once. Assigning it sets
        /// RuleType, which clears the excluded ID list, and marks the form dirty.
        /// </summary>
        public Rule SelectedRuleItem
        {
            get => _selectedRuleItem;
            set
            {
                _selectedRuleItem = value;
                RuleType = _selectedRuleItem.RuleType;
                IsDirty = true;
                RaisePropertyChanged(() => SelectedRuleItem);
            }
        }

        /// <summary>
        /// A rule belongs to no site, so there is no site name to fetch.
        /// </summary>
        public void GetSiteName()
        {
        }

        /// <summary>
        /// A rule never shows a breadcrumb; the breadcrumb and "all" members below are plain
        /// storage.
        /// </summary>
        public bool HasBreadCrumb => false;

        public bool AllOption { get; set; }

        public string BreadCrumb { get; set; }
        
        /// <summary>
        /// Location trigger flags only raise their own change and "IsDirty"; they do not rebuild
        /// EventsTextString.
        /// </summary>
        public bool LocationEntrySelected
        {
            get => _locationEntrySelected;
            set
            {
                _locationEntrySelected = value;
                RaisePropertyChanged("LocationEntrySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool MovementBetweenSelected
        {
            get => _movementBetweenSelected;
            set
            {
                _movementBetweenSelected = value;
                RaisePropertyChanged("MovementBetweenSelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool LocationExitSelected
        {
            get => _locationExitSelected;
            set
            {
                _locationExitSelected = value;
                RaisePropertyChanged("LocationExitSelected");
                RaisePropertyChanged("IsDirty");
            }
        }
        public bool LocationStartSelected
        {
            get => _locationStartSelected;
            set
            {
                _locationStartSelected = value;
                RaisePropertyChanged("LocationStartSelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool LocationStoppedSelected
        {
            get => _locationStoppedSelected;
            set
            {
                _locationStoppedSelected = value;
                RaisePropertyChanged("LocationStoppedSelected");
                RaisePropertyChanged("IsDirty");
            }
        }
        public bool DurationAtLocationSelected
        {
            get => _durationAtLocationSelected;
            set
            {
                _durationAtLocationSelected = value;
                RaisePropertyChanged("DurationAtLocationSelected");
                RaisePropertyChanged("IsDirty");
            }
        }
        
        /// <summary>
        /// Day flags are set by the checkbox command, by SelectedWeekDays and by bindings; each
        /// change raises "IsDirty".
        /// </summary>
        public bool MondaySelected
        {
            get => _mondaySelected;
            set
            {
                _mondaySelected = value;
                RaisePropertyChanged("MondaySelected");
                RaisePropertyChanged("IsDirty");

            }
        }

        public bool TuesdaySelected
        {
            get => _tuesdaySelected;
            set
            {
                _tuesdaySelected = value;
                RaisePropertyChanged("TuesdaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool WednesdaySelected
        {
            get => _wednesdaySelected;
            set
            {
                _wednesdaySelected = value;
                RaisePropertyChanged("WednesdaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool ThursdaySelected
        {
            get => _thursdaySelected;
            set
            {
                _thursdaySelected = value;
                RaisePropertyChanged("ThursdaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool FridaySelected
        {
            get => _fridaySelected;
            set
            {
                _fridaySelected = value;
                RaisePropertyChanged("FridaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool SaturdaySelected
        {
            get => _saturdaySelected;
            set
            {
                _saturdaySelected = value;
                RaisePropertyChanged("SaturdaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        public bool SundaySelected
        {
            get => _sundaySelected;
            set
            {
                _sundaySelected = value;
                RaisePropertyChanged("SundaySelected");
                RaisePropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Each Invalid flag stays false until a save has been tried, so the view shows no errors
        /// on a fresh form.
        /// </summary>
        public bool IsMovementBetweenSelectionInvalid => _hasAttemptedSave && !IsMovementBetweenSelectionValid;
        public bool IsDurationAtLocationTimeInvalid => _hasAttemptedSave && !IsDurationAtLocationTimeValid();
        public bool IsEventSelectionInvalid => _hasAttemptedSave && !IsEventsSelectionValid;

        /// <summary>
        /// Only checked while the duration trigger is selected; the converted value must be between
        /// 5 and 3600 inclusive, so "4" and "3601" fail while "5" and "3600" pass.
        /// </summary>
        public bool IsDurationAtLocationTimeValid()
        {
            var result = true;
            if (DurationAtLocationSelected)
            {
                var parsed = DurationAtLocationInMinutes.ConvertInt32OrZero();
                if (parsed < MinimumDurationAtLocationTime || parsed > 3600)
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Movement-between needs at least one weekday; with the trigger off, any day selection is
        /// valid.
        /// </summary>
        bool IsMovementBetweenSelectionValid => !MovementBetweenSelected || (MondaySelected || TuesdaySelected || WednesdaySelected || ThursdaySelected || FridaySelected || SaturdaySelected || SundaySelected);
        /// <summary>
        /// In light mode a selected location trigger is enough without any event ID; otherwise at
        /// least one event ID is required.
        /// </summary>
        bool IsEventsSelectionValid => SharedContext.IsLight
            ? (EventIds.Count > 0 || LocationEntrySelected || LocationExitSelected || LocationStartSelected || LocationStoppedSelected || DurationAtLocationSelected || MovementBetweenSelected)
            : EventIds.Count > 0;

        /// <summary>
        /// Picker item wrapping one rule type, with its localized caption as the display text.
        /// </summary>
        public class Rule
        {
            public Rule(CoreEnums.NotificationRuleType ruleType)
            {
                RuleType = ruleType;
            }

            /// <summary>
            /// Types without a mapped caption show an empty string.
            /// </summary>
            public string Caption =>
                RuleType == CoreEnums.NotificationRuleType.AssetsOnly ? LanguageResolver.NotificationAssets :
                RuleType == CoreEnums.NotificationRuleType.DriversOnly ? LanguageResolver.NotificationDrivers :
                RuleType == CoreEnums.NotificationRuleType.AssetsWithDrivers ? LanguageResolver.NotificationAssetsWithDrivers :
                string.Empty;

            public override string ToString()
            {
                return Caption;
            }

            public CoreEnums.NotificationRuleType RuleType { get; set; }

            /// <summary>
            /// Equality compares captions, not types, so two rules whose captions match, such as
            /// two types with no mapped caption, are equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var notificationRuleModel = obj as Rule;

                if (notificationRuleModel == null)
                    return false;

                return notificationRuleModel.Caption == Caption;
            }

            /// <summary>
            /// Hashes the caption to stay consistent with Equals; a null caption hashes to 0.
            /// </summary>
            public override int GetHashCode()
            {
                return Caption?.GetHashCode() ?? 0;
            }
        }
    }
}
