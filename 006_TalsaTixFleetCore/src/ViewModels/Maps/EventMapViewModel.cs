/*
 * Shows one trip event on a shared map, either taken directly from a push-notification map
 * parameter or fetched by notification id through the notification manager. Startup keeps the
 * parent MapViewModel, whose MapObject supplies the trip, names and image, then loads the event.
 * Assigning EventList fills missing driver and asset text from that parameter and appends each
 * event to MapSource, the annotation collection the map binds to. Afterwards Startup may reset the
 * parent's bindings, records this type as the previous context and asks the map to center.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Fleet.Common;
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using TalsaTix.Fleet.Utilities;
using TMapViews.Models;
using System.Linq.Expressions;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class EventMapViewModel : MvxViewModel, IEventMapContextViewModel
    {
        private readonly INotificationManager _notificationManager;
        private readonly IUserInteraction _userInteraction;
        private readonly ISharedContext _sharedContext;
        private readonly IApplicationConfiguration _appConfigService;
        private TripEventViewModel _selectedEvent;
        private MapViewModel _parent;
        private MvxObservableCollection<TripEventViewModel> _eventList;
        /// <summary>
        /// Starts empty and is only added to, by the EventList setter; assigning a new list does
        /// not remove earlier entries.
        /// </summary>
        private MvxObservableCollection<IMapAnnotationViewModel> _mapSource = new MvxObservableCollection<IMapAnnotationViewModel>();

        public EventMapViewModel(INotificationManager notificationManager, IUserInteraction userInteraction, ISharedContext sharedContext, IApplicationConfiguration appConfigService)
        {
            _notificationManager = notificationManager;
            _userInteraction = userInteraction;
            _sharedContext = sharedContext;
            _appConfigService = appConfigService;
        }

        /// <summary>
        /// The parent must be stored first, because the map parameter is read through it, and
        /// SelectedTrip must be set before the fetch since the EventList setter uses it as a driver
        /// fallback.
        /// </summary>
        public async Task Startup(MapViewModel parent)
        {
            _parent = parent;

            SelectedTrip = _mapObject.SelectedTrip;
            await FetchEventForPush(_mapObject);

            // Bindings are reset only when the map is already ready and some context was shown
            // before this one.
            if (_parent.MapReady && _parent.PreviousContextViewModel != null)
            {
                _parent.ResetBindingsInteraction?.Raise();
            }

            // Recording this type means the next context's Startup sees a previous context and
            // resets the bindings.
            _parent.PreviousContextViewModel = GetType();
            _parent.CenterInteraction?.Raise();
        }

        /// <summary>
        /// Does not refetch anything; it only re-notifies EventList bindings and always reports
        /// success.
        /// </summary>
        public Task<bool> DoRefreshMap()
        {
            RaisePropertyChanged(() => EventList);

            return Task.FromResult(true);
        }

        public void ResetMap()
        {
            RaisePropertyChanged(() => EventList);
        }

        public MvxObservableCollection<IMapAnnotationViewModel> MapSource
        {
            get => _mapSource;
            set => SetProperty(ref _mapSource, value);
        }

        public TripEventViewModel SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                // Uses the parent without a null check, so this setter only works after Startup
                // has stored the parent.
                _parent.ShareInfo.TripEvent = _selectedEvent;
                RaisePropertyChanged(() => SelectedEvent);
            }
        }

        /// <summary>
        /// Null before Startup; every member that reads it assumes Startup has already run.
        /// </summary>
        MapParameter _mapObject => _parent?.MapObject;
        public ITripBaseModel SelectedTrip { get; private set; }
        public MvxObservableCollection<TripEventViewModel> EventList
        {
            get => _eventList;
            // Expects a non-null list. Name, ImageUrl and MovementStatus are always overwritten
            // from the map parameter, while Driver and Asset keep any existing value. Driver
            // fallback order: the map name on a driver map, then the selected trip's
            // AssociatedName, then the map's AssociatedName, then a placeholder. For example, an
            // empty driver with IsDriver false, no selected trip and an empty AssociatedName gets
            // NoDefaultUser when IsLight is set, else NoDefaultDriver.
            set
            {
                _eventList = value;
                foreach (var tripEvent in _eventList)
                {
                    tripEvent.Name = _mapObject.Name;

                    if (string.IsNullOrEmpty(tripEvent.Driver))
                    {
                        if (_mapObject.IsDriver)
                        {
                            tripEvent.Driver = _mapObject.Name;
                        }
                        else if (SelectedTrip != null)
                        {
                            tripEvent.Driver = SelectedTrip.AssociatedName;
                        }
                        else
                        {
                            tripEvent.Driver = _mapObject.AssociatedName;
                        }
                    }

                    if (string.IsNullOrEmpty(tripEvent.Asset))
                    {
                        tripEvent.Asset = _mapObject.Description;
                    }

                    tripEvent.ImageUrl = _mapObject.ImageUrl;
                    tripEvent.MovementStatus = _mapObject.MovementStatus;

                    if (string.IsNullOrEmpty(tripEvent.Driver))
                    {
                        tripEvent.Driver = _sharedContext.IsLight ? LanguageResolver.NoDefaultUser : LanguageResolver.NoDefaultDriver;
                    }
                }

                // Reads back through the getter, so this walks the list just assigned.
                foreach (var tripEvent in EventList)
                {
                    MapSource.Add(tripEvent);
                }
            }
        }

        /// <summary>
        /// Each read builds a new empty collection, so this context never supplies overlays.
        /// </summary>
        public MvxObservableCollection<IBindingMapOverlay> OverlaySource => new MvxObservableCollection<IBindingMapOverlay>();

        public async Task FetchEventForPush(MapParameter map)
        {
            // An event carried by the push notification is shown directly, with no server call;
            // the map name is the driver's on a driver map and the asset's otherwise, and the
            // description the other one's.
            if (map.TripEvent != null)
            {
                SelectedEvent = map.TripEvent;
                if (map.SelectedTrip != null)
                {
                    SelectedEvent.ParentTrip = map.SelectedTrip as TripViewModel;
                }
                SelectedEvent.Asset = map.IsDriver ? map.Description : map.Name;
                SelectedEvent.Driver = map.IsDriver ? map.Name : map.Description;
                SelectedEvent.IsSelected = true;
                // The EventList setter then replaces Name from the map and keeps the Driver and
                // Asset set above unless they came out empty.
                EventList = new MvxObservableCollection<TripEventViewModel>() { SelectedEvent };
                RaisePropertyChanged(() => EventList);

                _parent.IsShowingNetworkActivity = false;

                return;
            }

            // The fetch takes a list, but only this one notification id is sent.
            var nids = new List<string> { map.NotificationId };

            try
            {
                var events = await _notificationManager.FetchNotificationEvents(nids);

                // A null or empty result still assigns an empty EventList, which adds no
                // annotations, and shows an error toast; the finally block clears the activity
                // indicator on this return too.
                if (events == null || events.Count == 0)
                {
                    EventList = new MvxObservableCollection<TripEventViewModel>();
                    RaisePropertyChanged(() => EventList);

                    _userInteraction.ToastErrorAlert(
                                    LanguageResolver.EventFetchError,
                                    4000);

                                return;
                }

                // Only the first returned event is used.
                SelectedEvent = events.First();
                SelectedEvent.ImageUrl = map.ImageUrl;
                SelectedEvent.IsSelected = true;

                // With invalid coordinates, SelectedEvent stays set but EventList is not assigned,
                // so no annotation is added; the toast shows both raw values.
                if (!Utility.IsValidLatLng(SelectedEvent.Location.Latitude, SelectedEvent.Location.Longitude))
                {
                    var message = string.Format("{0}- {1}: {2}, {3}: {4}", LanguageResolver.PositionIncorrect, LanguageResolver.Latitude, SelectedEvent.Location.Latitude, LanguageResolver.Longitude, SelectedEvent.Location.Longitude);
                    _userInteraction.ToastErrorAlert(message, 4000);

                    return;
                }

                EventList = new MvxObservableCollection<TripEventViewModel>() { SelectedEvent };
                RaisePropertyChanged(() => EventList);
            }
            catch (Exception)
            {
                _userInteraction.ToastErrorAlert(
                                LanguageResolver.EventFetchError,
                                4000);
            }
            finally
            {
                // Runs on every path of the fetch branch, including both early returns; the push
                // branch clears the indicator itself before returning.
                _parent.IsShowingNetworkActivity = false;
            }
        }

        /// <summary>
        /// Clears the notification-related state in both the shared context and the notification
        /// manager: the fetch flag, the navigation flag and the stored notification.
        /// </summary>
        public void ResetNavigateToMapFromNotification()
        {
            _sharedContext.MustFetchNotifications = false;
            _notificationManager.NavigateToNotifications = false;
            _notificationManager.Notification = null;
        }

        /// <summary>
        /// Empty explicit implementation, so calls made through IMapContextViewModel do nothing
        /// here.
        /// </summary>
        void IMapContextViewModel.RaiseAllPropertiesChanged()
        {
        }
    }
}
