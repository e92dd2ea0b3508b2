/*
 * Base for pick lists of assets. It owns the filter box, the QR scan, the sort options and the
 * paging counters, and it shows when the asset category was last synced. The subclass loads,
 * filters, sorts and pages its own assets through the abstract members. Every path that changes
 * the filter or the sort order resets _pageIndex to 0 before calling FilterAndSortData, so results
 * always start again from the first page. InitializeAsync starts the first load through
 * GetAssetData.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Assets
{
    /// <summary>
    /// A pick list of assets: filter box, QR scan, sort options and paging; the subclass loads,
    /// filters and sorts its own kind of asset.
    /// </summary>
    public abstract partial class AssetSelectBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Protected so that subclasses use the same services for loading and selecting assets.
        /// </summary>
        protected readonly INavigationService _navigationService;
        protected readonly ILanguageService _languageService;
        protected readonly IAssetService _assetService;
        protected readonly IAssetSelectionService _assetSelectionService;
        protected readonly ILogger _logger;
        protected readonly IUserAccountInfo _userAccountInfo;
        protected readonly IPreferences _preferences;
        protected readonly ITimeZoneService _timeZoneService;
        protected readonly IMobileMediaService _mobileMediaService;
        protected readonly IPopupService _popupService;
        protected readonly IBarcodeScannerService _barcodeScannerService;
        protected readonly IMaintenanceSettingsService _maintenanceSettingsService;

        protected int _currentSize;
        /// <summary>
        /// Reset to 0 by each filter, scan and sort change. LoadMore is left to the subclass to
        /// advance it.
        /// </summary>
        protected int _pageIndex;
        /// <summary>
        /// Each page holds 20 assets. Every reload passes this size together with the page index.
        /// </summary>
        protected int _pageSize = 20;

        /// <summary>
        /// The empty default means the first load starts unfiltered.
        /// </summary>
        [ObservableProperty] string _filterString = string.Empty;
        [ObservableProperty] bool _filterBoxVisible;
        [ObservableProperty] bool _isRefreshing;
        [ObservableProperty] string _lastUpdated;
        [ObservableProperty] List<AssetSortOptionModel> _assetSortOptions;
        [ObservableProperty] AssetSortOptionModel _selectedAssetSortOption;
        [ObservableProperty] AssetSortType _selectedSortType;
        [ObservableProperty] SelectionMode _collectionSelectionMode = SelectionMode.None;

        protected AssetSelectBaseViewModel(
            INavigationService navigationService,
            ILanguageService languageService,
            IAssetService assetService,
            IAssetSelectionService assetSelectionService,
            ILogger<VehicleSelectViewModel> logger,
            IUserAccountInfo userAccountInfo,
            IPreferences preferences,
            ITimeZoneService timeZoneService,
            IMobileMediaService mobileMediaService,
            IPopupService popupService,
            IBarcodeScannerService barcodeScannerService,
            IMaintenanceSettingsService maintenanceSettingsService)
        {
            _navigationService = navigationService;
            _languageService = languageService;
            _assetService = assetService;
            _assetSelectionService = assetSelectionService;
            _logger = logger;
            _userAccountInfo = userAccountInfo;
            _preferences = preferences;
            _timeZoneService = timeZoneService;
            _mobileMediaService = mobileMediaService;
            _popupService = popupService;
            _barcodeScannerService = barcodeScannerService;
            _maintenanceSettingsService = maintenanceSettingsService;

            // One option for each AssetSortType value, in enum order. The names are translated
            // once, when the view model is built.
            AssetSortOptions = new List<AssetSortOptionModel>
            {
                new() { AssetSortType = AssetSortType.ByMostRecentlyUsed, SortOptionName = _languageService.Translate("Most recently used") },
                new() { AssetSortType = AssetSortType.ByDescription, SortOptionName = _languageService.Translate("Description") },
                new() { AssetSortType = AssetSortType.ByRegistrationNumber, SortOptionName = _languageService.Translate("Registration number") },
                new() { AssetSortType = AssetSortType.ByFleetNumber, SortOptionName = _languageService.Translate("Fleet number") },
            };
        }

        /// <summary>
        /// Applies the current FilterString and sort order, given a page size and page index. The
        /// base class always calls it with index 0.
        /// </summary>
        public abstract Task FilterAndSortData(int pageSize, int pageIndex);

        /// <summary>
        /// Reads the stored sort type and selection and starts loading the assets.
        /// </summary>
        public abstract void GetAssetData();

        public abstract void LoadMore();

        public abstract void SetSelectedSortType(AssetSortType value);

        /// <summary>
        /// After a QR scan has filtered the list: whether it found an asset (and takes it).
        /// </summary>
        public abstract Task<bool> IsValidAssetResult();

        /// <summary>
        /// GetAssetData returns void, so loading continues after InitializeAsync has returned.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            GetAssetData();
        }

        /// <summary>
        /// Shows when the category was last synced, in the driver's time zone; empty when never.
        /// </summary>
        protected void UpdateLastSyncTime(DataCategory category)
        {
            // With nothing stored, a fresh DataLastSynced is used. A category never synced reads
            // as DateTime.MinValue and is shown as an empty string instead of a date.
            var lastSynced = (_preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced)) ?? new DataLastSynced()).GetLastSynced(category);
            LastUpdated = lastSynced == DateTime.MinValue ? string.Empty : lastSynced.ConvertToTimezone().FormatShortDateWithTimezone();
        }

        [RelayCommand]
        private void OpenFilterBox()
        {
            FilterBoxVisible = true;
            // The keyboard message sent here carries true, and CloseFilterBox sends false.
            WeakReferenceMessenger.Default.Send(new KeyboardMessage(true));
        }

        [RelayCommand]
        private void CloseFilterBox()
        {
            FilterBoxVisible = false;
            WeakReferenceMessenger.Default.Send(new KeyboardMessage(false));
            // Clearing the filter here only changes the property. Reloading the list is left to
            // FilterStringChangedCommand.
            FilterString = string.Empty;
        }

        /// <summary>
        /// The scanned code becomes the filter; when nothing matches the driver is told.
        /// </summary>
        [RelayCommand]
        private async Task StartScanQr()
        {
            try
            {
                // A cancelled scan, or one that returns only whitespace, leaves the current filter
                // and list as they were.
                var (completed, result) = await _barcodeScannerService.ScanAsync();
                if (!completed || string.IsNullOrWhiteSpace(result))
                {
                    return;
                }

                // The scanned text replaces any typed filter, and the first page is reloaded
                // before the result is checked.
                FilterString = result;
                _pageIndex = 0;
                await FilterAndSortData(_pageSize, _pageIndex);

                // IsValidAssetResult is asked only after the reload, because it judges the
                // filtered list.
                if (!await IsValidAssetResult())
                {
                    // The alert has a message and a title, an empty third argument and a Close
                    // button.
                    await _popupService.Alert(_languageService.Translate("No results found. Try refining your search criteria."),
                        _languageService.Translate("Notice"), string.Empty, _languageService.Translate("Close"));
                }
            }
            catch (Exception ex)
            {
                // Scanner and reload failures are logged and not rethrown, so the command always
                // completes.
                _logger.LogError(ex, "Error scanning asset QR code");
            }
        }

        [RelayCommand]
        private void LoadMoreAssets() => LoadMore();

        [RelayCommand]
        private async Task FilterStringChanged()
        {
            _pageIndex = 0;
            await FilterAndSortData(_pageSize, _pageIndex);
        }

        [RelayCommand]
        private async Task SortOptionChanged()
        {
            // The picker can report a null selection, and then the sort order is left unchanged.
            if (SelectedAssetSortOption is null)
            {
                return;
            }

            // The chosen type is handed to the subclass through SetSelectedSortType, then the list
            // is reloaded from page 0.
            SelectedSortType = SelectedAssetSortOption.AssetSortType;
            SetSelectedSortType(SelectedSortType);
            _pageIndex = 0;
            await FilterAndSortData(_pageSize, _pageIndex);
        }
    }
}
