/*
 * Chooses inspection templates for assets from the local store and keeps the chosen set for the
 * current inspection. GetRequestedInspectionTemplateForAssetAsync maps the asset's requested
 * inspection type and searches the organisation's default vehicle or trailer templates of that
 * type. If none match, it falls back to system post-trip templates whose description mentions
 * "trailer" or "vehicle". CurrentInspectionTemplates is filled after the first successful pick.
 * Once non-empty, later lookups return it without reading the store, until something sets it to
 * null or empty. GetSelectedInspectionTemplate searches only that cached list. GetTemplates is the
 * one member that goes through the request layer instead of the store.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class TemplateService : ITemplateService
{
    private readonly ILogger<TemplateService> _logger;
    private readonly ITemplateRequests _templateRequests;
    private readonly IUserAccountInfo _account;
    private readonly IApplicationStore _store;
    
    public TemplateService(
        ILogger<TemplateService> logger,
        ITemplateRequests templateRequests,
        IUserAccountInfo account,
        IApplicationStore store)
    {
        _logger = logger;
        _templateRequests = templateRequests;
        _account = account;
        _store = store;
    }
    
    /// <summary>
    /// Store the ui model for the current inspection in case we need these templates again.
    /// </summary>
    public List<TemplateModel> CurrentInspectionTemplates { get; set; }

    public void GetTemplates(long assetId, Action<List<TemplateModel>> refresh, Action onCompleted = null)
    {
        // Hands the refresh and onCompleted callbacks to the request layer, using the first
        // driver's organisation group id.
        _templateRequests.GetTemplates(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, assetId, refresh,
            onCompleted);
    }

    public async Task<List<TemplateModel>> GetAssetDefaultTemplatesByOrgIdAsync(long orgId)
    {
        // Keeps both default-trailer and default-vehicle templates for the organisation.
        var result = (await _store.Templates.GetTemplatesByOrgIdAsync(orgId))
            .Where(x => x.IsDefaultTrailer || x.IsDefaultVehicle)
            .ToList()
            .ToUIModelCollection();

        return result;
    }

    public async Task<List<TemplateModel>> GetSystemTemplatesAsync()
    {
        // System templates are read with organisation id 0 and then filtered to those flagged as
        // system templates.
        var result = (await _store.Templates.GetTemplatesByOrgIdAsync(0))
            .Where(x => x.IsSystemTemplate)
            .ToList()
            .ToUIModelCollection();

        return result;
    }
    
    public async Task<TemplateModel> GetRequestedInspectionTemplateForAssetAsync(AssetModel assetModel, AssetType assetType)
    {
        // A missing requested type becomes the enum value 0.
        var requestedInspectionType = (InspectionType)(assetModel.RequestedInspectionType ?? 0);

        // Try get requested inspection template from orgnisation
        var inspectionTemplateModel =
            (await GetTemplatesForAssetAsync(assetModel, assetType)).FirstOrDefault(x =>
                x.TemplateType == requestedInspectionType);
        // The fallback takes the first system post-trip template for the asset type, without
        // matching the requested type.
        inspectionTemplateModel ??= (await GetSystemTemplatesBasedOnAssetType(assetType)).FirstOrDefault();

        if (inspectionTemplateModel != null)
        {
            // The cache is set only when it is null. For example, a null cache becomes a one-item
            // list holding this template, while an existing list is left unchanged.
            CurrentInspectionTemplates ??= [inspectionTemplateModel];
        }

        return inspectionTemplateModel;
    }
    
    public TemplateModel GetSelectedInspectionTemplate(InspectionResultModel inspectionResultModel)
    {
        // Returns null when the cache is null or holds no template with the result's TemplateId.
        var templateModel = CurrentInspectionTemplates?.FirstOrDefault(x => x.TemplateId == inspectionResultModel.TemplateId);
        
        if (templateModel == null)
        {
            return null;
        }
        
        _logger.LogDebug("Selected template {template}", templateModel.Description);
        
        return templateModel;
    }

    private async Task<List<TemplateModel>> GetTemplatesForAssetAsync(AssetModel assetModel, AssetType assetType)
    {
        // A non-empty cache is returned as it is, ignoring both assetModel and assetType.
        if (CurrentInspectionTemplates != null && CurrentInspectionTemplates.Any())
        {
            return CurrentInspectionTemplates;
        }

        // Recomputed here so the organisation templates can be filtered to the requested type.
        var requestedInspectionType = (InspectionType)(assetModel.RequestedInspectionType ?? 0);
        
        // Get templates related to the organisation
        var templates = (await _store.Templates.GetTemplatesByOrgIdAsync(assetModel.OrganisationId))
            .Where(x => assetType == AssetType.Trailer ? x.IsDefaultTrailer : x.IsDefaultVehicle)
            .ToList()
            .ToUIModelCollection()
            ?.Where(x => x.TemplateType == requestedInspectionType).ToList();
        
        // If no templates found on the organisation, get the next templates
        if (templates == null || !templates.Any())
        {
            // Used when the organisation has no default template of the requested type for this
            // asset type.
            templates = await GetSystemTemplatesBasedOnAssetType(assetType);
        }

        return templates;
    }

    /// <summary>
    /// Matches descriptions without regard to case, so "Trailer Post Trip" fits a trailer asset. A
    /// null description gives a null comparison, which is false, so that template is excluded.
    /// </summary>
    private async Task<List<TemplateModel>> GetSystemTemplatesBasedOnAssetType(AssetType assetType)
    {
        // Get system post-trip templates matching the asset type
        var templates = (await GetSystemTemplatesAsync())
            ?.Where(x => x.TemplateType == InspectionType.PostTripInspection)
            .Where(x => 
                assetType == AssetType.Trailer
                    ? x.Description?.IndexOf("trailer", StringComparison.OrdinalIgnoreCase) >= 0
                    : x.Description?.IndexOf("vehicle", StringComparison.OrdinalIgnoreCase) >= 0
            ).ToList();

        // The result may be empty when no system post-trip template mentions the asset type.
        return templates;
    }
    
}
