using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    /// <summary>
    /// Notification rule event selection view model.
    /// </summary>
    public class NotificationEventSelectionViewModel : BaseViewModel<List<long>, List<long>>, ISelections
    {
        /// <summary>
        /// The event manager
        /// </summary>
        private readonly IEventManager _eventManager;

        /// <summary>
        /// The event list
        /// </summary>
        private MvxObservableCollection<EventViewModel> _eventList;

        /// <summary>
        /// The selected count
        /// </summary>
        private int _selectedCount;

        /// <summary>
        /// The search string
        /// </summary>
        private string _searchString;

        /// <summary>
        /// The filtered list
        /// </summary>
        private MvxObservableCollection<ISelection> _filteredList;

        /// <summary>
        /// The select event command
        /// </summary>
        private MvxCommand<EventViewModel> _selectEventCommand;

        /// <summary>
        /// The save command
        /// </summary>
        private MvxAsyncCommand _saveCommand;

        /// <summary>
        /// The selected event ids
        /// </summary>
        private List<long> EventIds = new List<long>();

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="NotificationEventSelectionViewModel" /> class.
        /// </summary>
        /// <param name="eventManager">The event manager</param>
        /// <param name="logProvider">The log provider</param>
        /// <param name="navigationService">The navigation service</param>
        public NotificationEventSelectionViewModel(
            IEventManager eventManager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _eventManager = eventManager;
            NavbarTitle = LanguageResolver.SelectionEvents;
        }

        /// <summary>
        /// Creates the app bar buttons.
        /// </summary>
        /// <returns>The resultant list of all app bar button view models.</returns>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var appBarButtons = new MvxObservableCollection<AppBarButtonViewModel>();

            appBarButtons.Add(
                AppBarButtonViewModel.Create(
                    1,
                    TalsaTix.Fleet.Common.Enums.AppBarButtonType.Done,
                    TalsaTix.Fleet.Common.Enums.AppBarButtonPosition.End,
                    LanguageResolver.Done,
                    SaveCommand));

            appBarButtons.Add(this.CreateBackButton());

            return appBarButtons;
        }

        /// <summary>
        /// Gets the event list.
        /// </summary>
        /// <value>The event list.</value>
        public MvxObservableCollection<EventViewModel> EventList
        {
            get { return _eventList; }
            set
            {
                _eventList = value;
                RaisePropertyChanged(() => EventList);
            }
        }

        /// <summary>
        /// Gets the selected count.
        /// </summary>
        /// <value>The selected count.</value>
        public string SelectedCount
        {
            get
            {
                // The count comes from EventIds, so it also includes passed ids that match no
                // listed event. A null list formats as an empty value.
                return string.Format(LanguageResolver.SelectedEventCount, EventIds?.Count);
            }
        }

        /// <summary>
        /// Gets or sets the search string.
        /// </summary>
        /// <value>
        /// The search string.
        /// </value>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                if (_eventList == null)
                {
                    RaisePropertyChanged(() => SearchString);
                    return;
                }

                // An empty or null search shows the full list in its stored order, with the "all"
                // entry at index 0, not in the selected-first order.
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_eventList);
                }
                else
                {
                    // Matching is a case-insensitive substring test using invariant lowercasing of
                    // both sides.
                    var query = _eventList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()));
                    _filteredList = new MvxObservableCollection<ISelection>(query);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        /// <summary>
        /// Gets the localization for a filter box.
        /// </summary>
        /// <value>The filter box localization.</value>
        public string FilterBoxLocalization
        {
            get { return LanguageResolver.FilterBox; }
        }

        /// <summary>
        /// Gets the filtered list.
        /// </summary>
        /// <value>
        /// The filtered list.
        /// </value>
        public MvxObservableCollection<ISelection> FilteredList
        {
            get
            {
                return _filteredList;
            }
        }

        /// <summary>
        /// Gets the selected command.
        /// </summary>
        /// <value>
        /// The selected command.
        /// </value>
        public ICommand SelectedCommand
        {
            // The command is created on first access and then reused, so bindings always see the
            // same instance.
            get { return _selectEventCommand ?? (_selectEventCommand = new MvxCommand<EventViewModel>(SelectEvent)); }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveChangesAsync)); }
        }

        /// <summary>
        /// Selects the event.
        /// </summary>
        /// <param name="selectedEvent">The selected event.</param>
        private void SelectEvent(EventViewModel selectedEvent)
        {
            IsLoading = true;
            // The flag is toggled before branching, so every check below sees the new state.
            selectedEvent.Selected = !selectedEvent.Selected;
            if (selectedEvent.AllOption)
            {
                if (selectedEvent.Selected)
                {
                    // Choosing "all" replaces EventIds with the ids of every event that passes the
                    // account filter. Events hidden for light accounts are never included.
                    var task = GetValidEvents().ToList();
                    _selectedCount = task.Count;
                    EventIds = task.Select(x => x.EventId).ToList();
                }
                else
                {
                    _selectedCount = 0;
                    // Clearing "all" drops every id, including ids passed in that match no listed
                    // event.
                    EventIds.Clear();
                }

                // The "all" entry is skipped because it is not among the valid events, so its flag
                // would otherwise be reset to false.
                EventList.ToList().ForEach(x =>
                {
                    if (!x.AllOption)
                    {
                        x.Selected = EventIds.Contains(x.EventId);
                    }
                });
                // Re-sorting here rebuilds the list from the full event list, so any active search
                // text stops being applied to the displayed list.
                _filteredList = new MvxObservableCollection<ISelection>(EventList.OrderByDescending(x => x.AllOption).ThenByDescending(x => x.Selected));
                RaisePropertyChanged(() => FilteredList);
            }
            else
            {
                // Unticking a single event also unticks "all". The other selected ids stay in
                // EventIds.
                if (!selectedEvent.Selected)
                {
                    var allOption = EventList.FirstOrDefault(s => s.AllOption);
                    if (allOption != null)
                    {
                        allOption.Selected = false;
                    }
                }

                if (selectedEvent.Selected)
                {
                    // A duplicate id can only arise if it was already in the passed list. Remove
                    // takes out one occurrence per call.
                    EventIds.Add(selectedEvent.EventId);
                }
                else
                {
                    EventIds.Remove(selectedEvent.EventId);
                }
            }

            RaisePropertyChanged(() => SelectedCount);
            UserInteraction.Vibrate();
            IsLoading = false;
        }

        /// <summary>
        /// Gets the valid events.
        /// </summary>
        /// <returns>The valid events.</returns>
        private IEnumerable<EventViewModel> GetValidEvents()
        {
            // Light accounts see only device events. All other accounts see every notification
            // event.
            return _eventManager.NotificationEvents.Where(x => !SharedContext.IsLight || x.IsDeviceEvent);
        }

        /// <summary>
        /// Initializes this view model with the passed event ids and fetches the events.
        /// </summary>
        public async override Task Initialize()
        {
            // No copy is made here, so the selections below add to, remove from and clear the same
            // list object that was passed in as the navigation parameter.
            EventIds = NavigationParameter;
            await FetchEvents().ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the events.
        /// </summary>
        /// <param name="isRefresh">If set to
        /// <c> true</c>, is this fetch for refreshing
        /// reasons?</param>
        /// <returns>The task for this fetch.</returns>
        public async Task FetchEvents(bool isRefresh = false)
        {
            // A refresh drives IsRefreshing for the pull indicator, and a first load drives
            // IsLoading. The flag that is set is always the one that is cleared.
            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            await _eventManager.FetchNotificationEvents(isRefresh);

            var events = GetValidEvents().ToList();
            // Selection flags are rebuilt from EventIds on every fetch, so a pull-to-refresh keeps
            // the user's current picks even though the manager may hand back new event objects.
            events.ForEach(x => x.Selected = EventIds.Contains(x.EventId));
            EventList = new MvxObservableCollection<EventViewModel>(events);
            // The "all" entry is only offered when there are at least two events. With one or none
            // it would add nothing.
            if (_eventList.Count > 1)
            {
                // This guards against a second "all" entry if the fetched events already contain
                // one.
                if (EventList.FirstOrDefault(x => x.AllOption) == null)
                {
                    var option = Mvx.IoCConstruct<EventViewModel>();
                    option.Name = LanguageResolver.All;
                    option.AllOption = true;
                    // The "all" entry always starts unselected, even when every event id is
                    // already in EventIds.
                    option.Selected = false;
                    _eventList.Insert(0, option);
                }
            }

            // Ordering puts the "all" entry first, then selected events, then the rest. The sort
            // is stable, so fetch order is kept within each group.
            _filteredList = new MvxObservableCollection<ISelection>(EventList.OrderByDescending(x => x.AllOption).ThenByDescending(x => x.Selected));
            RaisePropertyChanged(() => FilteredList);
            RaisePropertyChanged(() => SelectedCount);

            if (isRefresh)
            {
                IsRefreshing = false;
            }
            else
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Closes this view model with the selected event ids.
        /// </summary>
        /// <returns>The close task.</returns>
        private Task SaveChangesAsync()
        {
            UserInteraction.Vibrate();
            // The current EventIds list is the result returned to the caller when the screen
            // closes. Leaving through the back button does not go through this path.
            return NavigationService.Close(this, EventIds);
        }

        /// <summary>
        /// Refreshes the data asynchronous.
        /// </summary>
        protected async override Task RefreshDataAsync()
        {
            await FetchEvents(true);
        }
    }
}
