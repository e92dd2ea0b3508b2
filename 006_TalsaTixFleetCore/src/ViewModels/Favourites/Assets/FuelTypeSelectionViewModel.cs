/*
 * Lets the user choose a fuel type for an asset. Initialize fetches the fuel types, marks those
 * whose Id equals the navigation parameter and lists them first. SearchString filters the list
 * shown. Setting SelectedItem vibrates, publishes a FuelTypeSelectedMessage carrying the whole
 * FuelTypeEntity and closes the screen.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Managers;
    using MvvmCross.ViewModels;
    using Language;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Utilities;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    /// <summary>
    /// Fuel type picker for the asset editor: the parameter is the current fuel type id; the pick
    /// is published as a FuelTypeSelectedMessage.
    /// </summary>
    public class FuelTypeSelectionViewModel : BaseViewModel<int?>
    {
        private readonly IAssetManager _assetManager;
        /// <summary>
        /// _fuelTypeList keeps every type fetched; FilteredList shows that list itself when the
        /// search is empty, or a new filtered copy otherwise.
        /// </summary>
        private MvxObservableCollection<FuelTypeEntity> _fuelTypeList;
        private MvxObservableCollection<FuelTypeEntity> _filteredList;
        private FuelTypeEntity _selectedItem;
        private string _searchString;

        public FuelTypeSelectionViewModel(IAssetManager assetManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            NavbarTitle = LanguageResolver.SelectFuelType;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => this.CreateBackButtonOnlyList();

        public MvxObservableCollection<FuelTypeEntity> FuelTypeList
        {
            get => _fuelTypeList;
            set
            {
                _fuelTypeList = value;
                RaisePropertyChanged(() => FuelTypeList);
            }
        }

        public FuelTypeEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null is ignored, so only a real pick publishes and closes.
                if (value == null) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // SelectFuelType runs on a pool thread without being awaited, so the setter
                // returns at once.
                Task.Run(() => SelectFuelType(_selectedItem));
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // Uses a case-insensitive substring match on Name, e.g. "DIES" keeps "Diesel"; an
                // empty search restores the full list.
                _filteredList = string.IsNullOrEmpty(value)
                    ? _fuelTypeList
                    : new MvxObservableCollection<FuelTypeEntity>(_fuelTypeList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<FuelTypeEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                // A null result becomes an empty list.
                var fuelTypes = await _assetManager.FetchFuelTypes() ?? new System.Collections.Generic.List<FuelTypeEntity>();
                // Every entry's Selected flag is rewritten, so only those matching the parameter
                // stay marked.
                foreach (var fuelType in fuelTypes)
                    fuelType.Selected = fuelType.Id == NavigationParameter;

                // Selected types sort first, then the rest by name, e.g. with Petrol current the
                // list reads Petrol, Diesel, LPG.
                FuelTypeList = new MvxObservableCollection<FuelTypeEntity>(fuelTypes.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                _filteredList = _fuelTypeList;
                RaisePropertyChanged(() => FilteredList);
            }
            catch (Exception e)
            {
                // Failures go to ErrorHandler and FuelTypeList is left unset; IsLoading is cleared
                // either way.
                ErrorHandler.HandleError(e, true);
            }
            IsLoading = false;
        }

        private Task SelectFuelType(FuelTypeEntity selected)
        {
            UserInteraction.Vibrate();
            Messenger.Publish(new FuelTypeSelectedMessage(this, selected));
            return NavigationService.Close(this);
        }
    }
}
