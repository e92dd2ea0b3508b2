/*
 * Drives a selection screen with rows for organisation, site, asset, driver and event, where each
 * row's detail text summarises the current selection. Initialize fetches two permissions, builds
 * the rows (asset and driver rows only when permitted), then fills each detail in a fixed order.
 * The organisation detail goes first because it sets the selected organisation that the site,
 * asset and driver counts depend on. Tapping a row goes through ItemSelectedCommand to
 * NavigateToViewAsync. Picking a new organisation updates user type, permissions and platform
 * type, and rebuilds the rows when the user type changed. SelectionsChangeMessage messages from
 * child screens refresh only the affected rows.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Routers.Interfaces;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Mapping;

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class SelectionsViewModel : BaseViewModel<ViewModelState>
    {
        readonly IOrganisationManager _organisationManager;
        readonly IEventManager _eventManager;
        readonly IUserInteraction _userInteraction;
        readonly IAssetManager _assetManager;
        readonly IDriverManager _driverManager;
        readonly IUserSettings _userSettings;
        readonly ITabsRouter _tabsRouter;
        /// <summary>
        /// Set by DoOrganisationOptionDetail; while null, the site, asset and driver detail methods
        /// skip their count queries and show the none-selected label.
        /// </summary>
        private OrganisationEntity _selectedOrg = null;
        readonly ISharedContext _sharedContext;

        /// <summary>
        /// Set to true in NavigateToViewAsync as soon as the organisations screen returns a result,
        /// before the change is applied, so it stays true even if applying fails.
        /// </summary>
        public bool OrgChanged { get; set; }

        public SelectionsViewModel(
            IMvxMessenger messenger,
            IOrganisationManager organisationManager,
            IEventManager eventManager,
            IUserInteraction userInteraction,
            IAssetManager assetManager,
            IDriverManager driverManager,
            IUserSettings userSettings,
            ITabsRouter tabsRouter,
            ISharedContext sharedContext,

            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) :
            base(logProvider, navigationService)
        {
            _organisationManager = organisationManager;
            _eventManager = eventManager;
            _userInteraction = userInteraction;
            _assetManager = assetManager;
            _driverManager = driverManager;
            _userSettings = userSettings;
            _tabsRouter = tabsRouter;
            _sharedContext = sharedContext;

            // The token lives on the shared event manager, so a new instance first drops the
            // previous instance's subscription and only the latest view model reacts to selection
            // changes. Keeping the token is also what keeps an MvvmCross messenger subscription
            // alive, since subscriptions are weak by default.
            if (_eventManager.SelectionToken != null)
                messenger.Unsubscribe<SelectionsChangeMessage>(_eventManager.SelectionToken);
            _eventManager.SelectionToken = messenger.Subscribe<SelectionsChangeMessage>(OnOrgSelected);

            // The Save button starts disabled and is only shown once SetLoadingState writes an
            // organisation name into the organisation row.
            _doneViewModelButton = AppBarButtonViewModel.Create(1, AppBarButtonType.BackButton, AppBarButtonPosition.Right,
                    LanguageResolver.Save, SaveCommand, isVisible: true, IsCustomView: true, isEnabled: false);

            NavbarTitle = LanguageResolver.SelectionViewTitle;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // In Edit state the bar shows only a back button; every other state shows the Save
            // button instead.
            if (NavigationParameter == ViewModelState.Edit)
            {
                return
                    new MvxObservableCollection<AppBarButtonViewModel>
                    {
                        this.CreateBackButton()
                    };
            }
            else
            {
                return
                    new MvxObservableCollection<AppBarButtonViewModel>
                    {
                        _doneViewModelButton
                    };
            }
        }

        public override void Prepare(ViewModelState parameter)
        {
            base.Prepare(parameter);

            // Also called from NavigateToViewAsync with View when the organisation picker returns
            // nothing and no organisation is stored.
            State = parameter;
        }

        public override async Task Initialize()
        {
            // These must be fetched before CreateOptions, which indexes Permissions by these two
            // ids to decide whether the asset and driver rows exist.
            FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_SELECTIONS.Id);
            FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id);

            CreateOptions();
            // Passes no organisation, so the stored selection is used and notifications are not
            // cleared.
            await DoOptionsDetailsAsync(false, null).ConfigureAwait(false);
        }

        public ViewModelState State { get; private set; }

        private void OnOrgSelected(SelectionsChangeMessage obj)
        {
            // Dispatches on the sender's runtime type name, and the handlers are started without
            // being awaited. A site change refreshes the site, asset, driver and event rows, while
            // other senders refresh only their own row. A null sender or any other type is
            // ignored.
            switch (obj.Sender?.GetType().Name)
            {
                case "SitesViewModel":
                    DoSitesOptionDetail();
                    DoAssetsOptiondetail();
                    DoDriversOptionDetail();
                    DoEventsOptionDetail();
                    break;
                case "AssetsViewModel":
                    DoAssetsOptiondetail();
                    break;
                case "DriversViewModel":
                    DoDriversOptionDetail();
                    break;
                case "EventsViewModel":
                    DoEventsOptionDetail();
                    break;
                case "EventViewModel":
                    DoEventsOptionDetail();
                    break;
            }
        }

        #region Options
        private void CreateOptions()
        {
            try
            {
                // Rows are gathered in a fresh scratch list and then sorted by Index, so the shown
                // order is organisation 0, site 1, asset 2, driver 3, event 4. An unpermitted row
                // leaves a gap in the numbering. Passing true adds each row without loading its
                // detail.
                _tempSelectionOptions = new MvxObservableCollection<SelectionOptionViewModel>();
                // Organisations
                AddOrganisationsOption(true);

                // Sites
                AddSitesOption(true);

                // Assets - if we have permission
                if (Permissions[CorePermissions.CAN_READ_ASSET_SELECTIONS.Id])
                {
                    AddAssetsOption(true);
                }

                // Drivers - if we have permission
                if (Permissions[CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id])
                {
                    AddDriversOption(true);
                }

                // Events
                AddEventsOption(true);

                // Replacing the whole list raises SelectionOptions change notification; the new
                // rows have no detail text until DoOptionsDetailsAsync runs.
                SelectionOptions = _tempSelectionOptions.OrderBy(i => i.Index).ToList();

                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                ErrorHandler.HandleError("Failed to create options!", ex, GetType().Name, nameof(CreateOptions), true);
            }
        }

        /// <summary>
        /// Exceptions are not caught here and reach the caller; the finally block still clears
        /// IsLoading. With a non-null org, that organisation is selected first and its name is
        /// shown while the other rows read Loading.
        /// </summary>
        private async Task DoOptionsDetailsAsync(bool fetchEvents = false, OrganisationViewModel org = null)
        {
            try
            {
                IsLoading = true;

                if (org == null)
                {
                    // With no stored organisation, the rows keep whatever detail text they already
                    // had instead of switching to Loading.
                    OrganisationEntity entity = await _organisationManager.LoadSelectedOrganisation().ConfigureAwait(false);
                    if (entity != null)
                        SetLoadingState(entity.Name);
                }
                else
                {
                    SetLoadingState(org.Name.ToUpper());
                    await _organisationManager.SelectOrganisation(org, false).ConfigureAwait(false);
                }

                // Must stay first: DoOrganisationOptionDetail assigns _selectedOrg, which the next
                // three calls test before querying counts.
                await DoOrganisationOptionDetail().ConfigureAwait(false);
                await DoSitesOptionDetail().ConfigureAwait(false);
                await DoAssetsOptiondetail().ConfigureAwait(false);
                await DoDriversOptionDetail().ConfigureAwait(false);

                // Only an organisation change passes true, which clears asset, driver and event
                // notifications before the event row is recounted.
                if (fetchEvents)
                {
                    _assetManager.ClearNotifications();
                    _driverManager.ClearNotifications();
                    _eventManager.ClearNotifications();
                }
                await DoEventsOptionDetail().ConfigureAwait(false);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Requires SelectionOptions to be set already (CreateOptions runs first). The organisation
        /// row gets the upper-cased name, which also reveals the Save button. Every other row shows
        /// the Loading text until its own detail method overwrites it.
        /// </summary>
        private void SetLoadingState(string orgname)
        {
            foreach (var option in SelectionOptions)
            {
                if (option.Option == SelectionOptionViewModel.OptionType.Organisation)
                {
                    option.OptionDetail = orgname.ToUpper();
                    _doneViewModelButton.IsVisible = true;
                }
                else
                {
                    option.OptionDetail = LanguageResolver.Loading;
                }
            }
        }

        /// <summary>
        /// The Add*Option methods share one pattern: find the row of that type in the scratch list,
        /// create it if missing, then return when initialise is true. Otherwise the row's detail
        /// refresh is started without being awaited.
        /// </summary>
        private void AddEventsOption(bool initialise = true)
        {
            var existing = _tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Event);

            if (existing == null)
            {
                existing = new SelectionOptionViewModel
                {
                    OptionTitle = LanguageResolver.SelectionEvents,
                    Option = SelectionOptionViewModel.OptionType.Event,
                    ShowDisclosure = true,
                    Index = 4
                };
                _tempSelectionOptions.Add(existing);
            }
            if (initialise) return;

            _ = DoEventsOptionDetail();
        }
        /// <summary>
        /// When an organisation is selected, the event list is updated and refetched. Otherwise the
        /// previously fetched _events is summarised again.
        /// </summary>
        private async Task DoEventsOptionDetail()
        {
            if (OrgSelected)
            {
                await _eventManager.UpdateEventList(false);
                var e = await _eventManager.FetchEvents(_sharedContext.IsLight, false).ConfigureAwait(false);
                _events = e;
            }

            var eventsOption = SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Event);
            // A null event list counts as zero events and zero selected.
            int eventCount = _events?.Count() ?? 0;
            int selectedCount = _events?.Count(x => x.Selected) ?? 0;

            // Zero is tested first so that an empty list reads as none selected rather than All (0
            // == 0). For example, 3 of 10 selected formats SelectedEventsLabel with 3, and 10 of
            // 10 shows All.
            if (selectedCount == 0)
                eventsOption.OptionDetail = LanguageResolver.NoneSelectedLabel;
            else if (selectedCount == eventCount)
                eventsOption.OptionDetail = LanguageResolver.All;
            else
                eventsOption.OptionDetail = string.Format(LanguageResolver.SelectedEventsLabel, selectedCount);


        }

        private void AddDriversOption(bool initialise = true)
        {
            var existing = _tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Driver);

            if (existing == null)
            {
                // The title, like the other row titles below, depends on SharedContext.IsLight.
                existing = new SelectionOptionViewModel
                {
                    OptionTitle = SharedContext.IsLight ? LanguageResolver.SelectionUsers : LanguageResolver.SelectionDrivers,
                    Option = SelectionOptionViewModel.OptionType.Driver,
                    ShowDisclosure = true,
                    Index = 3
                };
                _tempSelectionOptions.Add(existing);
            }
            if (initialise) return;

            _ = DoDriversOptionDetail();
        }
        /// <summary>
        /// Returns early when the driver row was never added because the permission was missing.
        /// With no organisation the count stays 0 and the none-selected label is shown; 5 selected
        /// drivers format SelectedLabel with 5.
        /// </summary>
        private async Task DoDriversOptionDetail()
        {
            var option = SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Driver);
            if (option == null) return;

            int selectedDrivers = 0;
            if (_selectedOrg != null)
            {
                selectedDrivers = await _organisationManager.GetSelectedDriverCount();
            }

            option.OptionDetail = selectedDrivers > 0 ? string.Format(LanguageResolver.SelectedLabel, selectedDrivers) : LanguageResolver.NoneSelectedLabel;
        }

        private void AddAssetsOption(bool initialise = true)
        {
            var existing = _tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Asset);

            if (existing == null)
            {
                existing = new SelectionOptionViewModel
                {
                    OptionTitle = SharedContext.IsLight ? LanguageResolver.SelectionVehicles : LanguageResolver.SelectionAssets,
                    Option = SelectionOptionViewModel.OptionType.Asset,
                    ShowDisclosure = true,
                    Index = 2
                };
                _tempSelectionOptions.Add(existing);
            }
            if (initialise) return;

            _ = DoAssetsOptiondetail();
        }
        /// <summary>
        /// Same flow as the driver row: no row means no work, and no organisation means a count of
        /// 0.
        /// </summary>
        private async Task DoAssetsOptiondetail()
        {
            var option = SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Asset);
            if (option == null) return;

            int selectedAssets = 0;
            if (_selectedOrg != null)
            {
                selectedAssets = await _organisationManager.GetSelectedAssetCount();
            }

            option.OptionDetail = selectedAssets > 0 ? string.Format(LanguageResolver.SelectedLabel, selectedAssets) : LanguageResolver.NoneSelectedLabel;
        }

        private void AddSitesOption(bool initialise = true)
        {
            var existing = _tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Site);

            if (existing == null)
            {
                existing = new SelectionOptionViewModel
                {
                    OptionTitle = LanguageResolver.SelectionSite,
                    Option = SelectionOptionViewModel.OptionType.Site,
                    ShowDisclosure = true,
                    Index = 1
                };
                _tempSelectionOptions.Add(existing);
            }
            if (initialise) return;

            _ = DoSitesOptionDetail();
        }
        /// <summary>
        /// There is no null check on siteOption because CreateOptions always adds the site row. The
        /// count is kept in _selectedSiteCount, which NavigateToViewAsync uses as a gate. With no
        /// organisation it keeps its last value.
        /// </summary>
        private async Task DoSitesOptionDetail()
        {
            var siteOption = SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Site);
            if (_selectedOrg != null)
            {
                _selectedSiteCount = await _organisationManager.GetSelectedSiteCount(_selectedOrg.Id);
            }

            siteOption.OptionDetail = _selectedSiteCount > 0 ? string.Format(LanguageResolver.SelectedLabel, _selectedSiteCount) : LanguageResolver.NoneSelectedLabel;
        }

        private void AddOrganisationsOption(bool initialise = true)
        {
            var existing = _tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Organisation);

            if (existing == null)
            {
                existing = new SelectionOptionViewModel
                {
                    OptionTitle = SharedContext.IsLight ? LanguageResolver.SelectionCompany : LanguageResolver.SelectionOrg,
                    Option = SelectionOptionViewModel.OptionType.Organisation,
                    ShowDisclosure = true,
                    Index = 0
                };
                _tempSelectionOptions.Add(existing);
            }

            // Blocks the calling thread until the count arrives and runs on every call, whatever
            // initialise is.
            _orgCount = Task.Run(_organisationManager.GetOrganisationCount).Result;

            if (initialise) return;

            _ = DoOrganisationOptionDetail();
        }
        /// <summary>
        /// Refreshes _selectedOrg from the stored selection on each call, so the other detail
        /// methods see the current organisation only after this one has run.
        /// </summary>
        private async Task DoOrganisationOptionDetail()
        {
            var option = SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Organisation);
            _selectedOrg = await _organisationManager.LoadSelectedOrganisation();

            option.OptionDetail = _selectedOrg != null ? _selectedOrg.Name.ToUpper() :
                LanguageResolver.NoneSelectedLabel;

        }
        #endregion

        #region Navigation
        /// <summary>
        /// Without an organisation, every row except the organisation row only shows a toast.
        /// </summary>
        private async Task NavigateToViewAsync(SelectionOptionViewModel option)
        {
            if (_selectedOrg == null && option.Option != SelectionOptionViewModel.OptionType.Organisation)
            {
                var msg = SharedContext.IsLight ? LanguageResolver.CompanyNotSelected : LanguageResolver.OrgNotSelected;
                _userInteraction.ToastAlert(msg, 4000);
                return;
            }
            // The asset and driver rows also need at least one site. For example, tapping Assets
            // with _selectedSiteCount 0 shows SiteNotSelected, while the organisation, site and
            // event rows pass through.
            if (option.Option != SelectionOptionViewModel.OptionType.Organisation && option.Option != SelectionOptionViewModel.OptionType.Event && _selectedSiteCount == 0 && option.Option != SelectionOptionViewModel.OptionType.Site)
            {
                _userInteraction.ToastAlert(LanguageResolver.SiteNotSelected, 4000);
                return;
            }

            switch (option.Option)
            {
                case SelectionOptionViewModel.OptionType.Organisation:

                    // A null result means the picker closed without a choice.
                    var result = await NavigationService.Navigate<OrganisationsViewModel, string, OrganisationViewModel>().ConfigureAwait(false);
                    if (result != null)
                    {
                        try
                        {
                            OrgChanged = true;

                            IsLoading = true;

                            var selectedOrg = result.Map<OrganisationEntity>();
                            var newSelectionOrgSession = await _organisationManager.GetSystemUserOrgSessionAsync(selectedOrg);
                            // A change of system user type can change permissions and therefore
                            // which rows exist, so it decides whether the rows are rebuilt below.
                            bool mustReset = _userSettings.SystemUserType != newSelectionOrgSession.SystemUserType;

                            _userSettings.SystemUserType = newSelectionOrgSession.SystemUserType;

                            // Asset permissions are updated before any permission is fetched again
                            // further down.
                            await UpdateAssetPermissionsAsync();

                            if (newSelectionOrgSession.OrganisationDetail != null)
                            {
                                SharedContext.UpdatePlatformType(newSelectionOrgSession.OrganisationDetail.PlatformType);
                            }

                            _tabsRouter.ResetSelectedTabCommand.Execute();


                            // CreateOptions replaces SelectionOptions with new rows whose details
                            // DoOptionsDetailsAsync then fills.
                            if (mustReset)
                            {
                                FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_SELECTIONS.Id);
                                FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id);

                                CreateOptions();
                            }

                            OrgSelected = true;
                            IsLoading = false;
                            // Passing true clears notifications and selects this organisation. Any
                            // exception from it lands in the catch below.
                            await DoOptionsDetailsAsync(true, result);
                        }
                        catch (Exception ex)
                        {
                            IsLoading = false;
                            ErrorHandler.HandleError("Failed to change organisation!", ex, GetType().Name, nameof(NavigateToViewAsync), true);
                        }
                    }
                    else
                    {
                        // Clearing the backing field without notification makes the OrgSelected
                        // getter below look up the stored organisation again. Only when none
                        // exists is the screen switched to View state, with the app bar cleared,
                        // the Save button hidden and the organisation row refreshed.
                        _orgSelected = false;
                        if (!OrgSelected)
                        {
                            IsLoading = true;
                            Prepare(ViewModelState.View);
                            AppBarButtons = null;

                            _doneViewModelButton.IsVisible = false;
                            await DoOrganisationOptionDetail();

                            IsLoading = false;
                        }
                    }
                    break;

                case SelectionOptionViewModel.OptionType.Site:
                    await NavigationService.Navigate<SitesViewModel, ViewModelState>(ViewModelState.View).ConfigureAwait(false);
                    break;

                case SelectionOptionViewModel.OptionType.Asset:

                    // The asset read permission is fetched at tap time. Without it, a toast worded
                    // for vehicles or assets is shown instead of navigating.
                    FetchPlatformPermission(CorePermissions.CanReadAssets.Id);
                    if (Permissions[CorePermissions.CanReadAssets.Id])
                    {
                        await NavigationService.Navigate<AssetsViewModel, ViewModelState>(ViewModelState.View).ConfigureAwait(false);
                    }
                    else
                    {
                        var msg = SharedContext.IsLight ? LanguageResolver.NoAccessVehicles : LanguageResolver.NoAccessAssets;
                        _userInteraction.ToastAlert(msg, 4000);
                    }
                    break;
                case SelectionOptionViewModel.OptionType.Driver:
                    await NavigationService.Navigate<DriversViewModel, ViewModelState>(ViewModelState.View).ConfigureAwait(false);
                    break;
                case SelectionOptionViewModel.OptionType.Event:
                    // The events screen is opened without a state parameter, unlike the site,
                    // asset and driver screens.
                    await NavigationService.Navigate<EventsViewModel>().ConfigureAwait(false);
                    break;
            }
        }
        #endregion

        #region Props
        /// <summary>
        /// When the new list is non-empty, the setter makes sure the event row exists in the
        /// scratch list only. SelectionOptions is not touched and no change notification is raised.
        /// </summary>
        public MvxObservableCollection<EventViewModel> EventList
        {
            get
            {
                return _eventList;
            }
            set
            {
                _eventList = value;
                if (_eventList.Count > 0)
                {
                    AddEventsOption(true);
                }
            }
        }

        /// <summary>
        /// Always replaced as a whole list, so bindings update through the notification raised in
        /// the setter.
        /// </summary>
        public IList<SelectionOptionViewModel> SelectionOptions
        {
            get => _selectionOptions;
            set
            {
                _selectionOptions = value;
                RaisePropertyChanged(() => SelectionOptions);
            }
        }

        private IList<SelectionOptionViewModel> _selectionOptions;
        /// <summary>
        /// Scratch list that CreateOptions recreates on each call and then sorts into
        /// SelectionOptions.
        /// </summary>
        private IList<SelectionOptionViewModel> _tempSelectionOptions;
        private int _orgCount;
        private int _selectedSiteCount;
        private readonly AppBarButtonViewModel _doneViewModelButton;
        /// <summary>
        /// Last event list fetched by DoEventsOptionDetail, reused when no organisation is
        /// selected.
        /// </summary>
        private MvxObservableCollection<EventViewModel> _events;
        private MvxObservableCollection<EventViewModel> _eventList;

        #endregion

        #region Commands

        private MvxAsyncCommand<SelectionOptionViewModel> _navCommand;
        public ICommand ItemSelectedCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                _navCommand = _navCommand ?? new MvxAsyncCommand<SelectionOptionViewModel>(NavigateToViewAsync);
                return _navCommand;
            }
        }

        private MvxAsyncCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Save can run only while OrgSelected is true, which may block while the stored
                // organisation is looked up.
                return _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveAsync, () => OrgSelected));
            }
        }
        private bool _orgSelected;
        /// <summary>
        /// While false, each read blocks on loading the stored organisation and caches true once
        /// one exists. A true value stays until the setter or NavigateToViewAsync clears the
        /// backing field.
        /// </summary>
        public bool OrgSelected
        {
            get
            {
                if (!_orgSelected)
                    _orgSelected = Task.Run(_organisationManager.LoadSelectedOrganisation).Result != null;

                return _orgSelected;
            }

            set
            {
                _orgSelected = value;
                RaisePropertyChanged(() => OrgSelected);
            }
        }
        #endregion

        #region ClosingMethods


        /// <summary>
        /// Just closes this view model; this method stores nothing itself.
        /// </summary>
        private Task SaveAsync()
        {
            return NavigationService.Close(this);
        }

        #endregion
    }
}
