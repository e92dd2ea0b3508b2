/*
 * Lets the user choose up to 12 trailers from a list that the asset service loads. The list can be
 * filtered by text across description, registration and fleet number, sorted by a stored sort
 * type, and paged into a checkbox list bound to the UI. GetAssetData must run first: it reads the
 * stored selection into a working list and an original list, then requests trailers, whose data
 * callback RefreshData shows page 0. SelectAsset toggles ids in the working list, and Save is
 * enabled only when that list differs from the original. SavePage stores the selection and stamps
 * each chosen trailer's LastUsed, and AddTrailer creates or reuses an unmanaged trailer and
 * selects it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Assets
{
    public sealed partial class TrailerSelectViewModel : AssetSelectBaseViewModel
    {
        private readonly ITrailerService _trailerService;
        private readonly IMainThreadService _mainThread;

        /// <summary>
        /// Bound rows shown to the user; FilterAndSortData clears it for page 0 and appends to it
        /// for later pages.
        /// </summary>
        [ObservableProperty]
        ObservableRangeCollection<CheckboxListItemModel> _assetDisplayList;

        /// <summary>
        /// Full unfiltered trailer list from the last load; FilterAndSortData copies it before
        /// filtering, and AddTrailer appends new trailers to it.
        /// </summary>
        [ObservableProperty]
        List<TrailerModel> _dbAssetList = new();

        /// <summary>
        /// Number of ids in the working selection; its change handler hides the add button once it
        /// reaches 12.
        /// </summary>
        [ObservableProperty]
        int _currentTrailerCount;

        [ObservableProperty]
        bool _canClose = true;

        /// <summary>
        /// True only when the working selection differs from the original as a set of ids, as
        /// computed at the end of SelectAsset.
        /// </summary>
        [ObservableProperty]
        bool _canSave;

        [ObservableProperty]
        bool _showAddTrailer;

        /// <summary>
        /// Working selection of trailer asset ids, changed by SelectAsset and IsValidAssetResult;
        /// it stays null until GetAssetData or AddTrailer assigns it.
        /// </summary>
        List<long> _trailerSelectionIds;

        /// <summary>
        /// Selection as stored when the page loaded, read by a separate service call; SelectAsset
        /// compares against it to decide CanSave.
        /// </summary>
        List<long> _originalTrailerSelectionIds;

        ICommand _addTrailerCommand;

        public TrailerSelectViewModel(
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
            ITrailerService trailerService,
            IMainThreadService mainThreadService,
            IMaintenanceSettingsService maintenanceSettingsService)
            : base(
                  navigationService,
                  languageService,
                  assetService,
                  assetSelectionService,
                  logger,
                  userAccountInfo,
                  preferences,
                  timeZoneService,
                  mobileMediaService,
                  popupService,
                  barcodeScannerService,
                  maintenanceSettingsService)
        {
            _trailerService = trailerService;
            _mainThread = mainThreadService;
            AssetDisplayList = new ObservableRangeCollection<CheckboxListItemModel>();
            UpdateLastSyncTime(DataCategory.Trailers);
            // Starting value from the organisation setting only; OnCurrentTrailerCountChanged
            // later also applies the 12-trailer limit.
            ShowAddTrailer = CanAddUnmanagedAssets;
        }

        /// <summary>
        /// Current page slice, replaced on each FilterAndSortData call and used to build new rows.
        /// </summary>
        public List<TrailerModel> AssetList { get; set; }

        public ICommand AddTrailerCommand => _addTrailerCommand ?? (_addTrailerCommand = new Command(async () => await AddTrailer()));

        public bool CanAddUnmanagedAssets
        {
            // Evaluated on every read against the current OrgId.
            get => _maintenanceSettingsService.CanAddUnmanagedAssets(OrgId);
        }

        /// <summary>
        /// Falls back to 0 when the account, driver profile or organisation id is missing.
        /// </summary>
        long OrgId => _userAccountInfo?.SelectedAccount?.DriverProfile?.OrganisationId ?? 0;

        public override Task FilterAndSortData(int pageSize, int pageIndex)
        {
            IsBusy = true;

            try
            {
                // Both the filter and each field go through the same alphanumeric normalisation
                // and lowercasing, so matching compares like with like.
                string normalizedFilterString = FilterString.NormalizeToAlphanumeric().ToLower();

                var sortedAssets = new List<TrailerModel>(DbAssetList)
                    .Where(x =>
                    {
                        // An empty filter keeps every trailer; otherwise a trailer is kept if any
                        // non-empty field among description, registration and fleet number
                        // contains the filter. Null or empty fields never match.
                        if (!string.IsNullOrEmpty(normalizedFilterString) &&
                            !(!string.IsNullOrEmpty(x.Description) && x.Description.NormalizeToAlphanumeric().ToLower().Contains(normalizedFilterString)) &&
                            !(!string.IsNullOrEmpty(x.RegistrationNumber) && x.RegistrationNumber.NormalizeToAlphanumeric().ToLower().Contains(normalizedFilterString)) &&
                            !(!string.IsNullOrEmpty(x.FleetNumber) && x.FleetNumber.NormalizeToAlphanumeric().ToLower().Contains(normalizedFilterString)))
                        {
                            return false;
                        }
                        return true;
                    });

                // For the registration and fleet sorts, false orders before true: server trailers
                // come before locally created ones, then trailers with the other number set, then
                // by the chosen number. Unknown sort types fall back to most recently used.
                sortedAssets = SelectedSortType switch
                {
                    AssetSortType.ByMostRecentlyUsed => sortedAssets.OrderByDescending(x => x.LastUsed).ThenBy(x => x.Description),
                    AssetSortType.ByDescription => sortedAssets.OrderBy(x => x.Description),
                    AssetSortType.ByRegistrationNumber => sortedAssets.OrderBy(x => x.IsLocallyCreated).ThenBy(x => x.FleetNumber == null).ThenBy(x => x.RegistrationNumber),
                    AssetSortType.ByFleetNumber => sortedAssets.OrderBy(x => x.IsLocallyCreated).ThenBy(x => x.RegistrationNumber == null).ThenBy(x => x.FleetNumber),
                    _ => sortedAssets.OrderByDescending(x => x.LastUsed).ThenBy(x => x.Description),
                };


                // Paging example: pageSize 20 and pageIndex 2 skip 40 trailers and take the next
                // 20.
                AssetList = sortedAssets
                .Skip(pageSize * pageIndex)
                .Take(pageSize)
                .ToList();

                // The bound collection is changed only on the main thread.
                _mainThread.InvokeOnMainThread(() =>
                {
                    // Page 0 replaces the displayed rows, and later pages append to them.
                    if (pageIndex == 0)
                    {
                        AssetDisplayList.Clear();
                    }

                    var loadedAssets = AssetList.ToCheckListItemCollection(SelectAssetCommand);

                    loadedAssets.ForEach(asset =>
                    {
                        // Ticks come from the working selection, so chosen trailers stay checked
                        // across filtering, sorting and paging.
                        asset.IsSelected = _trailerSelectionIds.Contains(asset.AssetId);
                    });

                    AssetDisplayList.AddRange(loadedAssets, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
                });

                OnPropertyChanged(nameof(AssetDisplayList));
                // Remembered row count that RefreshAssetList and AddTrailer pass back as the page
                // size to reload the same amount of rows.
                _currentSize = AssetDisplayList.Count;

                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error sorting and filtering asset list");
                // The error is returned as a faulted task instead of being thrown, so awaiting
                // callers see it; IsBusy is still cleared by the finally block.
                return Task.FromException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public override void GetAssetData()
        {
            SelectedSortType = _assetSelectionService.GetSelectedTrailerSortType();
            // First throws if no sort option matches the stored sort type.
            SelectedAssetSortOption = AssetSortOptions.First(x => x.AssetSortType == SelectedSortType);

            // A null stored selection becomes an empty list, so later Contains and Add calls work.
            _trailerSelectionIds = _assetSelectionService.GetSelectedTrailers();
            if (_trailerSelectionIds == null)
            {
                _trailerSelectionIds = new List<long>();
            }

            _originalTrailerSelectionIds = _assetSelectionService.GetSelectedTrailers();

            if (_originalTrailerSelectionIds == null)
            {
                _originalTrailerSelectionIds = new List<long>();
            }
            // Set directly here, which also runs OnCurrentTrailerCountChanged and updates
            // ShowAddTrailer.
            CurrentTrailerCount = _trailerSelectionIds.Count;

            var driverSiteId = _userAccountInfo.SelectedAccount?.DriverProfile?.SiteId;
            // The data callback stores the trailers and shows page 0; the completion callback
            // updates the sync time and raises the selection-changed notification.
            _assetService.Trailers.GetTrailers(
                OrgId,
                driverSiteId,
                data => RefreshData(data),
                () => OnGetTrailersCompleted());
        }

        public override void LoadMore()
        {
            // Stops paging once every loaded trailer is displayed.
            if(DbAssetList.Count == AssetDisplayList.Count)
            {
                return;
            }
            // Pre-increment moves to the next page and then passes it.
            FilterAndSortData(_pageSize, ++_pageIndex);
        }

        public override void SetSelectedSortType(AssetSortType value)
        {
            // Only stores the chosen sort type through the selection service.
            _assetSelectionService.SetSelectedTrailerSortType(value);
        }

        public override Task<bool> IsValidAssetResult()
        {
            // No displayed rows means there is no result.
            if(AssetDisplayList.Count == 0)
            {
                return Task.FromResult(false);
            }

            // Treats the first displayed trailer as the result and adds its id to the working
            // selection, at most once.
            if (!_trailerSelectionIds.Contains(AssetDisplayList.First().AssetId))
            {
                _trailerSelectionIds.Add(AssetDisplayList.First().AssetId);
            }

            CurrentTrailerCount = _trailerSelectionIds.Count;

            return Task.FromResult(true);
        }

        [RelayCommand]
        private async Task ClosePage()
        {
            // The keyboard-hide and modal-closed messages go out before the modal is popped; the
            // working selection is not stored on this path.
            WeakReferenceMessenger.Default.Send(new KeyboardMessage(false));
            WeakReferenceMessenger.Default.Send(new ModalClosedMessage(null));
            await _navigationService.PopModalAsync();
        }

        [RelayCommand]
        private async Task RefreshAssetList()
        {
            try
            {
                // Reloads from page 0 with as many rows as are currently shown, so the visible
                // amount is kept.
                await FilterAndSortData(_currentSize, 0);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error refreshing asset list");
            }
            finally
            {
                // Cleared in finally, so the refresh indicator stops even when reloading fails.
                IsRefreshing = false;
            }
        }

        private async Task RefreshData(List<TrailerModel> data)
        {
            // A new data set restarts paging at page 0.
            DbAssetList = data;
            _pageIndex = 0;
            await FilterAndSortData(_pageSize, _pageIndex);
        }

        private void OnGetTrailersCompleted()
        {
            UpdateLastSyncTime(DataCategory.Trailers);
            _assetSelectionService.InvokeSelectedTrailersChanged();
        }

        [RelayCommand]
        private async Task SavePage()
        {
            // Both flags are cleared before any await.
            CanClose = false;
            CanSave = false;
            await _navigationService.PopModalAsync();
            WeakReferenceMessenger.Default.Send(new ModalClosedMessage(null));
            // The selection is stored after the modal has been popped and the modal-closed message
            // sent.
            _assetSelectionService.SetSelectedTrailers(_trailerSelectionIds);

            foreach (var trailerId in _trailerSelectionIds)
            {
                // Trailers not found by asset id are skipped; found ones get the current local
                // time, which the most-recently-used sort orders by.
                var trailer = await _assetService.Trailers.GetTrailerByAssetId(trailerId);
                if (trailer is not null)
                {
                    trailer.LastUsed = DateTime.Now;
                    await _assetService.Trailers.SaveTrailer(trailer);
                }
            }

            WeakReferenceMessenger.Default.Send(new KeyboardMessage(false));
            WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false));
        }

        [RelayCommand]
        private void SelectAsset(CheckboxListItemModel model)
        {
            if (CurrentTrailerCount >= 12 && !model.IsSelected) return;  // Pokud limit (max 12) je dosažen a jednotka není vybrána, neumožni výběr

            model.IsSelected = !model.IsSelected;  // Přepni stav vybrané jednotky

            // The Contains checks keep the working list free of duplicates, and removing an id
            // that is absent is skipped.
            if (model.IsSelected)
            {
                if (!_trailerSelectionIds.Contains(model.AssetId))
                {
                    _trailerSelectionIds.Add(model.AssetId);
                }
            }
            else
            {
                if (_trailerSelectionIds.Contains(model.AssetId))
                {
                    _trailerSelectionIds.Remove(model.AssetId);
                }
            }

            // Both lists are sorted before comparing, so selection order does not matter: with
            // original [3,1], selecting 5 and then deselecting it gives [3,1], which sorts equal
            // to the original and leaves CanSave false.
            CurrentTrailerCount = _trailerSelectionIds.Count;

            // Kontrola sekvenční rovnosti
            CanSave = !_trailerSelectionIds.OrderBy(x => x).ToList().SequenceEqual(_originalTrailerSelectionIds.OrderBy(x => x).ToList());
        }

        private async Task AddTrailer()
        {
            var response = await ShowAddTrailerPrompt();
            // An empty or whitespace response does nothing.
            if (!string.IsNullOrWhiteSpace(response))
            {
                var result = await _trailerService.CreateUnmanagedTrailer(response, _userAccountInfo.SelectedAccount?.DriverProfile?.OrganisationId ?? 0);
                var trailer = result.Trailer;

                // A newly created trailer is turned into a row, selected, added to the full list,
                // and then shown after a reload.
                if (!result.AlreadyExists)
                {
                    var vehicleListItem = TrailerConverter.ToCheckListItem(trailer, SelectAssetCommand);

                    if (_trailerSelectionIds == null)
                        _trailerSelectionIds = new List<long>();

                    if (_originalTrailerSelectionIds == null)
                        _originalTrailerSelectionIds = new List<long>();

                    // The fresh row starts unselected, so SelectAsset flips it on and adds its id;
                    // if 12 trailers are already selected, nothing is added.
                    SelectAsset(vehicleListItem);

                    DbAssetList.Add(trailer);

                    // Waits 300 ms before reloading the list.
                    await Task.Delay(300);

                    // The row count grows by one so the added trailer fits in the reloaded rows.
                    _currentSize = _currentSize + 1;
                    await FilterAndSortData(_currentSize, 0);
                }
                else
                {
                    // The trailer already exists; it is selected only if the user confirms with
                    // Continue.
                    var result2 = await ShowExistingTrailerConfirmation(trailer);
                    if (result2)
                    {
                        var vehicleListItem = TrailerConverter.ToCheckListItem(trailer, SelectAssetCommand);

                        if (_trailerSelectionIds == null)
                            _trailerSelectionIds = new List<long>();

                        if (_originalTrailerSelectionIds == null)
                            _originalTrailerSelectionIds = new List<long>();

                        // If this trailer was already selected, the Contains check in SelectAsset
                        // keeps its id from being added twice.
                        SelectAsset(vehicleListItem);
                        await Task.Delay(300);
                        // The row count stays the same because the full list did not change.
                        await FilterAndSortData(_currentSize, 0);
                    }
                    else
                    {
                        trailer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for the new trailer's description; the visible texts are translated through the
        /// language service.
        /// </summary>
        private async Task<string> ShowAddTrailerPrompt() =>
           await _popupService.Prompt(
               _languageService.Translate("New trailer description"),
               _languageService.Translate("Add trailer"),
               _languageService.Translate("Type here..."),
               false,
               "",
               3,
               12,
               _languageService.Translate("Save"),
               _languageService.Translate("Cancel"),
               null,
               true);

        /// <summary>
        /// Builds the notice from translated text around the existing trailer's description and
        /// returns true only for an Ok result.
        /// </summary>
        private async Task<bool> ShowExistingTrailerConfirmation(TrailerModel trailer) =>
            (await _popupService.Confirmation(
                _languageService.Translate("You have an asset called") + " " + trailer.Description + ". " + _languageService.Translate("Enter another name or continue with the existing asset."),
                _languageService.Translate("Notice"),
                _languageService.Translate("Continue"),
                _languageService.Translate("Back"),
                true)).Equals(ConfirmationResult.Ok);

        /// <summary>
        /// Runs whenever CurrentTrailerCount changes; for example, a count of 11 shows the add
        /// button when the organisation allows unmanaged assets, and 12 hides it.
        /// </summary>
        partial void OnCurrentTrailerCountChanged(int value)
        {
            ShowAddTrailer = CanAddUnmanagedAssets && value < 12;
        }
    }
}
