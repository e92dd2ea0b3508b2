/*
 * Lets the user choose a set of drivers by ID. The currently chosen IDs arrive as the navigation
 * parameter. Initialize stores them and loads the notification drivers from the driver manager,
 * marking those whose IDs are in the set and listing them first. Tapping a driver toggles its mark
 * and adds or removes its ID, the search text narrows the shown list over several driver fields,
 * and Save closes the screen with the ID list as its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    public class NotificationDriverSelectionViewModel : BaseViewModel<List<long>, List<long>>, ISelections
    {
        private readonly IDriverManager _driverManager;
        /// <summary>
        /// Working set of chosen driver IDs: Initialize replaces it with the navigation parameter,
        /// HandleSelectedDriver edits it, and SaveChangesAsync returns it.
        /// </summary>
        private List<long> DriverIds = new List<long>();
        private MvxCommand<DriverViewModel> _navCommand;
        private MvxObservableCollection<DriverViewModel> _driverList;

        private int _selectedCount;
        private string _searchString;
        private MvxObservableCollection<ISelection> _filteredList;
        private DriverViewModel _selectedItem;
        private MvxAsyncCommand _saveCommand;

        public NotificationDriverSelectionViewModel(IDriverManager driverManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _driverManager = driverManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var buttons = new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.ActionBar, LanguageResolver.Done, SaveCommand),
                this.CreateBackButton()
            };

            return buttons;
        }

        public MvxObservableCollection<DriverViewModel> DriverList
        {
            get => _driverList;
            set => SetProperty(ref _driverList, value);
        }

        /// <summary>
        /// The ?. means a null ID list formats its count as an empty string instead of throwing.
        /// </summary>
        public string SelectedCount => string.Format(SharedContext.IsLight ? LanguageResolver.SelectedUserCount : LanguageResolver.SelectedDriverCount, DriverIds?.Count);
        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;

            set
            {
                _searchString = value;

                // An empty search rebuilds the list in DriverList order, so the selected-first
                // order set by FetchDrivers is not kept.
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_driverList ?? Enumerable.Empty<DriverViewModel>());
                }
                else
                {
                    // Before drivers are loaded, a non-empty search returns early: the text is
                    // stored but no change notification is raised.
                    if (_driverList == null)
                    {
                        return;
                    }


                    // Case-insensitive substring match over five fields, skipping null or empty
                    // ones; for example "ab" matches a Name of "Abby" or a Site of "Lab 2".
                    var list = _driverList.Where(o =>
                        (!string.IsNullOrEmpty(o.Name) && o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                        || (!string.IsNullOrEmpty(o.EmployeeNumber) && o.EmployeeNumber.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                        || (!string.IsNullOrEmpty(o.Site) && o.Site.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                        || (!string.IsNullOrEmpty(o.BreadCrumb) && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                        || (!string.IsNullOrEmpty(o.FmDriverId) && o.FmDriverId.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                    );

                    _filteredList = new MvxObservableCollection<ISelection>(list);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<ISelection> FilteredList => _filteredList;

        public DriverViewModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // Null assignments are ignored, so a binding cannot clear the selected item.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        public ICommand SelectedCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                _navCommand = _navCommand ?? new MvxCommand<DriverViewModel>(HandleSelectedDriver);
                return _navCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveChangesAsync));
            }
        }

        public override async Task Initialize()
        {
            NavbarTitle = SharedContext.IsLight ? LanguageResolver.SelectionUsers : LanguageResolver.SelectionDrivers;
            DriverIds = NavigationParameter;

            await FetchDrivers().ConfigureAwait(false);
        }

        public async Task FetchDrivers(bool isRefresh = false)
        {
            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            // Set before every fetch, including the first load as well as refreshes.
            _driverManager.ForceFetchDrivers = true;

            await _driverManager.FetchNotificationDrivers(isRefresh);


            var drivers = _driverManager.NotificationDrivers.ToList();

            // Marks each loaded driver as selected when its DriverId is already in the working ID
            // set.
            drivers.ForEach(x => x.Selected = DriverIds.Contains(x.DriverId));

            DriverList = new MvxObservableCollection<DriverViewModel>(drivers);
            // OrderByDescending on a bool puts selected drivers (true) before unselected ones; the
            // sort is stable, so each group keeps the manager's order.
            _filteredList = new MvxObservableCollection<ISelection>(DriverList.OrderByDescending(x => x.Selected));
            RaisePropertyChanged(() => FilteredList);
            // The count text depends on DriverIds, which Initialize has just replaced, so it is
            // re-raised here.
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

        private void HandleSelectedDriver(DriverViewModel driver)
        {
            IsLoading = true;
            // The flag is flipped first and the ID list follows it, keeping the two in step:
            // selecting adds the ID, deselecting removes one occurrence of it.
            driver.Selected = !driver.Selected;

            if (driver.Selected)
            {
                DriverIds.Add(driver.DriverId);
            }
            else
            {
                DriverIds.Remove(driver.DriverId);
            }

            RaisePropertyChanged(() => SelectedCount);

            UserInteraction.Vibrate();

            IsLoading = false;
        }

        private Task SaveChangesAsync()
        {
            UserInteraction.Vibrate();

            // The edited ID list is handed back to the calling view model as the close result.
            return NavigationService.Close(this, DriverIds);
        }

        protected override async Task RefreshDataAsync()
        {
            // The refresh path toggles IsRefreshing rather than IsLoading.
            await FetchDrivers(true);
        }
    }
}
