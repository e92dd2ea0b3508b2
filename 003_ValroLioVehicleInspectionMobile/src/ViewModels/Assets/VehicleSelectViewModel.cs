/*
 * Vehicle variant of the asset pick list built on AssetSelectBaseViewModel. GetAssetData reads the
 * stored sort type and requests the organisation's vehicles. The service hands them to
 * RefreshData, which keeps the full list in DbAssetList and builds page 0. FilterAndSortData
 * filters, sorts and pages DbAssetList into AssetList, then rebuilds or extends AssetDisplayList
 * on the main thread. LoadMore and RefreshAssetList call it again for the next page or for a fresh
 * first page. Tapping a row, a scan that leaves matches, and adding an unmanaged vehicle all end
 * in SelectVehicle, which stamps, saves and stores the choice, clears the external flag and closes
 * the modal.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MvvmHelpers;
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

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

/// <summary>
/// The vehicle pick list (modal): tapping a vehicle (or scanning its code, or adding an unmanaged
/// one) makes it the selected vehicle and closes the page.
/// </summary>
public sealed partial class VehicleSelectViewModel : AssetSelectBaseViewModel
{
    private readonly IMainThreadService _mainThread;
    private readonly IInspectionService _inspectionService;

    /// <summary>
    /// Rows on screen, which grow one page at a time through LoadMore.
    /// </summary>
    [ObservableProperty] ObservableRangeCollection<ActionListItemModel> _assetDisplayList = new();
    /// <summary>
    /// Every vehicle from the last service answer. It is the source for filtering and for the
    /// LoadMore stop test.
    /// </summary>
    [ObservableProperty] List<VehicleModel> _dbAssetList = new();
    [ObservableProperty] bool _showAddVehicle;

    public VehicleSelectViewModel(INavigationService navigationService, ILanguageService languageService, IAssetService assetService,
        IAssetSelectionService assetSelectionService, ILogger<VehicleSelectViewModel> logger, IUserAccountInfo userAccountInfo,
        IPreferences preferences, ITimeZoneService timeZoneService, IMobileMediaService mobileMediaService, IPopupService popupService,
        IBarcodeScannerService barcodeScannerService, IMaintenanceSettingsService maintenanceSettingsService,
        IMainThreadService mainThreadService, IInspectionService inspectionService)
        : base(navigationService, languageService, assetService, assetSelectionService, logger, userAccountInfo, preferences,
              timeZoneService, mobileMediaService, popupService, barcodeScannerService, maintenanceSettingsService)
    {
        _mainThread = mainThreadService;
        _inspectionService = inspectionService;
        // The sync time and the add-vehicle option are read once, when the page model is built.
        UpdateLastSyncTime(DataCategory.Vehicles);
        ShowAddVehicle = _maintenanceSettingsService.CanAddUnmanagedAssets(OrgId);
    }

    /// <summary>
    /// Holds only the most recently computed page, not everything shown; IsValidAssetResult takes
    /// its first element.
    /// </summary>
    public List<VehicleModel> AssetList { get; set; }

    /// <summary>
    /// Falls back to 0 when the account or driver profile is missing.
    /// </summary>
    long OrgId => _userAccountInfo?.SelectedAccount?.DriverProfile?.OrganisationId ?? 0;

    /// <summary>
    /// Filters on description, registration or fleet number and sorts as the trailer list does.
    /// </summary>
    public override Task FilterAndSortData(int pageSize, int pageIndex)
    {
        IsBusy = true;
        try
        {
            // Both the filter and each field go through NormalizeToAlphanumeric and lower-casing,
            // so the match is a case-insensitive substring test on the normalised forms.
            var filter = FilterString.NormalizeToAlphanumeric().ToLower();
            // A null or empty field never matches a non-empty filter.
            static bool Has(string value, string filter) => !string.IsNullOrEmpty(value) && value.NormalizeToAlphanumeric().ToLower().Contains(filter);

            // An empty filter keeps every vehicle.
            var assets = DbAssetList.Where(x => string.IsNullOrEmpty(filter) || Has(x.Description, filter) || Has(x.RegistrationNumber, filter) || Has(x.FleetNumber, filter));
            // Ordering by a bool puts false first. With the registration sort, server vehicles
            // come before locally created ones. Within each group, those with a fleet number come
            // before those without, then they are ordered by registration. The default case puts
            // the most recently used first and breaks ties by description.
            assets = SelectedSortType switch
            {
                AssetSortType.ByDescription => assets.OrderBy(x => x.Description),
                AssetSortType.ByRegistrationNumber => assets.OrderBy(x => x.IsLocallyCreated).ThenBy(x => x.FleetNumber == null).ThenBy(x => x.RegistrationNumber),
                AssetSortType.ByFleetNumber => assets.OrderBy(x => x.IsLocallyCreated).ThenBy(x => x.RegistrationNumber == null).ThenBy(x => x.FleetNumber),
                _ => assets.OrderByDescending(x => x.LastUsed).ThenBy(x => x.Description),
            };

            // With a page size of 20 and page index 2, rows 40 to 59 of the sorted result are
            // taken.
            AssetList = assets.Skip(pageSize * pageIndex).Take(pageSize).ToList();
            // Rows are built before the switch to the main thread, and each row carries
            // SelectAssetCommand.
            var items = AssetList.ToActionListItemCollection(SelectAssetCommand);
            _mainThread.InvokeOnMainThread(() =>
            {
                // Page 0 replaces the list; later pages are appended below.
                if (pageIndex == 0)
                {
                    AssetDisplayList.Clear();
                }
                AssetDisplayList.AddRange(items, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
                // RefreshAssetList reads this count so a refresh reloads as many rows as are
                // shown.
                _currentSize = AssetDisplayList.Count;
            });

            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error sorting and filtering asset list");
            // Errors are logged and returned as a faulted task rather than thrown, so only
            // awaiting callers see them.
            return Task.FromException(ex);
        }
        finally
        {
            IsBusy = false;
        }
    }

    public override void GetAssetData()
    {
        SelectedSortType = _assetSelectionService.GetSelectedVehicleSortType();
        // AssetSortOptions needs an entry for the stored sort type, because First throws when none
        // matches.
        SelectedAssetSortOption = AssetSortOptions.First(x => x.AssetSortType == SelectedSortType);

        // The first callback delivers the vehicle list; the second runs when the download
        // completes and updates the sync time.
        _assetService.Vehicles.GetVehicles(
            OrgId,
            _userAccountInfo.SelectedAccount?.DriverProfile?.SiteId,
            RefreshData,
            () => _mainThread.InvokeOnMainThread(() => UpdateLastSyncTime(DataCategory.Vehicles)));
    }

    public override void LoadMore()
    {
        // Stops once the displayed rows number at least the full list.
        if (DbAssetList.Count <= AssetDisplayList.Count)
        {
            return;
        }
        // The index is raised before the call, so the next page is requested.
        FilterAndSortData(_pageSize, ++_pageIndex);
    }

    public override void SetSelectedSortType(AssetSortType value) => _assetSelectionService.SetSelectedVehicleSortType(value);

    /// <summary>
    /// A scan that leaves vehicles in the list selects the first of them.
    /// </summary>
    public override async Task<bool> IsValidAssetResult()
    {
        // A null or empty page means the scan matched nothing, and false is returned.
        var first = AssetList?.FirstOrDefault();
        if (first is null)
        {
            return false;
        }

        await SelectVehicle(first);
        return true;
    }

    private async Task RefreshData(List<VehicleModel> data)
    {
        // Null data becomes an empty list, and paging restarts from page 0.
        DbAssetList = data ?? new();
        _pageIndex = 0;
        await FilterAndSortData(_pageSize, _pageIndex);
    }

    [RelayCommand]
    private async Task SelectAsset(ActionListItemModel item)
    {
        // A non-numeric id selects nothing. Otherwise the local list is searched first, then the
        // service.
        var vehicle = long.TryParse(item?.AssetId, out var assetId)
            ? DbAssetList.FirstOrDefault(x => x.AssetId == assetId) ?? await _assetService.Vehicles.GetVehicleByAssetId(assetId)
            : null;
        if (vehicle is not null)
        {
            await SelectVehicle(vehicle);
        }
    }

    /// <summary>
    /// A vehicle picked by the driver ends any external (ELD) workflow: its inspections are ordinary ones.
    /// </summary>
    private async Task SelectVehicle(VehicleModel vehicle)
    {
        // LastUsed feeds the default most-recently-used sort.
        vehicle.LastUsed = DateTime.Now;
        await _assetService.Vehicles.SaveVehicle(vehicle);
        _inspectionService.SetExternalInspection(false);
        _assetSelectionService.SetSelectedVehicle(vehicle.AssetId);
        // The modal closes before the history listeners are told the selection changed.
        await ClosePage();
        WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false));
    }

    [RelayCommand]
    private async Task AddVehicle()
    {
        var description = await _popupService.Prompt(
            _languageService.Translate("New vehicle description"),
            _languageService.Translate("Add vehicle"),
            _languageService.Translate("Type here..."),
            false, "", 3, 12,
            _languageService.Translate("Save"),
            _languageService.Translate("Cancel"),
            null, true);
        // A cancelled or blank prompt adds nothing.
        if (string.IsNullOrWhiteSpace(description))
        {
            return;
        }

        var (vehicle, alreadyExists) = await _assetService.Vehicles.CreateUnmanagedVehicle(description, OrgId);
        // When the name exists, the returned vehicle is the existing one. Only an Ok answer goes
        // on to select it; any other answer returns to the list.
        if (alreadyExists && (await _popupService.Confirmation(
                _languageService.Translate("You have an asset called") + " " + vehicle.Description + ". " + _languageService.Translate("Enter another name or continue with the existing asset."),
                _languageService.Translate("Notice"), _languageService.Translate("Continue"), _languageService.Translate("Back"), true)) != ConfirmationResult.Ok)
        {
            return;
        }

        await SelectVehicle(vehicle);
    }

    [RelayCommand]
    private async Task ClosePage()
    {
        // The keyboard is dismissed and the modal's closing is announced before the page is
        // popped.
        WeakReferenceMessenger.Default.Send(new KeyboardMessage(false));
        WeakReferenceMessenger.Default.Send(new ModalClosedMessage(null));
        await _navigationService.PopModalAsync();
    }

    [RelayCommand]
    private async Task RefreshAssetList()
    {
        try
        {
            // Reloads from page 0 with whichever is larger, the rows shown or one page. With 45
            // rows shown and a page size of 20, all 45 come back.
            await FilterAndSortData(Math.Max(_currentSize, _pageSize), 0);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error refreshing asset list");
        }
        finally
        {
            // Cleared even after an error, so the refreshing state always ends.
            IsRefreshing = false;
        }
    }
}
