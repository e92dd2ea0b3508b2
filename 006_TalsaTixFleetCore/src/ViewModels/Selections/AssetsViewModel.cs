/*
 * Backs the asset (or, in light mode, vehicle) selection screen. It loads assets from the asset
 * manager, shows them through a text filter, and lets the user toggle selection. Each toggle is
 * logged with the asset's state from before its first change. On save, only assets whose state
 * really differs are sent back; the view model then reloads the selected count, publishes map,
 * favourites and selection messages, adjusts clustering settings and closes. Loading runs in the
 * background when the view appears, and a pull refresh keeps the on-screen selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading;
using FFImageLoading.Cache;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Data.Settings;

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class AssetsViewModel : BaseViewModel<ViewModelState>, ISelections
    {
        /// <summary>
        /// Pairs each toggled asset with its Selected state from before its first toggle. SaveAsync
        /// compares that state with the current one, so an asset toggled on and then off again is
        /// not sent.
        /// </summary>
        private readonly List<(AssetViewModel, bool)> _changedAssetList = new List<(AssetViewModel, bool)>();
        private readonly IAssetManager _assetManager;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IUserSettings _userSettings;
        private readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// Count of selected assets shown in the header. It is set from the manager on load and
        /// save, and recounted locally after a refresh or toggle.
        /// </summary>
        private int _selectedCount;
        private string _searchString;
        private AssetViewModel _selectedItem;
        private MvxObservableCollection<AssetViewModel> _assetList;
        private MvxObservableCollection<ISelection> _filteredList;
        private MvxCommand<AssetViewModel> _navCommand;
        private MvxAsyncCommand _navToSitesCommand;
        private MvxAsyncCommand _saveCommand;

        public AssetsViewModel(IAssetManager assetManager, IApplicationConfiguration appConfigService, IUserSettings userSettings, ISubscriptionManager subscriptionManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _appConfigService = appConfigService;
            _userSettings = userSettings;
            _subscriptionManager = subscriptionManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // The Sites button is enabled only when this screen was opened with
            // ViewModelState.Selection.
            var appBarButtonViewModels = new MvxObservableCollection<AppBarButtonViewModel>
            {
                AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.ActionBar, LanguageResolver.Save, SaveCommand),
                AppBarButtonViewModel.Create(2, AppBarButtonType.Sites, AppBarButtonPosition.ActionBar, LanguageResolver.SitesSelectionViewTitle, NavigateToSitesCommand, isEnabled: NavigationParameter == ViewModelState.Selection),
                AppBarButtonViewModelExtensions.CreateBackButton(this)
            };

            return appBarButtonViewModels;
        }

        public MvxObservableCollection<AssetViewModel> AssetList
        {
            get => _assetList;
            set => SetProperty(ref _assetList, value, nameof(AssetList));
        }

        public string SelectedCount
        {
            // Formats the count into a localized label, using vehicle wording in light mode and
            // asset wording otherwise.
            get => string.Format(SharedContext.IsLight ? LanguageResolver.SelectedVehicleCount : LanguageResolver.SelectedAssetCount, _selectedCount);
        }

        public string FilterBoxLocalization
        {
            get { return LanguageResolver.FilterBox; }
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // An empty search shows the full asset list again, or an empty list if assets have
                // not been loaded yet.
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = new MvxObservableCollection<ISelection>(_assetList ?? Enumerable.Empty<AssetViewModel>());
                }
                else
                {
                    if (_assetList == null)
                    {
                        // Returns before any change notification, so typing before the assets load
                        // leaves FilteredList as it was.
                        return;
                    }

                    // Case-insensitive substring match over name, fleet number, FmVehicleId, site,
                    // breadcrumb and registration. For example, "ab" matches a fleet number of
                    // "XAB12". In light mode the All row is filtered like any other row, by its
                    // name.
                    var tempList = _assetList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()) || o.FleetNumber?.ToLowerInvariant().Contains(value.ToLowerInvariant()) == true || o.FmVehicleId?.ToString().ToLowerInvariant().Contains(value.ToLowerInvariant()) == true || string.IsNullOrEmpty(o.Site) == false && o.Site.ToLowerInvariant().Contains(value.ToLowerInvariant()) || string.IsNullOrEmpty(o.BreadCrumb) == false && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()) || string.IsNullOrEmpty(o.RegistrationNo) == false && o.RegistrationNo.ToLowerInvariant().Contains(value.ToLowerInvariant()));
                    _filteredList = new MvxObservableCollection<ISelection>(tempList);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<ISelection> FilteredList => _filteredList;

        public AssetViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null assignments are ignored, so clearing the selection in the view keeps the
                // last selected item.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        public ICommand SelectedCommand => _navCommand ?? (_navCommand = new MvxCommand<AssetViewModel>(HandleSelectedAsset));

        public ICommand NavigateToSitesCommand => _navToSitesCommand ?? (_navToSitesCommand = new MvxAsyncCommand(NavigateToSitesAsync));

        /// <summary>
        /// Save cannot execute while IsLoading is true.
        /// </summary>
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveAsync, () => !IsLoading));

        public override async Task Initialize()
        {
            NavbarTitle = SharedContext.IsLight ? LanguageResolver.SelectionVehicles : LanguageResolver.SelectionAssets;
            // Loads the stored selected count so the header has a value before the asset list
            // arrives.
            _selectedCount = await _assetManager.GetSelectedAssetCount().ConfigureAwait(false);
            RaisePropertyChanged(() => SelectedCount);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            List<Task> dataTasks = new List<Task>
            {
                FetchAssets(),
                CheckSubscriptionsAsync(),
            };
            // The fetch and the subscription check are awaited on a background task, so
            // ViewAppeared returns at once. A failure is swallowed apart from clearing IsLoading,
            // which keeps the loading indicator from staying on.
            Task.Run(async () =>
            {
                try
                {
                    await Task.WhenAll(dataTasks);
                }
                catch (Exception)
                {
                    IsLoading = false;
                }
            });
        }

        /// <summary>
        /// isRefresh picks between the refresh and loading indicators, controls whether the manager
        /// is forced to fetch, and decides whether the on-screen selections carry over.
        /// </summary>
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

            // Built from the collection currently on screen before _assetList is replaced. Because
            // the query is lazy, it is evaluated against that old collection when each new asset
            // is checked.
            IEnumerable<long> selectedIds = AssetList?.Where(x => x.Selected).Select(x => x.AssetId);

            await _assetManager.UpdateAssetList().ConfigureAwait(false);

            _assetManager.ForceFetchAssets = isRefresh;
            var assets = await _assetManager.FetchAssetsAsViewModels(false).ConfigureAwait(false);
            if (isRefresh)
            {
                _assetList = new MvxObservableCollection<AssetViewModel>(assets.Select(x =>
                {
                    // Restores the on-screen state. If asset 7 was ticked but not saved, the
                    // refreshed asset 7 comes back ticked. If there was no previous list, every
                    // asset starts unselected.
                    x.Selected = selectedIds != null && selectedIds.Contains(x.AssetId);
                    return x;
                }));
                // Counted before any All row is inserted, so it covers real assets only.
                _selectedCount = _assetList.Count(x => x.Selected);
            }
            else
            {
                _assetList = new MvxObservableCollection<AssetViewModel>(assets);
                // On a normal load the count comes from the manager rather than from the fetched
                // items.
                _selectedCount = await _assetManager.GetSelectedAssetCount().ConfigureAwait(false);
            }

            if (SharedContext.IsLight)
            {
                if (_assetList.Count > 1)
                {
                    // In light mode, an All row is added at the top when there is more than one
                    // asset and no All row exists. It starts ticked only when every asset is
                    // selected: with 3 assets and a count of 3 it is ticked, and with a count of 0
                    // it is not.
                    if (!_assetList.Any(x => x.AllOption))
                    {
                        var allOption = Mvx.IoCConstruct<AssetViewModel>();
                        allOption.Name = LanguageResolver.All;
                        allOption.AllOption = true;
                        allOption.Selected = _selectedCount > 0 && _selectedCount == _assetList.Count;
                        _assetList.Insert(0, allOption);
                    }
                }
            }

            // Resets the visible list to every asset. Any current SearchString is not reapplied.
            _filteredList = new MvxObservableCollection<ISelection>(_assetList);
            RaisePropertyChanged(() => FilteredList);
            RaisePropertyChanged(() => SelectedCount);
            if (isRefresh)
            {
                IsRefreshing = false;
            }
            else
            {
                IsLoading = false;
            }
        }

        protected override async Task RefreshDataAsync()
        {
            // Clears the in-memory image cache so asset images are loaded again after the refresh.
            await ImageService.Instance.InvalidateCacheAsync(CacheType.Memory);
            await FetchAssets(true);
        }

        private void HandleSelectedAsset(AssetViewModel asset)
        {
            IsLoading = true;
            var initState = asset.Selected;
            asset.Selected = !asset.Selected;
            if (asset.AllOption)
            {
                // Toggling All moves every real row to the All row's new state.
                foreach (var item in _assetList.Where(x => x.AllOption == false))
                {
                    // Each item is recorded with its own state from before the toggle as its
                    // starting state, unless it was already recorded earlier.
                    AddUpdateChangeList(item, item.Selected);
                    item.Selected = asset.Selected;
                }
            }
            else
            {
                // A single row is logged with the state it had before this toggle.
                AddUpdateChangeList(asset, initState);
            }

            // Recounts only real rows, leaving the All row out.
            _selectedCount = _assetList.Count(x => !x.AllOption && x.Selected);
            RaisePropertyChanged(() => SelectedCount);

            if (SharedContext.IsLight)
            {
                var allOptionItem = AssetList.FirstOrDefault(s => s.AllOption);
                if (allOptionItem != null)
                {
                    // Keeps the All row in step: it is ticked only when at least one real row
                    // exists and every real row is selected.
                    allOptionItem.Selected = _selectedCount > 0 && _selectedCount == AssetList.Count(x => x.AllOption == false);
                }
            }

            UserInteraction.Vibrate();
            IsLoading = false;
        }

        /// <summary>
        /// Adds a new entry holding the starting state, or updates an existing entry for the same
        /// AssetId.
        /// </summary>
        private void AddUpdateChangeList(AssetViewModel item, bool startingState, bool allOption = false)
        {
            var matchIndex = _changedAssetList.FindIndex(x => x.Item1.AssetId == item.AssetId);
            if (matchIndex == -1)
            {
                _changedAssetList.Add((item, startingState));
            }
            else
            {
                var prevOriginalState = _changedAssetList[matchIndex].Item2;
                // With allOption false, as both calls in this class pass it, the first recorded
                // state is kept. For example, an asset first logged as false and toggled twice
                // stays logged as false.
                _changedAssetList[matchIndex] = (item, allOption ? startingState : prevOriginalState);
            }
        }

        public Task NavigateToSitesAsync()
        {
            UserInteraction.Vibrate();
            return NavigationService.Navigate<SitesViewModel, ViewModelState>(ViewModelState.Selection);
        }

        private async Task SaveAsync()
        {
            try
            {
                IsLoading = true;
                UserInteraction.Vibrate();
                foreach (var (viewModel, item2) in _changedAssetList)
                {
                    // Skips assets back at their starting state, so only real changes reach the
                    // manager.
                    if (item2 == viewModel.Selected)
                    {
                        continue;
                    }

                    await _assetManager.UpdateAsset(viewModel).ConfigureAwait(false);
                }

                // Reloads the manager's list so the selected count below reflects the updates.
                await _assetManager.UpdateAssetList().ConfigureAwait(false);

                _selectedCount = await _assetManager.GetSelectedAssetCount().ConfigureAwait(false);
                RaisePropertyChanged(() => SelectedCount);
                var mapParameter = new MapParameter
                {
                    MapContentType = MapContentType.Assets
                };
                // Tells the map to redraw assets and clear its selections, and tells the
                // favourites and selections screens to refresh.
                Messenger.Publish(new MapRefreshMessage(mapParameter, false, clearExistingSelections: true));
                Messenger.Publish(new RefreshFavouriteMessage(typeof(AssetsViewModel)));
                Messenger.Publish(new SelectionsChangeMessage(this));

                // Above 100 selected assets, clustering is forced on and the limit flag is set. At
                // 100 or fewer, only the flag is cleared.
                if (_selectedCount <= 100)
                {
                    _userSettings.MaxAssetsSelected = false;
                }
                else
                {
                    _userSettings.Clustering = true;
                    _userSettings.MaxAssetsSelected = true;
                }

                await NavigationService.Close(this).ConfigureAwait(false);
            }
            finally
            {
                // Runs even if an update or navigation throws, so the screen is never left in the
                // loading state.
                IsLoading = false;
            }
        }
    }
}
