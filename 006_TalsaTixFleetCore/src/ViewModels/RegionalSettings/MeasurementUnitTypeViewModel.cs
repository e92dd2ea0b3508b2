/*
 * Lets the user pick a measurement unit type from a list fetched through the settings manager and
 * returns the chosen entity as the navigation result. Initialize loads the list, flags the entry
 * whose name matches the incoming string parameter, sorts it to the top and starts FilteredList as
 * the same collection. SearchString narrows FilteredList by name, and setting a non-null
 * SelectedItem vibrates and closes the view model with that entity.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    public class MeasurementUnitTypeViewModel : BaseViewModel<string, MeasurementUnitTypeEntity>
    {
        readonly ISettingsManager _settingsManager;

        MvxObservableCollection<MeasurementUnitTypeEntity> _list;
        MeasurementUnitTypeEntity _selectedItem;
        string _searchString;
        MvxObservableCollection<MeasurementUnitTypeEntity> _filteredList;

        public MeasurementUnitTypeViewModel(ISettingsManager settingsManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _settingsManager = settingsManager;

            NavbarTitle = LanguageResolver.SelectUnits;
        }

        // Build app bar buttons
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() =>
            this.CreateBackButtonOnlyList();

        public MvxObservableCollection<MeasurementUnitTypeEntity> List
        {
            get => _list;
            set
            {
                _list = value;
                RaisePropertyChanged(() => List);
            }
        }

        public MeasurementUnitTypeEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null is ignored, so clearing the selection neither stores null nor closes the
                // screen.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // Vibration and close run on a thread-pool task that the setter does not
                    // await.
                    Task.Run(() => SelectAssetType(_selectedItem));
                }
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // Empty or null text restores the full list; otherwise keeps names containing the
                // text, ignoring case, so "met" keeps "Metric". Only the name is searched.
                _filteredList = string.IsNullOrEmpty(value) ? _list : new MvxObservableCollection<MeasurementUnitTypeEntity>(_list.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                // FilteredList has no setter, so its change is raised here after _filteredList is
                // replaced.
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<MeasurementUnitTypeEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var assets = await _settingsManager.GetMeasurementUnitTypeList();

                if (assets != null)
                {
                    // Only the name is compared, lowered with the current culture, so "METRIC"
                    // selects "Metric".
                    var selected = assets.FirstOrDefault(x => x.Name.ToLower() == NavigationParameter.ToLower());
                    if (selected != null) selected.Selected = true;
                }

                // Sorting on the bool puts the flagged entry first and keeps the others in service
                // order.
                List = new MvxObservableCollection<MeasurementUnitTypeEntity>(assets.OrderByDescending(x => x.Selected));
                // Without a search, FilteredList and List share one instance.
                _filteredList = _list;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // Any load or matching failure is reported here, and IsLoading is cleared on this
                // path as well.
                ErrorHandler.HandleError(ex, true);
                IsLoading = false;
            }
        }

        private Task SelectAssetType(MeasurementUnitTypeEntity selected)
        {
            UserInteraction.Vibrate();
            return NavigationService.Close(this, selected);
        }
    }
}
