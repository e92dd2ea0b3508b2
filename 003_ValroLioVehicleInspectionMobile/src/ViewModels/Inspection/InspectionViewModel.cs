using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MvvmHelpers;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

/// <summary>
/// The checklist of the current inspection: one tab per section of the template, each step passed,
/// failed or answered. Every change is written back into CurrentInspection and saved, so an
/// interrupted inspection resumes with its answers.
/// </summary>
public partial class InspectionViewModel : InspectionBaseViewModel
{
    private static readonly InspectionSection[] SectionOrder = { InspectionSection.General, InspectionSection.Outside, InspectionSection.Engine, InspectionSection.Inside };

    private readonly ILogger<InspectionViewModel> _logger;
    private readonly IStepLibraryService _stepLibraryService;
    private readonly IUserAccountInfo _userAccountInfo;
    private readonly IMainThreadService _mainThreadService;
    private readonly IMaintenanceSettingsService _maintenanceSettingsService;

    private List<StepLibraryModel> _stepLibrary = new();
    private List<CheckListItemModel> _checklist = new();

    [ObservableProperty] private ObservableRangeCollection<TabListItemModel> _tabSectionList = new();
    [ObservableProperty] private int _selectedTabIndex;
    [ObservableProperty] private bool _enableNextButton;
    [ObservableProperty] private string _nextButtonText = "Next";

    public InspectionViewModel(ILogger<InspectionViewModel> logger, IAssetSelectionService assetSelectionService, ILanguageService languageService,
        IInspectionService inspectionService, INavigationService navigationService, IPreferences preferences,
        IStepLibraryService stepLibraryService, IUserAccountInfo userAccountInfo, IMainThreadService mainThreadService, IMaintenanceSettingsService maintenanceSettingsService)
        : base(assetSelectionService, languageService, inspectionService, navigationService, preferences)
    {
        _logger = logger;
        _stepLibraryService = stepLibraryService;
        _userAccountInfo = userAccountInfo;
        _mainThreadService = mainThreadService;
        _maintenanceSettingsService = maintenanceSettingsService;
        // Sent when the step editor closes: its edits are counted and saved.
        WeakReferenceMessenger.Default.Register<InspectionViewModel, EvaluateChecklistStateMessage>(this, (r, _) => r.EvaluateChecklist());
    }

