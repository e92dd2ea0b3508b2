/*
 * Supplies the map with annotations for favourite assets and drivers and, when one of them has an
 * active trail, with that trail's markers and line overlay. Startup links the view model to its
 * parent MapViewModel, subscribes to follow messages and runs DoRefreshMap, which loads one
 * favourite or the full filtered set, extends the trail and then calls RefreshMapSource to update
 * MapSource in place. Most state is shared with the parent: IsFetching, ActiveTrail, Followed,
 * SelectedItem, ShareInfo and the clustering settings. Startup must run before the other members,
 * because they use the parent without null checks. A timer started by StartTimer refreshes again
 * through the parent's RefreshMapAsync.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    using TalsaTix.Fleet.Core.ViewModels.Favourites;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;
    using MvvmCross.Plugin.Messenger;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
    using TalsaTix.Fleet.Core.Managers;
    using TalsaTix.Fleet.Core.Helpers;
    using TalsaTix.Fleet.Core.Helpers.Interfaces;
    using TalsaTix.Fleet.Utilities.Platform.Application;
    using TalsaTix.Fleet.Utilities;
    using TalsaTix.Fleet.Data.Settings;

    /// <summary>
    /// Map context for favourites. It holds no data until Startup assigns the parent.
    /// </summary>
    public class FavouritesMapViewModel : MvxViewModel, IMapContextViewModel
    {
        /// <summary>
        /// Latest track response. Its TripId, PositionId and IsAssetInTrip are sent back on the
        /// next trail fetch as the point to continue from. It is reset to null when no trail is
        /// active.
        /// </summary>
        public ModelTrack LastTrail { get; set; }

        /// <summary>
        /// Trail positions gathered over successive fetches, with the newest appended at the end.
        /// Its last element gives the current location of the trailed favourite's markers.
        /// </summary>
        public List<ModelTrackPosition> FullTrail = new List<ModelTrackPosition>();

        /// <summary>
        /// Held so the follow subscription is created only once; keeping the token keeps the
        /// messenger subscription alive, and disposing it ends delivery.
        /// </summary>
        private MvxSubscriptionToken _mapFollowToken;

        private readonly IMvxMessenger _messenger;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IDriverManager _driverManager;
        private readonly IAssetManager _assetManager;
        private readonly IPositionManager _positionManager;
        private readonly IUserSettings _userSettings;
        private readonly ISharedContext _sharedContext;
        private readonly ITripManager _tripManager;

        /// <summary>
        /// Created by StartTimer and null while polling is stopped.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Set whenever FullTrail changes so that the next RefreshMapSource rebuilds the trail
        /// markers and overlay; it is cleared after each refresh.
        /// </summary>
        private bool _trailNeedsUpdate;

        /// <summary>
        /// Mirrors IsAssetInTrip of the latest track response.
        /// </summary>
        private bool _trailedFavouriteIsMoving;

        /// <summary>
        /// Unfiltered favourite list, which can include entries without a position; FavouriteList
        /// exposes only those with HasPosition.
        /// </summary>
        private MvxObservableCollection<FavouriteViewModel> _favouriteList;

        /// <summary>
        /// Guards OnFollowed against handling a second message while one is being applied.
        /// </summary>
        private bool _isBusyFollowing;

        /// <summary>
        /// Assigned in Startup.
        /// </summary>
        private MapViewModel _parent;

        /// <summary>
        /// Mutated in place by RefreshMapSource, so bound map views receive single add and remove
        /// notifications instead of a whole new collection.
        /// </summary>
        private MvxObservableCollection<IMapAnnotationViewModel> _mapSource = new MvxObservableCollection<IMapAnnotationViewModel>();

        /// <summary>
        /// Replaced as a whole whenever the trail is rebuilt.
        /// </summary>
        private MvxObservableCollection<TMapViews.Models.IBindingMapOverlay> _overlaySource = new MvxObservableCollection<TMapViews.Models.IBindingMapOverlay>();

        /// <summary>
        /// Only stores the dependencies; no data is loaded until Startup.
        /// </summary>
        public FavouritesMapViewModel(IMvxMessenger messenger, IApplicationConfiguration appConfigService, IDriverManager driverManager, IAssetManager assetManager, IPositionManager positionManager, IUserSettings userSettings, ISharedContext sharedContext, ITripManager tripManager)
        {
            this._messenger = messenger;
            this._appConfigService = appConfigService;
            this._driverManager = driverManager;
            this._assetManager = assetManager;
            this._positionManager = positionManager;
            this._userSettings = userSettings;
            this._sharedContext = sharedContext;
            this._tripManager = tripManager;
        }

        /// <summary>
        /// Sets up the context and then does the first load. Bindings are reset only when the map
        /// is already ready and another context came before, which avoids a reset on first display.
        /// This type is then recorded as the previous context and the map is centred.
        /// </summary>
        public async Task Startup(MapViewModel parent)
        {
            _parent = parent;
            SubscribeTokens();
            await DoRefreshMap();
            if (_parent.MapReady && _parent.PreviousContextViewModel != null)
            {
                _parent.ResetBindingsInteraction?.Raise();
            }

            _parent.PreviousContextViewModel = this.GetType();
            _parent.CenterInteraction?.Raise();
        }

        /// <summary>
        /// Returns true only when the favourite fetch reports success. It returns false when
        /// offline, when the user has no selections, or when another refresh is already running.
        /// Exceptions are logged and not rethrown, and the value set before the failure is
        /// returned.
        /// </summary>
        public async Task<bool> DoRefreshMap()
        {
            var newDataFetched = false;
            var ownsFetch = false;

            try
            {
                // Offline calls change nothing and return false.
                if (_sharedContext.HasInternetConnectivity)
                {
                    // With nothing selected there is nothing to poll, so the timer is stopped.
                    if (!_userSettings.HasSelections)
                    {
                        StopTimer();
                        return false;
                    }

                    // Skips the refresh if one is already running. The finally block clears the
                    // flag set by this call, even on error.
                    if (_parent.IsFetching)
                    {
                        return false;
                    }

                    // ownsFetch records that this call set the flag, so the finally block clears
                    // only a flag it set and leaves one set by a concurrent refresh alone.
                    _parent.IsFetching = true;
                    ownsFetch = true;
                    _parent.IsShowingNetworkActivity = true;
                    // Favorite content loads a single favourite; every other content type loads
                    // the full set and filters it.
                    if (_mapObject.MapContentType == MapContentType.Favorite)
                    {
                        newDataFetched = await FetchFavouriteAsync();
                    }
                    else
                    {
                        newDataFetched = await FetchFavouritesAsync();
                    }

                    // Extends the trail and then moves the trailed favourite's marker to the
                    // trail's last position, so the marker and the end of the trail match.
                    if (_parent.ActiveTrail != null)
                    {
                        await FetchActiveTrailAsync();
                        var activeFavourite = FavouriteList.FirstOrDefault(x => x.FavouriteId == _parent.ActiveTrail.FavouriteId);
                        if (activeFavourite != null && FullTrail.LastOrDefault() != null)
                        {
                            activeFavourite.Location.Latitude = FullTrail.LastOrDefault().LatLng.Latitude;
                            activeFavourite.Location.Longitude = FullTrail.LastOrDefault().LatLng.Longitude;
                        }

                        // The linked counterpart is found in opposite ways. For a driver trail it
                        // is the favourite whose AssociatedId equals the trail's FavouriteId; for
                        // an asset trail it is the favourite whose FavouriteId equals the trail's
                        // AssociatedId.
                        var trackedFavourite = _parent.ActiveTrail.IsDriver ? FavouriteList.FirstOrDefault(x => x.AssociatedId == _parent.ActiveTrail.FavouriteId) : FavouriteList.FirstOrDefault(x => x.FavouriteId == _parent.ActiveTrail.AssociatedId);
                        if (trackedFavourite != null && FullTrail.LastOrDefault() != null)
                        {
                            trackedFavourite.Location.Latitude = FullTrail.LastOrDefault().LatLng.Latitude;
                            trackedFavourite.Location.Longitude = FullTrail.LastOrDefault().LatLng.Longitude;
                            // Movement status follows the trip flag of the latest track response,
                            // not the favourite's own data.
                            if (LastTrail.IsAssetInTrip)
                            {
                                trackedFavourite.MovementStatus = Mobile.Core.WebApi.Shared.Enums.CoreEnums.MovementStatus.Moving.ToString();
                            }
                            else
                            {
                                trackedFavourite.MovementStatus = Mobile.Core.WebApi.Shared.Enums.CoreEnums.MovementStatus.Stationary.ToString();
                            }
                        }
                    }
                    else
                    {
                        // Without an active trail the trail is emptied and flagged, so the next
                        // RefreshMapSource removes any old trail markers and overlay.
                        FullTrail = new List<ModelTrackPosition>();
                        LastTrail = null;
                        _trailNeedsUpdate = true;
                    }

                    await RefreshMapSource();
                    _parent.IsFetching = false;
                    _parent.IsShowingNetworkActivity = false;
                }
            }
            catch (Exception error)
            {
                // Errors are logged here and not thrown to the caller.
                ErrorHandler.HandleError("FavouriteMapViewModel.DoRefreshMap failed", error, this.GetType().Name, "DoRefreshMap");
            }
            finally
            {
                // Runs on success, early return and error alike, but only for the call that took
                // the fetch flag.
                if (ownsFetch)
                {
                    _parent.IsFetching = false;
                    _parent.IsShowingNetworkActivity = false;
                }
            }

            return newDataFetched;
        }

        public MvxObservableCollection<IMapAnnotationViewModel> MapSource
        {
            get { return _mapSource; }
            set { SetProperty(ref _mapSource, value); }
        }

        public MvxObservableCollection<TMapViews.Models.IBindingMapOverlay> OverlaySource
        {
            get { return _overlaySource; }
            set { SetProperty(ref _overlaySource, value); }
        }

        /// <summary>
        /// Updates MapSource by difference rather than by replacement. Existing trail markers are
        /// replaced only when the trail changed or forceTrailReset is set. Clusters are always
        /// rebuilt. Favourites are updated in place unless fullFavReset is set or, on iOS, they
        /// moved or changed status. Rebuilt trail markers at the same spot as an old one are
        /// dropped, and the old one is kept.
        /// </summary>
        public async Task RefreshMapSource(bool forceTrailReset = false, bool fullFavReset = false)
        {
            // A snapshot, so the filters below are not affected by the removals and additions made
            // later.
            List<IMapAnnotationViewModel> mapSourceSnapShot = _mapSource.ToList();
            List<IMapAnnotationViewModel> removeList = new List<IMapAnnotationViewModel>();
            List<IMapAnnotationViewModel> trailAddList = new List<IMapAnnotationViewModel>();

            // Every existing trail marker is scheduled for removal; any rebuilt marker at the same
            // coordinates later takes it back off the remove list.
            if (_trailNeedsUpdate || forceTrailReset)
            {
                foreach (var annotation in mapSourceSnapShot.Where(x => x is TrailPositionViewModel))
                {
                    removeList.Add(annotation);
                }

                // Converts each track position into a bindable position coloured with the active
                // trail's icon colour.
                MvxObservableCollection<PositionViewModel> trailPositions = new MvxObservableCollection<PositionViewModel>();
                foreach (var position in FullTrail)
                {
                    trailPositions.Add(new PositionViewModel()
                    {
                        Location = new TMapViews.Models.Binding2DLocation() { Latitude = position.LatLng.Latitude, Longitude = position.LatLng.Longitude },
                        FullTimeStamp = position.TimeStamp,
                        TimeStamp = position.TimeStamp.DateTime,
                        ReverseGeo = position.Address,
                        FavouriteIconColour = _parent.ActiveTrail.IconColor,
                    });
                }

                _parent.RaisePropertyChanged(() => _parent.Instance);

                // The overlay always holds a single TrailOverlay with every position; with an
                // empty trail it holds a trail with no positions.
                MvxObservableCollection<TMapViews.Models.IBindingMapOverlay> overlaySources = new MvxObservableCollection<TMapViews.Models.IBindingMapOverlay>();
                overlaySources.Add(new TrailOverlay(trailPositions));
                OverlaySource = overlaySources;

                // Only a thinned set of trail points gets markers, so that markers do not pile up
                // at the current zoom.
                if (FullTrail.Count > 0)
                {
                    var bounds = await _parent.MapBounds();
                    var diagSize = await _parent.DiagonalSize();
                    // Ground distance of the visible diagonal divided by the view's diagonal size,
                    // times ten. For example, a diagonal distance of 2000 and a DiagonalSize of
                    // 400 give 5 × 10 = 50, in whatever unit DistanceBetweenCoordinates returns.
                    var proportionalSpreadRequirement = (float)(MapHelper.DistanceBetweenCoordinates(bounds.S, bounds.W, bounds.N, bounds.E) / diagSize) * 10;
                    // The first point always gets a marker, as Middle. Selection is matched by
                    // coordinates within 0.00001 of the selected trail item.
                    TrailPositionViewModel newTrailPosition, intermediatePosition = new TrailPositionViewModel(trailPositions[0])
                    {
                        MapTripOption = MapTripOption.Middle,
                        Speed = FullTrail[0].Speed.Value,
                        SpeedUnit = FullTrail[0].Speed.Unit,
                        DirectionDegrees = FullTrail[0].HeadingDegrees,
                        DirectionDescription = FullTrail[0].HeadingDirection,
                        IsSelected = _parent.SelectedItem is TrailPositionViewModel && Math.Abs(trailPositions[0].Location.Latitude - _parent.SelectedItem.Location.Latitude) < .00001 && Math.Abs(trailPositions[0].Location.Longitude - _parent.SelectedItem.Location.Longitude) < .00001
                    };
                    trailAddList.Add(intermediatePosition);
                    // A later point gets a Stop marker if it is selected, or if it lies in the
                    // visible bounds and is farther than the requirement from the last marker
                    // placed. With a requirement of 50 and points at 0, 30, 60, 70 and 130 along a
                    // line, markers go at 0, 60 and 130.
                    for (int i = 1; i < FullTrail.Count; i++)
                    {
                        var selectedPosition = _parent.SelectedItem is TrailPositionViewModel && Math.Abs(trailPositions[i].Location.Latitude - _parent.SelectedItem.Location.Latitude) < .00001 && Math.Abs(trailPositions[i].Location.Longitude - _parent.SelectedItem.Location.Longitude) < .00001;
                        if (selectedPosition || (MapHelper.IsWithinBounds(bounds, trailPositions[i].Location.Latitude, trailPositions[i].Location.Longitude) && MapHelper.DistanceBetweenCoordinates(intermediatePosition.Location.Latitude, intermediatePosition.Location.Longitude, trailPositions[i].Location.Latitude, trailPositions[i].Location.Longitude) > proportionalSpreadRequirement))
                        {
                            newTrailPosition = new TrailPositionViewModel(trailPositions[i])
                            {
                                MapTripOption = MapTripOption.Stop,
                                Speed = FullTrail[i].Speed.Value,
                                SpeedUnit = FullTrail[i].Speed.Unit,
                                DirectionDegrees = FullTrail[i].HeadingDegrees,
                                DirectionDescription = FullTrail[i].HeadingDirection,
                                IsSelected = selectedPosition
                            };
                            trailAddList.Add(newTrailPosition);
                            // Distances are measured from the last marker placed, not from the
                            // previous point.
                            intermediatePosition = newTrailPosition;
                        }
                    }
                }
            }

            // Cleared even when no trail work was needed.
            _trailNeedsUpdate = false;
            var newSet = await GetClusteredModelsAsync();
            // Every old cluster is removed; the new ones from newSet are added at the end.
            removeList.AddRange(mapSourceSnapShot.Where(x => x is ClusterViewModel));
            // A full reset removes every favourite marker, and the final loop adds them again from
            // newSet.
            if (fullFavReset)
            {
                removeList.AddRange(mapSourceSnapShot.Where(x => x is FavouriteViewModel));
            }
            else
            {
                // Each displayed favourite is matched by FavouriteId against the new clustered
                // set.
                foreach (var oldFav in MapSource.OfType<FavouriteViewModel>())
                {
                    var newFav = (FavouriteViewModel)newSet.FirstOrDefault(x => { var f = x as FavouriteViewModel; return f != null && oldFav.FavouriteId == f.FavouriteId; });
                    // On iOS a favourite that moved more than 0.00001 in either coordinate, or
                    // changed movement status, is removed and added again as a new object; on
                    // other platforms its properties are copied below.
                    if ((_appConfigService.GetPlatformType() == PlatformType.iOS && newFav != null) && (Math.Abs(oldFav.Location.Latitude - newFav.Location.Latitude) > .00001 || Math.Abs(oldFav.Location.Longitude - newFav.Location.Longitude) > .00001 || oldFav.MovementStatus != newFav.MovementStatus))
                    {
                        removeList.Add(oldFav);
                    }
                    else if (newFav != null)
                    {
                        // Copying keeps the same object in MapSource, so the view updates it
                        // without a remove and add.
                        oldFav.Address = newFav.Address;
                        oldFav.Direction = newFav.Direction;
                        oldFav.HasPosition = newFav.HasPosition;
                        oldFav.HeadingDegrees = newFav.HeadingDegrees;
                        oldFav.Icon = newFav.Icon;
                        oldFav.IconColor = newFav.IconColor;
                        oldFav.IgnitionStatus = newFav.IgnitionStatus;
                        oldFav.IsMbsPosition = newFav.IsMbsPosition;
                        oldFav.IsMoving = newFav.IsMoving;
                        oldFav.LastSeen = newFav.LastSeen;
                        oldFav.Location = newFav.Location;
                        oldFav.MaxSpeed = newFav.MaxSpeed;
                        oldFav.MovementStatus = newFav.MovementStatus;
                        oldFav.Position = newFav.Position;
                        oldFav.PositionNotAvailable = newFav.PositionNotAvailable;
                        oldFav.TimeFetched = newFav.TimeFetched;
                        oldFav.TimeStamp = newFav.TimeStamp;
                        oldFav.AssociatedId = newFav.AssociatedId;
                    }
                    else
                    {
                        // No match means the favourite is gone or is now inside a cluster, because
                        // newSet holds a FavouriteViewModel only when it stands alone.
                        removeList.Add(oldFav);
                    }
                }
            }

            // Rebuilt trail markers that match a scheduled removal by coordinates cancel that
            // removal, so the old marker object stays; the rest are appended.
            var appendList = new List<IMapAnnotationViewModel>();
            foreach (var item in trailAddList)
            {
                var matchFound = removeList.FirstOrDefault(x => x is TrailPositionViewModel && Math.Abs(x.Location.Latitude - item.Location.Latitude) < .00001 && Math.Abs(x.Location.Longitude - item.Location.Longitude) < .00001);
                if (matchFound != null)
                {
                    removeList.Remove(matchFound);
                }
                else
                {
                    appendList.Add(item);
                }
            }

            // Removals are applied before additions.
            foreach (var annotation in removeList)
            {
                _mapSource.Remove(annotation);
            }

            foreach (var annotation in appendList)
            {
                _mapSource.Add(annotation);
            }

            // Clusters are always added. A favourite is added only if no favourite with its id is
            // still shown, which covers new favourites and those removed above.
            foreach (var item in newSet)
            {
                if (item is ClusterViewModel || !MapSource.Any(x => { var t = x as FavouriteViewModel; return t != null && t.FavouriteId == (item as FavouriteViewModel).FavouriteId; }))
                {
                    _mapSource.Add(item);
                }
            }
        }

        /// <summary>
        /// Each get builds a new collection that holds only favourites with a position, or an empty
        /// one before any load. The setter stores the list unfiltered.
        /// </summary>
        public MvxObservableCollection<FavouriteViewModel> FavouriteList
        {
            get
            {
                if (_favouriteList != null)
                {
                    return new MvxObservableCollection<FavouriteViewModel>(_favouriteList.Where(f => f.HasPosition));
                }

                return new MvxObservableCollection<FavouriteViewModel>();
            }

            set
            {
                _favouriteList = value;
            }
        }

        /// <summary>
        /// The parent's map parameters; null before Startup.
        /// </summary>
        private MapParameter _mapObject => _parent?.MapObject;

        /// <summary>
        /// Loads the single favourite named by the map parameters, as a driver or an asset, and
        /// then fetches its latest position. Follow and selection flags are restored by FavouriteId
        /// on the new objects. Returns false only when an exception is caught.
        /// </summary>
        private async Task<bool> FetchFavouriteAsync()
        {
            try
            {
                if (_favouriteList == null)
                {
                    _favouriteList = new MvxObservableCollection<FavouriteViewModel>();
                }

                // The selection is captured before the list is cleared.
                var selectedItem = _favouriteList?.FirstOrDefault(x => x.IsSelected);
                _favouriteList.Clear();
                // The driver load is waited on synchronously through Task.Run(...).Result; the
                // asset load is a direct call.
                var newDataPoint = _mapObject.IsDriver ? Task.Run(async () => await _driverManager.LoadFavouriteDriver(_mapObject.FavouriteId)).Result : _assetManager.LoadFavouriteAsset(_mapObject.FavouriteId);

                if (newDataPoint != null)
                {
                    newDataPoint = await _positionManager.FetchLatestFavouritePosition(newDataPoint, false, true);

                    // Dropped only when both coordinates are within 1e-7 of zero. For example, (0,
                    // 0.5) is kept and (0.00000005, -0.00000002) is dropped.
                    if (newDataPoint != null && (!(Math.Abs(newDataPoint.Location.Latitude) < .0000001) || !(Math.Abs(newDataPoint.Location.Longitude) < .0000001)))
                    {
                        _favouriteList.Add(newDataPoint);
                    }
                }

                // The parent's Followed is pointed at the new instance, so later comparisons use
                // the object shown on the map.
                if (_parent.Followed != null)
                {
                    var follow = _favouriteList.FirstOrDefault(f => f.FavouriteId == _parent.Followed.FavouriteId);
                    if (follow != null)
                    {
                        follow.IsFollowed = true;
                        _parent.Followed = follow;
                    }
                }

                if (selectedItem != null)
                {
                    var select = _favouriteList.FirstOrDefault(f => f.FavouriteId == selectedItem.FavouriteId);
                    if (select != null)
                    {
                        select.IsSelected = true;
                    }
                }
            }
            catch (Exception error)
            {
                ErrorHandler.HandleError($"MapViewModel failed to retrieve favourite {(_mapObject.IsDriver ? "driver" : "asset")}!", error, this.GetType().Name, "FetchFavouriteAsync", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the latest positions for every favourite and drops points at (0, 0). It filters
        /// the rest by the map's content type and then restores the followed, trail-active and
        /// selected flags by FavouriteId on the new objects. Returns false when nothing is
        /// selected, when the fetch returns null or when an exception is caught.
        /// </summary>
        private async Task<bool> FetchFavouritesAsync()
        {
            // The copy is taken first; the switch below reads the content type from ShareInfo.
            _parent.ShareInfo = _mapObject.MakeCopy();

            // With nothing selected the list is cleared and bindings are told to read the now
            // empty FavouriteList.
            if (!_userSettings.HasSelections)
            {
                await Task.Delay(1);
                _favouriteList?.Clear();
                RaisePropertyChanged(() => FavouriteList);
                return false;
            }

            try
            {
                var newDataSet = await _positionManager.FetchLatestFavouritePositions(_sharedContext.IsLight, true);

                // A null result keeps the existing list unchanged.
                if (newDataSet == null)
                {
                    _parent.IsShowingNetworkActivity = false;
                    return false;
                }
                else
                {
                    MvxObservableCollection<FavouriteViewModel> cleanedSet = new MvxObservableCollection<FavouriteViewModel>();
                    foreach (var favourite in newDataSet)
                    {
                        if (!(Math.Abs(favourite.Location.Latitude) < .0000001) || !(Math.Abs(favourite.Location.Longitude) < .0000001))
                        {
                            cleanedSet.Add(favourite);
                        }
                    }

                    var selectedItem = _favouriteList?.FirstOrDefault(x => x.IsSelected);
                    // Any other content type leaves _favouriteList as it was.
                    switch (_parent.ShareInfo.MapContentType)
                    {
                        case MapContentType.Both:
                            _favouriteList = new MvxObservableCollection<FavouriteViewModel>(cleanedSet);
                            break;
                        case MapContentType.Assets:
                            _favouriteList = new MvxObservableCollection<FavouriteViewModel>(cleanedSet.Where(f => !f.IsDriver));
                            break;
                        case MapContentType.Drivers:
                            _favouriteList = new MvxObservableCollection<FavouriteViewModel>(cleanedSet.Where(f => f.IsDriver));
                            break;
                    }

                    if (_parent.Followed != null)
                    {
                        var follow = _favouriteList.FirstOrDefault(f => f.FavouriteId == _parent.Followed.FavouriteId);
                        if (follow != null)
                        {
                            follow.IsFollowed = true;
                            _parent.Followed = follow;
                        }
                    }

                    // The parent's ActiveTrail is pointed at the reloaded object and marked
                    // active, so the trail lookups in DoRefreshMap use the current instance.
                    if (_parent.ActiveTrail != null)
                    {
                        var activeTrail = _favouriteList.FirstOrDefault(f => f.FavouriteId == _parent.ActiveTrail.FavouriteId);
                        if (activeTrail != null)
                        {
                            activeTrail.IsTrailActive = true;
                            _parent.ActiveTrail = activeTrail;
                        }
                    }

                    if (selectedItem != null)
                    {
                        var select = _favouriteList.FirstOrDefault(f => f.FavouriteId == selectedItem.FavouriteId);
                        if (select != null)
                        {
                            select.IsSelected = true;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ErrorHandler.HandleError("MapViewModel failed to retrieve favorite assets and drivers!", error, this.GetType().Name, "FetchFavouritesAsync", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches trail positions after the point recorded in LastTrail, starting from 0, 0 and
        /// false on the first call, and appends them to FullTrail. For a driver, the asset is the
        /// one whose DriverId equals the driver's FavouriteId as a string. If no such asset exists
        /// the method returns and the trail is unchanged.
        /// </summary>
        private async Task FetchActiveTrailAsync()
        {
            if (_sharedContext.HasInternetConnectivity)
            {
                ModelTrack newTrail;
                if (_parent.ActiveTrail.IsDriver)
                {
                    var driverAssetId = (await _assetManager.FetchAssets(true)).FirstOrDefault(x => x.DriverId == _parent.ActiveTrail.FavouriteId.ToString());
                    if (driverAssetId != null)
                    {
                        newTrail = await _assetManager.GetAvlCollectionByAssetIdAsync(driverAssetId.Id, LastTrail?.TripId ?? 0, LastTrail?.PositionId ?? 0, LastTrail?.IsAssetInTrip ?? false);
                        LastTrail = newTrail;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    newTrail = await _assetManager.GetAvlCollectionByAssetIdAsync(_parent.ActiveTrail.FavouriteId, LastTrail?.TripId ?? 0, LastTrail?.PositionId ?? 0, LastTrail?.IsAssetInTrip ?? false);
                    LastTrail = newTrail;
                }

                // The response can ask for the gathered trail to be discarded and rebuilt from
                // this batch.
                if (LastTrail.RefreshDataOrMap)
                {
                    FullTrail = new List<ModelTrackPosition>();
                }

                // Duplicates are removed only when the batch contains the trail's first point. In
                // that case every new position within 0.00001 of any existing trail point is
                // removed before appending.
                if (LastTrail.Positions.Count > 0)
                {
                    if (FullTrail.Count > 0 && LastTrail.Positions.Any(x => Math.Abs(x.LatLng.Latitude - FullTrail.FirstOrDefault().LatLng.Latitude) < .00001 && Math.Abs(x.LatLng.Longitude - FullTrail.FirstOrDefault().LatLng.Longitude) < .00001))
                    {
                        List<ModelTrackPosition> deleteList = new List<ModelTrackPosition>();
                        foreach (var newPosition in LastTrail.Positions)
                        {
                            for (int i = 0; i < FullTrail.Count; i++)
                            {
                                if (MapHelper.DistanceBetweenCoordinates(newPosition.LatLng.Latitude, newPosition.LatLng.Longitude, FullTrail[i].LatLng.Latitude, FullTrail[i].LatLng.Longitude) < .00001)
                                {
                                    deleteList.Add(newPosition);
                                }
                            }
                        }

                        foreach (var position in deleteList)
                        {
                            LastTrail.Positions.Remove(position);
                        }
                    }

                    // Any non-empty batch flags a rebuild, even if every position in it was
                    // removed as a duplicate.
                    _trailNeedsUpdate = true;
                    FullTrail.AddRange(LastTrail.Positions);
                }

                _trailedFavouriteIsMoving = LastTrail.IsAssetInTrip;
            }
        }

        /// <summary>
        /// Only notifies that FavouriteList changed, so bindings read a newly filtered collection.
        /// </summary>
        public void ResetMap()
        {
            RaisePropertyChanged(() => FavouriteList);
        }

        /// <summary>
        /// Safe to call repeatedly; the subscription is created only while no token is held.
        /// </summary>
        public void SubscribeTokens()
        {
            if (_mapFollowToken == null)
            {
                _mapFollowToken = _messenger.Subscribe<MapFollowMessage>((obj) =>
                {
                    OnFollowed(obj);
                });
            }
        }

        /// <summary>
        /// Disposes and clears the token, so a later SubscribeTokens subscribes again.
        /// </summary>
        public void ResetTokens()
        {
            if (_mapFollowToken != null)
            {
                _mapFollowToken.Dispose();
                _mapFollowToken = null;
            }
        }

        /// <summary>
        /// Clears IsFollowed on every displayed annotation and copies the follow state to the
        /// parent. For a favourite sender it marks that favourite, clears any other followed
        /// favourite and sets or clears the parent's Followed. Messages that arrive while one is
        /// being applied are ignored.
        /// </summary>
        private void OnFollowed(MapFollowMessage obj)
        {
            if (_isBusyFollowing)
            {
                return;
            }


            foreach (IMapAnnotationViewModel annotation in this.MapSource)
            {
                annotation.IsFollowed = false;
            }

            _parent.IsFollowing = obj.IsFollowing;

            if (!(obj.Sender is FavouriteViewModel favourite))
            {
                return;
            }

            if (FavouriteList == null)
            {
                return;
            }

            // IsFetching is raised during the update, so a DoRefreshMap that starts meanwhile
            // returns without fetching.
            _isBusyFollowing = true;
            _parent.IsFetching = true;

            favourite.IsFollowed = obj.IsFollowing;
            // Only one favourite stays followed at a time.
            var oldFollow = FavouriteList.FirstOrDefault(f => f.FavouriteId != favourite.FavouriteId && f.IsFollowed);
            if (oldFollow != null)
            {
                oldFollow.IsFollowed = false;
            }

            if (favourite.IsFollowed)
            {
                _parent.Followed = favourite;
            }
            else
            {
                _parent.Followed = null;
            }

            this.RaisePropertyChanged(() => FavouriteList);
            _parent.IsFetching = false;
            _isBusyFollowing = false;
        }

        /// <summary>
        /// Groups favourites greedily. The list is sorted with followed favourites first and then
        /// by name. The first remaining favourite seeds a group, and each other favourite the
        /// parent's ShouldCluster pairs with the seed joins it. For example, with A followed,
        /// ShouldCluster(B, A) true and ShouldCluster(C, A) false, the result is a cluster of A and
        /// B, then C alone. If clustering is disabled or ShouldCluster is null, every favourite
        /// stands alone.
        /// </summary>
        private async Task<MvxObservableCollection<IMapAnnotationViewModel>> GetClusteredModelsAsync()
        {
            MvxObservableCollection<IMapAnnotationViewModel> result = new MvxObservableCollection<IMapAnnotationViewModel>();
            var hold = new List<FavouriteViewModel>(FavouriteList.Where(p => p != null).OrderBy(p => !p.IsFollowed).ThenBy(p => p.Name));
            while (hold.Count > 0)
            {
                var cluster = MvvmCross.Mvx.IoCConstruct<ClusterViewModel>();
                var currentAnnotation = hold[0];
                hold.Remove(currentAnnotation);
                cluster.ClusteredAnnotations.Add(currentAnnotation);
                // i advances only when the model stays, because a removal moves the next item into
                // index i.
                var i = 0;
                while (i < hold.Count)
                {
                    var model = hold[i];
                    // Each candidate is compared with the seed only, not with the other members
                    // already added.
                    var shouldCluster = _parent.ClusteringEnabled && _parent.AllowClustering && _parent.ShouldCluster != null ? await _parent.ShouldCluster(model, currentAnnotation) : false;
                    if (shouldCluster)
                    {
                        cluster.ClusteredAnnotations.Add(model);
                        hold.Remove(model);
                    }
                    else
                    {
                        i++;
                    }
                }

                if (cluster.ClusteredAnnotations.Count > 1)
                {
                    // orders the items in the cluster list so everyone 
                    // gets the same representative view model first
                    cluster.OrderCluster();
                    cluster.Location = cluster.ClusteredAnnotations.First().Location;
                    result.Add(cluster);
                }
                else
                {
                    result.Add(currentAnnotation);
                }
            }

            return result;
        }

        /// <summary>
        /// Does nothing if a timer already runs or nothing is selected. The interval is RefreshMap
        /// minutes, capped at 0.3 minutes while a favourite is followed. For example, RefreshMap 2
        /// gives 120000 ms, or 18000 ms when following. The interval is fixed at creation, so a
        /// change in follow state needs StopTimer and StartTimer to take effect.
        /// </summary>
        public void StartTimer()
        {
            if (_timer == null)
            {
                if (_userSettings.HasSelections)
                {
                    var delay = Convert.ToDouble(_userSettings.RefreshMap);
                    if (_parent?.Followed != null && _parent.Followed.IsFollowed)
                    {
                        delay = _userSettings.RefreshMap > 0.3 ? 0.3 : _userSettings.RefreshMap;
                    }

                    var interval = TimeSpan.FromMinutes(delay);
                    _timer = new Timer(obj =>
                            {
                                // Each tick starts the parent's refresh on the thread pool.
                                Task.Run(() => { return _parent?.RefreshMapAsync(); });
                            }, true, 10000, Convert.ToInt32(interval.TotalMilliseconds), true);
                }
            }
        }

        /// <summary>
        /// Cancels and disposes the timer and clears the field, so StartTimer can create a new one.
        /// </summary>
        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Cancel();
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Calls through the interface have no effect in this context.
        /// </summary>
        void IMapContextViewModel.RaiseAllPropertiesChanged()
        {

        }
    }
}
