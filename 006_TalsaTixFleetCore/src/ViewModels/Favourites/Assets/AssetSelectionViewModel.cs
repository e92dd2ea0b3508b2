/*
 * Lets the user pick one asset from the assets loaded for a handling unit and returns the chosen
 * asset to the view model that opened this one. Initialize fetches the assets, marks the asset
 * named by the navigation parameter, puts it first in the list and copies the list into
 * FilteredList. Setting SearchString rebuilds FilteredList by a case-insensitive substring match
 * over several asset fields. Setting SelectedItem to a non-null asset closes this view model with
 * that asset as its result.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

#endregion

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    /// <summary>
    /// The navigation parameter is (asset id to preselect, handling unit id), and the close result
    /// is the picked AssetViewModel.
    /// </summary>
    public class AssetSelectionViewModel : BaseViewModel<(long, int), AssetViewModel>, ISelections
    {
        private readonly IAssetManager _assetManager;
        private MvxObservableCollection<AssetViewModel> _assetList;
        /// <summary>
        /// Holds the search result as ISelection items, built either from the whole _assetList or
        /// from the matching subset.
        /// </summary>
        private MvxObservableCollection<ISelection> _filteredList;
        private string _searchString;
        private AssetViewModel _selectedItem;

        public AssetSelectionViewModel(IAssetManager assetManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);
        }

        public AssetViewModel SelectedItem
        {
            set
            {
                // A null value is ignored, so the property keeps its last asset and no close is
                // started.
                if (value == null) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // The close runs on a thread-pool task and is not awaited, so the setter returns
                // before navigation finishes.
                Task.Run(() => SelectAssetType(_selectedItem));
            }
            get => _selectedItem;
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public MvxObservableCollection<AssetViewModel> AssetList
        {
            get => _assetList;
            set => SetProperty(ref _assetList, value);
        }

        /// <summary>
        /// Always "1", because picking an asset closes the screen at once.
        /// </summary>
        public string SelectedCount => "1";

        public string SearchString
        {
            set
            {
                _searchString = value;
                // An empty or null search rebuilds FilteredList as a new copy of the full list.
                if (string.IsNullOrEmpty(value))
                    _filteredList = new MvxObservableCollection<ISelection>(_assetList);
                else
                {
                    // A non-empty search before the assets load stores the text but returns
                    // without raising either change notification.
                    if (_assetList == null) return;
                    // Both sides are lowercased, so "ab12" matches a RegistrationNo of "AB12 CDE".
                    // Fleet number, site, breadcrumb and registration are tested only when they
                    // hold a value, and the numeric FmVehicleId is matched through its string
                    // form.
                    var filteredList = _assetList.Where(o =>
                        o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()) ||
                        (o.FleetNumber != null && o.FleetNumber.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                        (o.FmVehicleId.ToString().ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                        (!string.IsNullOrEmpty(o.Site) && o.Site.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                        (!string.IsNullOrEmpty(o.BreadCrumb) && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                        (!string.IsNullOrEmpty(o.RegistrationNo) && o.RegistrationNo.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                    _filteredList = new MvxObservableCollection<ISelection>(filteredList);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
            get => _searchString;
        }

        public MvxObservableCollection<ISelection> FilteredList =>
            _filteredList;

        public ICommand SelectedCommand { get; }

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                NavbarTitle = SharedContext.IsLight ? LanguageResolver.Vehicles : LanguageResolver.Assets;
                // Item1 is the asset to preselect, where 0 means none, and Item2 is the handling
                // unit passed to the fetch.
                var navAssetId = NavigationParameter.Item1;
                var handlingUnitId = NavigationParameter.Item2;
                // ConfigureAwait(false) means the rest of Initialize may run off the original
                // context, including the property change notifications.
                var assets = await _assetManager.FetchAssetsAsViewModels(true, handlingUnitId).ConfigureAwait(false);
                // Clears every fetched Selected flag, so after the next step at most one asset is
                // marked.
                assets.ForEach(x => { x.Selected = false; });
                if (navAssetId != 0)
                {
                    var selectedAsset = assets.FirstOrDefault(x => x.AssetId == navAssetId);
                    if (selectedAsset != null) selectedAsset.Selected = true;
                }

                // Descending order on a bool puts true first, and because LINQ ordering is stable
                // the other assets keep their fetched order.
                AssetList = new MvxObservableCollection<AssetViewModel>(assets.OrderByDescending(x => x.Selected));
                //ISelection is just a better way at making all objects selectable... this is just a little janky due to the type being stored in a common variable.
                _filteredList = new MvxObservableCollection<ISelection>((IEnumerable<ISelection>) _assetList);
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception e)
            {
                // IsLoading is reset on both the success path and the error path, so the loading
                // state ends either way.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        private Task SelectAssetType(AssetViewModel selected)
        {
            // The selected asset is passed to Close as the result that is handed back to the
            // caller.
            return NavigationService.Close(this, selected);
        }
    }
}
