/*
 * Lets the user pick a display format from the list the settings manager supplies, flagging and
 * sorting to the top the one whose name came in as the navigation parameter. Initialize loads List
 * and points FilteredList at it. SearchString narrows FilteredList by a case-insensitive name
 * match. A non-null SelectedItem triggers a vibration and closes the screen with that entity as
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    /// <summary>
    /// The string parameter is the name of the format chosen so far; DisplayFormatEntity is what
    /// gets returned on close.
    /// </summary>
    public class DisplayFormatViewModel : BaseViewModel<string, DisplayFormatEntity>
    {
        private readonly ISettingsManager _settingsManager;
        private MvxObservableCollection<DisplayFormatEntity> _list;
        private DisplayFormatEntity _selectedItem;
        private string _searchString;
        private MvxObservableCollection<DisplayFormatEntity> _filteredList;

        public DisplayFormatViewModel(ISettingsManager settingsManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _settingsManager = settingsManager;

            NavbarTitle = LanguageResolver.SelectDisplayFormat;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => this.CreateBackButtonOnlyList();

        #region Properties

        public MvxObservableCollection<DisplayFormatEntity> List
        {
            get => _list;
            set
            {
                _list = value;
                RaisePropertyChanged(() => List);
            }
        }

        public DisplayFormatEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null value leaves the previous choice in place and starts no close.
                if (value == null) return;
                _selectedItem = value;

                RaisePropertyChanged(() => SelectedItem);

                // The close is launched on the thread pool and not awaited, so the setter does not
                // block on navigation.
                Task.Run(() => SelectAssetTypeAsync(_selectedItem));
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;

                // Before the list is loaded, FilteredList stays null whatever the search. An empty
                // search restores List itself, and "ab" matches "xAbc".
                _filteredList = _list == null || string.IsNullOrEmpty(value) ? _list : new MvxObservableCollection<DisplayFormatEntity>(_list.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));

                RaisePropertyChanged(() => SearchString);
                // FilteredList is read-only, so its change notice is raised here.
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<DisplayFormatEntity> FilteredList => _filteredList;

        #endregion

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var displayFormatList = await _settingsManager.GetDisplayFormatList();

                if (displayFormatList != null)
                {
                    // The name comparison ignores case; only the first match is marked Selected.
                    var current = displayFormatList.FirstOrDefault(x => x.Name.ToLower() == NavigationParameter.ToLower());

                    if (current != null)
                        current.Selected = true;
                }

                // The sort keeps the others in their loaded order while lifting the selected
                // entry: [A, B*, C] becomes [B*, A, C].
                List = new MvxObservableCollection<DisplayFormatEntity>(displayFormatList.OrderByDescending(x => x.Selected));

                // FilteredList and List share one instance until a non-empty search.
                _filteredList = _list;
                RaisePropertyChanged(() => FilteredList);

                IsLoading = false;
            }
            catch (Exception e)
            {
                // Loading is cleared here as well, so a failed load does not leave the busy state
                // on.
                ErrorHandler.HandleError(e, true);

                IsLoading = false;
            }
        }

        #region Tappings

        private Task SelectAssetTypeAsync(DisplayFormatEntity selected)
        {
            UserInteraction.Vibrate();

            // The closed view model returns the tapped entity to whoever navigated here.
            return NavigationService.Close(this, selected);
        }

        #endregion
    }
}
