/*
 * Shows one trip, one sub-trip, an expired trip or a set of trips on a map, using the MapParameter
 * supplied by a parent MapViewModel. Startup stores the parent and, for a single trip, checks the
 * classification-read permission. It then fetches positions and events together, selects a start
 * or end pin, rebuilds the annotation collection and asks the parent to reset bindings and
 * recenter. Assigning PositionList rebuilds the trail overlay, and assigning EventList fills event
 * details from the selected trip or from matching trip data. The parent's IsFetching and
 * IsShowingNetworkActivity flags are shared across both fetches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TMapViews.Models;
using CorePermissions = TalsaTix.Mobile.Core.WebApi.Shared.Constants.CorePermissions;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class TripMapViewModel : BaseViewModel, IEventMapContextViewModel
    {
        /// <summary>
        /// Stops FetchEventsForTrip from overlapping itself; the flag is cleared on both the
        /// success and the exception path.
        /// </summary>
        private bool _isFetchingEvents;
        private readonly ITripManager _tripManager;
        private readonly ISharedContext _sharedContext;
        private readonly IPositionManager _positionManager;
        private readonly IApplicationConfiguration _appConfigService;
        /// <summary>
        /// RefreshMapSource clears and refills this instance in place, so views bound to it keep
        /// the same collection.
        /// </summary>
        private MvxObservableCollection<IMapAnnotationViewModel> _mapSource = new MvxObservableCollection<IMapAnnotationViewModel>();
        private MvxObservableCollection<IBindingMapOverlay> _overlaySource = new MvxObservableCollection<IBindingMapOverlay>();
        /// <summary>
        /// Stays null until the first position fetch assigns it, which is why readers check for
        /// null first.
        /// </summary>
        private MvxObservableCollection<PositionViewModel> _positionList;
        private MvxObservableCollection<TripEventViewModel> _tripEventList = new MvxObservableCollection<TripEventViewModel>();
        /// <summary>
        /// Startup sets this, and _mapObject and most members read through it, so Startup has to
        /// run before fetches, event assignment or event selection.
        /// </summary>
        private MapViewModel _parent;
        private TripEventViewModel _selectedEvent;

        public TripMapViewModel(ITripManager tripManager, ISharedContext sharedContext,
            IPositionManager positionManager, IApplicationConfiguration appConfigService,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _tripManager = tripManager;
            _sharedContext = sharedContext;
            _positionManager = positionManager;
            _appConfigService = appConfigService;
        }

        protected bool ShouldShowOptions => false;

        /// <summary>
        /// Raises change notifications without changing any data, so bound views re-read the
        /// current positions and events.
        /// </summary>
        public void ResetMap()
        {
            RaisePropertyChanged(() => PositionList);
            RaisePropertyChanged(() => EventList);
        }

        public async Task Startup(MapViewModel parent)
        {
            _parent = parent;
            // SelectedTrip must be set before the events arrive, because outside generic mode the
            // EventList setter copies its name, driver, asset, image and status into every event.
            SelectedTrip = _mapObject.SelectedTrip;

            if (_mapObject.MapContentType == MapContentType.Trip)
            {
                // The permission is read from the parent's Permissions by the same id on the next
                // statement, so this fetch has to complete first.
                await _parent.FetchPermissionForSiteContextAsync(new List<int>
                {
                    CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id
                });
                (_mapObject.SelectedTrip as ITripModel).HasReadPermission = _parent.Permissions[CorePermissions.CAN_READ_TRIP_CLASSIFICATIONS.Id];
            }
            else if (_mapObject.MapContentType == MapContentType.Subtrip)
            {
                SelectedTrip.AssociatedName = _mapObject.AssociatedName;
            }

            // The two fetches use different guards (the parent's IsFetching and the local
            // _isFetchingEvents), so neither one skips the other.
            await Task.WhenAll(FetchTripPositions(), FetchEventsForTrip());

            //select correct pin
            switch (_mapObject.MapTripOption)
            {
                // Start selects the first position and End the last; any other option leaves
                // selection unchanged, and an empty or null list selects nothing.
                case MapTripOption.Start:
                    if (PositionList != null && PositionList.Count > 0)
                        PositionList.First().IsSelected = true;
                    break;
                case MapTripOption.End:
                    if (PositionList != null && PositionList.Count > 0)
                        PositionList.Last().IsSelected = true;
                    break;
            }

            // The rebuild waits until both fetches have finished, so the annotations include the
            // fetched positions and events.
            RefreshMapSource();

            // Bindings are reset only when the map is already ready and another context ran
            // before; the first context shown skips this step.
            if (_parent.MapReady && _parent.PreviousContextViewModel != null)
            {
                _parent.ResetBindingsInteraction?.Raise();
            }

            // Records this type so that the next context to start sees an earlier context and
            // resets bindings.
            _parent.PreviousContextViewModel = GetType();
            _parent.CenterInteraction.Raise();
        }

        /// <summary>
        /// Runs synchronously and always reports true.
        /// </summary>
        public Task<bool> DoRefreshMap()
        {
            RefreshMapSource();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Example: for three generic trips, items are the first position (GenericStart), the last
        /// position (GenericEnd), all events, then the TripMark first points of the second and
        /// third trips. The first trip's mark was overwritten by GenericStart, so it is not added
        /// again. With no positions, events are not shown either.
        /// </summary>
        public void RefreshMapSource()
        {
            var items = new MvxObservableCollection<IMapAnnotationViewModel>();
            if (PositionList != null && PositionList.Count > 0)
            {
                items.TryAddRange(new List<PositionViewModel>
                {
                    PositionList.First(),
                    PositionList.Last()
                });
                items.TryAddRange(EventList);
                //The trip mark is to show the user when a trip is sent from the overview that shows every trip at once
                items.TryAddRange(PositionList.Where(x => x.MapTripOption == MapTripOption.TripMark));
            }

            // The collection is cleared and refilled rather than replaced, so observers get a
            // clear followed by adds on the instance they already hold.
            MapSource.Clear();
            foreach (var item in items)
            {
                MapSource.Add(item);
            }

            // OverlaySource needs an explicit notification because the PositionList setter
            // replaces its backing field without raising one.
            RaisePropertyChanged(() => OverlaySource);
        }

        public MvxObservableCollection<IMapAnnotationViewModel> MapSource
        {
            get => _mapSource;
            set
            {
                // On Android the old collection's slots are nulled and the field is swapped for a
                // new empty instance. SetProperty then compares the value against that fresh
                // instance, so the change is always raised.
                if (_appConfigService.GetPlatformType() == PlatformType.Android)
                {
                    for (var i = 0; i < _mapSource.Count; i++)
                    {
                        _mapSource[i] = null;
                    }

                    _mapSource = new MvxObservableCollection<IMapAnnotationViewModel>();
                }
                SetProperty(ref _mapSource, value);
            }
        }

        public MvxObservableCollection<IBindingMapOverlay> OverlaySource
        {
            get => _overlaySource;
            set => SetProperty(ref _overlaySource, value);
        }

        public MvxObservableCollection<PositionViewModel> PositionList
        {
            get => _positionList;
            set
            {
                // No change notification is raised here. The overlay field is written directly,
                // bypassing the OverlaySource setter, so callers must raise OverlaySource
                // themselves, as RefreshMapSource does.
                _positionList = value;
                _overlaySource = new MvxObservableCollection<IBindingMapOverlay>
                {
                    new TrailOverlay(_positionList)
                };
            }
        }

        /// <summary>
        /// Evaluated on every read, and null while no parent is set.
        /// </summary>
        private MapParameter _mapObject => _parent?.MapObject;

        public ITripBaseModel SelectedTrip { get; set; }

        public TripEventViewModel SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                // Passes the selection to the parent's ShareInfo, so the parent must already be
                // set.
                _parent.ShareInfo.TripEvent = _selectedEvent;
                RaisePropertyChanged(() => SelectedEvent);
            }
        }

        public MvxObservableCollection<TripEventViewModel> EventList
        {
            get => _tripEventList;
            set
            {
                // Raises no notification; FetchEventsForTrip raises EventList after the assignment
                // and the ParentTrip pass.
                _tripEventList = value;

                //format the data in the absence of server endpoint support
                if (_mapObject.MapContentType == MapContentType.Generic)
                {
                    foreach (var tripEvent in _tripEventList)
                    {
                        var relatedTrip = _mapObject.TripData.First(x => x.TripId == tripEvent.TripId);
                        tripEvent.Name = relatedTrip.Name;
                        if (string.IsNullOrEmpty(tripEvent.Driver))
                        {
                            tripEvent.Driver = relatedTrip.AssociatedName;
                        }
                        if (string.IsNullOrEmpty(tripEvent.Asset))
                        {
                            tripEvent.Asset = relatedTrip.Name;
                        }
                        tripEvent.ImageUrl = relatedTrip.ImageUrl;
                        tripEvent.MovementStatus = relatedTrip.MovementStatus;
                        // This second check is the fallback for when neither the event nor its
                        // trip had a driver; IsLight picks the user wording instead of the driver
                        // wording.
                        if (string.IsNullOrEmpty(tripEvent.Driver))
                        {
                            tripEvent.Driver = _sharedContext.IsLight ? LanguageResolver.NoDefaultUser : LanguageResolver.NoDefaultDriver;
                        }
                    }
                }
                else
                {
                    // In the other modes every event takes its details from the single selected
                    // trip.
                    foreach (var tripEvent in _tripEventList)
                    {
                        tripEvent.Name = SelectedTrip.Name;
                        if (string.IsNullOrEmpty(tripEvent.Driver))
                        {
                            tripEvent.Driver = SelectedTrip.AssociatedName;
                        }
                        if (string.IsNullOrEmpty(tripEvent.Asset))
                        {
                            tripEvent.Asset = SelectedTrip.Name;
                        }
                        tripEvent.ImageUrl = SelectedTrip.ImageUrl;
                        tripEvent.MovementStatus = SelectedTrip.MovementStatus;
                        if (string.IsNullOrEmpty(tripEvent.Driver))
                        {
                            tripEvent.Driver = _sharedContext.IsLight ? LanguageResolver.NoDefaultUser : LanguageResolver.NoDefaultDriver;
                        }
                    }
                }
            }
        }

        public async Task FetchEventsForTrip()
        {
            // A call made while a fetch is running returns at once and does not wait for that
            // fetch.
            if (_isFetchingEvents)
            {
                return;
            }

            // Without events the list is cleared and notified, and the network activity flags are
            // left untouched.
            if (!_mapObject.HasEvents)
            {
                EventList?.Clear();
                RaisePropertyChanged(() => EventList);
                return;
            }

            _parent.IsShowingNetworkActivity = true;
            _isFetchingEvents = true;

            try
            {
                // The existing collection is emptied in place first, so bound lists empty while
                // the fetch runs. TripExpired matches no branch below, so it keeps this empty
                // list.
                _tripEventList?.Clear();
                if (_mapObject.MapContentType == MapContentType.Trip)
                {
                    // IsDriver is sent as a 1 or 0 flag; only the sub-trip request passes a
                    // SubTripId.
                    EventList = await _tripManager.FetchEventsForTrip(_mapObject.TripId, _mapObject.IsDriver ? 1 : 0, false, null, true);
                }
                else if (_mapObject.MapContentType == MapContentType.Generic)
                {
                    var tripEventList = new List<TripEventViewModel>();
                    // Trips are fetched one after another, and their events are concatenated in
                    // TripData order.
                    foreach (var tripData in _mapObject.TripData)
                    {
                        var events = await _tripManager.FetchEventsForTrip(tripData.TripId, _mapObject.IsDriver ? 1 : 0, false, null, true);
                        tripEventList.AddRange(events);
                    }
                    EventList = new MvxObservableCollection<TripEventViewModel>(tripEventList);
                }
                else if (_mapObject.MapContentType == MapContentType.Subtrip)
                {
                    EventList = await _tripManager.FetchEventsForTrip(_mapObject.TripId, _mapObject.IsDriver ? 1 : 0, false, _mapObject.SubTripId, true);
                }

                TripViewModel parentTrip = null;
                // In single-trip and sub-trip views all media events share the selected trip.
                // Otherwise it is looked up in TripData from each media event's TripId.
                if (SelectedTrip is TripViewModel tripVm && tripVm != null)
                {
                    parentTrip = tripVm;
                }

                // Only events with a photo or a video get a ParentTrip. When SelectedTrip is not a
                // TripViewModel, the trip is mapped from the matching TripData entry, and it stays
                // null if there is none.
                foreach (var tripEvent in EventList)
                {
                    if (tripEvent.PhotoID == null && tripEvent.VideoID == null)
                        continue;
                    var eventTrip = parentTrip;
                    if (eventTrip == null)
                    {
                        var p = _mapObject.TripData?.FirstOrDefault(x => x.TripId == tripEvent.TripId);
                        if (p != null)
                        {
                            eventTrip = p.Map<TripViewModel>();
                        }
                    }
                    tripEvent.ParentTrip = eventTrip;
                }

                // The flags are reset here and again in the catch, so both paths clear them before
                // returning.
                _isFetchingEvents = false;
                _parent.IsShowingNetworkActivity = false;
                RaisePropertyChanged(() => EventList);
            }
            catch (Exception e)
            {
                _isFetchingEvents = false;
                _parent.IsShowingNetworkActivity = false;
                ErrorHandler.HandleError("MapViewModel failed to retrieve events for trip!", e,
                    GetType().Name, "FetchEventsForTrip", true);
            }
        }

        public async Task FetchTripPositions()
        {
            // The guard is shared with the parent, so this returns without fetching whenever the
            // parent is already fetching.
            if (_parent.IsFetching)
                return;

            _parent.IsFetching = true;
            _parent.IsShowingNetworkActivity = true;

            try
            {
                switch (_mapObject.MapContentType)
                {
                    case MapContentType.Trip:
                    case MapContentType.TripExpired:
                        PositionList = await _positionManager.FetchPositionsForTrip(_mapObject.TripId,
                            _mapObject.IsDriver ? 1 : 0);
                        // Tagging needs at least two points. A single-point trip keeps its
                        // original option and is not marked Start or End.
                        if (PositionList != null && PositionList.Count > 1)
                        {
                            PositionList.First().MapTripOption = MapTripOption.Start;
                            PositionList.Last().MapTripOption = MapTripOption.End;
                        }
                        break;
                    case MapContentType.Generic:
                        var positionList = new List<PositionViewModel>();
                        if (_mapObject.TripData != null && _mapObject.TripData.Count > 0)
                        {
                            foreach (var tripData in _mapObject.TripData)
                            {
                                var trips = await _positionManager.FetchPositionsForTrip(tripData.TripId,
                                    _mapObject.IsDriver ? 1 : 0);
                                // In generic mode, trips with fewer than two positions add nothing
                                // to the combined list.
                                if (trips != null && trips.Count > 1)
                                {
                                    var first = trips.First();
                                    first.MapTripOption = MapTripOption.TripMark;
                                    // The first point of each trip becomes a TripMark carrying
                                    // that trip's view model, its favourite icon and its colour.
                                    first.Trip = _mapObject.TripData.FirstOrDefault(x => x.TripId == tripData.TripId)
                                        .Map<TripViewModel>();
                                    var e = first;
                                    e.FavouriteIcon = e.Trip?.FavouriteIcon;
                                    first.FavouriteIconColour = first.Trip?.FavouriteIconColour;
                                    positionList.AddRange(trips);

                                    // The counts are equal only for the first trip added. Example:
                                    // trip A has 10 points, so 10 == 10 and its first point
                                    // becomes GenericStart. Trip B then adds 5 points, 15 != 5, so
                                    // its first point stays TripMark.
                                    if (positionList.Count > 0 && positionList.Count == trips.Count)
                                    {
                                        positionList.First().MapTripOption = MapTripOption.GenericStart;
                                    }
                                }
                            }

                            if (positionList.Count > 0)
                            {
                                // The last point of the combined list becomes GenericEnd and is
                                // given the trip of the last TripData entry.
                                var last = positionList.Last();
                                last.MapTripOption = MapTripOption.GenericEnd;
                                last.Trip = _mapObject.TripData.FirstOrDefault(x =>
                                    x.TripId == _mapObject.TripData.Last().TripId).Map<TripViewModel>();
                            }
                        }
                        // The assignment also happens when no positions were gathered, so the
                        // overlay is rebuilt around an empty list.
                        PositionList = new MvxObservableCollection<PositionViewModel>(positionList);

                        break;
                    case MapContentType.Subtrip:
                        PositionList = await _positionManager.FetchPositionsForSubTrip(_mapObject.TripId,
                            _mapObject.IsDriver ? 1 : 0, _mapObject.SubTripId);
                        if (PositionList != null && PositionList.Count > 1)
                        {
                            PositionList.First().MapTripOption = MapTripOption.Start;
                            PositionList.Last().MapTripOption = MapTripOption.End;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("MapViewModel failed to retrieve positions for trip!", e,
                    GetType().Name, "FetchTripPositions", true);
            }
            finally
            {
                // The finally block clears the shared flags after success and after a reported
                // error alike.
                _parent.IsFetching = false;
                _parent.IsShowingNetworkActivity = false;
            }
        }

        public void ShowOnMap(MapViewModel parentMapViewModel)
        {
            // The selected trip itself is the navigation target; it receives the parent map view
            // model first, and the navigation call is not awaited.
            var trip = SelectedTrip as TripViewModel;
            trip.ParentMapViewModel = parentMapViewModel;
            NavigationService.Navigate(trip);
        }

        /// <summary>
        /// An explicit interface implementation that does nothing.
        /// </summary>
        void IMapContextViewModel.RaiseAllPropertiesChanged()
        {
        }
    }
}
