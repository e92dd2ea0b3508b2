/*
 * A view model for a favourites screen that lists either drivers or assets, chosen by
 * SharedContext.IsShowingDrivers. Initialize reads permissions, sets app bar button visibility and
 * starts InitPageAsync on a background task. InitPageAsync checks for a selected organisation and
 * then calls FetchFavouritesAsync, which runs under an async lock and loads favourites from the
 * driver or asset manager into AllList. Setting AllList or SearchString reruns FilterList, which
 * rebuilds FilteredList for the bound view. Assigning SubscriptionState drives the banner texts,
 * the selections icon, the plus button state and which entries are hidden, while messenger
 * handlers reset HasFetched or per-item flags so that later fetches reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading;
using FFImageLoading.Cache;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Data.Settings;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using SubscriptionState = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SubscriptionState;
using SystemUserType = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SystemUserType;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites
{
    public class FleetOverviewViewModel : BaseViewModel, IFavouritesBaseViewModel
    {
        /// <summary>
        /// Backing fields for the lazily created commands; each one is built on the first read of
        /// its public ICommand property and reused afterwards.
        /// </summary>
        private MvxAsyncCommand<FavouriteViewModel> _favouriteSelectedCommand;
        private MvxAsyncCommand _quickSelectionsCommand;
        private MvxAsyncCommand _addFavouriteCommand;

        /// <summary>
        /// The constructor stores the tokens returned by the messenger subscriptions here;
        /// MvvmCross holds subscriptions weakly by default, so the tokens must stay referenced for
        /// the handlers to keep firing.
        /// </summary>
        private MvxSubscriptionToken _favouriteRefreshToken;
        private MvxSubscriptionToken _settingsChangedToken;

        /// <summary>
        /// Holds the result of EnsureDrivers from asset-tab fetches; once it is true, later asset
        /// fetches skip that call.
        /// </summary>
        bool _driversEnsured;

        /// <summary>
        /// Set to true by the constructor and by RefreshDataAsync.
        /// </summary>
        public bool PullToRefresh { get; set; }

        /// <summary>
        /// Makes overlapping FetchFavouritesAsync calls from Initialize, tab switches and refreshes
        /// run one at a time; a caller that waited usually finds HasFetched already true and takes
        /// the short path.
        /// </summary>
        readonly Nito.AsyncEx.AsyncLock _fetchFavouritesLock = new Nito.AsyncEx.AsyncLock();
        readonly IDriverManager _driverManager;
        readonly IAssetManager _assetManager;
        readonly IApplicationConfiguration _appConfigService;
        readonly IOrganisationManager _organisationManager;
        readonly IUserSettings _userSettings;
        readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// Full asset list captured during asset-tab fetches and matched by id against subscription
        /// statuses in the SubscriptionState setter; it stays null until the first asset fetch.
        /// </summary>
        List<AssetEntity> _allAssets;
        /// <summary>
        /// Favourites with no subscription id, which FilterList strips from FilteredList. Only the
        /// suspended branch on the asset tab fills it; the other subscription branches reset it to
        /// empty.
        /// </summary>
        private List<FavouriteViewModel> _nonSubscriptionAssets = new List<FavouriteViewModel>();
        

        public override string NavbarTitle => LanguageResolver.FleetOverview;
        /// <summary>
        /// LoadPageDataAsync sets this to true for its own fetch and clears it afterwards, so
        /// fetches started later by RefreshDataAsync do not set IsLoading.
        /// </summary>
        public bool ShouldShowIsLoadingIcon { get; set; } = true;
        /// <summary>
        /// RefreshDataAsync raises this interaction before it refetches, so the bound view can
        /// react to a pull-to-refresh.
        /// </summary>
        public MvxInteraction RefreshDataSet { get; set; } = new MvxInteraction();

        /// <summary>
        /// Stores the managers and subscribes to favourite-refresh and setting-change messages for
        /// the lifetime of the view model.
        /// </summary>
        public FleetOverviewViewModel(IMvxMessenger messenger,
            IDriverManager driverManager,
            IAssetManager assetManager,
            IApplicationConfiguration appConfigService,
            IOrganisationManager organisationManager,
            IUserSettings userSettings,
            ISubscriptionManager subscriptionManager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _driverManager = driverManager;
            _assetManager = assetManager;
            _appConfigService = appConfigService;
            _organisationManager = organisationManager;
            _userSettings = userSettings;
            _subscriptionManager = subscriptionManager;

            PullToRefresh = true;

            _favouriteRefreshToken = messenger.Subscribe<RefreshFavouriteMessage>(OnRefreshFavourites);
            _settingsChangedToken = messenger.Subscribe<SettingChangedMessage>(OnSettingChanged);            
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        private MvxObservableCollection<FavouriteViewModel> _allList;
        /// <summary>
        /// Assigning a new collection reruns FilterList at once; changes made to the existing
        /// collection in place do not refilter it.
        /// </summary>
        public MvxObservableCollection<FavouriteViewModel> AllList
        {
            get => _allList;
            set
            {
                SetProperty(ref _allList, value);
                FilterList();
            }
        }

        private MvxObservableCollection<FavouriteViewModel> _filteredList;
        public MvxObservableCollection<FavouriteViewModel> FilteredList
        {
            get => _filteredList;
            set => SetProperty(ref _filteredList, value);
        }

        /// <summary>
        /// Builds a new collection from AllList. With no search text, it keeps items whose IsDriver
        /// matches the current tab. Otherwise it keeps items whose Name, Description or non-empty
        /// Address contains the search text, ignoring case, and then applies the same tab filter.
        /// For example, with search "van" on the asset tab, an asset named "Blue Van" stays and a
        /// driver named "Vanessa" is dropped by the IsDriver check. Entries in
        /// _nonSubscriptionAssets are removed last.
        /// </summary>
        private void FilterList()
        {
            var filtered = new MvxObservableCollection<FavouriteViewModel>();

            if (AllList != null)
            {
                if (string.IsNullOrEmpty(SearchString))
                {
                    filtered = new MvxObservableCollection<FavouriteViewModel>(AllList.Where(f => f.IsDriver == SharedContext.IsShowingDrivers));
                }
                else
                {
                    // Name and Description are lowercased without a null check, so every favourite
                    // needs both set; Address may be null or empty.
                    filtered = new MvxObservableCollection<FavouriteViewModel>(AllList.Where(o => o.Name.ToLowerInvariant().Contains(SearchString.ToLowerInvariant())
                                                                                                || o.Description.ToLowerInvariant().Contains(SearchString.ToLowerInvariant())
                                                                                                || (!string.IsNullOrEmpty(o.Address) && o.Address.ToLowerInvariant().Contains(SearchString.ToLowerInvariant())))
                                                                                                .ToList().Where(f => f.IsDriver == SharedContext.IsShowingDrivers));
                }
            }

            // The list holds items taken from AllList itself, so they match the same instances in
            // the filtered collection.
            if (_nonSubscriptionAssets != null)
            {
                filtered.RemoveItems(_nonSubscriptionAssets);
            }

            // FilteredList is always replaced, with an empty collection when AllList is null.
            FilteredList = filtered;
        }

        /// <summary>
        /// Builds the profile button, a plus button labelled for vehicles or assets that needs
        /// CanCreateAssets, and the selections button. Later code finds these buttons by Type and
        /// Position rather than by id.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var appBarButtons = new MvxObservableCollection<AppBarButtonViewModel>();
            appBarButtons.Add(AppBarButtonViewModelExtensions.CreateProfile(this));
            appBarButtons.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.PlusButton, AppBarButtonPosition.Right, SharedContext.IsLight? LanguageResolver.AddVehicle : LanguageResolver.AddAsset, AddFavouriteCommand, null, CorePermissions.CanCreateAssets.Id));
            appBarButtons.Add(CreateSelectionsButton());

            return appBarButtons;
        }

        /// <summary>
        /// The required permission follows the tab shown when the buttons are created, and the icon
        /// follows the current SelectionsIconSubscriptionState.
        /// </summary>
        private AppBarButtonViewModel CreateSelectionsButton()
        {
            if (SharedContext.IsShowingDrivers)
                return AppBarButtonViewModel.Create(2, GetSelectionsButtonType(SelectionsIconSubscriptionState), AppBarButtonPosition.Right, LanguageResolver.Selections, QuickSelectionsCommand, null, CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id);
            else
                return AppBarButtonViewModel.Create(2, GetSelectionsButtonType(SelectionsIconSubscriptionState), AppBarButtonPosition.Right, LanguageResolver.Selections, QuickSelectionsCommand, null, CorePermissions.CAN_READ_ASSET_SELECTIONS.Id);
        }

        /// <summary>
        /// Suspended maps to the cross icon and arrears to the exclamation icon; NoSubscription and
        /// any other state fall back to the favourites icon.
        /// </summary>
        private AppBarButtonType GetSelectionsButtonType(SubscriptionState subscriptionState)
        {
            switch (subscriptionState)
            {
                case SubscriptionState.NoSubscription:
                    return AppBarButtonType.FavouritesButton;
                case SubscriptionState.SubscriptionInArrears:
                    return AppBarButtonType.ExclamationButton;
                case SubscriptionState.SubscriptionSuspended:
                    return AppBarButtonType.CrossButton;
                default:
                    return AppBarButtonType.FavouritesButton;
            }
            
        }

        private string _searchString;
        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                FilterList();
            }
        }

        /// <summary>
        /// Needs the asset-trips permission, which Initialize fetches, and a system user type other
        /// than Driver.
        /// </summary>
        public bool ShowAssetTab => Permissions[CorePermissions.CAN_READ_ASSET_TRIPS.Id] && _userSettings.SystemUserType != SystemUserType.Driver;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        private bool _shouldShowNoAssetView;
        public bool ShouldShowNoAssetView
        {
            get => _shouldShowNoAssetView;
            set
            {
                _shouldShowNoAssetView = value;
                RaisePropertyChanged(() => ShouldShowNoAssetView);
            }
        }

        /// <summary>
        /// Like ShouldShowNoAssetView, it notifies on every assignment, so repeated true values
        /// from each fetch and subscription update still reach the bindings.
        /// </summary>
        private bool _fetchPositions;
        public bool FetchPositions
        {
            get => _fetchPositions;
            set
            {
                _fetchPositions = value;
                RaisePropertyChanged(() => FetchPositions);
            }
        }

        public string FilterPlaceholder => LanguageResolver.FilterBox;
        public string AssetsTabLabel => SharedContext.IsLight ? LanguageResolver.Vehicles : LanguageResolver.Assets;
        public string DriversTabLabel => SharedContext.IsLight ? LanguageResolver.Users : LanguageResolver.Drivers;

        public string NoVehiclesLabel => LanguageResolver.NoVehicles;
        public string TrackVehicleLabel => LanguageResolver.TrackVehicleTitle;
        public string AddVehicleNoVehicleLabel => LanguageResolver.AddVehicleNoVehicle;
        public string TrackVehicleSubLabel => SharedContext.IsLight ? LanguageResolver.VehicleSubscriptionRequirement : LanguageResolver.TrackVehicleSubTitle;

        private SubscriptionState _selectionsIconSubscriptionState;
        /// <summary>
        /// After storing the value, the setter finds the first button whose type is one of the
        /// three selections icons and swaps its type to match. States other than the three listed
        /// leave the icon as it is. The button must be present, because the result is used without
        /// a null check.
        /// </summary>
        public SubscriptionState SelectionsIconSubscriptionState
        {
            get => _selectionsIconSubscriptionState;
            set
            {
                SetProperty(ref _selectionsIconSubscriptionState, value);

                var selectionsPlusBtn = AppBarButtons.FirstOrDefault(x => x.Type == AppBarButtonType.FavouritesButton ||
                                                                          x.Type == AppBarButtonType.CrossButton ||
                                                                          x.Type == AppBarButtonType.ExclamationButton);

                switch (value)
                {
                    case SubscriptionState.NoSubscription:
                        selectionsPlusBtn.Type = AppBarButtonType.FavouritesButton;
                        break;
                    case SubscriptionState.SubscriptionInArrears:
                        selectionsPlusBtn.Type = AppBarButtonType.ExclamationButton;
                        break;
                    case SubscriptionState.SubscriptionSuspended:
                        selectionsPlusBtn.Type = AppBarButtonType.CrossButton;
                        break;
                }
            }
        }

        /// <summary>
        /// On the asset tab it switches the plus button between its enabled and disabled types; on
        /// the driver tab only the base value changes. DoAddFavouriteAsync and DoSelectItemAsync
        /// return early while this is true.
        /// </summary>
        public override bool SubscriptionDisabled
        {
            get => base.SubscriptionDisabled;
            set
            {
                base.SubscriptionDisabled = value;

                if (!SharedContext.IsShowingDrivers)
                {
                    var addFavBtn = AppBarButtons.FirstOrDefault(x => x.Type == AppBarButtonType.PlusButton || x.Type == AppBarButtonType.DisabledPlusButton);
                    if (value)
                        addFavBtn.Type = AppBarButtonType.DisabledPlusButton;
                    else
                        addFavBtn.Type = AppBarButtonType.PlusButton;
                }
            }
        }

        private string _subscriptionBannerTopText;
        public override string SubscriptionBannerTopText
        {
            get => _subscriptionBannerTopText;
            set => SetProperty(ref _subscriptionBannerTopText, value);
        }

        private string _subscriptionBannerBottomText;
        public override string SubscriptionBannerBottomText
        {
            get => _subscriptionBannerBottomText;
            set => SetProperty(ref _subscriptionBannerBottomText, value);
        }

        public ICommand FavouriteSelectedCommand => _favouriteSelectedCommand = _favouriteSelectedCommand ?? new MvxAsyncCommand<FavouriteViewModel>(DoSelectItemAsync);
        public ICommand QuickSelectionsCommand => _quickSelectionsCommand = _quickSelectionsCommand ?? new MvxAsyncCommand(DoQuickSelectionsAsync);
        public ICommand AddFavouriteCommand => _addFavouriteCommand = _addFavouriteCommand ?? new MvxAsyncCommand(DoAddFavouriteAsync);

        private MvxCommand _assetsCommand;
        public MvxCommand AssetsCommand
        {
            get => _assetsCommand ?? (_assetsCommand = new MvxCommand(DoAssets));
        }

        /// <summary>
        /// Switches to the asset tab, updates the plus button and starts InitPageAsync without
        /// awaiting it; InitPageAsync clears HasFetched, so the list reloads for the new tab.
        /// </summary>
        private void DoAssets()
        {
            SharedContext.IsShowingDrivers = false;
            ShowHidePlusButton();
            Task.Run(InitPageAsync);
        }

        private MvxCommand _driversCommand;
        public MvxCommand DriversCommand
        {
            get => _driversCommand ?? (_driversCommand = new MvxCommand(DoDrivers));
        }

        /// <summary>
        /// Same as DoAssets but for the driver tab, where ShowHidePlusButton always hides the plus
        /// button.
        /// </summary>
        private void DoDrivers()
        {
            SharedContext.IsShowingDrivers = true;
            ShowHidePlusButton();
            Task.Run(InitPageAsync);
        }

        /// <summary>
        /// Permissions are fetched first because ShowAssetTab and ShowHidePlusButton read them. The
        /// page load is started on the thread pool and not awaited, so Initialize returns before
        /// any data arrives.
        /// </summary>
        public async override Task Initialize()
        {
            FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_TRIPS.Id);
            FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_TRIPS.Id);
            FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id);
            FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_SELECTIONS.Id);
            FetchPlatformPermission(CorePermissions.CanCreateAssets.Id);

            var selectionsBtn = AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Right && (x.Type == AppBarButtonType.FavouritesButton || x.Type == AppBarButtonType.CrossButton || x.Type == AppBarButtonType.ExclamationButton));
            if (selectionsBtn != null)
            {
                selectionsBtn.IsVisible = true;
            }

            // The plus button starts hidden and stays so until ShowHidePlusButton runs from a tab
            // switch or a SubscriptionState change. SingleOrDefault needs exactly one matching
            // button here, because the result is dereferenced directly.
            AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Right && (x.Type == AppBarButtonType.PlusButton || x.Type == AppBarButtonType.DisabledPlusButton)).IsVisible = false;

            Task.Run(InitPageAsync);
        }

        /// <summary>
        /// When HasFetched is already true, it skips the reload and only refreshes the map,
        /// requests positions and clears the search. Otherwise it loads the current tab's
        /// favourites, passing fetchFromApi to the manager's update call. RefreshDataAsync passes
        /// true after clearing HasFetched; InitPageAsync uses the default false.
        /// </summary>
        public async Task FetchFavouritesAsync(bool fetchFromApi = false)
        {
            using (await _fetchFavouritesLock.LockAsync())
            {
                if (HasFetched == true)
                {
                    RefreshMap();
                    FetchPositions = true;
                    // Clearing the search through the property also reruns FilterList.
                    SearchString = string.Empty;
                    IsRefreshing = false;
                    return;
                }

                if (ShouldShowIsLoadingIcon)
                {
                    IsLoading = true;
                }

                try
                {

                if (SharedContext.IsShowingDrivers)
                {
                    FetchPlatformPermission(CorePermissions.CAN_READ_DRIVER_SELECTIONS.Id);

                    // When the driver manager flags a forced fetch, a full FetchDrivers(true) runs
                    // before the list update.
                    if (_driverManager.ForceFetchDrivers)
                    {
                        await _driverManager.FetchDrivers(true);
                    }

                    await _driverManager.UpdateDriverList(fetchFromApi);
                    var favourites = await _driverManager.LoadFavouriteDrivers();
                    // Assigning AllList filters the list before CheckSubscriptionsAsync runs.
                    AllList = new MvxObservableCollection<FavouriteViewModel>(favourites);
                    await CheckSubscriptionsAsync();
                }
                else
                {
                    FetchPlatformPermission(CorePermissions.CAN_READ_ASSET_SELECTIONS.Id);                 
                    await _assetManager.UpdateAssetList(fetchFromApi);
                    var favourites = await _assetManager.LoadFavouriteAssets();
                    AllList = new MvxObservableCollection<FavouriteViewModel>(favourites);
                    // The full asset list is stored for the SubscriptionState setter, which
                    // matches it against per-entity subscription statuses.
                    _allAssets = await _assetManager.FetchAssets();
                    await CheckSubscriptionsAsync();

                    // EnsureDrivers runs only on asset-tab fetches and keeps being called until it
                    // once returns true.
                    if (!_driversEnsured)
                    {
                        _driversEnsured = await _driverManager.EnsureDrivers();
                    }
                }

                // HasFetched is set only after a load completes. If an exception escapes, the
                // finally block still clears the loading flags but HasFetched stays false, so the
                // next call loads again.
                HasFetched = true;
                SearchString = string.Empty;
                IsLoading = false;
                FetchPositions = true;
                IsRefreshing = false;

                RefreshMap();
                }
                finally
                {
                    // Runs on both success and failure, so the loading and refreshing indicators
                    // never stay on after a fetch ends.
                    IsLoading = false;
                    IsRefreshing = false;
                }
            }
        }

        /// <summary>
        /// Arrears and suspended states are handled on a background task that fetches per-entity
        /// subscription statuses for the organisation. That task checks SubscriptionState again
        /// when it runs, so it acts on the latest value. Any other state is handled at once within
        /// the setter.
        /// </summary>
        public override SubscriptionState SubscriptionState
        {
            get => base.SubscriptionState;
            set
            {
                base.SubscriptionState = value;

                if (SubscriptionState == SubscriptionState.SubscriptionInArrears || SubscriptionState == SubscriptionState.SubscriptionSuspended)
                {
                    Task.Run(async () =>
                    {
                        var subscriptionEntities = await _subscriptionManager.GetSubscriptionEntityStatusCollectionByOrgIdAsync();

                        // Suspended disables adding and selecting. The driver tab gets the
                        // suspended banner; the asset tab is handled per asset below. Every
                        // favourite in AllList then shows its suspended card.
                        if (SubscriptionState == SubscriptionState.SubscriptionSuspended)
                        {
                            SubscriptionDisabled = true;
                            ShowHidePlusButton();

                            if (SharedContext.IsShowingDrivers)
                            {
                                SubscriptionBannerTopText = LanguageResolver.SubscriptionSuspended;
                                SubscriptionBannerBottomText = _userSettings.SystemUserType == SystemUserType.OrgAdmin ? LanguageResolver.SubscriptionNavigateToWeb : LanguageResolver.SubscriptionContactAdmin;
                                SelectionsIconSubscriptionState = SubscriptionState.SubscriptionSuspended;
                            }
                            else
                            {
                                // Keeps the assets whose id appears among entities with suspended
                                // status. For example, statuses A suspended and B in arrears with
                                // assets A, B and C give [A]. The result stays null if no asset
                                // fetch has happened yet.
                                List<AssetEntity> suspendedAssets = null;

                                if (_allAssets != null)
                                {
                                    suspendedAssets = _allAssets.Where(x => subscriptionEntities.Where(y => y.SubscriptionStatus == SubscriptionState.SubscriptionSuspended)
                                        .Any(y => y.EntityId == x.Id)).ToList();
                                }


                                // Copies the subscription id and name onto favourites whose
                                // FavouriteId equals an entity id. Favourites with no matching
                                // entity keep their current SubscriptionId, and those at zero are
                                // collected next as non-subscription entries.
                                foreach (var asset in subscriptionEntities)
                                {
                                    var entity = AllList.FirstOrDefault(x => x.FavouriteId == asset.EntityId);
                                    if (entity != null)
                                    {
                                        entity.SubscriptionId = asset.SubscriptionId;
                                        entity.SubscriptionName = asset.SubscriptionName;
                                    }
                                }
                                
                                // FilterList then hides these entries from FilteredList.
                                _nonSubscriptionAssets = AllList.Where(x => x.SubscriptionId == 0).ToList();
                                FilterList();

                                // The banner text appears only when a listed favourite is among
                                // the suspended assets; otherwise the banners are blanked, but the
                                // selections icon still shows suspended.
                                if (suspendedAssets != null && AllList.Any(x => suspendedAssets.Any(y => x.FavouriteId == y.Id)))
                                {
                                    SubscriptionBannerTopText = LanguageResolver.SubscriptionVehiclesSuspended;
                                    SubscriptionBannerBottomText = _userSettings.SystemUserType == SystemUserType.OrgAdmin ? LanguageResolver.SubscriptionNavigateToWeb : LanguageResolver.SubscriptionContactAdmin;
                                    SelectionsIconSubscriptionState = SubscriptionState.SubscriptionSuspended;
                                }
                                else
                                {
                                    SubscriptionBannerTopText = "";
                                    SubscriptionBannerBottomText = "";
                                    SelectionsIconSubscriptionState = SubscriptionState.SubscriptionSuspended;
                                }

                            }

                            foreach (var favViewModel in AllList)
                            {
                                favViewModel.ShowSuspendedCard = true;
                            }
                        }
                        else if (SubscriptionState == SubscriptionState.SubscriptionInArrears)
                        {
                            // Arrears keeps adding and selecting enabled and shows the arrears
                            // banner on the driver tab.
                            ShowHidePlusButton();
                            SubscriptionDisabled = false;

                            if (SharedContext.IsShowingDrivers)
                            {
                                SubscriptionBannerTopText = LanguageResolver.SubscriptionArrears;
                                SubscriptionBannerBottomText = _userSettings.SystemUserType == SystemUserType.OrgAdmin ? LanguageResolver.SubscriptionNavigateToWeb : LanguageResolver.SubscriptionContactAdmin;
                                SelectionsIconSubscriptionState = SubscriptionState.SubscriptionInArrears;
                            }
                            else
                            {
                                List<AssetEntity> arrearsAssets = null;

                                if (_allAssets != null)
                                {
                                    // Same match as for suspended assets, but against entities
                                    // whose status is in arrears.
                                    arrearsAssets = _allAssets.Where(x => subscriptionEntities.Where(y => y.SubscriptionStatus == SubscriptionState.SubscriptionInArrears)
                                        .Any(y => y.EntityId == x.Id)).ToList();
                                }

                                // As in the suspended branch, the banner appears only when a
                                // listed favourite is in arrears, while the icon shows arrears
                                // either way.
                                if (arrearsAssets != null && AllList.Any(x => arrearsAssets.Any(y => x.FavouriteId == y.Id)))
                                {
                                    SubscriptionBannerTopText = LanguageResolver.SubscriptionArrears;
                                    SubscriptionBannerBottomText = _userSettings.SystemUserType == SystemUserType.OrgAdmin ? LanguageResolver.SubscriptionNavigateToWeb : LanguageResolver.SubscriptionContactAdmin;
                                    SelectionsIconSubscriptionState = SubscriptionState.SubscriptionInArrears;
                                }
                                else
                                {
                                    SubscriptionBannerTopText = "";
                                    SubscriptionBannerBottomText = "";
                                    SelectionsIconSubscriptionState = SubscriptionState.SubscriptionInArrears;
                                }
                            }

                            // Arrears clears the per-card subscription details and suspended
                            // flags, and the empty _nonSubscriptionAssets list below stops
                            // FilterList from hiding anything.
                            foreach (var favViewModel in AllList)
                            {
                                favViewModel.ShowSuspendedCard = false;
                                favViewModel.SubscriptionId = 0;
                                favViewModel.SubscriptionName = "";
                            }

                            _nonSubscriptionAssets = new List<FavouriteViewModel>();
                            FilterList();
                            FetchPositions = true;
                        }
                    });
                }
                else
                {
                    // Any other state resets the banners, icon and cards in the setter itself.
                    // AllList is iterated directly here, so it must be non-null when such a state
                    // is assigned.
                    ShowHidePlusButton();

                    SubscriptionBannerTopText = "";
                    SubscriptionBannerBottomText = "";
                    SelectionsIconSubscriptionState = SubscriptionState.NoSubscription;

                    foreach (var favViewModel in AllList)
                    {
                        favViewModel.ShowSuspendedCard = false;
                        favViewModel.SubscriptionId = 0;
                        favViewModel.SubscriptionName = "";
                    }

                    _nonSubscriptionAssets = new List<FavouriteViewModel>();
                    FilterList();
                    FetchPositions = true;
                }

                // This fires right away, before the background task for arrears or suspended
                // states has finished; that task's own FilterList call replaces FilteredList
                // later.
                RaisePropertyChanged(() => FilteredList);
            }
        }


        /// <summary>
        /// Hides the plus button on the driver tab and, on the asset tab, shows it only with
        /// CanCreateAssets. It does nothing when the button is missing, and SingleOrDefault throws
        /// if more than one button matches.
        /// </summary>
        private void ShowHidePlusButton()
        {
            var addFavBtn = AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Right && (x.Type == AppBarButtonType.PlusButton || x.Type == AppBarButtonType.DisabledPlusButton));
            if (addFavBtn != null)
            {
                if (SharedContext.IsShowingDrivers)
                {
                    addFavBtn.IsVisible = false;
                }
                else
                {
                    addFavBtn.IsVisible = Permissions[CorePermissions.CanCreateAssets.Id];
                }
            }
        }

        /// <summary>
        /// Clears the image memory cache, marks every favourite unfetched and raises
        /// RefreshDataSet. It then clears HasFetched so that FetchFavouritesAsync really reloads
        /// from the API. IsFetchingPositions covers the whole fetch.
        /// </summary>
        protected override async Task RefreshDataAsync()
        {
            await ImageService.Instance.InvalidateCacheAsync(CacheType.Memory);
            if (AllList != null)
            {
                foreach (var fav in AllList)
                {
                    fav.HasFetched = false;
                }
            }

            IsFetchingPositions = true;
            RefreshDataSet.Raise();
            PullToRefresh = true;
            HasFetched = false;
            await FetchFavouritesAsync(true).ConfigureAwait(false);
            IsFetchingPositions = false;
        }

        /// <summary>
        /// Each time the view appears, only the permission for personal profile pictures is fetched
        /// again.
        /// </summary>
        public override void ViewAppearing()
        {
            FetchPlatformPermission(TalsaTix.Mobile.Core.WebApi.Shared.Constants.CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id);
        }

        /// <summary>
        /// Publishes a favourites map refresh for every device type except Web.
        /// </summary>
        public void RefreshMap()
        {
            if (_appConfigService.GetDeviceType() != DeviceType.Web)
            {
                var msgParams = new MapParameter
                {
                    MapContentType = MapContentType.Favourites
                };
                Messenger.Publish(new MapRefreshMessage(msgParams));
            }
        }

        /// <summary>
        /// A positions-only message marks each favourite unfetched and requests positions, and does
        /// nothing while AllList is null. Other messages are routed by the name of the sender's
        /// type. Asset or driver view models only clear HasFetched, while site or organisation view
        /// models also empty both lists. Any other sender is ignored. Nothing is fetched here; the
        /// reload happens on the next FetchFavouritesAsync call.
        /// </summary>
        protected void OnRefreshFavourites(RefreshFavouriteMessage message)
        {
            if (message.PositionsOnly)
            {
                if (AllList != null)
                {
                    foreach (var fav in AllList)
                    {
                        fav.HasFetched = false;
                    }

                    FetchPositions = true;
                }
            }
            else
            {
                // Sender must be a Type, since a null from the cast would throw when Name is read.
                string senderType = (message.Sender as Type).Name;

                switch (senderType)
                {
                    case "AssetsViewModel":
                    case "DriversViewModel":

                        HasFetched = false;

                        break;

                    case "SitesViewModel":
                    case "OrganisationViewModel":

                        HasFetched = false;

                        if (AllList != null)
                        {
                            AllList.Clear();
                        }

                        if (FilteredList != null)
                        {
                            FilteredList.Clear();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing while the subscription is disabled. Otherwise it vibrates and opens
        /// CreateAssetViewModel with assetId 0 and isNewTrial false.
        /// </summary>
        Task DoAddFavouriteAsync()
        {
            if (SubscriptionDisabled)
            {
                return Task.CompletedTask;
            }

            UserInteraction.Vibrate();

            return NavigationService.Navigate<CreateAssetViewModel, (long assetId, bool isNewTrial)>((0, false));
        }

        /// <summary>
        /// With no selected organisation it opens the organisation list. Otherwise it opens the
        /// driver or asset selection view in tabbed state, matching the current tab.
        /// </summary>
        async Task DoQuickSelectionsAsync()
        {
            var org = await _organisationManager.LoadSelectedOrganisation();
            if (org == null)
            {
                await NavigationService.Navigate<OrganisationsViewModel>();
            }
            else
            {
                UserInteraction.Vibrate();
                if (SharedContext.IsShowingDrivers)
                {
                    await NavigationService.Navigate<DriversViewModel, ViewModelState>(ViewModelState.Tabbed);
                }
                else
                {
                    await NavigationService.Navigate<AssetsViewModel, ViewModelState>(ViewModelState.Tabbed);
                }
            }
        }

        /// <summary>
        /// Blocked while the subscription is disabled. The favourite is mapped to an entity through
        /// Utility.Try, and navigation to the detail view happens only when that returns a non-null
        /// entity.
        /// </summary>
        async Task DoSelectItemAsync(FavouriteViewModel fav)
        {
            if (SubscriptionDisabled)
                return;

            var favEntity = Utility.Try(() => fav.Map<FavouriteEntity>(),
                LogLevel.Info,
                "AllFavouritesViewModel failed to map view model to favourite!");

            if (favEntity != null)
            {
                await NavigationService.Navigate<FavouriteDetailViewModel, FavouriteEntity>(favEntity);
            }
        }

        /// <summary>
        /// Reacts only to a change of measurement type. It marks each favourite unfetched and
        /// blanks MaxSpeed, so no speed formatted under the old setting stays on screen.
        /// </summary>
        private void OnSettingChanged(SettingChangedMessage obj)
        {
            if (obj.SettingUpdateType == SettingUpdateType.MeasurementType
                && AllList != null)
            {
                foreach (var fav in AllList)
                {
                    fav.HasFetched = false;
                    fav.MaxSpeed = string.Empty;
                }
            }
        }

        /// <summary>
        /// Shows the empty-state view only in light mode, when the organisation has no assets, on
        /// the asset tab, and when the user may create assets; every one of the four conditions
        /// must hold.
        /// </summary>
        async Task DetermineIfNoAssetsViewShouldShowAsync()
        {
            bool isOrganisationAssetless = await CheckIfOrgHasNoAssets().ConfigureAwait(false);
            ShouldShowNoAssetView = (SharedContext.IsLight && isOrganisationAssetless)
                                     && !SharedContext.IsShowingDrivers
                                     && PermissionManager.AuthorizeByPermissionId(CorePermissions.CanCreateAssets.Id, SharedContext.IsLight);
        }

        /// <summary>
        /// Clears HasFetched so that the following fetch always reloads. The empty-state check runs
        /// only on the asset tab in light mode; every other case hides that view.
        /// </summary>
        public async Task InitPageAsync()
        {
            HasFetched = false;
            if (!SharedContext.IsShowingDrivers && SharedContext.IsLight)
            {
                await DetermineIfNoAssetsViewShouldShowAsync().ConfigureAwait(false);
            }
            else
            {
                ShouldShowNoAssetView = false;
            }
            
            await LoadPageDataAsync().ConfigureAwait(false);            
        }

        /// <summary>
        /// Without a selected organisation it navigates to SelectionsViewModel as the root and
        /// skips the fetch. Otherwise it fetches with the loading icon enabled. In both paths
        /// ShouldShowIsLoadingIcon ends false, so later refreshes load without the icon.
        /// </summary>
        private async Task LoadPageDataAsync()
        {
            var org = await _organisationManager.LoadSelectedOrganisation().ConfigureAwait(false);
            if (org == null)
            {
                await NavigationService.Navigate<SelectionsViewModel, ViewModelState>(ViewModelState.Root);
            }
            else
            {
                ShouldShowIsLoadingIcon = true;
                await FetchFavouritesAsync().ConfigureAwait(false);
            }
            ShouldShowIsLoadingIcon = false;
        }
    }
}
