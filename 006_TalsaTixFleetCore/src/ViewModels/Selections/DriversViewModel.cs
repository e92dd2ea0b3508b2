/*
 * Drives a screen where the user picks which drivers (or users, when SharedContext.IsLight is set)
 * are selected, then saves the choice. Initialize loads the rows through the driver manager into
 * DriverList and a FilteredList that SearchString narrows. Each toggle goes through
 * HandleSelectedDriver, which records a touched driver's earlier Selected value in
 * _changedDriverList. SaveAsync sends only the drivers whose state differs from that recorded
 * value, re-reads the selected count from the manager, publishes refresh messages and closes the
 * screen. In light mode an "All" row may sit at the top, and its Selected state is kept in step
 * with the other rows.
 */
using FFImageLoading;
using FFImageLoading.Cache;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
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
using TalsaTix.Fleet.Core.Managers;

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class DriversViewModel: BaseViewModel<ViewModelState>, ISelections
    {
        private readonly IDriverManager _driverManager;

        private readonly IApplicationConfiguration _appConfigService;
        private readonly IUserSettings _userSettings;
        private readonly IOrganisationManager _organisationManager;
        private readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// Count of selected rows. After the first load and after a save it comes from the manager;
        /// after a refresh or a toggle it is counted from the list in memory.
        /// </summary>
        private int _selectedCount;

        public DriversViewModel(IDriverManager driverManager, IApplicationConfiguration appConfigService, IUserSettings userSettings, IOrganisationManager organisationManager, ISubscriptionManager subscriptionManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService):base(logProvider, navigationService)
        {
            _driverManager = driverManager;
            _appConfigService = appConfigService;
            _userSettings = userSettings;
            _organisationManager = organisationManager;
            _subscriptionManager = subscriptionManager;
        }
        
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return new MvxObservableCollection<AppBarButtonViewModel>()
            {
                AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.PageRightFirst, LanguageResolver.Save, SaveCommand),
                this.CreateBackButton()
            };
        }

        private string _searchString;
        
        
        private MvxObservableCollection<ISelection> _filteredList;

        private DriverViewModel _selectedItem;

        private MvxObservableCollection<DriverViewModel> _driverList;

        public MvxObservableCollection<DriverViewModel> DriverList
        {
            get => _driverList;
            set
            {
                _driverList = value;
                RaisePropertyChanged(()=>DriverList);
            }
        }

        /// <summary>
        /// One entry per DriverId touched on this screen. The bool is the Selected value before the
        /// first toggle, which SaveAsync compares against the current value.
        /// </summary>
        private readonly List<(DriverViewModel item, bool startingState)> _changedDriverList = new List<(DriverViewModel item, bool startingState)>();

        /// <summary>
        /// The count is formatted into the user or driver wording, chosen by the same light flag
        /// that picks the title.
        /// </summary>
        public string SelectedCount => string.Format(SharedContext.IsLight ? LanguageResolver.SelectedUserCount : LanguageResolver.SelectedDriverCount, _selectedCount);
        
        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;

                // Before the first load the text is stored, but no filter is built and no change
                // is raised.
                if (_driverList == null) return;

                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_driverList);
                }
                else
                {

                    // Each clause "!(empty || !contains)" means the field is non-empty and
                    // contains the text, ignoring case. A row matches if any of the five fields
                    // does, so "ab" keeps a row named "Abby" even when its site doesn't match.
                    var filteredList = _driverList.Where(o =>
                         !(string.IsNullOrEmpty(o.Name) || !o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                         !(o.EmployeeNumber==null || !o.EmployeeNumber.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                         || !(string.IsNullOrEmpty(o.Site) || !o.Site.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                         !(string.IsNullOrEmpty(o.BreadCrumb) || !o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()))||
                         !(string.IsNullOrEmpty(o.FmDriverId) || !o.FmDriverId.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                    );

                    _filteredList = new MvxObservableCollection<ISelection>(filteredList);
                }
                RaisePropertyChanged(()=>SearchString);
                RaisePropertyChanged(()=>FilteredList);
            }
        }
        
        public MvxObservableCollection<ISelection> FilteredList => _filteredList;

        public DriverViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null assignments are ignored, so the last non-null item stays selected.
                if (value!=null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(()=>SelectedItem);
                }
            }
        }

        private MvxCommand<DriverViewModel> _navCommand;
        public ICommand SelectedCommand => _navCommand ?? (_navCommand = new MvxCommand<DriverViewModel>(HandleSelectedDriver));

        private MvxAsyncCommand _saveCommand;
        /// <summary>
        /// Save can't run while IsLoading is true, which SaveAsync itself sets during its work.
        /// </summary>
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveAsync, () => !IsLoading));

        public override async Task Initialize()
        {
             NavbarTitle = SharedContext.IsLight ? LanguageResolver.SelectionUsers : LanguageResolver.SelectionDrivers;
            
            // Both tasks run at once, and Initialize finishes only after both complete.
            await Task.WhenAll(new List<Task>
            {
                FetchDrivers(),
                CheckSubscriptionsAsync()
            });
        }
        
        public async Task FetchDrivers(bool isRefresh = false)
        {
            if (isRefresh) IsRefreshing = true;
            else IsLoading = true;

            // The query reads the list held before this fetch, so on a refresh the selection shown
            // on screen can be applied again to the new rows.
            var selectedIds = DriverList?.Where(x => x.Selected).Select(x => x.DriverId);
            // A refresh asks the manager to force a fetch, and the first load does not.
            _driverManager.ForceFetchDrivers = isRefresh;

            // On the first load the manager's list is updated, and the count comes from its stored
            // selection.
            if (!isRefresh)
            {
               await _driverManager.UpdateDriverList(false).ConfigureAwait(false);
               _selectedCount = await _driverManager.GetSelectedDriverCount();
            }
            
            _driverList = await _driverManager.FetchDrivers(false, false);

            if (isRefresh)
            {
                // On a refresh, Selected comes from the earlier on-screen ids rather than the
                // manager. For example, if rows 3 and 7 were ticked before, only those stay ticked
                // and the count becomes 2, so toggles that weren't saved survive the refresh.
                _driverList = new MvxObservableCollection<DriverViewModel>(_driverList.Select(x =>
                {
                    x.Selected = selectedIds != null && selectedIds.Contains(x.DriverId);
                    return x;
                }));

                _selectedCount = _driverList.Count(x => x.Selected);
            }

            // The All row is added only in light mode, only when there is more than one row, and
            // only if none exists yet. It starts ticked when every row is selected, for example 4
            // of 4, but not 3 of 4.
            if (SharedContext.IsLight && _driverList.Count > 1)
            {
                if (!_driverList.Any(x => x.AllOption))
                {
                    var allOption = Mvx.IoCConstruct<DriverViewModel>();
                    allOption.Name = LanguageResolver.All;
                    allOption.AllOption = true;
                    allOption.Selected = _selectedCount > 0 && _selectedCount == _driverList.Count;
                    _driverList.Insert(0, allOption);
                }
            }
                
            // The search text is not applied again here, so FilteredList shows every row until
            // SearchString is set.
            _filteredList = new MvxObservableCollection<ISelection>(_driverList);
            RaisePropertyChanged(()=>FilteredList);
            RaisePropertyChanged(()=>SelectedCount);

            var organisation = await _organisationManager.LoadSelectedOrganisation();
            
            // Each real driver gets its first site id and the loaded organisation. The All row has
            // none of these.
            foreach (var vm in _driverList.Where(x=>!x.AllOption)){
                vm.SiteId = vm.SiteIdCollection.FirstOrDefault();
                vm.DriverOrganisation = organisation;
            }

            if (isRefresh) IsRefreshing = false;
            else IsLoading = false;
        }

        protected override async Task RefreshDataAsync()
        {
            // The in-memory image cache is cleared first, so the images are loaded again along
            // with the rows.
            await ImageService.Instance.InvalidateCacheAsync(CacheType.Memory);
            await FetchDrivers(true);
        }

        /// <summary>
        /// Flips one row. For the All row, every real driver is set to All's new state. Afterwards
        /// the count and the All row's tick are brought back in line.
        /// </summary>
        private void HandleSelectedDriver(DriverViewModel driver)
        {
            IsLoading = true;

            var oldSelectedValue = driver.Selected;
            driver.Selected = !driver.Selected;

            // For example, turning All on while A is on and B is off records A as on and B as off,
            // then sets both on, so the count becomes 2.
            if (driver.AllOption)
            {
                foreach (var d in _driverList.Where(x=>!x.AllOption))
                {
                    // Each driver is recorded with its own state from before the toggle as its
                    // starting state, unless it was already recorded earlier.
                    AddUpdateChangeList(d, d.Selected);
                    d.Selected = driver.Selected;
                }
            }
            else
            {
                AddUpdateChangeList(driver, oldSelectedValue, false);
            }

            // The All row is left out of the count.
            _selectedCount = _driverList.Count(x => !x.AllOption && x.Selected);

            RaisePropertyChanged(()=> SelectedCount);

            if (SharedContext.IsLight)
            {
                // This keeps All ticked only while every real driver is selected, so clearing one
                // driver also clears All.
                var allOptionItem = DriverList.FirstOrDefault(s => s.AllOption);
                if (allOptionItem != null)
                    allOptionItem.Selected = _selectedCount > 0 && _selectedCount == DriverList.Count(x => !x.AllOption);
            }
            
            UserInteraction.Vibrate();
            IsLoading = false;
        }
        
        private void AddUpdateChangeList(DriverViewModel item, bool startingState, bool allOption = false)
        {
            // Entries are matched by DriverId rather than by object, so a row rebuilt by a refresh
            // still finds its entry.
            var changeItemIndex = _changedDriverList.FindIndex(x => x.item.DriverId == item.DriverId);

            if (changeItemIndex == -1) _changedDriverList.Add((item, startingState));
            else
            {
                var oldState = _changedDriverList[changeItemIndex].startingState;
                // A repeat toggle of one driver keeps its first recorded starting state, so save
                // can tell whether it really changed. With allOption set it is overwritten instead.
                _changedDriverList[changeItemIndex] = (item, allOption ? startingState : oldState);
            }
        }

        /// <summary>
        /// Only the recorded changes are sent. The manager then becomes the source for the count,
        /// and the map, favourites and selection views are told to refresh before the screen
        /// closes.
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                IsLoading = true;
                UserInteraction.Vibrate();

                foreach (var (item, startingState) in _changedDriverList)
                {
                    // A driver toggled on and then off again has starting state false and current
                    // state false, so no update is sent for it.
                    if (startingState != item.Selected)
                    {
                        await _driverManager.UpdateDriver(item).ConfigureAwait(false);
                    }
                }

                await _driverManager.UpdateDriverList(false).ConfigureAwait(false);
                _selectedCount = await _driverManager.GetSelectedDriverCount();

                RaisePropertyChanged(()=> SelectedCount);

                var mapParameter = new MapParameter {MapContentType = MapContentType.Drivers};
                Messenger.Publish(new MapRefreshMessage(mapParameter, false, false, false, true, false));
                Messenger.Publish(new RefreshFavouriteMessage(typeof(DriversViewModel), false));
                Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));

                // Up to 100 selected clears the max flag. At 101 or more, clustering is turned on
                // and the flag is set.
                if (_selectedCount <= 100)
                {
                    _userSettings.MaxDriversSelected = false;
                }
                else
                {
                    _userSettings.Clustering = true;
                    _userSettings.MaxDriversSelected = true;
                }

                await NavigationService.Close(this).ConfigureAwait(false);                  
            }
            finally
            {
                // IsLoading is reset even when an update or the close throws, so the Save command
                // can run again.
                IsLoading = false;
            }
        }
        
    }
}
