/*
 * Drives the screen that lists the events of one trip or sub-trip. Initialize copies the header
 * details and trip identifiers from the MapParameter. FetchTripEvents then loads the event list
 * from the trip manager and hands it to TripEventList, whose setter stamps those header details
 * onto each event. The view binds to FilteredList, which is rebuilt from the loaded list and
 * SearchString on every read. The commands either open the map on a chosen event, or open the
 * organisations or events screen depending on whether an organisation is selected. FetchTripEvents
 * relies on TripId, SubTripId and isDriver being set by Initialize first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core
{
    public class TripEventsViewModel : BaseViewModel<MapParameter>
    {
        private readonly ITripManager _tripManager;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IOrganisationManager _orgManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IEventManager _eventManager;

        /// <summary>
        /// Set from the navigation parameter; it is passed to the trip manager as 1 or 0 and
        /// forwarded in the map parameter.
        /// </summary>
        private bool isDriver;

        public TripEventsViewModel(ITripManager tripManager, IApplicationConfiguration appConfigService, IOrganisationManager orgManager, IUserInteraction userInteraction, IEventManager eventManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _tripManager = tripManager;
            _appConfigService = appConfigService;
            _orgManager = orgManager;
            _userInteraction = userInteraction;
            _eventManager = eventManager;

            NavbarTitle = LanguageResolver.NumberEvents;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var buttons = new MvxObservableCollection<AppBarButtonViewModel>();
            // The popup events button, with id 1, runs QuickSelectionsCommand; the back button is
            // added after it.
            buttons.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.Icon, AppBarButtonPosition.PopUp, LanguageResolver.Events, QuickSelectionsCommand));
            buttons.Add(this.CreateBackButton());
            return buttons;
        }

        public override Task Initialize()
        {
            NavbarTitle = LanguageResolver.NumberEvents;

            isDriver = NavigationParameter.IsDriver;
            FavouriteId = NavigationParameter.FavouriteId;

            Name = NavigationParameter.Name;
            Description = NavigationParameter.Description;
            ImageUrl = NavigationParameter.ImageUrl;
            MovementStatus = NavigationParameter.MovementStatus;
            Driver = NavigationParameter.AssociatedName;

            // The as cast yields null for any selection that is not a TripViewModel, and the Trip
            // setter ignores null, so in that case Trip keeps its earlier value.
            if (NavigationParameter.SelectedTrip != null)
                Trip = NavigationParameter.SelectedTrip as TripViewModel;

            // A SubTripId of 0 marks the whole trip, and FetchTripEvents uses it to choose the
            // call without a sub-trip argument.
            if (NavigationParameter.IsSubtrip)
            {
                TripId = NavigationParameter.TripId;
                SubTripId = NavigationParameter.SubTripId;
            }
            else
            {
                TripId = NavigationParameter.TripId;
                SubTripId = 0;
            }

            return base.Initialize();
        }

        /// <summary>
        /// Loads the event definitions first and then the trip's events. IsLoading is reset on both
        /// success and failure. A failure is passed to ErrorHandler and not rethrown, and
        /// TripEventList keeps its previous value.
        /// </summary>
        public async Task FetchTripEvents()
        {
            IsLoading = true;

            try
            {
                Events = await _eventManager.FetchEvents();

                if (SubTripId == 0)
                    TripEventList = await _tripManager.FetchEventsForTrip(TripId, isDriver ? 1 : 0, HasTripEndDate).ConfigureAwait(false);
                else
                    TripEventList = await _tripManager.FetchEventsForTrip(TripId, isDriver ? 1 : 0, HasTripEndDate, SubTripId).ConfigureAwait(false);

                foreach (var tripEvent in TripEventList)
                {
                    // Only events with a photo or video get the parent trip, because ShowMedia on
                    // the event does nothing without it. If Trip is null, the event's ParentTrip
                    // setter ignores the assignment.
                    if (tripEvent.PhotoID != null || tripEvent.VideoID != null)
                        tripEvent.ParentTrip = Trip;
                }

                IsLoading = false;
            }
            catch(Exception ex)
            {
                IsLoading = false;
                ErrorHandler.HandleError("TripEventsViewModel failed to retrieve trips!", ex, GetType().Name, "FetchTripEvents");
            }
        }

        private MvxObservableCollection<TripEventViewModel> eventList;
        /// <summary>
        /// Builds a new collection on every read, so the view has to rebind on each FilteredList
        /// change notification. Matching is a case-insensitive substring test on description,
        /// returned value or address; for example "road" matches "Main Road". A null Description or
        /// ReturnedValue on any event throws while the filter runs, and a null list returns an
        /// empty collection.
        /// </summary>
        public MvxObservableCollection<TripEventViewModel> FilteredList
        {
            get
            {
                if (!string.IsNullOrEmpty(_searchString))
                {
                    return new MvxObservableCollection<TripEventViewModel>(eventList?.Where(x => x.Description.ToLowerInvariant().Contains(_searchString.ToLowerInvariant())
                                                                                                || x.ReturnedValue.ToLowerInvariant().Contains(_searchString.ToLowerInvariant())
                                                                                                || x.EventAddress.ToLowerInvariant().Contains(_searchString.ToLowerInvariant())) ?? Enumerable.Empty<TripEventViewModel>());
                }
                else
                    return new MvxObservableCollection<TripEventViewModel>(eventList ?? Enumerable.Empty<TripEventViewModel>());
            }
        }

        private string _searchString;
        /// <summary>
        /// Raises FilteredList on every write, even when SetProperty finds the value unchanged, so
        /// the view rebuilds its filtered list each time.
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<TripEventViewModel> TripEventList
        {
            get => eventList;
            // The value must not be null, because the loop reads every item. Each event receives
            // this screen's header values before the notifications fire, so bindings see complete
            // items. This screen's Description goes into each item's Asset, not into the item's
            // Description.
            set
            {
                eventList = value;

                foreach (var item in eventList)
                {
                    item.FavouriteId = FavouriteId;
                    item.Name = Name;
                    item.Asset = Description;
                    item.ImageUrl = ImageUrl;
                    item.MovementStatus = MovementStatus;
                    item.Driver = Driver;
                }

                RaisePropertyChanged(() => TripEventList);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        MvxObservableCollection<EventViewModel> _events;
        /// <summary>
        /// Private and assigned only by FetchTripEvents. Its setter also refreshes FilteredList,
        /// although the filter itself reads only eventList.
        /// </summary>
        MvxObservableCollection<EventViewModel> Events
        {
            get => _events;
            set
            {
                SetProperty(ref _events, value);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public long FavouriteId { get; set; }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        private string _driver;
        public string Driver
        {
            get => _driver;
            set
            {
                _driver = value;
                RaisePropertyChanged(() => Driver);
            }
        }

        private string _imageUrl;
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        private string _movementStatus;
        public string MovementStatus
        {
            get => _movementStatus;
            set
            {
                _movementStatus = value;
                RaisePropertyChanged(() => MovementStatus);
            }
        }

        public long TripId { get; set; }

        public bool HasTripEndDate { get; set; }

        public long SubTripId { get; set; }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        private TripEventViewModel _selectedItem;

        /// <summary>
        /// Null writes are ignored, so clearing the list selection leaves the last chosen event
        /// here.
        /// </summary>
        public TripEventViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        TripViewModel _trip;
        public TripViewModel Trip
        {
            get => _trip;
            set
            {
                if (value != null)
                {
                    _trip = value;
                    RaisePropertyChanged(() => Trip);
                }
            }
        }

        IMvxAsyncCommand<TripEventViewModel> showOnMapCommand;
        /// <summary>
        /// Both commands are created once on first read and then reused.
        /// </summary>
        public IMvxAsyncCommand<TripEventViewModel> ShowOnMapCommand => showOnMapCommand ?? (showOnMapCommand = new MvxAsyncCommand<TripEventViewModel>(DoShowOnMapAsync));

        IMvxAsyncCommand quickSelectionsCommand;
        public IMvxAsyncCommand QuickSelectionsCommand => quickSelectionsCommand ?? (quickSelectionsCommand = new MvxAsyncCommand(DoQuickSelectionsAsync));

        /// <summary>
        /// An event without a position shows a toast instead of navigating. With a position, the
        /// map parameter carries the trip identifiers, the header details and the event itself,
        /// with EventPosition as the content type.
        /// </summary>
        private async Task DoShowOnMapAsync(TripEventViewModel tripEventVm)
        {
            if (tripEventVm.HasPosition)
            {
                var mapParam = new MapParameter
                {
                    FavouriteId = FavouriteId,
                    IsDriver = isDriver,
                    TripId = TripId,
                    SubTripId = SubTripId,
                    EventId = tripEventVm.EventId,
                    SelectedTrip = _trip,
                    TripEvent = tripEventVm,
                    MapContentType = MapContentType.EventPosition,
                    Name = Name,
                    Description = Description,
                    ImageUrl = ImageUrl,
                    MovementStatus = MovementStatus
                };

                await NavigationService.NavigateForMap(Messenger, _appConfigService, mapParam).ConfigureAwait(false);
            }
            else
            {
                _userInteraction.ToastAlert(LanguageResolver.NoLocationToast, 4000);
            }
        }

        /// <summary>
        /// Vibrates first. It then opens the organisations screen when no organisation is selected,
        /// and otherwise the events screen.
        /// </summary>
        async Task DoQuickSelectionsAsync()
        {
            UserInteraction.Vibrate();

            if (await _orgManager.LoadSelectedOrganisation() == null)
            {
                await NavigationService.Navigate<OrganisationsViewModel>();
            }
            else
            {
                await NavigationService.Navigate<EventsViewModel>();
            }
        }
    }
}
