/*
 * Backs an event selection screen that loads events through the event manager and lets the user
 * toggle them, filter them by name and save the result. When there is more than one event, a
 * synthetic "All" entry is placed first, and it stays consistent with the individual entries.
 * Every toggle is recorded in a deduplicated change list that the save step hands back to the
 * manager. After saving, dependent caches are cleared, selection and map refresh messages are
 * published, and the screen closes. The view binds to FilteredList, which each fetch and each
 * search change rebuild from the event list.
 */
#region Using Directives

using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

#endregion

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class EventsViewModel : BaseViewModel, ISelections
    {
        #region Fields

        private readonly IEventManager _eventManager;
        private readonly IPositionManager _positionManager;

        private readonly IApplicationConfiguration _appConfigService;
        /// <summary>
        /// Events toggled since the screen opened; SaveAsync sends exactly these to the manager,
        /// and the Contains checks keep each instance in it once.
        /// </summary>
        private readonly List<EventViewModel> _changedEventsList = new List<EventViewModel>();

        /// <summary>
        /// The event list may include the synthetic All entry at index 0, so counts of real events
        /// must exclude AllOption items.
        /// </summary>
        private MvxObservableCollection<EventViewModel> _eventList;

        private int _selectedCount;
        private string _searchString;
        /// <summary>
        /// Rebuilt rather than edited in place, so the view picks it up through the FilteredList
        /// change notification.
        /// </summary>
        private MvxObservableCollection<ISelection> _filteredList;

        private MvxCommand<EventViewModel> _selectEventCommand;
        private MvxAsyncCommand _saveCommand;

        #endregion Fields

        #region Constructor

        public EventsViewModel(IEventManager eventManager,
            IPositionManager positionManager,
            IApplicationConfiguration appConfigService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _eventManager = eventManager;
            _positionManager = positionManager;
            _appConfigService = appConfigService;

            NavbarTitle = LanguageResolver.SelectionEvents;
        }

        #endregion Constructor

        #region BaseViewModel Implementation

        /// <summary>
        /// The first load uses the loading flag rather than the refresh flag, and it takes the
        /// selected count from the manager instead of from the items.
        /// </summary>
        public override Task Initialize()
        {
            return FetchEvents(false);
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // Save (id 1) runs SaveCommand, which is disabled while IsLoading is true; the back
            // button comes next.
            MvxObservableCollection<AppBarButtonViewModel> appBarButtons = new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.ActionBar,
                    LanguageResolver.Save, SaveCommand),
                this.CreateBackButton()
            };
            return appBarButtons;
        }

        #endregion BaseViewModel Implementation

        #region Properties

        public MvxObservableCollection<EventViewModel> EventList
        {
            get => _eventList;

            set
            {
                _eventList = value;
                RaisePropertyChanged(() => EventList);
            }
        }

        /// <summary>
        /// The count is stored as an int but exposed as the localized text, so assignments must
        /// pass a numeric string. For example, "3" is parsed to 3 and shown through the
        /// SelectedEventCount template. A non-numeric value makes int.Parse throw.
        /// </summary>
        public string SelectedCount
        {
            get => string.Format(LanguageResolver.SelectedEventCount, _selectedCount);
            set => SetProperty(ref _selectedCount, int.Parse(value), nameof(SelectedCount));
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_eventList ?? Enumerable.Empty<EventViewModel>());
                }
                else
                {
                    // This is a case-insensitive substring match, so "ro" matches "Road Trip". The
                    // All entry is also kept when its localized name matches.
                    var result = (_eventList ?? Enumerable.Empty<EventViewModel>()).Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()));
                    _filteredList = new MvxObservableCollection<ISelection>(result);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public MvxObservableCollection<ISelection> FilteredList => _filteredList;

        public ICommand SelectedCommand
        {
            get => _selectEventCommand ?? (_selectEventCommand = new MvxCommand<EventViewModel>(SelectEvent));
        }

        public ICommand SaveCommand
        {
            get => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveAsync, () => !IsLoading));
        }

        #endregion Properties

        #region Public Methods

        public async Task FetchEvents(bool isRefresh = false)
        {
            // set as a refreshing data when call from UI pull to refresh

            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            var selectedIds = EventList?.Where(x => x.Selected).Select(x => x.EventId);

            await _eventManager.UpdateEventList(false);

            // Assigning the field directly raises no change notification. On a refresh, the
            // reassignment through EventList below raises it.
            _eventList = await _eventManager.FetchEvents(false, isRefresh);

            if (_eventList != null)
            {
                if (isRefresh)
                {
                    // refresh event list and preserve Selections
                    EventList = new MvxObservableCollection<EventViewModel>(EventList
                        .Select(x =>
                        {
                            x.Selected = selectedIds != null && selectedIds.Contains(x.EventId);
                            return x;
                        }));
                }
                else
                {
                    var count = await _eventManager.GetSelectedEventsCount();
                    SelectedCount = count.ToString();
                }

                // The All entry is added only when at least two events exist and none is already
                // an All entry. This keeps it from being added twice when the manager returns a
                // list that already contains one.
                if (_eventList.Count > 1 && _eventList.FirstOrDefault(a => a.AllOption) == null)
                {
                    var addAll = Mvx.IoCConstruct<EventViewModel>();
                    addAll.Name = LanguageResolver.All;
                    addAll.AllOption = true;
                    var count = await _eventManager.GetEventsCount();
                    var eventsCount = count;
                    if (isRefresh)
                    {
                        count = await _eventManager.GetSelectedEventsCount();
                    }
                    else
                    {
                        count = EventList.Count(x => x.Selected);
                    }

                    var selectedEventsCount = count;
                    // All starts checked only when every event is selected. With 4 events and 4
                    // selected it is checked. With 4 events and 3 selected, or with 0 selected, it
                    // is not.
                    addAll.Selected = selectedEventsCount > 0 && selectedEventsCount == eventsCount;
                    _eventList.Insert(0, addAll);
                }

                // The search text is not reapplied here, so any filter the user typed is dropped
                // after each fetch.
                _filteredList = new MvxObservableCollection<ISelection>(_eventList);
                RaisePropertyChanged(() => FilteredList);
            }

            // reset flags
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
        /// The pull-to-refresh path calls this to fetch with isRefresh set to true.
        /// </summary>
        protected override async Task RefreshDataAsync()
        {
            await FetchEvents(true);
        }

        #endregion Public Methods

        #region Private Methods

        private void SelectEvent(EventViewModel selectedEvent)
        {
            IsLoading = true;
            // The entry is toggled first, so the branches below read its new state.
            selectedEvent.Selected = !selectedEvent.Selected;
            if (selectedEvent.AllOption)
            {
                // Toggling All copies its new state to every real event and records each of them
                // as changed, even ones whose state already matched. The All entry itself is not
                // recorded in this branch.
                foreach (EventViewModel s in EventList)
                {
                    if (!s.AllOption)
                    {
                        if (s.Selected != selectedEvent.Selected)
                        {
                            s.Selected = selectedEvent.Selected;
                        }

                        if (!_changedEventsList.Contains(s))
                        {
                            _changedEventsList.Add(s);
                        }
                    }
                }
            }
            else
            {
                // Unchecking a single event also unchecks All. Checking the last unchecked event
                // does not check All again.
                if (!selectedEvent.Selected)
                {
                    var allOption = EventList.FirstOrDefault(s => s.AllOption);
                    if (allOption != null)
                    {
                        allOption.Selected = false;

                        if (!_changedEventsList.Contains(allOption))
                        {
                            _changedEventsList.Add(allOption);
                        }
                    }
                }

                if (!_changedEventsList.Contains(selectedEvent))
                {
                    _changedEventsList.Add(selectedEvent);
                }
            }

            // The All entry is excluded, so the displayed count is always the number of real
            // events selected.
            SelectedCount = EventList.Where(x => !x.AllOption).Count(x => x.Selected).ToString();

            UserInteraction.Vibrate();
            IsLoading = false;
        }

        private async Task SaveAsync()
        {
            try
            {
                IsLoading = true;

                UserInteraction.Vibrate();

                // This sends only the accumulated changes, not the whole list.
                await _eventManager.UpdateEvents(_changedEventsList).ConfigureAwait(false);

                //only remove the trips from cache needed as the tripmanger will refetch the tript if he needs it
                await _eventManager.DeleteTripsFromCache().ConfigureAwait(false);
                _positionManager.InvalidateCache();

                Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));
                var mapParam = new MapParameter { MapContentType = MapContentType.Position };

                Messenger.Publish(new MapRefreshMessage(mapParam, false, false, false, false, false));

                await NavigationService.Close(this).ConfigureAwait(false);
            }
            finally
            {
                // The loading flag is reset even when an update or navigation step throws. The
                // exception still propagates to the command.
                IsLoading = false;
            }
        }

        #endregion Private Methods
    }
}
