/*
 * Presents a country picker that works like the currency one. Initialize loads countries from the
 * settings manager, flags the one whose Id matches the navigation parameter, and orders it first,
 * then the rest by Name. SearchString narrows FilteredList by Name alone. Choosing a non-null
 * SelectedItem vibrates and closes the screen, returning that country.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
    public class CountryViewModel : BaseViewModel<string,CountryEntity>
    {
        private readonly ISettingsManager _settingsManager;
        private MvxObservableCollection<CountryEntity> _countryList;
        private CountryEntity _selectedItem;
        private string _searchString;
        private MvxObservableCollection<CountryEntity> _filteredList;

        public CountryViewModel(ISettingsManager settingsManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _settingsManager = settingsManager;
            
            NavbarTitle = LanguageResolver.SelectCountry;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public MvxObservableCollection<CountryEntity> CountryList
        {
            get => _countryList;
            set
            {
                _countryList = value;
                RaisePropertyChanged(() => CountryList);
            }
        }

        public CountryEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null selection is skipped, so deselecting in the view does not close the
                // screen.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // The close is started on the thread pool and not awaited, so the setter
                    // returns at once.
                    Task.Run(() => SelectItemAsync(_selectedItem));    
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
                // Empty text restores the full list instance. Otherwise the match is a
                // case-insensitive substring of Name only; for example, "an" keeps both "France"
                // and "Japan". This assumes CountryList is already loaded.
                _filteredList = string.IsNullOrEmpty(value)? _countryList
                    : new MvxObservableCollection<CountryEntity>(_countryList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
               
            }
        }

        public MvxObservableCollection<CountryEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                var countryItems = await _settingsManager.GetCountryList();

                // The Id lookup runs only when a current country was passed in; with none, no
                // entry is flagged and the list is purely alphabetical.
                if (!string.IsNullOrEmpty(NavigationParameter))
                {
                    var selectItem = countryItems.FirstOrDefault(x => x.Id == NavigationParameter);
                    if (selectItem != null)
                    {
                        selectItem.Selected = true;    
                    }
                }

                // Selected entries sort ahead of the others because true orders above false when
                // descending.
                CountryList = new MvxObservableCollection<CountryEntity>(countryItems.OrderByDescending(x =>x.Selected).ThenBy(x => x.Name));
                // FilteredList begins as the same collection as CountryList, matching an empty
                // search.
                _filteredList = _countryList;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception e)
            {
                // Load errors go to the error handler, and the loading flag is still reset.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        Task SelectItemAsync(CountryEntity selected)
        {
            UserInteraction.Vibrate();
            // The country is handed back as the navigation result.
            return NavigationService.Close(this, selected);
        }
    }
}
