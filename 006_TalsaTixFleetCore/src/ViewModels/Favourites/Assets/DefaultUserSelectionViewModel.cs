/*
 * Lets the user choose an asset's default driver from the drivers of that asset's site. Initialize
 * loads the drivers, marks the asset's current driver and lists it first. SearchString narrows the
 * shown list. Setting SelectedItem vibrates, publishes a DefaultUserSelectedMessage with the
 * driver id and closes the screen.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Managers;
    using MvvmCross.ViewModels;
    using Language;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Utilities;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    /// <summary>
    /// Default driver picker for the asset editor: lists the drivers of the asset's site; the pick
    /// is published as a DefaultUserSelectedMessage.
    /// </summary>
    public class DefaultUserSelectionViewModel : BaseViewModel<CreateAssetViewModel>
    {
        private readonly IDriverManager _driverManager;
        /// <summary>
        /// _driverList holds every driver loaded; _filteredList is either that same instance when
        /// there is no search, or a new filtered copy, and it is what FilteredList shows.
        /// </summary>
        private MvxObservableCollection<DriverViewModel> _driverList;
        private MvxObservableCollection<DriverViewModel> _filteredList;
        private DriverViewModel _selectedItem;
        private string _searchString;

        public DefaultUserSelectionViewModel(IDriverManager driverManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _driverManager = driverManager;
            NavbarTitle = LanguageResolver.SelectDefaultUser;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => this.CreateBackButtonOnlyList();

        public MvxObservableCollection<DriverViewModel> DriverList
        {
            get => _driverList;
            set
            {
                _driverList = value;
                RaisePropertyChanged(() => DriverList);
            }
        }

        public DriverViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null value is ignored, so clearing the list's selection neither publishes a
                // message nor closes the screen.
                if (value == null) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // SelectDriver runs on a pool thread and is not awaited, so the setter returns
                // before the message is published and the screen closes.
                Task.Run(() => SelectDriver(_selectedItem));
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // Matching is a case-insensitive substring test on Name, with a null name treated
                // as empty: searching "AN" matches any name containing "an", "An" or "AN". An
                // empty or null search shows the full list again.
                _filteredList = string.IsNullOrEmpty(value)
                    ? _driverList
                    : new MvxObservableCollection<DriverViewModel>(_driverList.Where(o => (o.Name ?? string.Empty).ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<DriverViewModel> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                var asset = NavigationParameter.Asset;
                // A null result from the manager becomes an empty list, so the screen shows no
                // drivers instead of failing.
                var drivers = await _driverManager.FetchDriversForSite(asset.SiteId) ?? new MvxObservableCollection<DriverViewModel>();
                foreach (var driver in drivers)
                    driver.Selected = driver.DriverId == asset.DriverId;

                // The current driver sorts first and the rest by name, e.g. names "d3" (assigned),
                // "d1" and "d2" show as d3, d1, d2.
                DriverList = new MvxObservableCollection<DriverViewModel>(drivers.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                _filteredList = _driverList;
                RaisePropertyChanged(() => FilteredList);
            }
            catch (Exception e)
            {
                // Errors go to ErrorHandler; IsLoading is still reset afterwards.
                ErrorHandler.HandleError(e, true);
            }
            IsLoading = false;
        }

        private Task SelectDriver(DriverViewModel selected)
        {
            UserInteraction.Vibrate();
            Messenger.Publish(new DefaultUserSelectedMessage(this, selected.DriverId));
            return NavigationService.Close(this);
        }
    }
}
