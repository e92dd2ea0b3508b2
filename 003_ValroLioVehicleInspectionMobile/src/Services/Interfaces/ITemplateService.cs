/*
 * Supplies the inspection templates for an asset or organisation, the system templates, and the
 * template chosen for an inspection. GetTemplates returns its list through refresh and can also
 * run onCompleted.
 */
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The inspection templates an asset can be inspected with.
/// </summary>
public interface ITemplateService
{
    List<TemplateModel> CurrentInspectionTemplates { get; set; }

    void GetTemplates(long assetId, Action<List<TemplateModel>> refresh, Action onCompleted = null);
    Task<List<TemplateModel>> GetAssetDefaultTemplatesByOrgIdAsync(long orgId);
    Task<List<TemplateModel>> GetSystemTemplatesAsync();
    Task<TemplateModel> GetRequestedInspectionTemplateForAssetAsync(AssetModel assetModel, AssetType assetType);
    TemplateModel GetSelectedInspectionTemplate(InspectionResultModel inspectionResultModel);
}
