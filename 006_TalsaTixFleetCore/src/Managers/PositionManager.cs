/*
 * Turns the latest fleet positions from the data controller into display state on favourite asset
 * and driver view models, and loads position lists for whole trips and sub-trips. The batch
 * favourite fetch loads favourite assets and drivers from their managers. It requests their
 * positions in one call and fills each view model with its linked driver or vehicle, address,
 * heading, status and last-seen text. The single-favourite path fetches one position and hands it
 * to ProcessPosition for the same kind of filling. Every public call runs inside
 * CheckForErrorsAsync with a localised error message, and boolean flags on the instance stop
 * overlapping batch and sub-trip fetches.
 */
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TMapViews.Models;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Position manager that relies on BaseManager for CheckForErrorsAsync and implements
    /// IPositionManager.
    /// </summary>
    public class PositionManager : BaseManager, IPositionManager
    {
        #region Declarations

        private readonly IDataController _dataContext;
        private readonly IMvxMessenger _messenger;
        private readonly IAuthenticationManager _authManager;

        private readonly IUserInteraction _userInteraction;

        private readonly IUserSettings _userSettings;

        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly ITimeFormatUtil _timeFormatUtil;

        private readonly ISharedContext _sharedContext;

        /// <summary>
        /// Public messenger tokens assigned by callers; ClearMapKey releases MapRefreshToken.
        /// </summary>
        public MvxSubscriptionToken MapRefreshToken { get; set; }
        public MvxSubscriptionToken MapClearActiveTrailToken { get; set; }

        /// <summary>
        /// Keeps the SelectionsChangeMessage subscription made in the constructor; the MvvmCross
        /// messenger holds subscriptions weakly by default, so the token must stay referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _subscriptionToken;

        private readonly object _updatePositionsLock;

        /// <summary>
        /// In-progress flags. Each fetch sets its flag on entry and clears it on every exit,
        /// including through the onFinally callback passed to CheckForErrorsAsync.
        /// </summary>
        private bool _isFetchingLatestFavouritePositions;
        private bool _isFetchingPositionsForTrip;
        private bool _isFetchingPositionsForSubTrip;

        #endregion Declarations

        #region Constructors

        /// <summary>
        /// Subscribes to selection changes during construction, so the manager starts receiving
        /// SelectionsChangeMessage as soon as it exists.
        /// </summary>
        public PositionManager(
            IDataController dataContext,
            IMvxMessenger messenger,
            IAuthenticationManager authManager,
            IUserInteraction userInteraction,
            IUserSettings userSettings,
            IAssetManager assetManager,
            IDriverManager driverManager,
            ITimeFormatUtil timeFormatUtil,
            ISharedContext sharedContext) : base(authManager)
        {
            _dataContext = dataContext;
            _authManager = authManager;
            _messenger = messenger;
            _subscriptionToken = _messenger.Subscribe<SelectionsChangeMessage>(OnSelectionsChanged);

            _updatePositionsLock = new object();

            _userInteraction = userInteraction;

            _userSettings = userSettings;

            _assetManager = assetManager;
            _driverManager = driverManager;
            _timeFormatUtil = timeFormatUtil;

            _sharedContext = sharedContext;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Runs on each selection change message, through OnSelectionsChanged.
        /// </summary>
        public void InvalidateCache()
        {
        }

        /// <summary>
        /// Builds one collection of favourites with their latest positions. isLight picks the
        /// shorter address and the light variant of the no-association text, and fetchFromCache is
        /// passed through to the data layer.
        /// </summary>
        public async Task<MvxObservableCollection<FavouriteViewModel>> FetchLatestFavouritePositions(bool isLight, bool fetchFromCache = true)
        {
            return await CheckForErrorsAsync(async () =>
            {
                MvxObservableCollection<FavouriteViewModel> collection = null;

                // Re-entrancy guard: a call that arrives while another batch fetch is running
                // skips the work and returns a null collection, not an empty one.
                if (!_isFetchingLatestFavouritePositions)
                {
                    _isFetchingLatestFavouritePositions = true;

                    // load favourite assets and drivers
                    var assets = await _assetManager.LoadFavouriteAssets();
                    var drivers = await _driverManager.LoadFavouriteDrivers();

                    // get ids of favourites, null if none
                    List<long> assetIds = assets.Select(a => a.FavouriteId).ToList();
                    List<long> driverIds = drivers.Select(d => d.FavouriteId).ToList();
                    if (!assetIds.Any()) assetIds = null;
                    if (!driverIds.Any()) driverIds = null;

                    // With no favourites of either kind, an empty collection is returned without
                    // calling the data layer; the flag is cleared first because this return skips
                    // the reset near the end.
                    if (assetIds == null && driverIds == null)
                    {
                        _isFetchingLatestFavouritePositions = false;
                        return new MvxObservableCollection<FavouriteViewModel>();
                    }

                    // A single request covers both assets and drivers. The loops below pick each
                    // favourite's row out of this shared result by comparing id strings.
                    var positions = await _dataContext.GetLatestFavouritePositions(assetIds, driverIds, fetchFromCache);

                    // iterate drivers first
                    foreach (var driver in drivers)
                    {
                        // find position for driver
                        var position = positions.FirstOrDefault(p => p.DriverId == driver.FavouriteId.ToString());
                        // Latitude and longitude both within 1e-7 of zero count as no fix. For
                        // example, (0.00000005, 0) is replaced by an ignition-off placeholder,
                        // while (0.0000002, 0) is kept and marks the driver as having a position.
                        if (position == null || (Math.Abs(position.Latitude) < 0.0000001d && Math.Abs(position.Longitude) < 0.0000001d))
                        {
                            position = new Common.ExtendedPositionEntity()
                            {
                                IgnitionStatus = "Off"
                            };
                        }
                        else
                        {
                            driver.HasPosition = true;
                        }

                        // Default icon and colour are set first, then overwritten below by the
                        // looked-up asset's values.
                        driver.Icon = AssetIcon.DefaultAssetIcon.Key;
                        driver.IconColor = AssetIcon.DefaultAssetIconColour.Key;

                        // async get asset, 
                        long assetId = 0;
                        // TryParse leaves assetId at 0 when the position's AssetId is missing or
                        // not numeric, and placeholder positions have no AssetId. The lookup below
                        // therefore runs with 0, and the zero check replaces the name text.
                        long.TryParse(position.AssetId, out assetId);

                        // Awaited inside the loop, so asset lookups run one after another, one per
                        // favourite driver.
                        var asset = await _dataContext.GetAssetById(assetId);

                        driver.AssociatedName = asset.Name;

                        driver.Icon = asset.Icon;
                        driver.IconColor = asset.IconColour;
                        // The chained assignment sets Description and AssociatedName to the same
                        // text. Name "Van 3" with RegistrationNo "AB12" gives "Van 3 (AB12)"; an
                        // empty registration gives just "Van 3".
                        driver.Description = driver.AssociatedName = $"{asset.Name}{(string.IsNullOrEmpty(asset.RegistrationNo) ? string.Empty : " (" + asset.RegistrationNo + ")")}";

                        // A zero id means no vehicle is linked. The localised no-vehicle text
                        // replaces whatever the lookup for id 0 produced.
                        if(assetId == 0)
                        {
                            driver.Description = driver.AssociatedName = Extensions.ToTranslatedNoAssociatedVehicleOrAssetText(isLight);
                        }

                        var address = string.Empty;
                        // Light mode shows Location, falling back to ReverseGeo. Full mode joins
                        // both, so Location "Depot" with ReverseGeo "1 High St" gives "Depot" in
                        // light mode and "Depot 1 High St" in full mode.
                        if (isLight)
                        {
                            address = string.IsNullOrWhiteSpace(position.Location) ? position.ReverseGeo : position.Location;
                        }
                        else
                        {
                            address = string.IsNullOrWhiteSpace(position.Location)
                            ? position.ReverseGeo
                            : $"{position.Location} {position.ReverseGeo}";
                        }

                        // A blank result from either branch falls back to the localised no-address
                        // text.
                        driver.Address = !string.IsNullOrWhiteSpace(address) ? address : LanguageResolver.NoAddress;

                        driver.Direction = position.DisplayHeadingDescription;
                        driver.HeadingDegrees = string.IsNullOrWhiteSpace(position.HeadingDegrees) ? 0 : position.HeadingDegrees.ToInt();
                        // Drivers get "Unknown" here when the status is empty, because the driver
                        // placeholder sets only IgnitionStatus.
                        driver.MovementStatus = string.IsNullOrEmpty(position.MovementStatus) ? "Unknown" : position.MovementStatus;
                        driver.IgnitionStatus = position.IgnitionStatus;
                        driver.MaxSpeed = position.DisplaySpeed;
                        // LastSeen is null without a timestamp. Otherwise it is the timestamp
                        // formatted for the user's chosen language, a space, and the time-zone
                        // short code.
                        driver.LastSeen = string.IsNullOrEmpty(position.TimeStampIsoDTStr)
                            ? null
                            : position.TimeStampIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + position.TimeStampTZShortCode;
                        // Location is assigned only for a real fix, so a placeholder position
                        // leaves any earlier map location untouched.
                        if(driver.HasPosition) driver.Location = new Binding2DLocation() { Latitude = position.Latitude, Longitude = position.Longitude };

                        // Stores the row actually used on the view model, placeholder included.
                        driver.Position = position;
                    }

                    // iterate assets
                    foreach (var asset in assets)
                    {
                        // find position for asset
                        var position = positions.FirstOrDefault(p => p.AssetId == asset.FavouriteId.ToString());
                        if (position == null || (Math.Abs(position.Latitude) < 0.0000001d && Math.Abs(position.Longitude) < 0.0000001d))
                        {
                            position = new Common.ExtendedPositionEntity()
                            {
                                IgnitionStatus = "Off",
                                MovementStatus = "Unknown"
                            };
                        }
                        else
                        {
                            asset.HasPosition = true;
                        }

                        // Unlike drivers, assets keep their own icon and colour and fall back to
                        // the defaults only when these are empty.
                        asset.Icon = string.IsNullOrEmpty(asset.Icon) ? AssetIcon.DefaultAssetIcon.Key : asset.Icon;
                        asset.IconColor = string.IsNullOrEmpty(asset.IconColor) ? AssetIcon.DefaultAssetIconColour.Key : asset.IconColor;

                        // async get driver, 
                        long driverId = 0;
                        // A missing or non-numeric DriverId leaves driverId at 0, and the driver
                        // lookup then runs with 0.
                        long.TryParse(position.DriverId, out driverId);

                        var driver = await _dataContext.GetDriverById(driverId);

                        // AssociatedId comes from the looked-up driver. A value of 0 triggers the
                        // localised no-driver text below in place of the name and employee number.
                        asset.AssociatedId = driver.Id;
                        asset.AssociatedName = driver.Name;
                        // Name "J Smith" with EmployeeNumber "117" gives "J Smith (117)"; with no
                        // employee number it is just the name.
                        asset.Description = asset.AssociatedName = $"{driver.Name}{(string.IsNullOrEmpty(driver.EmployeeNumber) ? string.Empty : " (" + driver.EmployeeNumber + ")")}";
                        if (asset.AssociatedId == 0)
                        {
                            asset.Description = asset.AssociatedName = Extensions.ToTranslatedNoDefaultUserOrDriverText(isLight);
                        }

                        var address = string.Empty;
                        if (isLight)
                        {
                            address = string.IsNullOrWhiteSpace(position.Location) ? position.ReverseGeo : position.Location;
                        }
                        else
                        {
                            address = string.IsNullOrWhiteSpace(position.Location)
                            ? position.ReverseGeo
                            : $"{position.Location} {position.ReverseGeo}";
                        }
                        asset.Address = !string.IsNullOrWhiteSpace(address) ? address : LanguageResolver.NoAddress;

						asset.Direction = position.DisplayHeadingDescription;
                        asset.HeadingDegrees = string.IsNullOrWhiteSpace(position.HeadingDegrees) ? 0 : position.HeadingDegrees.ToInt();
                        asset.MovementStatus = position.MovementStatus;
                        asset.IgnitionStatus = position.IgnitionStatus;
                        asset.MaxSpeed = position.DisplaySpeed;
                        asset.LastSeen = string.IsNullOrEmpty(position.TimeStampIsoDTStr)
                            ? null
                            : position.TimeStampIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + position.TimeStampTZShortCode;
                        if (asset.HasPosition) asset.Location = new Binding2DLocation() { Latitude = position.Latitude, Longitude = position.Longitude };

                        // The batch path copies IsMbsPosition for assets only; driver favourites
                        // do not receive it here.
                        asset.IsMbsPosition = position.IsMbsPosition;

                        asset.Position = position;
                    }

                    // return both lists combined
                    var fpvm = new List<FavouriteViewModel>();
                    // Assets are placed before drivers in the combined list, even though drivers
                    // were processed first.
                    fpvm.AddRange(assets);
                    fpvm.AddRange(drivers);

                    collection = new MvxObservableCollection<FavouriteViewModel>(fpvm);

                    // Clears the guard on the normal path; onFinally clears it again if an
                    // exception escapes.
                    _isFetchingLatestFavouritePositions = false;
                }

                return collection;
            }, LanguageResolver.FetchLatestFavouritePositionsError, onFinally: () => { _isFetchingLatestFavouritePositions = false; } );
        }

        /// <summary>
        /// Refreshes one favourite. Without connectivity it returns null. If CheckForErrorsAsync
        /// handles an error, the favourite passed in is returned as the default. mustFetch is
        /// passed on to the data layer.
        /// </summary>
        public async Task<FavouriteViewModel> FetchLatestFavouritePosition(FavouriteViewModel favourite, bool fetchFromCache, bool mustFetch)
        {
            return await CheckForErrorsAsync(async () =>
            {
                if(_sharedContext.HasInternetConnectivity)
                {
                    // get position
                    var assetIds = !favourite.IsDriver ? new List<long> { favourite.FavouriteId } : null;
                    var driverIds = favourite.IsDriver ? new List<long> { favourite.FavouriteId } : null;
                    var positions = await _dataContext.GetLatestFavouritePositions(assetIds, driverIds, fetchFromCache, mustFetch);

                    var position = default(Common.ExtendedPositionEntity);
                    if (positions != null && positions.Count > 0)
                    {
                        // Only the first row is looked at. It is kept unless both coordinates are
                        // within 1e-7 of zero, so (0.0, 12.5) still counts as a fix.
                        if(!(Math.Abs(positions.FirstOrDefault().Latitude) < 0.0000001d) || !(Math.Abs(positions.FirstOrDefault().Longitude) < 0.0000001d))
                        {
                            position = positions.FirstOrDefault();
                            favourite.HasPosition = true;
                        }
                    }
                    // Reached when there are no rows or the first row is at about zero. The
                    // favourite is flagged as having no position and given the placeholder, so
                    // ProcessPosition always gets a non-null position.
                    if (position == null)
                    {
                        favourite.PositionNotAvailable = true;
                        favourite.HasPosition = false;
                        position = new Common.ExtendedPositionEntity()
                        {
                            IgnitionStatus = "Off",
                            MovementStatus = "Unknown"
                        };
                    }

                    favourite.Position = position;

                    return await ProcessPosition(favourite, position);
                }
                return null;
            }, LanguageResolver.FetchLatestFavouritePositionError, resetIsBusy: true, defaultReturn: favourite);
        }

        /// <summary>
        /// Fills a favourite's display fields from one position. Drivers get their linked vehicle
        /// and assets their linked driver, and the address, status and time fields are shared by
        /// both. The light or full choice comes from favourite.SharedContext.IsLight rather than a
        /// parameter.
        /// </summary>
        private async Task<FavouriteViewModel> ProcessPosition(FavouriteViewModel favourite, Common.ExtendedPositionEntity position)
        {
            return await CheckForErrorsAsync(async () =>
            {
                // check if driver
                if (favourite.IsDriver)
                {
                    // driver
                    favourite.Icon = AssetIcon.DefaultAssetIcon.Key;
                    favourite.IconColor = AssetIcon.DefaultAssetIconColour.Key;

                    favourite.TimeFetched = DateTime.Now;

                    // Only a non-null AssetId triggers the lookup. long.Parse throws on a
                    // non-numeric id, unlike the TryParse used in the batch path. With no AssetId
                    // the existing description stays as it was.
                    if (position.AssetId != null)
                    {
                        var asset = await _dataContext.GetAssetById(long.Parse(position.AssetId));
                        // A null asset maps to id 0, which selects the localised no-vehicle text
                        // instead of the name and registration.
                        favourite.AssociatedId = asset?.Id ?? 0;
                        if(favourite.AssociatedId == 0)
                        {
                            favourite.Description = favourite.AssociatedName = Extensions.ToTranslatedNoAssociatedVehicleOrAssetText(favourite.SharedContext.IsLight);
                        }
                        else
                        {
                            favourite.Icon = string.IsNullOrEmpty(asset.Icon) ? AssetIcon.DefaultAssetIcon.Key : asset.Icon;
                            favourite.IconColor = string.IsNullOrEmpty(asset.IconColour) ? AssetIcon.DefaultAssetIconColour.Key : asset.IconColour;
                            favourite.Description = favourite.AssociatedName = $"{asset.Name}{(string.IsNullOrEmpty(asset.RegistrationNo) ? string.Empty : " (" + asset.RegistrationNo + ")")}";
                        }
                    }
                }
                else
                {
                    // asset
                    favourite.Icon = string.IsNullOrEmpty(favourite.Icon) ? AssetIcon.DefaultAssetIcon.Key : favourite.Icon;
                    favourite.IconColor = string.IsNullOrEmpty(favourite.IconColor) ? AssetIcon.DefaultAssetIconColour.Key : favourite.IconColor;

                    favourite.TimeFetched = DateTime.Now;

                    // The driver lookup runs only for a non-blank DriverId. Otherwise AssociatedId
                    // and the description keep their previous values.
                    if (!string.IsNullOrWhiteSpace(position.DriverId))
                    {
                        var driver = await _dataContext.GetDriverById(long.Parse(position.DriverId));

                        // A null driver maps to 0, which selects the localised no-driver text.
                        favourite.AssociatedId = driver?.Id ?? 0;
                        if (favourite.AssociatedId == 0)
                        {
                            favourite.Description = favourite.AssociatedName = Extensions.ToTranslatedNoDefaultUserOrDriverText(favourite.SharedContext.IsLight);
                        }
                        else
                        {
                            favourite.Description = favourite.AssociatedName = $"{driver?.Name}{(string.IsNullOrEmpty(driver?.EmployeeNumber) ? string.Empty : " (" + driver?.EmployeeNumber + ")")}";
                        }
                    }

                }

                var address = string.Empty;
                if (favourite.SharedContext.IsLight)
                {
                    address = string.IsNullOrWhiteSpace(position.Location) ? position.ReverseGeo : position.Location;
                }
                else
                {
                    address = string.IsNullOrWhiteSpace(position.Location)
                    ? position.ReverseGeo
                    : position.Location + " " + position.ReverseGeo;
                }

                favourite.Address = !string.IsNullOrWhiteSpace(address) ? address : LanguageResolver.NoAddress;

                favourite.Direction = position.DisplayHeadingDescription;
                favourite.HeadingDegrees = string.IsNullOrWhiteSpace(position.HeadingDegrees) ? 0 : position.HeadingDegrees.ToInt();
                favourite.MovementStatus = position.MovementStatus;
                favourite.IgnitionStatus = position.IgnitionStatus;
                favourite.MaxSpeed = position.DisplaySpeed;
                favourite.LastSeen = string.IsNullOrEmpty(position.TimeStampIsoDTStr)
                    ? null
                    : $"{position.TimeStampIsoDTStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {position.TimeStampTZShortCode}";
                favourite.IsMbsPosition = position.IsMbsPosition;
                // Coordinates are written into the existing Location object instead of a new one,
                // so this assumes favourite.Location already exists whenever HasPosition is true.
                if(favourite.HasPosition)
                {
                    favourite.Location.Latitude = position.Latitude;
                    favourite.Location.Longitude = position.Longitude;
                }

                return favourite;
            }, LanguageResolver.ProcessPositionError, resetIsBusy: true, defaultReturn: favourite);
        }

        /// <summary>
        /// Parses driverId with long.Parse, so a non-numeric string throws inside
        /// CheckForErrorsAsync. On that path the declared default is null. It returns the first row
        /// returned, or null when there is none.
        /// </summary>
        public async Task<Common.ExtendedPositionEntity> LoadPositionForDriver(string driverId, int viewMode, bool fetchFromCache = true)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var driverIds = new List<long> { long.Parse(driverId) };

                Common.ExtendedPositionEntity position = null;
                var positions = await _dataContext.GetLatestFavouritePositions(null, driverIds, fetchFromCache);
                if (positions != null)
                {
                    position = positions.FirstOrDefault();
                }

                return position;
            }, LanguageResolver.LoadPositionForDriverError, resetIsBusy: true, defaultReturn: null);
        }

        /// <summary>
        /// Asset counterpart of LoadPositionForDriver: it asks for this one asset id and returns
        /// the first row, or null.
        /// </summary>
        public async Task<Common.ExtendedPositionEntity> LoadPositionForAsset(string assetId, int viewMode, bool fetchFromCache = true)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var assetids = new List<long> { long.Parse(assetId) };

                Common.ExtendedPositionEntity position = null;
                var positions = await _dataContext.GetLatestFavouritePositions(assetids, null, fetchFromCache);
                if (positions != null)
                {
                    position = positions.FirstOrDefault();
                }

                return position;
            }, LanguageResolver.LoadPositionForAssetError, resetIsBusy: true, defaultReturn: null);
        }

        /// <summary>
        /// Fetches the position data for a particular trip, depending on the value of parameter viewMode,
        /// ordered by time stamp.
        /// </summary>
		public async Task<MvxObservableCollection<PositionViewModel>> FetchPositionsForTrip(long tripId, int viewMode)
        {
            return await CheckForErrorsAsync(async () =>
            {
                // The empty list is the result for the cases of no organisation, no connection and
                // a null data result.
                var positionViewModels = new List<PositionViewModel>();
                _isFetchingPositionsForTrip = true;

                // Without a selected organisation nothing is requested and an empty collection is
                // returned.
                var org = await _dataContext.GetSelectedOrganisationAsync();
                if (org == null)
                {
                    _isFetchingPositionsForTrip = false;
                    return new MvxObservableCollection<PositionViewModel>(positionViewModels);
                }

                if (_dataContext.IsConnected())
                {
                    // viewMode goes straight to the data layer, which decides the level of detail
                    // returned.
                    var positions = await _dataContext.GetPositionsForTrip(tripId, viewMode);

                    if (positions != null)
                    {
                        positionViewModels = MappingExtensions.Map<List<PositionViewModel>>(positions);
                    }
                    else
                    {
                        // A null result from the data layer is reported to the user as a toast and
                        // leaves the list empty.
                        _userInteraction.ToastErrorAlert(LanguageResolver.NoConnectivityCannotFetchPositions, 4000);
                    }
                    _isFetchingPositionsForTrip = false;
                    // OrderBy sorts ascending by TimeStamp, oldest first.
                    return new MvxObservableCollection<PositionViewModel>(positionViewModels.OrderBy(x=>x.TimeStamp));
                }

                // Reached when offline; returns an empty collection without showing a toast.
                return new MvxObservableCollection<PositionViewModel>(positionViewModels);
            }, LanguageResolver.NoConnectivityCannotFetchPositions, onFinally: () => { _isFetchingPositionsForTrip = false; });
        }

        /// <summary>
        /// See FetchPositionsForTrip
        /// </summary>
        public async Task<MvxObservableCollection<PositionViewModel>> FetchPositionsForSubTrip(long tripId, int viewMode, long subTripId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var positionViewModels = new MvxObservableCollection<PositionViewModel>();

				// A call made while another sub-trip fetch is running returns an empty collection
				// straight away instead of waiting.
				if (_isFetchingPositionsForSubTrip)
				{
					return positionViewModels;
				}
				_isFetchingPositionsForSubTrip = true;

				var org = await _dataContext.GetSelectedOrganisationAsync();
				if (org == null)
				{
					_isFetchingPositionsForSubTrip = false;
					return positionViewModels;
				}

				if (_dataContext.IsConnected())
				{
					// Same data call as the whole-trip fetch, with subTripId added to narrow the
					// result.
					var positions = await _dataContext.GetPositionsForTrip(tripId, viewMode, subTripId);

					if (positions != null)
					{
						// Unlike FetchPositionsForTrip, the mapped list is not sorted here; it
						// keeps the order returned by the data layer.
						positionViewModels = new MvxObservableCollection<PositionViewModel>(
                            MappingExtensions.Map<List<PositionViewModel>>(positions)
                        );
					}
					else
					{
						_userInteraction.ToastErrorAlert(LanguageResolver.NoConnectivityCannotFetchPositions, 4000);
					}

					_isFetchingPositionsForSubTrip = false;
				}

				return positionViewModels;
            }, LanguageResolver.NoConnectivityCannotFetchPositions, onFinally: () => { _isFetchingPositionsForSubTrip = false; });
        }

        /// <summary>
        /// Messenger callback registered in the constructor for SelectionsChangeMessage; it passes
        /// straight to InvalidateCache.
        /// </summary>
        void OnSelectionsChanged(SelectionsChangeMessage obj)
        {
            InvalidateCache();
        }

        /// <summary>
        /// Unsubscribes the map refresh subscription and nulls the token, so later calls see null
        /// and do nothing.
        /// </summary>
        public void ClearMapKey()
        {
            if (MapRefreshToken != null)
            {
                _messenger.Unsubscribe<MapRefreshMessage>(MapRefreshToken);
                MapRefreshToken = null;
            }
        }

        #endregion Public Methods
    }
}
