/*
 * Lets the user pick assets for a notification rule, starting from the ids passed in on navigation
 * and handing back the edited id list when the screen closes. Initialize stores the incoming ids,
 * then FetchAssets loads assets through the asset manager, flags those whose AssetId is in that
 * list, and builds FilteredList with the selected assets first. Typing in the search box rebuilds
 * FilteredList from AssetList by substring match. Tapping an asset flips its Selected flag and
 * adds or removes its id in AssetIds, which SaveCommand returns to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Language;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    /// <summary>
    /// Takes a list of asset ids as its navigation parameter and returns a list of asset ids as its
    /// result.
    /// </summary>
    public class NotificationAssetSelectionViewModel : BaseViewModel<List<long>, List<long>>, ISelections
    {
        private readonly IAssetManager _assetManager;

        #region fields

        MvxObservableCollection<AssetViewModel> _assetList;
        /// <summary>
        /// Replaced by the navigation parameter in Initialize. Toggles add and remove ids here, and
        /// this list is what Save returns.
        /// </summary>
        List<long> AssetIds = new List<long>();

        #endregion

        #region Constructor
        public NotificationAssetSelectionViewModel(IAssetManager assetManager, IMvxLogProvider logProvider,
            IMvxNavigationService navigationService ) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
        }

        #endregion

        #region Overrides

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // The Done button runs SaveCommand, and the back button sits beside it.
            var result = new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(1, TalsaTix.Fleet.Common.Enums.AppBarButtonType.Save, TalsaTix.Fleet.Common.Enums.AppBarButtonPosition.ActionBar,
                    LanguageResolver.Done, SaveCommand, null, 0, true),
                AppBarButtonViewModelExtensions.CreateBackButton(this)
            };
            return result;
        }

        #endregion

        #region Public Properties

        public MvxObservableCollection<AssetViewModel> AssetList
        {
            get => _assetList;
            set
            {
                _assetList = value;
                RaisePropertyChanged(() => AssetList);
            }
        }

        /// <summary>
        /// Formats the number of ids in AssetIds into a localized string, using vehicle wording in
        /// light mode. For example, three ids format as 3.
        /// </summary>
        public string SelectedCount =>
            string.Format(SharedContext.IsLight ? LanguageResolver.SelectedVehicleCount : LanguageResolver.SelectedAssetCount, AssetIds?.Count);

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        string _searchString;
        public string SearchString
        {
            get
            {
                return _searchString;
            }

            set
            {
                _searchString = value;
                // An empty or null search shows every asset again in AssetList order, without the
                // selected-first ordering that FetchAssets applies.
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_assetList ?? Enumerable.Empty<AssetViewModel>());
                }
                else
                {
                    // With no assets loaded, the text is kept but no change notification is
                    // raised.
                    if (_assetList is null)
                    {
                        return;
                    }
                    // Matches case-insensitively if the text is a substring of any one of these
                    // fields: name, fleet number, the string form of FmVehicleId, site, breadcrumb
                    // or registration number. Empty fields are skipped. For example, "ab" matches
                    // the name "Cab 12".
                    var filteredList = _assetList.Where(o => (!string.IsNullOrEmpty(o.Name) &&
                                                              o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                                                             (!string.IsNullOrEmpty(o.FleetNumber) && o.FleetNumber != null &&
                                                              o.FleetNumber.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                                                             (o.FmVehicleId != null &&
                                                              o.FmVehicleId.ToString().ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                                                              (!string.IsNullOrEmpty(o.Site) &&
                                                              o.Site.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                                                              (!string.IsNullOrEmpty(o.BreadCrumb) &&
                                                              o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()))||
                                                             (!string.IsNullOrEmpty(o.RegistrationNo) &&
                                                              o.RegistrationNo.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                    _filteredList = new MvxObservableCollection<ISelection>(filteredList);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        private MvxObservableCollection<ISelection> _filteredList;

        /// <summary>
        /// Read-only. Only the search setter and FetchAssets replace the backing field, and each
        /// then raises the change notification itself.
        /// </summary>
        public MvxObservableCollection<ISelection> FilteredList
        {
            get => _filteredList;
        }

        private AssetViewModel _selectedItem;
        public AssetViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null value is ignored, so the previous item stays selected when the view
                // clears its selection.
                if (value is not null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        private MvxCommand<AssetViewModel> _selectCommand;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand SelectedCommand => _selectCommand ?? (_selectCommand = new MvxCommand<AssetViewModel>(HandleSelectedAsset));

        private MvxAsyncCommand _saveCommand;
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveChangesAsync));

        #endregion

        #region Public Methods

        public override async Task Initialize()
        {
            NavbarTitle = SharedContext.IsLight ? LanguageResolver.SelectionVehicles : LanguageResolver.SelectionAssets;
            // Must be set before FetchAssets, which reads AssetIds to mark the selected assets.
            AssetIds = NavigationParameter;
            await FetchAssets();
        }

        public async Task FetchAssets(bool isRefresh = false)
        {
            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            // Forces the manager to refetch only on a refresh, so the initial load can use
            // whatever the manager already holds.
            _assetManager.ForceFetchAssets = isRefresh;
            await _assetManager.FetchNotificationAssets(isRefresh);
            var assets = _assetManager.NotificationAssets.ToList();
            // Marks each asset as selected if its id appears in AssetIds. Duplicate ids have no
            // extra effect.
            assets.ForEach(x => x.Selected = AssetIds.Contains(x.AssetId));
            AssetList = new MvxObservableCollection<AssetViewModel>(assets);
            // OrderByDescending on a bool puts true before false, so selected assets come first.
            // The sort is stable, so each group keeps the manager's order.
            _filteredList = new MvxObservableCollection<ISelection>(_assetList.OrderByDescending(x => x.Selected));

            RaisePropertyChanged(() => FilteredList);
            RaisePropertyChanged(() => SelectedCount);

            // Clears whichever flag was set above, matching the kind of load.
            if (isRefresh)
            {
                IsRefreshing = false;
            }
            else
            {
                IsLoading = false;
            }
        }

        #endregion

        #region Private Methods

        private void HandleSelectedAsset(AssetViewModel asset)
        {
            IsLoading = true;
            // Flips the flag first, then brings AssetIds into line with the new state. Remove
            // deletes only the first matching id.
            asset.Selected = !asset.Selected;
            if (asset.Selected)
            {
                AssetIds.Add(asset.AssetId);
            }
            else
            {
                AssetIds.Remove(asset.AssetId);
            }
            // The count text depends on AssetIds, so it is refreshed after every toggle.
            RaisePropertyChanged(() => SelectedCount);
            UserInteraction.Vibrate();
            IsLoading = false;
        }

        private Task SaveChangesAsync()
        {
            UserInteraction.Vibrate();
            // Closes this screen and returns AssetIds as the navigation result.
            return NavigationService.Close(this, AssetIds);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Pull-to-refresh calls with isRefresh true, which forces a refetch and drives
        /// IsRefreshing instead of IsLoading.
        /// </summary>
        protected override async Task RefreshDataAsync() => await FetchAssets(true);

        #endregion

    }
}