    /// <summary>
    /// Step definitions come from the store; when some are missing there, they are fetched and the
    /// checklist is rebuilt when they arrive.
    /// </summary>
    public override async Task InitializeAsync()
    {
        IsBusy = true;
        try
        {
            await base.InitializeAsync();
            if (_inspectionService.CurrentInspectionAsset is null)
            {
                _inspectionService.LoadCurrentInspectionAsset();
            }

            var asset = _inspectionService.CurrentInspectionAsset;
            var template = _inspectionService.CurrentInspectionType;
            HeaderText = string.IsNullOrEmpty(asset?.RegistrationNumber) ? asset?.Description : $"{asset.Description} - {asset.RegistrationNumber}";
            DescriptionText = _languageService.Translate(template?.Description ?? string.Empty);

            var ids = template?.Steps?.Select(x => x.StepLibraryId).Distinct().ToList() ?? new();
            var library = await _stepLibraryService.GetStepLibrariesAsync(ids);
            BuildChecklist(library);
            if (library.Count(x => x is not null) < ids.Count)
            {
                _stepLibraryService.GetStepLibrary(ids, data => _mainThreadService.InvokeOnMainThread(() => BuildChecklist(data)));
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading the inspection checklist");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// One row per template step, in section then sort order, each restored from the step saved
    /// for it in CurrentInspection.
    /// </summary>
    private void BuildChecklist(List<StepLibraryModel> library)
    {
        library = library?.Where(x => x is not null).ToList() ?? new();
        var template = _inspectionService.CurrentInspectionType;
        if (template?.Steps is null || library.Count <= _stepLibrary.Count)
        {
            return;
        }

        SyncSteps();
        _stepLibrary = library;
        var saved = _inspectionService.CurrentInspection?.Steps ?? new();
        _checklist = new();
        foreach (var step in template.Steps.OrderBy(x => Array.IndexOf(SectionOrder, x.StepLibraryType)).ThenBy(x => x.SortOrder))
        {
            var definition = library.FirstOrDefault(x => x.StepLibraryId == step.StepLibraryId);
            if (definition is null)
            {
                continue;
            }

            var result = saved.FirstOrDefault(x => x.StepLibraryId == step.StepLibraryId && x.InspectionSection == step.StepLibraryType);
            var item = new CheckListItemModel(definition, SelectStepCommand, PassCommand, FailCommand, SelectStepCommand) { InspectionSection = step.StepLibraryType };
            item.Status = result?.ResultType.ToCheckStatus() ?? CheckStatus.NotActioned;
            item.TextResponse = result?.ResultText;
            item.Comment = result?.CommentResults?.FirstOrDefault()?.CommentText;
            var paths = result?.MediaPaths ?? new();
            for (var i = 0; i < paths.Count; i++)
            {
                item.AddImage(new ImageCollectionModel { ImagePath = paths[i], ImageName = result.ImageFilenames?.ElementAtOrDefault(i) ?? Path.GetFileName(paths[i]) });
            }

            _checklist.Add(item);
        }

        var tabs = _checklist.GroupBy(x => x.InspectionSection).Select(group =>
        {
            var tab = new TabListItemModel { SectionHeaderText = _languageService.Translate(group.Key.ToString()), StepLibraryType = group.Key };
            tab.ChecklistDisplay.AddRange(group);
            group.Last().IsLastItem = true;
            return tab;
        });
        TabSectionList = new ObservableRangeCollection<TabListItemModel>(tabs);
        SelectedTabIndex = Math.Clamp(SelectedTabIndex, 0, Math.Max(TabSectionList.Count - 1, 0));
        EvaluateChecklist();
    }

    /// <summary>
    /// Each tab's badge counts its steps still missing an answer, comment or photo.
    /// </summary>
    private void EvaluateChecklist()
    {
        foreach (var tab in TabSectionList)
        {
            tab.BadgeNumber = tab.ChecklistDisplay.Count(x => !x.IsValid);
        }

        EnableNextButton = _checklist.Count > 0;
        OnSelectedTabIndexChanged(SelectedTabIndex);
        SyncSteps();
    }

    /// <summary>
    /// Writes the rows into CurrentInspection (steps, template, asset, driver) and saves it.
    /// </summary>
    private void SyncSteps()
    {
        if (_checklist.Count == 0 || _inspectionService.CurrentInspection is null)
        {
            return;
        }

        _checklist.ToInspectionResultModel(_inspectionService.CurrentInspectionType, _inspectionService.CurrentInspectionAsset?.AssetId ?? 0,
            _stepLibrary, _userAccountInfo.SelectedAccount?.DriverProfile?.DriverId ?? 0, _inspectionService.CurrentInspection);
        SaveCurrentInspection();
    }

    partial void OnSelectedTabIndexChanged(int value)
    {
        NextButtonText = value >= TabSectionList.Count - 1 ? "Complete" : "Next";
    }

    [RelayCommand]
    private void TabSelectionChanged(int? index)
    {
        if (index is int i && i >= 0)
        {
            SelectedTabIndex = i;
        }
    }

    [RelayCommand]
    private void Pass(CheckListItemModel item) => SetStatus(item, CheckStatus.Passed);

    /// <summary>
    /// A failed step that now needs a comment or photo opens in the step editor.
    /// </summary>
    [RelayCommand]
    private async Task Fail(CheckListItemModel item)
    {
        SetStatus(item, CheckStatus.Failed);
        if (item is not null && (item.ShowCommentRequired || item.ShowPhotoRequired))
        {
            await SelectStep(item);
        }
    }

    private void SetStatus(CheckListItemModel item, CheckStatus status)
    {
        if (item is null)
        {
            return;
        }

        item.Status = status;
        item.StepUpdated = DateTime.UtcNow;
        EvaluateChecklist();
    }

    [RelayCommand]
    private async Task SelectStep(CheckListItemModel item)
    {
        if (item is not null)
        {
            await _navigationService.GoToAsync("InspectionStepSelectPage", new Dictionary<string, object> { { "SelectedStep", item } });
        }
    }

    /// <summary>
    /// Checks the steps of the shown tab (all steps on the last tab) and moves to the next tab; from
    /// the last tab it goes to the readings page when the template asks for readings, else to the
    /// summary. An incomplete step shows its banner and its tab. Where the organisation requires a
    /// signature, the driver signs first (the signature page returns here).
    /// </summary>
    [RelayCommand]
    private async Task Next()
    {
        var isLastTab = SelectedTabIndex >= TabSectionList.Count - 1;
        var items = isLastTab ? _checklist : TabSectionList[SelectedTabIndex].ChecklistDisplay.ToList();
        items.ForEach(x => x.ShouldBeValidated = true);
        EvaluateChecklist();

        var invalid = items.FirstOrDefault(x => !x.IsValid);
        if (invalid is not null)
        {
            SelectedTabIndex = TabSectionList.IndexOf(TabSectionList.First(x => x.ChecklistDisplay.Contains(invalid)));
            return;
        }

        if (!isLastTab)
        {
            SelectedTabIndex++;
            return;
        }

        if (_maintenanceSettingsService.GetMaintenanceSettings(_inspectionService.CurrentInspection.OrganisationId).RequireSignature
            && string.IsNullOrEmpty(_inspectionService.CurrentInspection.SignaturePath))
        {
            await _navigationService.GoToAsync("SignaturePage");
            return;
        }

        var route = _inspectionService.IncludeCompleteInspectionRoute ? "CompleteInspectionPage" : "SummaryInspectionPage";
        _preferences.SetLocalStorage("CurrentInspectionPageRoute", route);
        await _navigationService.GoToAsync(route);
    }
}
