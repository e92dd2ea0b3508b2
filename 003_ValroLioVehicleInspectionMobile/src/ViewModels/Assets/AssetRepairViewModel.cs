/*
 * Lists the repairs that need the driver's approval on the asset being inspected. The list of
 * issues is loaded once and kept in _openIssues. Each activation rebuilds the rows and recomputes
 * CanProceed, so decisions made on ReviewAssetRepairPage show up on return. A tapped row navigates
 * to that page with its issue, and ProceedToInspection moves on to InspectionTypePage.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ValroLio.Mobile.Controls.ListItems.Enums;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

/// <summary>
/// The repairs awaiting the driver's approval on the asset of the inspection being started. Each row
/// opens ReviewAssetRepairPage; the inspection can go on once every repair is approved or declined.
/// </summary>
public partial class AssetRepairViewModel : BaseViewModel
{
    private readonly ILogger<AssetRepairViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly ILanguageService _languageService;
    private readonly IOpenIssueService _openIssueService;
    private readonly IInspectionService _inspectionService;
    private readonly ITimeZoneService _timeZoneService;

    /// <summary>
    /// Null until the first activation loads it. After that it is reused and never reloaded.
    /// </summary>
    private List<OpenIssueModel> _openIssues;

    [ObservableProperty] private string _descriptionText;
    [ObservableProperty] private ImageListItemModel _selectedAsset;
    [ObservableProperty] private ObservableCollection<RoundedListItemModel> _openIssueListItems = new();
    [ObservableProperty] private bool _canProceed;

    public AssetRepairViewModel(ILogger<AssetRepairViewModel> logger, INavigationService navigationService, ILanguageService languageService,
        IOpenIssueService openIssueService, IInspectionService inspectionService, ITimeZoneService timeZoneService)
    {
        _logger = logger;
        _navigationService = navigationService;
        _languageService = languageService;
        _openIssueService = openIssueService;
        _inspectionService = inspectionService;
        _timeZoneService = timeZoneService;
    }

    /// <summary>
    /// Runs on every appearance, so a repair reviewed on ReviewAssetRepairPage shows its new status.
    /// The list itself is taken once: the approval-required issues of the asset, from the service or,
    /// when it holds none, from the local store.
    /// </summary>
    public override async Task OnActivatedAsync(CancellationToken cancellationToken)
    {
        IsBusy = true;
        try
        {
            if (_openIssues is null)
            {
                // When the service holds no current asset, it is loaded first, so the lines below
                // have an asset to read.
                if (_inspectionService.CurrentInspectionAsset is null)
                {
                    _inspectionService.LoadCurrentInspectionAsset();
                }

                var asset = _inspectionService.CurrentInspectionAsset;
                SelectedAsset = asset.ToImageListItem();
                DescriptionText = _languageService.Translate("Approve or decline each repair before the inspection");

                // Only AssetType.Vehicle reads the vehicle list. Trailer and Unknown both use the
                // trailer list.
                var approvalRequired = _inspectionService.CurrentInspectionAssetType == AssetType.Vehicle
                    ? _openIssueService.VehicleOpenIssuesApprovalRequired
                    : _openIssueService.TrailerOpenIssuesApprovalRequired;
                // The service list can hold issues of other assets, so only this asset's issues
                // are kept.
                _openIssues = approvalRequired.Where(x => x.AssetId == asset.AssetId).ToList();
                if (_openIssues.Count == 0)
                {
                    // The fallback to the local store runs only when the in-memory list held
                    // nothing for this asset. A null result counts as empty, and null entries are
                    // skipped by the ?. check, so only ApprovalRequired issues remain.
                    _openIssues = (await _openIssueService.GetOpenIssuesFromDatabaseAsync(asset.AssetId) ?? new())
                        .Where(x => x?.Status == OpenIssueStatus.ApprovalRequired).ToList();
                }
            }

            // The rows are built anew from _openIssues together with the service's
            // CurrentOpenIssuesList, and each row is tied to OpenIssueTappedCommand.
            OpenIssueListItems = new ObservableCollection<RoundedListItemModel>(_openIssues.ToRoundedListItemModelCollection(
                _openIssueService.CurrentOpenIssuesList, OpenIssueTappedCommand, _languageService, _timeZoneService));
            // All() is true on an empty sequence, so an asset with no repairs to review lets the
            // driver proceed at once. With three rows, one still at ActionStatusType.None keeps
            // CanProceed false.
            CanProceed = OpenIssueListItems.All(x => x.ActionStatus != ActionStatusType.None);
        }
        catch (Exception ex)
        {
            // A failure is logged and not rethrown, and the rows keep whatever was set before it.
            // IsBusy is still cleared in finally.
            _logger.LogError(ex, "Error loading the repairs to review");
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task OpenIssueTapped(RoundedListItemModel item)
    {
        // The row is matched to its issue by id. A null item, or an id not in the list, finds
        // nothing and no navigation happens.
        var openIssue = _openIssues?.FirstOrDefault(x => x.OpenIssueId == item?.Id);
        if (openIssue is not null)
        {
            // The review page receives the issue under the query key "OpenIssue".
            await _navigationService.GoToAsync("ReviewAssetRepairPage", new Dictionary<string, object> { { "OpenIssue", openIssue } });
        }
    }

    [RelayCommand]
    private Task BackButton() => _navigationService.PopAsync();

    [RelayCommand]
    private Task ProceedToInspection() => _navigationService.GoToAsync("InspectionTypePage");
}
