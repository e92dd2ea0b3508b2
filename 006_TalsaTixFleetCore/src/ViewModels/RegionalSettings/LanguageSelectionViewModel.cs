/*
 * Lets the user pick one language from a list fetched through the settings manager and returns the
 * chosen entity as the navigation result. Initialize loads the list, flags the entry matching the
 * incoming string parameter, sorts it to the top and uses the same collection as the initial
 * filtered view. SearchString rebuilds FilteredList from _list on each change, and setting a
 * non-null SelectedItem vibrates and closes the view model with that entity.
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
    public class LanguageSelectionViewModel : BaseViewModel<string, LanguageEntity>
    {
        readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Full sorted list from Initialize; FilteredList is derived from it and never writes back
        /// to it.
        /// </summary>
        MvxObservableCollection<LanguageEntity> _list;
        LanguageEntity _selectedItem;
        string _searchString;
        MvxObservableCollection<LanguageEntity> _filteredList;

        public LanguageSelectionViewModel(ISettingsManager settingsManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _settingsManager = settingsManager;
            NavbarTitle = LanguageResolver.SelectLanguage;
        }

        // Build app bar buttons
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() =>
            this.CreateBackButtonOnlyList();

        public MvxObservableCollection<LanguageEntity> List
        {
            get => _list;
            set
            {
                _list = value;
                RaisePropertyChanged(() => List);
            }
        }

        public LanguageEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null is ignored, so clearing the selection in the view neither stores null nor
                // closes the screen.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // Vibration and close run on a thread-pool task that the setter does not
                    // await, so the setter returns at once.
                    Task.Run(() => SelectAssetTypeAsync(_selectedItem));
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
                // Empty or null search shows the full list; otherwise keeps entries whose code or
                // name contains the text, case-insensitively. Runs against _list, so typing before
                // Initialize finishes leaves the filtered list unset.
                _filteredList = string.IsNullOrEmpty(value) || _list == null ? _list : new MvxObservableCollection<LanguageEntity>(_list.Where(o => o.Code.ToLowerInvariant().Contains(value.ToLowerInvariant()) || o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                // FilteredList has no setter, so its change must be raised here by hand after
                // _filteredList is replaced.
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<LanguageEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var assets = await _settingsManager.GetLanguageList();

                if (assets != null)
                {
                    // Matches the parameter against either code or name, ignoring case, so "DE"
                    // selects an entry whose code is "de" or whose name is "de".
                    var selected = assets.FirstOrDefault(x => string.Equals(x.Code.ToLowerInvariant(), NavigationParameter.ToLowerInvariant(), StringComparison.InvariantCultureIgnoreCase) || string.Equals(x.Name.ToLowerInvariant(), NavigationParameter.ToLowerInvariant(), StringComparison.InvariantCultureIgnoreCase));
                    if (selected != null)
                    {
                        selected.Selected = true;
                    }
                }

                // OrderByDescending on a bool puts true first and keeps the rest in service order:
                // [en, de, fr] with "de" selected becomes [de, en, fr].
                List = new MvxObservableCollection<LanguageEntity>(assets.OrderByDescending(x => x.Selected));
                // With no search text, FilteredList and List are the same collection instance.
                _filteredList = _list;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // Any failure in loading or matching ends here; IsLoading is cleared in both
                // branches so the busy state does not stick.
                ErrorHandler.HandleError(ex, true);
                IsLoading = false;
            }
        }

        private Task SelectAssetTypeAsync(LanguageEntity selected)
        {
            UserInteraction.Vibrate();
            return NavigationService.Close(this, selected);
        }
    }
}
