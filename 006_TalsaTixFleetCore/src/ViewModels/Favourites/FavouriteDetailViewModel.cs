/*
 * Backs a detail screen for one favourite, which is either a driver or an asset, built from the
 * FavouriteEntity passed in as the navigation parameter. Initialize maps that entity into
 * Favourite, sets the Associated flag and the title, starts the first trip fetch without awaiting
 * it, and loads site permissions for assets. ViewAppeared then refreshes the latest position and
 * may publish a map refresh. Trip history is paged: each fetch records the start date of the last
 * entry and the ids of the last cost and fuel entries, and FetchMoreTripsAsync passes these, plus
 * OldestTripId, to get the next page and append it to Trips. Pull-to-refresh and RefreshTripData
 * clear those paging markers and the trip cache before fetching again, while a TripsRefreshMessage
 * replaces a single entry in place.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Fleet.Common.Enums;
    using Core.Helpers.Interfaces;
    using Core.Interfaces;
    using Core.Managers;
    using Core.Mapping;
    using Core.Messages;
    using Core.ViewModels.Common;
    using Core.ViewModels.Favourites.Assets;
    using Core.ViewModels.Favourites.Fuel;
    using Core.ViewModels.Favourites.Transactions;
    using Core.ViewModels.Maps;
    using TalsaTix.Fleet.Data.Settings;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using Nito.AsyncEx;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using TalsaTix.Fleet.Utilities;
    using TalsaTix.Fleet.Utilities.Platform.Application;
    using TalsaTix.Fleet.Utilities.Platform.UserInteraction;

    /// <summary>
    /// Fav detail view model.
    /// </summary>
    /// <seealso cref="BaseViewModel{FavouriteEntity}" />
    public class FavouriteDetailViewModel : BaseViewModel<FavouriteEntity>, IPullToRefreshViewModel
    {
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly ITripManager _tripManager;
        private readonly IEventManager _eventManager;

        private readonly IUserInteraction _userInteraction;
        private readonly ISharedContext _sharedContext;
        private readonly IPermissionManager _permissionManager;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IPositionManager _positionManager;
        /// <summary>
        /// Read only by CanNavigateToAsset, which uses the system user type to deny navigation to
        /// the associated favourite for one kind of system user.
        /// </summary>
        private readonly IUserSettings userSettings;

        /// <summary>
        /// FetchTripDataAsync sets IsLoading only while this is true. ViewAppeared sets it to
        /// false, so trip fetches that begin after the view has appeared do not raise IsLoading.
        /// </summary>
        public bool ShouldShowIsLoadingIcon { get; set; } = true;

        FavouriteViewModel _favourite;
        long _favouriteId;
        MvxObservableCollection<ITripDataModel> _trips;
        string _associatedName;
        string _associatedNameLabel;
        bool _noTripDataVisible;
        bool _isFetchingHistory;
        /// <summary>
        /// Paging cursor holding the id of the last TripViewModel in Trips. It is 0 when the list
        /// has no TripViewModel, and FetchMoreTripsAsync passes it to the trip manager.
        /// </summary>
        long _oldestTripId;
        bool _associated;
        /// <summary>
        /// Kept in a field for as long as the view model lives. Disposing this token ends the
        /// TripsRefreshMessage subscription.
        /// </summary>
        MvxSubscriptionToken _tripsRefreshToken;
        /// <summary>
        /// Paging markers holding the ids of the last cost and last fuel entries seen so far. Null
        /// means no page has been read yet. Every refresh path resets them to null so the next
        /// fetch starts from the first page again.
        /// </summary>
        long? lastCostEntryId;
        long? lastFuelEntryId;

        /// <summary>
        /// StartDate of the last entry of the most recent page, passed to the trip manager together
        /// with the cost and fuel markers. It is reset to null on refresh.
        /// </summary>
        ModelZonedDateTime lastEntryDate;

        /// <summary>
        /// Initializes a new instance of the <see cref="FavouriteDetailViewModel" />
        /// class.
        /// </summary>
        /// <param name="messenger">
        /// Messenger.
        /// </param>
        /// <param name="driverManager">
        /// Driver manager.
        /// </param>
        /// <param name="assetManager">
        /// Asset manager.
        /// </param>
        /// <param name="tripManager">
        /// Trip manager.
        /// </param>
        /// <param name="logProvider">
        /// The log provider.
        /// </param>
        /// <param name="navigationService">
        /// The navigation service.
        /// </param>
        public FavouriteDetailViewModel(
            IMvxMessenger messenger,
            IDriverManager driverManager,
            IAssetManager assetManager,
            ITripManager tripManager,
            IApplicationConfiguration appConfigService,
            IPositionManager positionManager,
            IEventManager eventManager,
            ISharedContext sharedContext,
            IPermissionManager permissionManager,
            IUserInteraction userInteraction,
            IUserSettings userSettings,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _driverManager = driverManager;
            _tripManager = tripManager;
            _sharedContext = sharedContext;
            _permissionManager = permissionManager;
            _appConfigService = appConfigService;
            _positionManager = positionManager;
            _eventManager = eventManager;
            _userInteraction = userInteraction;
            this.userSettings = userSettings;

            // Each TripsRefreshMessage goes to OnUpdatedTrip, which re-fetches and replaces only
            // the entry with the message's TripId.
            _tripsRefreshToken = messenger.Subscribe<TripsRefreshMessage>(OnUpdatedTrip);

            NavbarTitle = LanguageResolver.FavDetail;
        }

        /// <summary>
        /// Backs the bindable LastEntryDate property. It is separate from the lastEntryDate paging
        /// marker that the fetch methods update.
        /// </summary>
        DateTime _lastEntryDate;

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var collection = new MvxObservableCollection<AppBarButtonViewModel>();

            // LHS Actions 
            collection.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.Edit, AppBarButtonPosition.LhsFromLeft, LanguageResolver.Edit, EditAssetCommand, null, CorePermissions.CanUpdateAssets.Id, true, !NavigationParameter.IsDriver));

            // RHS Actions 
            collection.Add(this.CreateBackButton());

            return collection;
        }

        public DateTime LastEntryDate
        {
            get => _lastEntryDate;
            set
            {
                _lastEntryDate = value;
                RaisePropertyChanged(() => LastEntryDate);
            }
        }

        /// <summary>
        /// Gets or sets the favourite.
        /// </summary>
        /// <value> The favourite.</value>
        public FavouriteViewModel Favourite
        {
            get => _favourite;
            set
            {
                _favourite = value;
                RaisePropertyChanged(() => Favourite);
            }
        }

        /// <summary>
        /// Gets or sets the favourite identifier.
        /// </summary>
        /// <value> The favourite identifier.</value>
        public long FavouriteId
        {
            get => _favouriteId;
            set
            {
                _favouriteId = value;
                RaisePropertyChanged(() => FavouriteId);
            }
        }

        /// <summary>
        /// Gets or sets the trips.
        /// </summary>
        /// <value> The trips.</value>
        public MvxObservableCollection<ITripDataModel> Trips
        {
            get => _trips;
            set
            {
                _trips = value;

                // The setter needs a non-null collection. When the collection has entries,
                // OldestTripId is recalculated through the property, which raises its change
                // notification.
                if (_trips.Count > 0)
                {
                    OldestTripId = GetOldestTripId(_trips);
                }

                // Only TripViewModel entries receive the favourite's id, name, description, driver
                // flag and image. Cost and fuel entries in the same list are left unchanged.
                // Favourite must already be set, because its members are read here.
                foreach (var trip in _trips.OfType<TripViewModel>())
                {
                    trip.FavouriteId = FavouriteId;
                    trip.Name = Favourite.Name;
                    trip.Description = Favourite.Description;
                    trip.IsDriver = Favourite.IsDriver;
                    trip.ImageUrl = Favourite.ImageUrl;
                }

                // An empty list switches on the no-data message. Any entries, even cost or fuel
                // entries alone, hide it.
                NoTripDataVisible = _trips.Count <= 0;
                RaisePropertyChanged(() => Trips);
            }
        }

        /// <summary>
        /// Takes the last TripViewModel in list order as the oldest. For example, [Trip 50, Cost,
        /// Trip 42, Fuel] gives 42. A null list, an empty list or a list without any TripViewModel
        /// gives 0.
        /// </summary>
        long GetOldestTripId(MvxObservableCollection<ITripDataModel> trips)
        {
            if (trips != null && trips.Count > 0)
            {
                var oldestTrip = trips.LastOrDefault(x => x is TripViewModel);
                if (oldestTrip != null)
                {
                       var castTrip = oldestTrip as TripViewModel;
                        return castTrip.TripId;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets or sets the associated name.
        /// </summary>
        /// <value> The associated name.</value>
        public string AssociatedName
        {
            get => _associatedName;
            set
            {
                _associatedName = value;
                RaisePropertyChanged(() => AssociatedName);
            }
        }

        /// <summary>
        /// Gets the associated name label.
        /// </summary>
        /// <value> The associated name label.</value>
        public string AssociatedNameLabel
        {
            get => _associatedNameLabel;
            set
            {
                _associatedNameLabel = value;
                RaisePropertyChanged(() => AssociatedNameLabel);
            }
        }

        /// <summary>
        /// Gets the trip history.
        /// </summary>
        /// <value> The trip history.</value>
        public string TripHistory => LanguageResolver.TripHistory;

        /// <summary>
        /// Gets the no trip data.
        /// </summary>
        /// <value> The no trip data.</value>
        public string NoTripData => LanguageResolver.NoTripData;

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="FavouriteDetailViewModel" /> no trip data visible.
        /// </summary>
        /// <value> <c>true</c> if no trip data visible; otherwise, <c>false</c>.</value>
        public bool NoTripDataVisible
        {
            get => _noTripDataVisible;
            set
            {
                _noTripDataVisible = value;
                RaisePropertyChanged(() => NoTripDataVisible);
            }
        }

        public bool IsFetchingHistory
        {
            get => _isFetchingHistory;
            set
            {
                _isFetchingHistory = value;
                RaisePropertyChanged(() => IsFetchingHistory);
            }
        }

        public long OldestTripId { 
            get => _oldestTripId; 
            set
            {
                _oldestTripId = value;
                RaisePropertyChanged(() => OldestTripId);
            }
        }

        /// <summary>
        /// The setter also raises CanNavigateToAsset, because that getter reads Associated.
        /// </summary>
        public bool Associated
        {
            get => _associated;
            set
            {
                _associated = value;
                RaisePropertyChanged(() => Associated);
                RaisePropertyChanged(() => CanNavigateToAsset);
            }
        }

        private bool? _canCreateFuel;

        /// <summary>
        /// The first read asks PermissionManager and caches the answer in _canCreateFuel. Later
        /// reads return the cached value, so a permission change after that first read is not
        /// picked up here.
        /// </summary>
        private bool? CanCreateFuel
        {
            get
            {
                if (_canCreateFuel == null)
                {
                    _canCreateFuel = PermissionManager.AuthorizeByPermissionId(CorePermissions.CAN_CREATE_FUEL.Id, SharedContext.IsLight);
                }
                return _canCreateFuel;
            }
        }

        private bool? _canCreateCost;
        /// <summary>
        /// Lazily cached in the same way as CanCreateFuel: the lookup runs once, on first read.
        /// </summary>
        private bool? CanCreateCost
        {
            get
            {
                if (_canCreateCost == null)
                {
                    _canCreateCost = PermissionManager.AuthorizeByPermissionId(CorePermissions.CAN_CREATE_COST.Id, SharedContext.IsLight);
                }
                return _canCreateCost;
            }
        }

        /// <summary>
        /// Because || short-circuits, the fuel permission is looked up only when the cost
        /// permission is false.
        /// </summary>
        public bool CanCreateCostOrFuel => (CanCreateCost.Value || CanCreateFuel.Value);

        private IMvxAsyncCommand<FavouriteViewModel> _associatedSelectedCommand;
        public IMvxAsyncCommand<FavouriteViewModel> AssociatedSelectedCommand
        {
            get
            {
                // Created on first read and reused afterwards, so bindings always get the same
                // command instance. The other command properties below follow the same pattern.
                _associatedSelectedCommand = _associatedSelectedCommand ?? new MvxAsyncCommand<FavouriteViewModel>(ShowAssociatedItemAsync);
                return _associatedSelectedCommand;
            }
        }

        /// <summary>
        /// Gets show map command.
        /// </summary>
        /// <value> The locate command.</value>
        private IMvxAsyncCommand _favMapCommand;
        public IMvxAsyncCommand FavouriteShowMapCommand
        {
            get
            {
                _favMapCommand = _favMapCommand ?? new MvxAsyncCommand(ShowFavouriteOnMapAsync);
                return _favMapCommand;
            }
        }

        /// <summary>
        /// Gets the show more command.
        /// </summary>
        /// <value> The show more command.</value>
        private IMvxAsyncCommand _showMoreCommand;
        public IMvxAsyncCommand ShowMoreCommand
        {
            get
            {
                _showMoreCommand = _showMoreCommand ?? new MvxAsyncCommand(DoFetchAsync);
                return _showMoreCommand;
            }
        }

        /// <summary>
        /// Gets or sets the state of the status image.
        /// </summary>
        /// <value> The status image URL.</value>
        string _statusImageUrl;
        public string StatusImageUrl
        {
            get => _statusImageUrl;
            set
            {
                _statusImageUrl = value;
                RaisePropertyChanged(() => StatusImageUrl);
            }
        }

        /// <summary>
        /// Gets the edit asset command.
        /// </summary>
        /// <value> The edit asset command.</value>
        MvxAsyncCommand _editAssetCommand;
        public ICommand EditAssetCommand
        {
            get
            {
                _editAssetCommand = _editAssetCommand ?? new MvxAsyncCommand(DoEditAssetAsync);
                return _editAssetCommand;
            }
        }

        MvxAsyncCommand _costsCommand;
        /// <summary>
        /// Runs GoToCostsAsync, which checks the cost-creation permission before navigating.
        /// </summary>
        public ICommand CostsCommand => _costsCommand = _costsCommand ?? new MvxAsyncCommand(GoToCostsAsync);

        /// <summary>
        /// For an asset favourite, opens the costs screen with the favourite's own id. For a driver
        /// favourite, it passes Favourite.AssociatedId instead. For example, a driver with
        /// AssociatedId 17 opens costs for [17]. Without the cost-creation permission, it shows an
        /// alert and does not navigate.
        /// </summary>
        async Task GoToCostsAsync()
        {
            UserInteraction.Vibrate();
            if (CanCreateCost.Value)
            {
                // The list always ends up holding exactly one id, chosen by the branch below.
                var favouriteId = new List<long>();

                if (!Favourite.IsDriver)
                {
                    favouriteId = new List<long> { FavouriteId };
                }
                else
                {
                    favouriteId = new List<long> { Favourite.AssociatedId };
                }

                await NavigationService.Navigate<Transactions.CostsViewModel, List<long>>(
                    favouriteId).ConfigureAwait(true);
            }
            else
            {
                await _userInteraction.AlertAsync(
                        LanguageResolver.NoAccountPermission,
                        string.Empty,
                        LanguageResolver.Ok)
                    .ConfigureAwait(true);
            }
        }

        MvxAsyncCommand _fuelCommand;
        public ICommand FuelCommand => _fuelCommand = _fuelCommand ?? new MvxAsyncCommand(GoToFuelAsync);

        /// <summary>
        /// Same decision as GoToCostsAsync, but for the fuel screen, checked against the
        /// fuel-creation permission.
        /// </summary>
        async Task GoToFuelAsync()
        {
            UserInteraction.Vibrate();

            if (CanCreateFuel.Value)
            {
                var favouriteId = new List<long>();

                if (!Favourite.IsDriver)
                {
                    favouriteId = new List<long> { FavouriteId };
                }
                else
                {
                    favouriteId = new List<long> { Favourite.AssociatedId };
                }

                await NavigationService.Navigate<FuelPurchaseViewModel, List<long>>(favouriteId)
                    .ConfigureAwait(true);
            }
            else
            {
                await _userInteraction.AlertAsync(
                        LanguageResolver.NoAccountPermission,
                        string.Empty,
                        LanguageResolver.Ok)
                    .ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Not stored here. It reads and writes the trip manager's RefreshTripData flag, so the
        /// value is shared with any other user of that manager.
        /// </summary>
        public bool ForceRefreshTripData
        {
            get => _tripManager.RefreshTripData;
            set => _tripManager.RefreshTripData = value;
        }

        /// <summary>
        /// Opens the asset editor with (FavouriteId, false) and awaits the AssetViewModel it
        /// returns. Because of ConfigureAwait(false), RefreshAsset may run on a thread-pool thread.
        /// A null result leaves the favourite unchanged.
        /// </summary>
        async Task DoEditAssetAsync()
        {
            UserInteraction.Vibrate();

            var asset = await NavigationService
                .Navigate<CreateAssetViewModel, (long favouriteId, bool isDriver), AssetViewModel>((FavouriteId, false))
                .ConfigureAwait(false);

            RefreshAsset(asset);
        }

        /// <summary>
        /// Queues the work on a background task and returns at once. The position is fetched first,
        /// so the HasPosition check below sees the refreshed favourite. No map refresh is published
        /// on iOS tablets or when the favourite has no position.
        /// </summary>
        public override void ViewAppeared()
        {
            Task.Run(async () =>
            {
                await FetchPositionDataAsync();
                if (_appConfigService.GetDeviceType() == DeviceType.IosTablet)
                {
                    return;
                }

                if (!Favourite.HasPosition)
                {
                    return;
                }

                // Unlike ShowFavouriteOnMapAsync, this message carries no MovementStatus.
                var favParams = new MapParameter
                {
                    FavouriteId = _favouriteId,
                    IsDriver = Favourite.IsDriver,
                    MapContentType = MapContentType.Favourites
                };

                Messenger.Publish(new MapRefreshMessage(favParams));
            });

            // Set right after the background work is queued, without waiting for it to finish.
            ShouldShowIsLoadingIcon = false;
        }

        /// <summary>
        /// Reads the FavouriteEntity passed in by navigation. Every field set below depends on that
        /// entity mapping successfully.
        /// </summary>
        public override async Task Initialize()
        {
            var favourite = NavigationParameter;
            // The site id is copied into the shared context first, ahead of the permission calls
            // below.
            SharedContext.SiteId = favourite.SiteId;

            // When the mapping yields null, the rest of Initialize is skipped: Favourite stays
            // unset and no trips are fetched.
            var favouriteViewModel = Utility.Try(() => favourite.Map<FavouriteViewModel>(), message: "FavouriteDetailViewModel failed to map favourite to view model!");

            if (favouriteViewModel != null)
            {
                Favourite = favouriteViewModel;
                FavouriteId = favourite.Id;

                // ShowAssociatedItemAsync sets IsAssociated on the entity it opens. Such a screen
                // gets Associated = false, and since CanNavigateToAsset requires Associated, it
                // offers no further hop to another associated favourite.
                if (favourite.IsAssociated)
                {
                    Associated = false;
                }
                else
                {
                    Associated = Favourite.AssociatedId != 0;
                }
                // The title depends on two flags. In light mode a driver shows the upper-cased
                // user detail text and an asset shows the vehicle detail text; otherwise they show
                // the driver and asset detail texts.
                var UNIT = (SharedContext.IsLight) ? LanguageResolver.UserDetail.ToUpper() : LanguageResolver.DriverDetail.ToUpper();
                var OBJECT = (SharedContext.IsLight) ? LanguageResolver.VehicleDetail.ToUpper() : LanguageResolver.AssetDetail.ToUpper();
                NavbarTitle = Favourite.IsDriver ? UNIT : OBJECT;

                // A null Direction is replaced with an empty string, so bindings never receive
                // null.
                Favourite.Direction = Favourite.Direction ?? string.Empty;

                // Runs alongside the permission loading below. FetchTripDataAsync handles its own
                // exceptions in its catch block.
                Task.Run(FetchTripDataAsync); // We do NOT await this on purpose!

                if (!Favourite.IsDriver)
                {
                    // Only asset favourites check this. CanUpdateAssets is granted when the global
                    // permission is set and the favourite's site appears in the authorised site
                    // list; a null site list counts as no permission.
                    var sitesWithUpdateAssetPermission = await PermissionManager.GetAuthorizedSiteCollectionByPermissionTypeAsync(CorePermissions.CanUpdateAssets.Id);

                    OnUpdatePermission(CorePermissions.CanUpdateAssets.Id, PermissionManager.GlobalPermissions[CorePermissions.CanUpdateAssets.Id] && sitesWithUpdateAssetPermission != null && sitesWithUpdateAssetPermission.Contains(Favourite.SiteId));
                
                    // This is the same permission list that the asset branch of FetchTripDataAsync
                    // requests.
                    await FetchPermissionForSiteContextAsync(new List<int>
                    {
                        CorePermissions.CAN_CREATE_COST.Id,
                        CorePermissions.CAN_UPDATE_COST.Id,
                        CorePermissions.CAN_CREATE_FUEL.Id,
                        CorePermissions.CAN_UPDATE_FUEL.Id,
                        CorePermissions.CanUpdateAssets.Id,
                        CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id,
                        CorePermissions.CAN_UPDATE_TRIP_CLASSIFICATIONS.Id
                    });
                }
            }
        }

        /// <summary>
        /// Both branches start the trip fetch and the permission fetch together and wait for both.
        /// They then advance the paging markers, fill the associated driver or asset labels, and
        /// finally stamp permissions onto the new entries. On the first call every marker is null,
        /// so the trip manager is asked for the first page.
        /// </summary>
        public async Task FetchTripDataAsync()
        {
            try
            {
                if (ShouldShowIsLoadingIcon)
                {
                    IsLoading = true;
                }

                Task<MvxObservableCollection<ITripDataModel>> tripsAwaitable;

                if (Favourite.IsDriver)
                {
                    tripsAwaitable = _tripManager.FetchTripsForDriver(FavouriteId, lastCostEntryId, lastFuelEntryId, this.lastEntryDate);
                    var fetchPermissionsTask = FetchPermissionForSiteContextAsync(new List<int>
                    {
                        CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id,
                        CorePermissions.CAN_UPDATE_TRIP_CLASSIFICATIONS.Id
                    });

                    // After WhenAll, reading tripsAwaitable.Result does not block, because both
                    // tasks have completed.
                    await Task.WhenAll(tripsAwaitable, fetchPermissionsTask).ConfigureAwait(false);
                    Trips = tripsAwaitable.Result;
                    if (Trips != null && Trips.Count > 0)
                    {
                        // Exact GetType matching skips subclasses. For example, a page ending in a
                        // trip that starts at 10:00 and containing cost 7 but no fuel entry sets
                        // lastEntryDate to 10:00 and lastCostEntryId to 7, while lastFuelEntryId
                        // keeps its earlier value.
                        lastEntryDate = Trips.Last().StartDate;
                        var lastCostTrip = Trips.LastOrDefault(x => x.GetType() == typeof(CostViewModel)) as CostViewModel;
                        if (lastCostTrip != null)
                        {
                            this.lastCostEntryId = lastCostTrip.Id;
                        }
                        var lastFuelTrip = Trips.LastOrDefault(x => x.GetType() == typeof(FuelPurchaseItemViewModel)) as FuelPurchaseItemViewModel;
                        if (lastFuelTrip != null)
                        {
                            this.lastFuelEntryId = lastFuelTrip.Id;
                        }
                    }

                    // An AssociatedId of 0 means no asset is linked to this driver. The label then
                    // shows the no-vehicle or no-asset text, and the detail line is empty.
                    if (Favourite.AssociatedId == 0)
                    {
                        AssociatedNameLabel = ((bool)SharedContext.IsLight).ToTranslatedNoAssociatedVehicleOrAssetText();
                        AssociatedName = string.Empty;
                    }
                    else
                    {
                        var asset = await _assetManager.LoadAsset(Favourite.AssociatedId);
                        
                        var associateAdditionalDetail = string.Empty;
                        if (asset != null)
                        {
                            // Builds the detail line from the registration, the fleet number and
                            // the FM vehicle id. For example, "AB12", "F9" and 123 give "AB12 :
                            // F9(123)". An empty fleet number and an id of 0 leave just "AB12".
                            var fleetNoSeparator = string.IsNullOrEmpty(asset.FleetNumber) ? string.Empty : " : " + asset.FleetNumber;

                            var fmId = $"({asset.FmVehicleId})";

                            var displayFMId = asset.FmVehicleId > 0 ? fmId : string.Empty;

                            associateAdditionalDetail = asset.RegistrationNo + fleetNoSeparator + displayFMId;
                        }
                        
                        var noAssetIdLabel = ((bool)SharedContext.IsLight).ToTranslatedNoAssociatedVehicleOrAssetText();

                        // If the asset cannot be loaded, the label falls back to the no-vehicle or
                        // no-asset text and the detail line stays empty.
                        AssociatedNameLabel = asset == null ? noAssetIdLabel : asset.Name;
                        AssociatedName = associateAdditionalDetail;
                    }
                }
                else
                {
                    // The asset branch requests the full set of cost, fuel, asset and
                    // trip-classification permissions. The driver branch requests only the
                    // trip-classification ones.
                    tripsAwaitable = _tripManager.FetchTripsForAsset(FavouriteId, lastCostEntryId, lastFuelEntryId, this.lastEntryDate);
                    var fetchPermissionTask = FetchPermissionForSiteContextAsync(new List<int>
                    {
                        CorePermissions.CAN_CREATE_COST.Id,
                        CorePermissions.CAN_UPDATE_COST.Id,
                        CorePermissions.CAN_CREATE_FUEL.Id,
                        CorePermissions.CAN_UPDATE_FUEL.Id,
                        CorePermissions.CanUpdateAssets.Id,
                        CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id,
                        CorePermissions.CAN_UPDATE_TRIP_CLASSIFICATIONS.Id
                    });

                    await Task.WhenAll(tripsAwaitable, fetchPermissionTask).ConfigureAwait(false);
                    Trips = tripsAwaitable.Result;

                    if (Trips != null && Trips.Count > 0)
                    {
                        lastEntryDate = Trips.Last().StartDate;
                        var lastCostTrip = Trips.LastOrDefault(x => x.GetType() == typeof(CostViewModel)) as CostViewModel;
                        if (lastCostTrip != null)
                        {
                            this.lastCostEntryId = lastCostTrip.Id;
                        }
                        var lastFuelTrip = Trips.LastOrDefault(x => x.GetType() == typeof(FuelPurchaseItemViewModel)) as FuelPurchaseItemViewModel;
                        if (lastFuelTrip != null)
                        {
                            this.lastFuelEntryId = lastFuelTrip.Id;
                        }
                    }

                    // An AssociatedId of 0 means this asset has no default driver, so the no-user
                    // or no-driver text is shown instead.
                    if (Favourite.AssociatedId == 0)
                    {
                        AssociatedNameLabel = ((bool)SharedContext.IsLight).ToTranslatedNoDefaultUserOrDriverText();
                        AssociatedName = string.Empty;
                    }
                    else
                    {
                        // Loads the default driver on a separate task and waits for its Result
                        // before continuing.
                        var driver = Task.Run(async () => await _driverManager.LoadDriver(Favourite.AssociatedId)).Result;
                        var driverNameWithEmployeeNo = string.Empty;
                        if (driver != null)
                        {
                            // Builds the FM driver id followed by the employee number in brackets.
                            // For example, 55 and "E1" give "55 (E1)", and an empty employee
                            // number gives just "55".
                            driverNameWithEmployeeNo = string.IsNullOrEmpty(driver.EmployeeNumber) ? string.Empty : " (" + driver.EmployeeNumber + ")";
                            driverNameWithEmployeeNo = driver.FmDriverId + driverNameWithEmployeeNo;
                        }

                        var NoAssociatedUnitOrObjectLabel = ((bool)SharedContext.IsLight).ToTranslatedNoDefaultUserOrDriverText();
                        AssociatedNameLabel = (driver == null) ? NoAssociatedUnitOrObjectLabel : driver.Name;
                        AssociatedName = driverNameWithEmployeeNo;
                    }
                }

                // IsLoading is cleared before the oldest trip id and the permission flags are set.
                IsLoading = false;

                if (Trips.Count > 0)
                {
                    // Writes the backing field directly, so no OldestTripId notification is raised
                    // here. The Trips setter has already set it through the property.
                    _oldestTripId = GetOldestTripId(Trips);
                }

                // Runs only after both the trips task and the permissions task have finished, so
                // Permissions already holds the values requested above.
                await UpdateTripPermissionsAsync(Trips);
            }
            catch (Exception e)
            {
                // Any failure, including one from a manager call, goes to ErrorHandler with true,
                // and IsLoading is cleared so the loading state does not stay on.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        /// <summary>
        /// Reads permission values from Permissions and copies them onto each entry by type. Trips
        /// also receive the favourite's name and description. SetExceedsTargetedFuel is awaited for
        /// one trip at a time, so trips are processed in list order.
        /// </summary>
        async Task UpdateTripPermissionsAsync(MvxObservableCollection<ITripDataModel> newTrips)
        {
            foreach (var trip in newTrips.OfType<TripViewModel>())
            {
                trip.Name = Favourite.Name;
                trip.Description = Favourite.Description;
                trip.HasReadPermission = Permissions[CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id];
                trip.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_TRIP_CLASSIFICATIONS.Id];

                await trip.SetExceedsTargetedFuel();
            }

            foreach (var cost in newTrips.OfType<CostViewModel>())
            {
                cost.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_COST.Id];
            }

            foreach (var purchase in newTrips.OfType<FuelPurchaseItemViewModel>())
            {
                purchase.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_FUEL.Id];
            }
        }

        public async Task FetchPositionDataAsync()
        {
            // IsFetchingPositions makes a second call return immediately while a fetch is running,
            // so overlapping calls from ViewAppeared and refresh do not fetch twice.
            if (IsFetchingPositions)
            {
                return;
            }

            IsFetchingPositions = true;

            // We want photo to load on this back-thread but return to main thread in order to update on the screen
            var favourite = await _positionManager.FetchLatestFavouritePosition(Favourite, true, false);

            // A null result keeps the current Favourite. Otherwise the refreshed view model
            // replaces it and raises Favourite's change notification.
            if (favourite != null)
            {
                Favourite = favourite;
            }

            IsFetchingPositions = false;
        }

        /// <summary>
        /// Pull-to-refresh path. Clearing the paging markers and the cached trips makes the next
        /// fetch start again from the first page. Position and trips are then fetched one after the
        /// other, and IsFetchingHistory is cleared at the end.
        /// </summary>
        protected override async Task RefreshDataAsync()
        {
            lastCostEntryId = null;
            lastFuelEntryId = null;
            lastEntryDate = null;

            await _eventManager.DeleteTripsFromCache().ConfigureAwait(false);
            await FetchPositionDataAsync().ConfigureAwait(false);
            await FetchTripDataAsync().ConfigureAwait(false);
            IsFetchingHistory = false;
        }

        /// <summary>
        /// Clears the cached trips and fetches the trip data again.
        /// </summary>
        public void RefreshTripData()
        {
            // Returns immediately and does the work on a background task. Besides clearing the
            // markers and the cache, it resets the trip manager's ForceRefreshTripData flag. The
            // position is not fetched on this path.
            Task.Run(async () =>
            {
                lastCostEntryId = null;
                lastFuelEntryId = null;
                lastEntryDate = null;
                ForceRefreshTripData = false;
                await _eventManager.DeleteTripsFromCache();
                await FetchTripDataAsync();
            });
        }

        /// <summary>
        /// Loads the next page after the current markers and OldestTripId, then appends it to a
        /// copy of the existing entries. For example, 20 current entries plus a 10-entry page
        /// become a new 30-entry collection. Assigning that collection to Trips recalculates
        /// OldestTripId from the new tail and re-applies the favourite's details to every trip.
        /// </summary>
        private async Task FetchMoreTripsAsync()
        {
            IsFetchingHistory = true;
            var result = new List<ITripDataModel>();
            var newTrips = new MvxObservableCollection<ITripDataModel>();
            // First, add all existing trips to the list
            result.AddRange(_trips);

            if (Favourite.IsDriver)
            {
                newTrips = await _tripManager.FetchTripsForDriver(FavouriteId, lastCostEntryId, lastFuelEntryId, lastEntryDate, OldestTripId);
            }
            else
            {
                newTrips = await _tripManager.FetchTripsForAsset(FavouriteId, lastCostEntryId, lastFuelEntryId, lastEntryDate, OldestTripId);
            }

            // A null or empty page leaves Trips and all paging markers unchanged; only
            // IsFetchingHistory is cleared.
            if (newTrips != null && newTrips.Count > 0)
            {
                lastEntryDate = newTrips.Last().StartDate;
                var lastCostTrip = newTrips.LastOrDefault(x => x.GetType() == typeof(CostViewModel)) as CostViewModel;
                if (lastCostTrip != null)
                {
                    this.lastCostEntryId = lastCostTrip.Id;
                }
                var lastFuelTrip = newTrips.LastOrDefault(x => x.GetType() == typeof(FuelPurchaseItemViewModel)) as FuelPurchaseItemViewModel;
                if (lastFuelTrip != null)
                {
                    this.lastFuelEntryId = lastFuelTrip.Id;
                }

                // Permissions are set only on the new entries. Existing entries already had them
                // set when they were fetched. After ConfigureAwait(false), the Trips assignment
                // may run on a thread-pool thread.
                await UpdateTripPermissionsAsync(newTrips).ConfigureAwait(false);

                result.AddRange(newTrips);

                // Set trip collection as new MvxObservableCollection with all old and new trips to trigger update in UI
                Trips = new MvxObservableCollection<ITripDataModel>(result);
            }

            IsFetchingHistory = false;
        }

        /// <summary>
        /// Opens a detail screen for the other side of the link. A driver favourite loads its
        /// associated asset favourite, and an asset favourite loads its default driver. Nothing
        /// happens if CanNavigateToAsset is false, or if the load or the mapping yields null.
        /// </summary>
        private async Task ShowAssociatedItemAsync(FavouriteViewModel otherFavouriteViewModel)
        {
            if (CanNavigateToAsset)
            {
                FavouriteEntity associated = null;
                if (Favourite.IsDriver)
                {
                    var asset = _assetManager.LoadFavouriteAsset(Favourite.AssociatedId);

                    if (asset != null)
                    {
                        associated = Utility.Try(() => asset.Map<FavouriteEntity>(), message: "FavouriteDetailViewModel failed to map favourite view model to favourite!");
                    }
                }
                else
                {
                    var driver = await _driverManager.LoadFavouriteDriver(Favourite.AssociatedId).ConfigureAwait(true);

                    if (driver != null)
                    {
                        associated = Utility.Try(() => driver.Map<FavouriteEntity>(), message: "FavouriteDetailViewModel failed to map favourite view model to favourite!");
                    }
                }

                if (associated == null)
                {
                    return;
                }

                // The opened screen points back to this favourite and is marked IsAssociated, so
                // its Initialize sets Associated to false and blocks a further hop.
                associated.AssociatedId = Favourite.FavouriteId;
                associated.IsAssociated = true;

                await NavigationService.Navigate<FavouriteDetailViewModel, FavouriteEntity>(associated).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// All three conditions must hold: the asset-trips read permission, a system user type
        /// other than M2mSystem, and Associated being true.
        /// </summary>
        public bool CanNavigateToAsset
        {
            get
            {
                return _permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_ASSET_TRIPS.Id, _sharedContext.IsLight)
                    && userSettings.SystemUserType != TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SystemUserType.M2mSystem && Associated;
            }
        }

        /// <summary>
        /// Does nothing without a position. The map parameters include MovementStatus in addition
        /// to the id, the driver flag and the content type.
        /// </summary>
        async Task ShowFavouriteOnMapAsync()
        {
            if (Favourite.HasPosition)
            {
                var favParams = new MapParameter
                {
                    FavouriteId = _favouriteId,
                    IsDriver = Favourite.IsDriver,
                    MapContentType = MapContentType.Favourites,
                    MovementStatus = Favourite.MovementStatus
                };

                await NavigationService.NavigateForMap(Messenger, _appConfigService, favParams).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Setting the value to true also closes this screen. Setting it to false only stores the
        /// value.
        /// </summary>
        public override bool SubscriptionDisabled
        {
            get => base.SubscriptionDisabled;
            set
            {
                base.SubscriptionDisabled = value;

                if (value)
                {
                    NavigationService.Close(this);
                }
            }
        }
        /// <summary>
        /// Target of ShowMoreCommand, which loads the next page of history.
        /// </summary>
        private Task DoFetchAsync()
        {
            return FetchMoreTripsAsync();
        }
        /// <summary>
        /// The refresh runs on a background task, so the messenger callback returns without waiting
        /// for it.
        /// </summary>
        private void OnUpdatedTrip(TripsRefreshMessage msg)
        {
            Task.Run(() => RefreshTripAsync(msg.TripId));
        }

        /// <summary>
        /// Fetches the first page again without paging markers, finds the entry with the same
        /// TripId, and replaces the old entry at the index captured before the fetch. If the
        /// updated entry is not on that page, nothing changes. Only ArgumentOutOfRangeException is
        /// caught here.
        /// </summary>
        private async Task RefreshTripAsync(long tripId)
        {
            try
            {
                var tripIndex = _trips.IndexOf(_trips.FirstOrDefault(x => x.TripId == tripId));
                MvxObservableCollection<ITripDataModel> newTrips;
                if (Favourite.IsDriver)
                {
                    newTrips = await _tripManager.FetchTripsForDriver(FavouriteId).ConfigureAwait(false);
                }
                else
                {
                    newTrips = await _tripManager.FetchTripsForAsset(FavouriteId).ConfigureAwait(false);
                }

                var updatedTrip = newTrips.FirstOrDefault(x => x.TripId == tripId);

                if (updatedTrip != null)
                {
                    // The re-fetched entry gets the same permission flags that
                    // UpdateTripPermissionsAsync applies, chosen by its type.
                    switch (updatedTrip)
                    {
                        case TripViewModel triP:
                            triP.HasReadPermission = Permissions[CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id];
                            triP.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_TRIP_CLASSIFICATIONS.Id];
                            break;
                        case CostViewModel cost:
                            cost.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_COST.Id];
                            break;
                        case FuelPurchaseItemViewModel purchase:
                            purchase.HasEditPermission = Permissions[CorePermissions.CAN_UPDATE_FUEL.Id];
                            break;
                    }
                    
                    // The replacement is marshalled to the main thread because _trips is the
                    // collection bound to the view.
                    InvokeOnMainThread(() =>{ _trips[tripIndex] = updatedTrip; });
                }

            }
            catch (ArgumentOutOfRangeException e)
            {
                ErrorHandler.HandleError("Error refreshing trips", e, nameof(FavouriteDetailViewModel), nameof(RefreshTripAsync), false);
            }

        }

        /// <summary>
        /// Copies the edited asset's details into Favourite. A null result leaves everything
        /// unchanged. The name gets the registration in brackets, for example "Van" and "AB12" give
        /// "Van (AB12)", while an empty registration gives just "Van".
        /// </summary>
        private void RefreshAsset(AssetViewModel asset)
        {
            if (asset == null)
            {
                return;
            }

            Favourite.Name = asset.Name +
                (asset.RegistrationNo != string.Empty ? " (" + asset.RegistrationNo + ")" : "");
            Favourite.RegistrationNo = asset.RegistrationNo;
            Favourite.ImageUrl = asset.ImageUrl;
            Favourite.Icon = asset.Icon;
            Favourite.IconColor = asset.IconColour;
            // DriverId becomes the new associated id, and Associated is recalculated from it,
            // which also refreshes CanNavigateToAsset.
            Favourite.AssociatedId = asset.DriverId;
            Associated = Favourite.AssociatedId != 0;

            if (Favourite.AssociatedId == 0)
            {
                AssociatedNameLabel = ((bool)SharedContext.IsLight).ToTranslatedNoDefaultUserOrDriverText();
            }
            else
            {
                // With a default driver set, the label shows the asset's DefaultUser text rather
                // than a driver looked up by id.
                AssociatedNameLabel = asset.DefaultUser;
            }

            _assetManager.RefreshAssets = true; //set dirty flag
        }
    }
}
