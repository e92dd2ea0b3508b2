/*
 * Lists the selected vehicle and trailers as history assets and, when one is opened, shows its
 * inspections from a per-asset cache held on the inspection service. Summaries are fetched from
 * the service only when the cache has no entry for that asset. The messenger registrations in the
 * constructor clear the cache or reload the list when assets, organisation data or sync state
 * change, and a sync notice also relabels matching rows in place. Each history is sorted by
 * completion time, cut to a preview unless the asset is expanded, and grouped by local day.
 * Choosing an inspection opens its record page, fetching the full inspection first when the
 * summary has no steps.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels;

/// <summary>
/// The history tab: the selected vehicle and trailers; opening one lists its inspections of the
/// organisation's history period (kept per asset in the inspection service), newest first, grouped
/// by day; an inspection opens its record.
/// </summary>
public partial class HistoryViewModel : BaseViewModel
{
    /// <summary>
    /// Number of rows shown per asset before "show all"; with 12 inspections, 5 appear and
    /// HasMoreHistory is set because 12 &gt; 5.
    /// </summary>
    private const int PreviewCount = 5;

    private readonly ILogger<HistoryViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly ILanguageService _languageService;
    private readonly IAssetSelectionService _assetSelectionService;
    private readonly IInspectionService _inspectionService;
    private readonly IMaintenanceSettingsService _maintenanceSettingsService;
    private readonly IUserAccountInfo _userAccountInfo;
    private readonly IPreferences _preferences;
    private readonly IMainThreadService _mainThread;

    /// <summary>
    /// True only while OpenRecord awaits navigation, so taps during that await are ignored by both
    /// InspectionSelected and OpenRecord.
    /// </summary>
    private bool _opening;

    /// <summary>
    /// Replaced as a whole on the main thread by LoadHistoryAssets rather than edited item by item.
    /// </summary>
    [ObservableProperty] private ObservableCollection<HistoryAssetModel> _historyAssets = new();
    [ObservableProperty] private bool _isRefreshing;

    public HistoryViewModel(ILogger<HistoryViewModel> logger, INavigationService navigationService, ILanguageService languageService,
        IAssetSelectionService assetSelectionService, IInspectionService inspectionService, IMaintenanceSettingsService maintenanceSettingsService,
        IUserAccountInfo userAccountInfo, IPreferences preferences, IMainThreadService mainThreadService)
    {
        _logger = logger;
        _navigationService = navigationService;
        _languageService = languageService;
        _assetSelectionService = assetSelectionService;
        _inspectionService = inspectionService;
        _maintenanceSettingsService = maintenanceSettingsService;
        _userAccountInfo = userAccountInfo;
        _preferences = preferences;
        _mainThread = mainThreadService;

        // WeakReferenceMessenger holds this view model weakly, so these registrations do not keep
        // it alive; each handler runs synchronously on the thread that sends the message.
        WeakReferenceMessenger.Default.Register<InspectionHistoryMessage>(this, (r, m) => Reload(m.ForceReload));
        WeakReferenceMessenger.Default.Register<RefreshSelectedAssetsMessage>(this, (r, m) => Reload(true));
        WeakReferenceMessenger.Default.Register<ClearCurrentOrgDataSelectedMessage>(this, (r, m) => Reload(true));
        // The payload is cast with as, so a value of any other type reaches OnInspectionSynced as
        // null and is ignored.
        WeakReferenceMessenger.Default.Register<RefreshInspectionSyncStatusMessage>(this, (r, m) => OnInspectionSynced(m.Value as RefreshInspectionSyncStatusPayload));
    }

    /// <summary>
    /// Organisation of the first driver of the selected account; 0 when the account, its drivers or
    /// the first driver is missing.
    /// </summary>
    long OrgId => _userAccountInfo.SelectedAccount?.Drivers?.FirstOrDefault()?.OrganisationGroupId ?? 0;

    /// <summary>
    /// Creates the dictionary on the inspection service the first time it is read, so the cache is
    /// shared and outlives this view model; Clear and Remove here empty it for every reader. Keyed
    /// by asset id.
    /// </summary>
    Dictionary<long, List<InspectionResultModel>> Cache => _inspectionService.InspectionHistoryPerAsset ??= new();

    public override Task InitializeAsync() => LoadHistoryAssets();

    /// <summary>
    /// Only a tab already shown reloads; forced, the kept histories are fetched again.
    /// </summary>
    private void Reload(bool forceReload)
    {
        // The cache is cleared even before the tab is initialized, so every later opening of an
        // asset fetches again.
        if (forceReload)
        {
            Cache.Clear();
        }

        if (IsInitialized)
        {
            // The task is discarded; LoadHistoryAssets catches and logs its own exceptions, so
            // none are lost silently.
            _ = LoadHistoryAssets();
        }
    }

    /// <summary>
    /// No assets show when the organisation keeps no history.
    /// </summary>
    private async Task LoadHistoryAssets()
    {
        try
        {
            IsBusy = true;
            var assets = new List<AssetModel>();
            // When history is off for the organisation, assets stays empty and the shown list is
            // replaced by an empty one rather than left as it was.
            if (_maintenanceSettingsService.ShowInspectionHistory(OrgId))
            {
                var vehicle = await _assetSelectionService.GetSelectedVehicleAsync();
                if (vehicle is not null)
                {
                    assets.Add(vehicle);
                }
                // A null trailer list counts as no trailers.
                assets.AddRange(await _assetSelectionService.GetSelectedTrailersAsync() ?? new());
            }

            // Assigned on the main thread because the list is bound; nulls in the trailer list are
            // filtered out here.
            _mainThread.InvokeOnMainThread(() => HistoryAssets = new ObservableCollection<HistoryAssetModel>(
                assets.Where(x => x is not null).Select(x => new HistoryAssetModel(x.ToImageListItem()))));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading the history assets");
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private void SelectHistoryAsset(HistoryAssetModel asset)
    {
        if (asset is null)
        {
            return;
        }

        // A tap toggles the asset; closing only flips the flag and leaves the loaded rows on the
        // model.
        asset.IsSelected = !asset.IsSelected;
        if (asset.IsSelected)
        {
            LoadHistory(asset);
        }
    }

    [RelayCommand]
    private void ShowAllHistory(HistoryAssetModel asset)
    {
        // Expanding works only once the asset's history is cached; otherwise the tap does nothing.
        if (asset is not null && Cache.TryGetValue(asset.ImageListItem.Id, out var history))
        {
            // The flag stays set, so later calls to ShowHistory for this asset keep showing every
            // row.
            asset.ShowAllHistory = true;
            ShowHistory(asset, history);
        }
    }

    /// <summary>
    /// The stored inspections come first, then the summaries the server has since the asset's last sync.
    /// </summary>
    private void LoadHistory(HistoryAssetModel asset)
    {
        var assetId = asset.ImageListItem.Id;
        // A cached list, even an empty one, is shown without calling the service.
        if (Cache.TryGetValue(assetId, out var history))
        {
            ShowHistory(asset, history);
            return;
        }

        IsBusy = true;
        // Start of the organisation's history window, sent in UTC both as the query start and in
        // the asset's filter.
        var startDate = _maintenanceSettingsService.GetInspectionHistoryStartDate(OrgId);
        // A missing DataLastSynced in local storage is replaced by a new one before the lookup;
        // the asset id is used in its string form.
        var lastSynced = (_preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced)) ?? new DataLastSynced()).GetLastSynced(DataCategory.Inspections, assetId.ToString());
        var items = new List<LastSyncedInspectionSummaryItemModel>
        {
            new() { AssetId = assetId, DateRange = new InspectionSyncDateFilter { FromDateUTC = startDate.ToUniversalTime(), LastSyncDateUTC = lastSynced } }
        };

        // Callback-based: the result is applied on the main thread, and IsBusy stays true until it
        // arrives. A null result is cached as an empty list, so the asset shows no history and is
        // not fetched again until its entry is removed.
        _inspectionService.GetLastSyncedInspectionSummaries(startDate.ToUniversalTime(), DateTime.UtcNow, items, data => _mainThread.InvokeOnMainThread(() =>
        {
            Cache[assetId] = data ?? new();
            ShowHistory(asset, Cache[assetId]);
            IsBusy = false;
        }));
    }

    private void ShowHistory(HistoryAssetModel asset, List<InspectionResultModel> history)
    {
        // Nulls are dropped and the newest completion comes first, so the preview below keeps the
        // most recent inspections.
        var ordered = history.Where(x => x is not null).OrderByDescending(x => x.DateTimeCompleted).ToList();
        asset.HasNoHistory = ordered.Count == 0;
        // Set only while collapsed; e.g. 6 rows collapsed gives true, 5 rows gives false.
        asset.HasMoreHistory = !asset.ShowAllHistory && ordered.Count > PreviewCount;

        var shown = asset.ShowAllHistory ? ordered : ordered.Take(PreviewCount);
        // GroupBy keeps the order in which keys first appear, so days come newest first and rows
        // within a day stay newest first. The key is the formatted date string, so inspections at
        // 08:10 and 17:45 on the same local day share one group.
        asset.GroupedInspectionHistories = new ObservableCollection<GroupedInspectionHistory>(shown
            .Select(ToHistoryModel)
            .GroupBy(x => x.HistoryDate)
            .Select(g => new GroupedInspectionHistory { Date = g.Key, Items = new ObservableCollection<InspectionHistoryModel>(g) }));
    }

    private InspectionHistoryModel ToHistoryModel(InspectionResultModel inspection)
    {
        // The time label and the day group both use this converted time, while DateCompleted keeps
        // the unconverted value.
        var completed = inspection.DateTimeCompleted.ConvertToTimezone();
        return new InspectionHistoryModel
        {
            Id = inspection.Id,
            InspectionId = inspection.InspectionId.ToString(),
            AssetId = inspection.AssetId.ToString(),
            TemplateType = inspection.TemplateDescription,
            HistoryAssetStatus = _inspectionService.GenerateInspectionStatusBadge(inspection.InspectionStatus),
            HistoryTimeAndType = $"{completed:HH:mm} {inspection.TemplateDescription}",
            HistoryDate = completed.ToString("dd MMM yyyy"),
            DateCompleted = inspection.DateTimeCompleted,
            SyncStatus = SyncText(inspection.InspectionId != 0),
            HasSteps = inspection.Steps?.Count > 0
        };
    }

    /// <summary>
    /// The English texts are the translation keys.
    /// </summary>
    private string SyncText(bool synced) => _languageService.Translate(synced ? "Synced" : "Waiting to sync");

    /// <summary>
    /// The payload names the local record; its asset's kept history is fetched again when next opened.
    /// </summary>
    private void OnInspectionSynced(RefreshInspectionSyncStatusPayload payload)
    {
        if (payload is null)
        {
            return;
        }

        // The entry is removed first so the next opening fetches again; rows already on screen are
        // updated in place instead of rebuilt.
        Cache.Remove(payload.AssetId);
        _mainThread.InvokeOnMainThread(() =>
        {
            // Matches the row's local Id, not InspectionId; every matching row under every asset
            // is relabelled.
            foreach (var item in HistoryAssets.SelectMany(x => x.GroupedInspectionHistories).SelectMany(x => x.Items).Where(x => x.Id == payload.InspectionId))
            {
                item.SyncStatus = SyncText(true);
            }
        });
    }

    /// <summary>
    /// A summary without steps is first fetched whole (kept in the store), then its record opens.
    /// </summary>
    [RelayCommand]
    private async Task InspectionSelected(InspectionHistoryModel inspection)
    {
        if (inspection is null || _opening)
        {
            return;
        }

        // Opens directly when the summary already has steps, or when InspectionId is not a number
        // or is 0; the record is then opened by its local Id.
        if (inspection.HasSteps || !long.TryParse(inspection.InspectionId, out var inspectionId) || inspectionId == 0)
        {
            await OpenRecord(inspection.Id, inspection.AssetId);
            return;
        }

        IsBusy = true;
        // IsBusy is cleared on the main thread when the result arrives; if the fetched inspection
        // has no steps, nothing opens.
        _inspectionService.GetInspection(inspectionId, result => _mainThread.InvokeOnMainThread(async () =>
        {
            IsBusy = false;
            if (result?.Steps?.Count > 0)
            {
                // Marks the row so that a later tap opens without fetching.
                inspection.HasSteps = true;
                // Opens by the fetched result's Id, not by the row's Id.
                await OpenRecord(result.Id, inspection.AssetId);
            }
        }));
    }

    private async Task OpenRecord(long id, string assetId)
    {
        if (_opening)
        {
            return;
        }

        try
        {
            _opening = true;
            // The record page reads both ids as strings under these query keys.
            await _navigationService.GoToAsync("InspectionRecordPage", new Dictionary<string, object>
            {
                { "InspectionId", id.ToString() },
                { "AssetId", assetId }
            });
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error opening the inspection record");
        }
        finally
        {
            // Reset in finally so that a failed navigation does not block later taps.
            _opening = false;
        }
    }

    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            // Drops every cached history, so each asset fetches again when it is next opened.
            Cache.Clear();
            await LoadHistoryAssets();
        }
        finally
        {
            // Reset even if loading throws, which ends the refresh indicator.
            IsRefreshing = false;
        }
    }
}
