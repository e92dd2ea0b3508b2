/*
 * Shows a pickable list of consumption unit types from the settings manager, with the current unit
 * (passed in by name as the navigation parameter) flagged and moved to the top. Initialize fills
 * List and FilteredList. SearchString then rebuilds FilteredList as a case-insensitive substring
 * match over List. Setting SelectedItem to a non-null entity vibrates and closes this view model,
 * handing that entity back to the caller.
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
    /// The string parameter is the name of the unit chosen so far; the entity type is the result
    /// returned on close.
    /// </summary>
    public class ConsumptionUnitTypeViewModel : BaseViewModel<string, ConsumptionUnitTypeEntity>
    {
        private readonly ISettingsManager _settingsManager;
        private MvxObservableCollection<ConsumptionUnitTypeEntity> _list;
        private ConsumptionUnitTypeEntity _selectedItem;
        private string _searchString;
        private MvxObservableCollection<ConsumptionUnitTypeEntity> _filteredList;

        public ConsumptionUnitTypeViewModel(ISettingsManager settingsManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _settingsManager = settingsManager;

            NavbarTitle = LanguageResolver.SelectUnits;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => this.CreateBackButtonOnlyList();

        #region Properties

        public MvxObservableCollection<ConsumptionUnitTypeEntity> List
        {
            get => _list;
            set
            {
                _list = value;
                RaisePropertyChanged(() => List);
            }
        }

        public ConsumptionUnitTypeEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null assignments are ignored, so the last choice stays and no close is started.
                if (value == null) return;
                _selectedItem = value;

                RaisePropertyChanged(() => SelectedItem);

                // The close runs on a thread-pool task that is not awaited, so the setter returns
                // right after raising the change.
                Task.Run(() => SelectAssetType(_selectedItem));
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;

                // An empty or null search shows List itself rather than a copy; otherwise both
                // sides are lower-cased, so "ab" matches "xAbc".
                _filteredList = string.IsNullOrEmpty(value) ? _list : new MvxObservableCollection<ConsumptionUnitTypeEntity>(_list.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));

                RaisePropertyChanged(() => SearchString);
                // FilteredList has no setter, so its change is raised here by hand.
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<ConsumptionUnitTypeEntity> FilteredList => _filteredList;

        #endregion

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var consumptionUnitTypeList = await _settingsManager.GetConsumptionUnitTypeList();

                if (consumptionUnitTypeList != null)
                {
                    // The name match ignores case, and only the first matching entry is flagged.
                    var current = consumptionUnitTypeList.FirstOrDefault(x => x.Name.ToLower() == NavigationParameter.ToLower());

                    if (current != null)
                        current.Selected = true;
                }

                // OrderByDescending on the flag puts true first and keeps the others in their
                // original order, so [A, B*, C] becomes [B*, A, C].
                List = new MvxObservableCollection<ConsumptionUnitTypeEntity>(consumptionUnitTypeList.OrderByDescending(x => x.Selected));

                // Both properties share one instance until a search replaces FilteredList.
                _filteredList = _list;
                RaisePropertyChanged(() => FilteredList);

                IsLoading = false;
            }
            catch (Exception e)
            {
                // Errors go to the shared handler, and IsLoading is still cleared so the view does
                // not stay busy.
                ErrorHandler.HandleError(e, true);

                IsLoading = false;
            }
        }

        #region Tappings

        private Task SelectAssetType(ConsumptionUnitTypeEntity selected)
        {
            UserInteraction.Vibrate();

            // The chosen entity is passed back as this view model's navigation result.
            return NavigationService.Close(this, selected);
        }

        #endregion
    }
}
