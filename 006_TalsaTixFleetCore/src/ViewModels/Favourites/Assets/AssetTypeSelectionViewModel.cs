/*
 * Lets the user pick one asset type and returns the chosen AssetTypeEntity to the view model that
 * opened this one. Initialize fetches the types, marks the type whose Id equals the int navigation
 * parameter and sorts it first. FilteredList starts as the same instance as AssetTypeList. Setting
 * SearchString either shares that list again or builds a name-filtered copy. Setting SelectedItem
 * to a non-null entity vibrates the device and closes with that entity as the result.
 */
#region

using System;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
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
    /// The navigation parameter is the id of the asset type to preselect, where 0 means none, and
    /// the close result is the picked entity.
    /// </summary>
    public class AssetTypeSelectionViewModel : BaseViewModel<int, AssetTypeEntity>
    {
        private readonly IAssetManager _assetManager;
        private MvxObservableCollection<AssetTypeEntity> _assetTypeList;
        private MvxObservableCollection<AssetTypeEntity> _filteredList;
        private string _searchString;
        private AssetTypeEntity _selectedItem;

        public AssetTypeSelectionViewModel(IAssetManager assetManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider,
            navigationService)
        {
            _assetManager = assetManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);
        }

        public MvxObservableCollection<AssetTypeEntity> AssetTypeList
        {
            // The change notification is raised on every set, even when the same instance is
            // assigned again.
            set
            {
                _assetTypeList = value;
                RaisePropertyChanged(() => AssetTypeList);
            }
            get => _assetTypeList;
        }

        public AssetTypeEntity SelectedItem
        {
            set
            {
                // A null value is ignored, so no close is started and the last entity is kept.
                if (value == null) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // The close runs unawaited on a thread-pool task, so the setter returns before
                // navigation ends.
                Task.Run(() => SelectAssetType(_selectedItem));
            }
            get => _selectedItem;
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            set
            {
                _searchString = value;
                // An empty search shares the full list instance instead of copying it; a search
                // before loading leaves the filtered list as the not yet loaded full list.
                _filteredList = string.IsNullOrEmpty(value) || _assetTypeList == null
                    ? _assetTypeList
                    : new MvxObservableCollection<AssetTypeEntity>(_assetTypeList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
            get => _searchString;
        }

        public MvxObservableCollection<AssetTypeEntity> FilteredList =>
            _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                NavbarTitle = SharedContext.IsLight ? LanguageResolver.SelectVehicleType : LanguageResolver.SelectAssetType;
                // Without ConfigureAwait, the rest of Initialize resumes on the captured context.
                var assetTypes = await _assetManager.FetchAssetTypes();

                if (NavigationParameter != 0)
                {
                    var selectedAssetType = assetTypes.FirstOrDefault(x => x.Id == NavigationParameter);
                    if (selectedAssetType != null) selectedAssetType.Selected = true;
                }

                // Sorting descending on Selected places the preselected type first and keeps the
                // fetched order for the others.
                AssetTypeList = new MvxObservableCollection<AssetTypeEntity>(assetTypes.OrderByDescending(x => x.Selected));
                // Sharing the instance means FilteredList and AssetTypeList are the same list
                // until a non-empty search replaces it.
                _filteredList = _assetTypeList;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception e)
            {
                // IsLoading is cleared here as well, so a failed fetch still ends the loading
                // state.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        private Task SelectAssetType(AssetTypeEntity selected)
        {
            // Vibrate is called before Close, so the device vibrates when the pick is made.
            UserInteraction.Vibrate();
            return NavigationService.Close(this, selected);
        }
    }
}
