/*
 * Drives the home tab. It shows the selected vehicle and trailers, the vehicle's last inspection
 * and any repairs awaiting approval. InitializeAsync routes the selection service's change events
 * and several messenger messages to LoadSelectedAssets. LoadSelectedAssets reads the stored
 * selection, publishes cards and button text on the main thread, then requests the last inspection
 * and open issues through callbacks. Those callbacks keep only answers for the vehicle still held
 * in _vehicle. StartVehicleCheck and StartTrailerCheck both go through StartCheck. StartCheck
 * offers to resume an unsubmitted inspection, clears any stale one, sets the current inspection
 * asset and navigates to either the repair review or the inspection types.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MvvmHelpers.Commands;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels;

/// <summary>
/// The home tab: the selected vehicle (with its last inspection and the repairs awaiting approval)
/// and the selected trailers; each one's check starts here (repair review first when repairs wait).
/// </summary>
public partial class DashboardViewModel : BaseViewModel
{
    /// <summary>
    /// Once 12 trailer cards are shown, the add-trailer section is hidden.
    /// </summary>
    private const int MaxTrailers = 12;

    private readonly ILogger<DashboardViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly ILanguageService _languageService;
    private readonly IAssetSelectionService _assetSelectionService;
    private readonly IAssetService _assetService;
    private readonly IInspectionService _inspectionService;
    private readonly IOpenIssueService _openIssueService;
    private readonly IMaintenanceSettingsService _maintenanceSettingsService;
    private readonly IUserAccountInfo _userAccountInfo;
    private readonly IPopupService _popupService;
    private readonly IPreferences _preferences;
    private readonly IMainThreadService _mainThread;

    /// <summary>
    /// Written on the main thread by LoadSelectedAssets, compared by the async callbacks, and read
    /// first by StartVehicleCheck.
    /// </summary>
    private VehicleModel _vehicle;

    [ObservableProperty] private ImageListItemModel _selectedAsset;
    /// <summary>
    /// Null unless the vehicle has at least one issue awaiting approval.
    /// </summary>
    [ObservableProperty] private BadgeListItemModel _selectedAssetRepair;
    [ObservableProperty] private StatusListItemModel _selectedAssetStatus;
    [ObservableProperty] private bool _isVehicleCheckButtonVisible;
    [ObservableProperty] private string _vehicleCheckButtonText;
    [ObservableProperty] private ObservableCollection<TrailerCardWithRemoveModel> _selectedTrailers = new();
    [ObservableProperty] private bool _showAddTrailerSection;
    [ObservableProperty] private bool _isRefreshing;

    public DashboardViewModel(ILogger<DashboardViewModel> logger, INavigationService navigationService, ILanguageService languageService,
        IAssetSelectionService assetSelectionService, IAssetService assetService, IInspectionService inspectionService,
        IOpenIssueService openIssueService, IMaintenanceSettingsService maintenanceSettingsService, IUserAccountInfo userAccountInfo,
        IPopupService popupService, IPreferences preferences, IMainThreadService mainThreadService)
    {
        _logger = logger;
        _navigationService = navigationService;
        _languageService = languageService;
        _assetSelectionService = assetSelectionService;
        _assetService = assetService;
        _inspectionService = inspectionService;
        _openIssueService = openIssueService;
        _maintenanceSettingsService = maintenanceSettingsService;
        _userAccountInfo = userAccountInfo;
        _popupService = popupService;
        _preferences = preferences;
        _mainThread = mainThreadService;

        // The asset cards take MvvmHelpers commands.
        SelectAssetCommand = new AsyncCommand(() => _navigationService.GoToAsync("AssetSelectPage"));
        SelectTrailerCommand = new AsyncCommand(() => _navigationService.GoToAsync("TrailerSelectPage"));
        // Initial label, replaced once LoadSelectedAssets knows whether a check can be continued.
        VehicleCheckButtonText = _languageService.Translate("Vehicle check");
    }

    public AsyncCommand SelectAssetCommand { get; }

    public AsyncCommand SelectTrailerCommand { get; }

    /// <summary>
    /// Falls back to 0 when no account or driver is available.
    /// </summary>
    long OrgId => _userAccountInfo.SelectedAccount?.Drivers?.FirstOrDefault()?.OrganisationGroupId ?? 0;

    /// <summary>
    /// One dashboard lives at a time: its handlers replace any earlier ones on the selection service.
    /// </summary>
    public override async Task InitializeAsync()
    {
        // Clearing first stops a repeat InitializeAsync from stacking handlers. The handlers do
        // not await the reload task.
        _assetSelectionService.ClearSubscriptions();
        _assetSelectionService.SelectedVehicleChanged += (_, _) => LoadSelectedAssets();
        _assetSelectionService.SelectedTrailersChanged += (_, _) => LoadSelectedAssets();

        // Register throws for a recipient already registered to the same message type, so earlier
        // registrations are removed before registering again.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<RefreshSelectedAssetsMessage>(this, (r, m) => _ = LoadSelectedAssets());
        WeakReferenceMessenger.Default.Register<ResetCurrentInspectionMessage>(this, (r, m) => _ = LoadSelectedAssets());
        WeakReferenceMessenger.Default.Register<ClearCurrentOrgDataSelectedMessage>(this, (r, m) => _ = LoadSelectedAssets());
        // The start-up downloads run unawaited: the selection is read again once they are stored.
        WeakReferenceMessenger.Default.Register<VehicleRefreshCompleteMessage>(this, (r, m) => _ = LoadSelectedAssets());

        await LoadSelectedAssets();
    }

    /// <summary>
    /// Shows the stored selection, then asks for the vehicle's last inspection and open issues;
    /// answers for a vehicle no longer selected are dropped.
    /// </summary>
    private async Task LoadSelectedAssets()
    {
        try
        {
            var vehicle = await _assetSelectionService.GetSelectedVehicleAsync();
            // A null trailer selection is treated as none.
            var trailers = await _assetSelectionService.GetSelectedTrailersAsync() ?? new();
            // Tapping a card starts that trailer's check; its remove action is enabled only while
            // not busy.
            var cards = trailers.ToAssetCardWithRemoveModelCollection(StartTrailerCheck, RemoveAssetCommand, () => !IsBusy);
            // Worked out before the switch to the main thread because it reads stored preferences.
            var resumable = vehicle is not null && IsUnsubmittedInspectionOf(vehicle, AssetType.Vehicle);

            _mainThread.InvokeOnMainThread(() =>
            {
                _vehicle = vehicle;
                SelectedAsset = vehicle?.ToImageListItem();
                // Cleared so the previous vehicle's status and repairs do not stay on screen while
                // the new answers are fetched.
                SelectedAssetStatus = null;
                SelectedAssetRepair = null;
                IsVehicleCheckButtonVisible = vehicle is not null;
                VehicleCheckButtonText = _languageService.Translate(resumable ? "Continue check" : "Vehicle check");
                SelectedTrailers = new ObservableCollection<TrailerCardWithRemoveModel>(cards);
                // With 0 cards the section is hidden, with 3 it is shown, and with 12 it is hidden
                // again.
                ShowAddTrailerSection = cards.Count > 0 && cards.Count < MaxTrailers;
            });

            if (vehicle is null)
            {
                return;
            }

            // Captured so each callback can compare against the vehicle it asked about.
            var assetId = vehicle.AssetId;
            _inspectionService.GetLatestInspection(assetId, latest => _mainThread.InvokeOnMainThread(() =>
            {
                // If vehicle B was selected before A's answer arrived, A's answer is dropped.
                if (_vehicle?.AssetId == assetId)
                {
                    SelectedAssetStatus = ToStatus(latest);
                }
            }));
            _openIssueService.GetOpenIssues(assetId, issues => _mainThread.InvokeOnMainThread(() =>
            {
                if (_vehicle?.AssetId == assetId)
                {
                    SelectedAssetRepair = ToRepairs(issues);
                }
            }));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading the selected assets");
        }
    }

    private StatusListItemModel ToStatus(InspectionResultModel latest)
    {
        // No inspection, or no badge for its status, gives a null status card.
        var badge = latest is null ? null : _inspectionService.GenerateInspectionStatusBadge(latest.InspectionStatus);
        return badge is null ? null : new StatusListItemModel
        {
            Title = _languageService.Translate("Last inspection"),
            Subtitle = latest.TemplateDescription,
            Note = latest.DateTimeCompleted.ConvertToTimezone().FormatShortDateWithTimezone(),
            StatusText = badge.StatusText,
            StatusType = badge.StatusBadgeType
        };
    }

    private BadgeListItemModel ToRepairs(List<OpenIssueModel> issues)
    {
        // Counts only ApprovalRequired issues and skips nulls. For three issues with two awaiting
        // approval, the badge shows 2.
        var count = issues?.Count(x => x?.Status == OpenIssueStatus.ApprovalRequired) ?? 0;
        return count == 0 ? null : new BadgeListItemModel
        {
            Title = _languageService.Translate("Repairs"),
            Subtitle = _languageService.Translate("Review the repairs before the next check"),
            BadgeNumber = count,
            BadgeColour = ValroLio.Mobile.Core.Styles.Colors.Warning,
            TappedCommand = StartVehicleCheckCommand
        };
    }

    /// <summary>
    /// Whether the inspection saved in progress (less than 24 hours old) is of this asset.
    /// </summary>
    private bool IsUnsubmittedInspectionOf(AssetModel asset, AssetType assetType)
    {
        var start = _preferences.TryGetLocalStorage<DateTime>("CurrentInspectionStart");
        // A missing start time, or one 24 hours or more in the past, makes the saved inspection
        // not resumable. At 23.5 hours it still counts.
        if (start == default || (DateTime.UtcNow - start).TotalHours >= 24.0)
        {
            return false;
        }

        var saved = _preferences.TryGetLocalStorage<AssetModel>("CurrentInspectionAsset");
        // Both the asset id and the asset type must match, so a vehicle and a trailer sharing an
        // id are not confused.
        return saved?.AssetId == asset.AssetId && _preferences.TryGetLocalStorage<AssetType>("CurrentInspectionAssetType") == assetType;
    }

    [RelayCommand]
    private async Task StartVehicleCheck()
    {
        // Falls back to the stored selection when no vehicle has been loaded yet.
        await StartCheck(_vehicle ?? await _assetSelectionService.GetSelectedVehicleAsync(), AssetType.Vehicle);
    }

    private async Task StartTrailerCheck(TrailerCardWithRemoveModel card)
    {
        if (card is not null)
        {
            // If the trailer lookup returns null, StartCheck does nothing.
            await StartCheck(await _assetService.Trailers.GetTrailerByAssetId(card.AssetId), AssetType.Trailer);
        }
    }

    /// <summary>
    /// An unsubmitted inspection of this asset may be completed (its page reopens) or discarded;
    /// any other one is dropped. Then the repair review opens when the organisation wants repairs
    /// approved and some wait, else the inspection types.
    /// </summary>
    private async Task StartCheck(AssetModel asset, AssetType assetType)
    {
        // The IsBusy guard stops a second tap from starting a second check.
        if (asset is null || IsBusy)
        {
            return;
        }

        IsBusy = true;
        try
        {
            if (IsUnsubmittedInspectionOf(asset, assetType))
            {
                var result = await _popupService.Confirmation(
                    _languageService.Translate("You have not submitted your last inspection record for AssetDescription, RegistrationNumber. Do you want to Discard the partial record and continue with a new inspection, or Complete the partial inspection?"),
                    _languageService.Translate("Notice"), _languageService.Translate("Complete"), _languageService.Translate("Discard"), dismissible: true);
                // Only a Yes result reopens the saved inspection; any other result falls through
                // to a new check.
                if (result == ConfirmationResult.Yes)
                {
                    // The saved asset and inspection are loaded before navigating to the stored
                    // page route.
                    _inspectionService.LoadCurrentInspectionAsset();
                    _inspectionService.LoadCurrentInspection();
                    await _inspectionService.NavigateToCurrentInspectionPage(_preferences.TryGetLocalStorage<string>("CurrentInspectionPageRoute"));
                    return;
                }
            }

            // Any leftover inspection, whether discarded, expired or of another asset, is cleared
            // before the new one is set up.
            if (_preferences.ContainsKey("CurrentInspectionStart"))
            {
                _inspectionService.ClearCurrentInspection();
            }

            // Set before navigating, so the next page can read the asset and its type.
            _inspectionService.CurrentInspectionAsset = asset;
            _inspectionService.CurrentInspectionAssetType = assetType;

            var route = "InspectionTypePage";
            if (_maintenanceSettingsService.ShowApprovePreviousRepairs(OrgId))
            {
                // A failed refresh is only logged as a warning; the service's existing lists are
                // then checked.
                try
                {
                    await _openIssueService.RefreshOpenIssuesApprovalRequired(asset.AssetId, assetType == AssetType.Vehicle);
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Repairs awaiting approval could not be refreshed");
                }

                var waiting = assetType == AssetType.Vehicle ? _openIssueService.VehicleOpenIssuesApprovalRequired : _openIssueService.TrailerOpenIssuesApprovalRequired;
                // The repair review is chosen only when a waiting issue belongs to this asset.
                if (waiting?.Any(x => x.AssetId == asset.AssetId) == true)
                {
                    route = "AssetRepairPage";
                }
            }

            _logger.LogInformation("Starting the {type} check of {asset}", assetType, asset.AssetId);
            await _navigationService.GoToAsync(route);
        }
        catch (Exception ex)
        {
            // Errors are logged and the dashboard stays where it is.
            _logger.LogError(ex, "Error starting the check");
        }
        finally
        {
            // The trailer cards' remove predicate reads IsBusy.
            IsBusy = false;
        }
    }

    /// <summary>
    /// Without a card the vehicle is removed (ending any external workflow); with one, that trailer.
    /// </summary>
    [RelayCommand]
    private void RemoveAsset(TrailerCardWithRemoveModel card)
    {
        if (card is null)
        {
            _inspectionService.SetExternalInspection(false);
            // The id 0 stands for no selected vehicle.
            _assetSelectionService.SetSelectedVehicle(0);
        }
        else
        {
            // The stored trailer list is read, reduced and written back through the selection
            // service.
            var trailers = _assetSelectionService.GetSelectedTrailers();
            trailers.Remove(card.AssetId);
            _assetSelectionService.SetSelectedTrailers(trailers);
        }

        // Sent in both branches, so history listeners learn that the selection changed.
        WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false));
    }

    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            await LoadSelectedAssets();
        }
        finally
        {
            // LoadSelectedAssets catches its own errors; this finally only ends the refreshing
            // state.
            IsRefreshing = false;
        }
    }
}
