/*
 * Contract for templates and their asset links, exposed as IApplicationStore.Templates. Templates
 * are read per asset or organisation, and links per organisation.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface ITemplateStore
{
    Task<List<TemplateData>> GetTemplatesByAssetIdAsync(long assetId);
    Task<List<TemplateData>> GetTemplatesByOrgIdAsync(long orgId);
    Task<long> SaveAsync(List<TemplateData> data, bool updateLastSync = false);
    Task<List<TemplateAssetData>> GetTemplateAssetLinksByOrgIdAsync(long orgId);
    Task<long> SaveAsync(List<TemplateAssetData> data);
    Task AddTemplateAssetData(List<TemplateData> data, long assetId);
    Task ClearData();
}
