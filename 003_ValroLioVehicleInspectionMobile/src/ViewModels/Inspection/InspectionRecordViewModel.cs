/*
 * Shows one saved inspection record. Navigation query parameters supply an inspection id and an
 * asset id, and InitializeAsync loads the stored result. It then loads the asset to set the header
 * and the asset card, and fills summary rows and collapsible per-section step lists from the
 * result. If the stored result has no steps, the inspection service is asked for the inspection,
 * and a callback fills the view once steps arrive. Tapping a step opens its detail page with the
 * matching step result. ApplyQueryAttributes must run before InitializeAsync, because both ids are
 * parsed there.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Labels.Models;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

public partial class InspectionRecordViewModel : InspectionBaseViewModel, IQueryAttributable
{
    private readonly ILogger<InspectionRecordViewModel> _logger;
    private readonly IUserAccountInfo _userAccountInfo;

    /// <summary>
    /// Set from the "InspectionId" query value and parsed with long.Parse in InitializeAsync, so a
    /// missing or non-numeric id throws there and is caught.
    /// </summary>
    private string _internalInspectionId;
    /// <summary>
    /// Set from the "AssetId" query value and parsed in GetSelectedVehicleAndInspectionType; a
    /// parse failure propagates to InitializeAsync's catch.
    /// </summary>
    private string _assetId;
    /// <summary>
    /// Re-entrance guard, so a second tap is ignored while the first tap's navigation is still
    /// running.
    /// </summary>
    private bool _commandIsBusy;
    /// <summary>
    /// The record every summary and checklist method reads; RefreshInspectionHistory replaces it
    /// when a later fetch returns steps.
    /// </summary>
    private InspectionResultModel _inspectionResultHistory;

    [ObservableProperty] private ImageListItemModel? _selectedAsset;
    [ObservableProperty] private StatusBadgeModel? _inspectionRecordStatus;
    [ObservableProperty] private ValueListItemModel? _recordedCompletedDate;
    [ObservableProperty] private ValueListItemModel? _recordedInspector;
    [ObservableProperty] private ValueListItemModel? _recordedReporter;
    [ObservableProperty] private ValueListItemModel? _recordedInspectionDuration;
    [ObservableProperty] private ValueListItemModel? _recordedOdometer;
    [ObservableProperty] private ValueListItemModel? _recordedHubometer;
    [ObservableProperty] private ValueListItemModel? _recordedEngineHours;
    [ObservableProperty] private MvvmHelpers.ObservableRangeCollection<CollapsibleCheckListItemModel> _collapsibleListItemModels;

    public InspectionRecordViewModel(
        ILogger<InspectionRecordViewModel> logger,
        ILanguageService languageService,
        INavigationService navigationService,
        IUserAccountInfo userAccountInfo,
        IAssetSelectionService assetService,
        IInspectionService inspectionService,
        IPreferences preferences)
        : base(assetService, languageService, inspectionService, navigationService, preferences)
    {
        _logger = logger;
        _userAccountInfo = userAccountInfo;
        // Created up front so AddCheckListItem can append sections without null checks.
        CollapsibleListItemModels = new MvvmHelpers.ObservableRangeCollection<CollapsibleCheckListItemModel>();
    }

    public string? UserFirstName => _userAccountInfo.SelectedAccount?.DriverProfile?.FirstName;
    public string? UserLastName => _userAccountInfo.SelectedAccount?.DriverProfile?.LastName;
    public AssetModel? SelectedHistoryRecord { get; set; }

    /// <summary>
    /// The asset header is loaded first, then the record details are filled from the already loaded
    /// result.
    /// </summary>
    public async Task GetInspectionHistoryInfo()
    {
        await GetSelectedVehicleAndInspectionType();
        PopulateInspectionHistoryInfo();
    }

    /// <summary>
    /// Only ids present in the query are overwritten; a value that is not a string becomes null
    /// through the as cast.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("InspectionId"))
        {
            _internalInspectionId = query["InspectionId"] as string;
        }

        if (query.ContainsKey("AssetId"))
        {
            _assetId = query["AssetId"] as string;
        }
    }

    public override async Task InitializeAsync()
    {
        try
        {
            IsBusy = true;
            // On success IsBusy is cleared later in GetStepRecordControls, once the step sections
            // are built; only the catch clears it on failure.
            _inspectionResultHistory = await _inspectionService.GetInspectionResultFromDatabaseByIdAsync(long.Parse(_internalInspectionId));
            await GetInspectionHistoryInfo();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting inspection history");
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task ListItemClicked(HistoryCheckListItemModel model)
    {
        // Drops taps that arrive while a previous tap is still being handled.
        if (_commandIsBusy) return;

        try
        {
            _commandIsBusy = true;
            // The row carries the library id, section and sort order copied from its step in
            // AddStepsToCollapsibleItem, so this lookup finds the step that produced the row; with
            // no match, no navigation happens.
            var selectedStep = _inspectionResultHistory.Steps.FirstOrDefault(x => 
                x.StepLibraryId == model.StepLibraryId &&
                x.InspectionSection == model.InspectionSection &&
                x.SortOrder == model.SortOrder);

            if (selectedStep != null)
            {
                _logger.LogInformation("Step selected {Name}", selectedStep.Name);
                await _navigationService.GoToAsync("StepRecordDetailsPage", new Dictionary<string, object>
                {
                    {"SelectedInspectionStep", selectedStep}
                });
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error showing StepRecordDetails");
        }
        finally
        {
            // Reset in finally so the next tap works even after a failed navigation.
            _commandIsBusy = false;
        }
    }

    private async Task GetStepRecordControls()
    {
        // The call order fixes the on-screen section order: General, Outside, Engine, Inside.
        this.AddCheckListItem(InspectionSection.General);
        this.AddCheckListItem(InspectionSection.Outside);
        this.AddCheckListItem(InspectionSection.Engine);
        this.AddCheckListItem(InspectionSection.Inside);

        // Clears the busy state set in InitializeAsync once the sections are added.
        IsBusy = false;
        await Task.Delay(100);
    }

    private void AddCheckListItem(InspectionSection type)
    {
        var filteredSteps = _inspectionResultHistory.Steps
            .Where(step => step.InspectionSection == type)
            .ToList();
        // A section with no steps adds no header at all.
        if (filteredSteps.Any() is false) return;

        // The header text is the enum name, not a translated string.
        var collapsibleCheckListItem = new CollapsibleCheckListItemModel
        {
            Text = type.ToString()
        };
        AddStepsToCollapsibleItem(filteredSteps, collapsibleCheckListItem);

        CollapsibleListItemModels.Add(collapsibleCheckListItem);
    }

    private void AddStepsToCollapsibleItem(List<StepResultModel> filteredSteps, CollapsibleCheckListItemModel collapsibleCheckListItem)
    {
        foreach (var stepResult in filteredSteps)
        {
            // Each step becomes one row: only the first comment is shown, PhotoCount is 0 when
            // MediaPaths is null, and every row shares the same click command.
            var checkListItem = new HistoryCheckListItemModel
            {
                StepRecordId = stepResult.StepLibraryId, //The stepLibraryId must match. So reusing the StepRecordId field in this model.
                StepLibraryId = stepResult.StepLibraryId,
                SortOrder = stepResult.SortOrder,
                StepResult = stepResult.ResultType,
                Title = stepResult.Name,
                Subtitle = stepResult.Description,
                Comment = stepResult.CommentResults?.FirstOrDefault()?.CommentText,
                TextResponse = stepResult.ResultText,
                PhotoCount = stepResult.MediaPaths?.Count ?? 0,
                InspectionSection = stepResult.InspectionSection,
                CheckListItemClickedCommand = this.ListItemClickedCommand
            };
            collapsibleCheckListItem.ChecklistDisplay.Add(checkListItem);
        }
    }

    private async Task<AssetModel> GetSelectedVehicleAndInspectionType()
    {
        SelectedHistoryRecord = await _inspectionService.GetAssetFromDatabaseAsync(long.Parse(_assetId));
        if (SelectedHistoryRecord != null)
        {
            // For example, Description "Truck 12" with RegistrationNumber "ABC123" gives "Truck 12
            // - ABC123", while an empty registration gives just "Truck 12".
            var headerInfo = string.IsNullOrEmpty(SelectedHistoryRecord.RegistrationNumber)
                ? SelectedHistoryRecord.Description
                : SelectedHistoryRecord.Description + " - " + SelectedHistoryRecord.RegistrationNumber;

            HeaderText = headerInfo;
            SelectedAsset = VehicleConverter.ToImageListItem(SelectedHistoryRecord);
        }

        return SelectedHistoryRecord;
    }

    private void PopulateInspectionHistoryInfo()
    {
        // With no loaded record, nothing is populated.
        if (_inspectionResultHistory == null)
        {
            return;
        }

        if (_inspectionResultHistory.Steps.Count > 0)
        {
            PopulateInspectionDetail();
        }
        else
        {
            // When the stored record has no steps, the inspection is requested by its
            // InspectionId, and the view fills only through the callback.
            _inspectionService.GetInspection(_inspectionResultHistory.InspectionId, RefreshInspectionHistory);
        }
    }

    private void RefreshInspectionHistory(InspectionResultModel inspection)
    {
        // The null-conditional chain makes a null inspection or null step list compare false, so
        // the current record is kept.
        if (inspection?.Steps?.Count > 0)
        {
            _inspectionResultHistory = inspection;
            PopulateInspectionDetail();
        }
    }

    /// <summary>
    /// Being async void, callers continue without waiting for the step sections to be built.
    /// </summary>
    private async void PopulateInspectionDetail()
    {
        DescriptionText = _languageService.Translate(_inspectionResultHistory.TemplateDescription);
        InspectionRecordStatus = _inspectionService.GenerateInspectionStatusBadge(_inspectionResultHistory.InspectionStatus);
        UpdateRecordedDates();
        UpdateInspectorDetails();

        UpdateReporterDetails();

        UpdateInspectionDuration();

        UpdateOdometerDetails();
        UpdateHubometerDetails();
        UpdateEngineHoursDetails();

        await Task.Delay(100);

        await GetStepRecordControls();
    }

    private void UpdateRecordedDates()
    {
        // The completion time is converted to a time zone, then formatted as a two-digit day,
        // abbreviated month, four-digit year and 24-hour time.
        RecordedCompletedDate = new ValueListItemModel
        {
            Title = _languageService.Translate("Completed on"),
            Value = _inspectionResultHistory.DateTimeCompleted
                .ConvertToTimezone()
                .FormatShortDateWithTimezone("dd MMM yyyy, HH:mm")
        };
    }

    private void UpdateInspectorDetails()
    {
        // The inspector row appears only when the selected account's driver id equals the record's
        // DriverId, and it shows the current user's name; otherwise the row is set to null.
        bool isInspector = _userAccountInfo.SelectedAccount?.DriverProfile?.DriverId == _inspectionResultHistory.DriverId;
        RecordedInspector = isInspector ? new ValueListItemModel
        {
            Title = _languageService.Translate("Inspected by"),
            Value = $"{UserFirstName} {UserLastName}"
        } : null;
    }

    private void UpdateReporterDetails()
    {
        // The reporter row is set only when ReportedTo has text and the status is neither Pass nor
        // PassMinor; otherwise the property keeps its previous value.
        if (!string.IsNullOrWhiteSpace(_inspectionResultHistory.ReportedTo) &&
            _inspectionResultHistory.InspectionStatus is not (InspectionStatus.Pass or InspectionStatus.PassMinor))
        {
            RecordedReporter = new ValueListItemModel
            {
                Title = _languageService.Translate("Reported to"),
                Value = _inspectionResultHistory.ReportedTo,
            };
        }
    }

    private void UpdateInspectionDuration()
    {
        // For example, created at 10:00:00 and completed at 10:12:30 gives 750 seconds for the
        // formatter; a zero or negative span sets no row.
        var duration = _inspectionResultHistory.DateTimeCompleted - _inspectionResultHistory.DateTimeCreated;
        if (duration > TimeSpan.Zero)
        {
            RecordedInspectionDuration = new ValueListItemModel
            {
                Title = _languageService.Translate("Duration"),
                Value = duration.TotalSeconds.ToUserDurationWithUnits()
            };
        }
    }

    private void UpdateOdometerDetails()
    {
        // A reading of zero or less counts as not recorded; the value is cast to decimal for the
        // unit formatter.
        if (_inspectionResultHistory.OdoReadingKm > 0)
        {
            RecordedOdometer = new ValueListItemModel
            {
                Title = _languageService.Translate("Odometer"),
                Value = ((decimal)_inspectionResultHistory.OdoReadingKm).ToUserOdometerWithUnits()
            };
        }
    }

    private void UpdateHubometerDetails()
    {
        // Uses the same rule and formatter as the odometer row, with its own title.
        if (_inspectionResultHistory.HuboReadingKm > 0)
        {
            RecordedHubometer = new ValueListItemModel
            {
                Title = _languageService.Translate("Hubodometer"),
                Value = ((decimal)_inspectionResultHistory.HuboReadingKm).ToUserOdometerWithUnits()
            };
        }
    }

    private void UpdateEngineHoursDetails()
    {
        // Engine hours are shown as the raw number with an " h" suffix, so 1520 becomes "1520 h".
        if (_inspectionResultHistory.EngineHoursReading > 0)
        {
            RecordedEngineHours = new ValueListItemModel
            {
                Title = _languageService.Translate("Running hours"),
                Value = $"{_inspectionResultHistory.EngineHoursReading} h"
            };
        }
    }
}
