/*
 * A screen for picking notification locations, opened with a list of location ids and closed with
 * the ids the user leaves selected. Initialize stores the incoming ids and fetches the locations,
 * marking each one selected if its id was passed in. A refresh fetches again but keeps the
 * selections the user has already made, matched by id. The list shows selected locations first,
 * then sorts by name, and can be narrowed by a case-insensitive search text. Tapping a location
 * toggles it, and saving closes the screen with the selected ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Fleet.Language;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    public class NotificationLocationSelectionViewModel: BaseViewModel<List<long>, List<long>>, ISelections
    {
        private readonly ILocationManager _manager;
        private MvxObservableCollection<LocationViewModel> _items;
        private string _searchString;
        private LocationViewModel _selectedItem;
        private List<long> _initiallySelectedIds;

        private MvxCommand<LocationViewModel> _selectCommand;
        private MvxAsyncCommand _saveCommand;

        public NotificationLocationSelectionViewModel(
            ILocationManager manager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _manager = manager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // The accept button runs SaveCommand, and a back button sits beside it.
            return new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(
                    1, 
                    AppBarButtonType.Accept, 
                    AppBarButtonPosition.ActionBar, 
                    LanguageResolver.Done, 
                    SaveCommand),
                AppBarButtonViewModelExtensions.CreateBackButton(this)
            };
        }

        public MvxObservableCollection<LocationViewModel> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new MvxObservableCollection<LocationViewModel>();
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        public string SelectedCount
        {
            get
            {
                // Counts the items whose Selected flag is set and passes that number as the first
                // argument of the localized format string.
                var count = Items == null ? 0 : Items.Count(x => x.Selected);
                return string.Format(LanguageResolver.SelectedLocationCount, count);
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;

                // Property-change notifications are raised only once the backing list has been
                // created.
                if (_items == null)
                    return;
                
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<ISelection> FilteredList
        {
            get
            {
                // Matching ignores case, so the search "ha" keeps both "Harbor" and "Port Haven".
                if (!string.IsNullOrEmpty(SearchString))
                {
                    return new MvxObservableCollection<ISelection>
                                ( Items
                                .Where(o => o.Name
                                .ToLowerInvariant().Contains(SearchString.ToLowerInvariant())));
                }

                // Each read builds a new collection over the same item objects, so a selection
                // toggled through one snapshot shows in every other.
                return new MvxObservableCollection<ISelection>(Items);
            }
        }

        public LocationViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null assignment is ignored, so the last chosen item stays set.
                if (value == null)
                    return;
                    
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public ICommand SelectedCommand
        {
            // Created on first access and cached, so bindings always get the same command
            // instance.
            get => _selectCommand ?? (_selectCommand = new MvxCommand<LocationViewModel>(SelectionCommand));
        }

        public ICommand SaveCommand
        {
            get => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveChangesAsync));
        }

        public override async Task Initialize()
        {
            NavbarTitle = LanguageResolver.SelectionLocations;
            // FetchItems(false) reads these ids, so it needs Initialize to have run first.
            _initiallySelectedIds = NavigationParameter;

            await FetchItems();
        }

        public async Task FetchItems(bool isRefresh = false)
        {
            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            var result = await _manager.FetchLocationsAsync(isRefresh);

            // set selection
            if (isRefresh)
            {
                // On refresh, an incoming item is marked selected only if a selected item with the
                // same id is already in Items.
                result.ForEach(x => x.Selected = Items.Any(item => item.Selected && item.Id == x.Id));
            }
            else
            {
                // On the first load, selection comes only from the ids passed in when the screen
                // was opened.
                result.ForEach(x => x.Selected = _initiallySelectedIds.Contains(x.Id));
            }
            
            // Refresh content
            Items = new MvxObservableCollection<LocationViewModel>(OrderLocationItems(result));
            // FilteredList and SelectedCount are computed properties, so the view is told to read
            // them again after Items is replaced.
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
        /// Selected items come before unselected ones, and each group is sorted by name. For
        /// example, a selected "B" with unselected "A" and "C" gives B, A, C.
        /// </summary>
        private IEnumerable<LocationViewModel> OrderLocationItems(IEnumerable<LocationViewModel> list) =>
            list
                .OrderByDescending(x => x.Selected)
                .ThenBy(x => x.Name);

        private void SelectionCommand(LocationViewModel selected)
        {
            IsLoading = true;

            // Toggling does not reorder the list. Order is recomputed only on the next fetch.
            selected.Selected = !selected.Selected;

            RaisePropertyChanged(() => SelectedCount);

            UserInteraction.Vibrate();
            
            IsLoading = false;
        }

        private Task SaveChangesAsync()
        {
            // Ids are taken from all of Items, not FilteredList, so the search text never changes
            // what is saved.
            var selectedIds = Items.Where(x => x.Selected).Select(x => x.Id).ToList();
            UserInteraction.Vibrate();
            return NavigationService.Close(this, selectedIds);
        }

        /// <summary>
        /// Pull-to-refresh goes through the refresh branch, which keeps the user's current
        /// selections.
        /// </summary>
        protected override async Task RefreshDataAsync() =>
            await FetchItems(true);
    }
}
