/*
 * Shows the templates available for the asset of the inspection being started and, when one is
 * chosen, sets up the inspection and opens the checklist. For an external inspection only the
 * requested template is offered. Otherwise GetTemplates delivers results through a data callback
 * and then signals completion, and the completion step falls back to organisation defaults and
 * then system templates when nothing was shown. Every callback is marshalled to the main thread.
 * _templates holds the list behind the shown items so that a selection can be resolved by id, and
 * the last-updated label comes from the templates sync time in local storage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MvvmHelpers;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels;

/// <summary>
/// The templates the asset of the inspection being started can be inspected with; choosing one
/// starts (or carries on) the inspection with it and opens the checklist.
/// </summary>
public partial class InspectionTypeViewModel : ViewModelBase
{
    private readonly ILogger<InspectionTypeViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly ILanguageService _languageService;
    private readonly ITemplateService _templateService;
    private readonly IInspectionService _inspectionService;
    private readonly IStepLibraryService _stepLibraryService;
    private readonly IMainThreadService _mainThreadService;
    private readonly IPreferences _preferences;

    /// <summary>
    /// Backs InspectionTypeList; ShowTemplates replaces it and InspectionTypeSelected looks up the
    /// chosen id in it.
    /// </summary>
    private List<TemplateModel> _templates = new();
    private AssetModel _asset;
    private AssetType _assetType;

    [ObservableProperty] private ObservableRangeCollection<ActionListItemModel> _inspectionTypeList = new();
    [ObservableProperty] private string _lastUpdated;

    public InspectionTypeViewModel(ILogger<InspectionTypeViewModel> logger, INavigationService navigationService, ILanguageService languageService,
        ITemplateService templateService, IInspectionService inspectionService, IStepLibraryService stepLibraryService,
        IMainThreadService mainThreadService, IPreferences preferences)
    {
        _logger = logger;
        _navigationService = navigationService;
        _languageService = languageService;
        _templateService = templateService;
        _inspectionService = inspectionService;
        _stepLibraryService = stepLibraryService;
        _mainThreadService = mainThreadService;
        _preferences = preferences;
    }

    /// <summary>
    /// An external (ELD) inspection offers only the requested template; otherwise the asset's
    /// templates come from the store and then the server, falling back to the organisation's
    /// default templates for the asset type and then the system templates.
    /// </summary>
    public override async Task InitializeAsync()
    {
        IsBusy = true;
        try
        {
            // Restores the asset when the service has none set.
            if (_inspectionService.CurrentInspectionAsset is null)
            {
                _inspectionService.LoadCurrentInspectionAsset();
            }

            // Kept in fields; selection later uses these values rather than reading the service
            // again.
            _asset = _inspectionService.CurrentInspectionAsset;
            _assetType = _inspectionService.CurrentInspectionAssetType;
            UpdateLastUpdated();

            // IsBusy is cleared here directly because this path never reaches OnTemplatesLoaded.
            if (_inspectionService.GetExternalInspection())
            {
                var requested = await _templateService.GetRequestedInspectionTemplateForAssetAsync(_asset, _assetType);
                // A null requested template is shown as an empty list.
                ShowTemplates(requested is null ? new() : new() { requested });
                IsBusy = false;
                return;
            }

            // IsBusy stays on until the completion callback runs OnTemplatesLoaded; if this call
            // throws, the catch clears it, because no callback will run.
            _templateService.GetTemplates(_asset.AssetId,
                data => _mainThreadService.InvokeOnMainThread(() => ShowTemplates(data)),
                () => _mainThreadService.InvokeOnMainThread(async () => await OnTemplatesLoaded()));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading the inspection types");
            IsBusy = false;
        }
    }

    private async Task OnTemplatesLoaded()
    {
        try
        {
            // The fallback applies only when no callback supplied any templates.
            if (_templates.Count == 0)
            {
                // Trailers keep templates marked IsDefaultTrailer and other asset types those
                // marked IsDefaultVehicle; e.g. a vehicle whose organisation has three defaults,
                // one of them IsDefaultVehicle, shows only that one.
                var defaults = (await _templateService.GetAssetDefaultTemplatesByOrgIdAsync(_asset.OrganisationId))
                    .Where(x => _assetType == AssetType.Trailer ? x.IsDefaultTrailer : x.IsDefaultVehicle).ToList();
                // An empty default set falls through to the system templates.
                ShowTemplates(defaults.Count > 0 ? defaults : await _templateService.GetSystemTemplatesAsync());
            }

            // Read again after loading so the label shows any sync time stored meanwhile.
            UpdateLastUpdated();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading the default inspection types");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// An empty answer never replaces templates already shown (the store answers before the server).
    /// </summary>
    private void ShowTemplates(List<TemplateModel> templates)
    {
        // Null is ignored; an empty list is shown only while nothing is displayed yet.
        if (templates is null || (templates.Count == 0 && _templates.Count > 0))
        {
            return;
        }

        // Null entries are removed before the list items are built.
        _templates = templates.Where(x => x is not null).ToList();
        InspectionTypeList = new ObservableRangeCollection<ActionListItemModel>(
            _templates.ToActionModelCollection(_asset.AssetId, InspectionTypeSelectedCommand, _languageService));
    }

    private void UpdateLastUpdated()
    {
        var lastSynced = (_preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced)) ?? new DataLastSynced()).GetLastSynced(DataCategory.Templates);
        // DateTime.MinValue means no templates sync is recorded and gives an empty label.
        LastUpdated = lastSynced == DateTime.MinValue ? string.Empty : lastSynced.ConvertToTimezone().FormatShortDateWithTimezone();
    }

    /// <summary>
    /// A saved inspection of another template or asset is dropped; one of the same template and
    /// asset is carried on.
    /// </summary>
    [RelayCommand]
    private async Task InspectionTypeSelected(ActionListItemModel item)
    {
        // A null item, or an id matching no loaded template, ends the command.
        var template = _templates.FirstOrDefault(x => x.TemplateId == item?.Id);
        if (template is null)
        {
            return;
        }

        // Compared with the inspection saved in local storage, not with the service's in-memory
        // one.
        var saved = _preferences.TryGetLocalStorage<InspectionResultModel>("CurrentInspection");
        if (saved is not null && (saved.TemplateId != template.TemplateId || saved.AssetId != _asset.AssetId))
        {
            // After clearing, the asset and type captured at start-up are set on the service again
            // before the template is applied.
            _inspectionService.ClearCurrentInspection();
            _inspectionService.CurrentInspectionAsset = _asset;
            _inspectionService.CurrentInspectionAssetType = _assetType;
        }

        _logger.LogInformation("Inspection type selected {template}", template.Description);
        // The whole loaded list is handed to the template service, not just the chosen template.
        _templateService.CurrentInspectionTemplates = _templates;
        _inspectionService.SetCurrentInspectionForSelectedTemplate(template);
        // Step definitions for the chosen template are requested before the checklist page opens.
        _stepLibraryService.GetStepLibraryForSelectedTemplate(template);
        await _navigationService.GoToAsync("InspectionPage");
    }

    [RelayCommand]
    private Task BackButton() => _navigationService.PopAsync();
}
