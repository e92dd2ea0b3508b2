/*
 * Contract for open issues, exposed as IApplicationStore.OpenIssue; reads are scoped by
 * organisation id.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface IOpenIssueStore
{
    Task<List<OpenIssueData>> GetOpenIssueByIdAsync(long orgId, long assetId);
    Task<OpenIssueData?> SelectByIdAsync(long orgId, long id);
    Task<long> SaveAsync(List<OpenIssueData> data);
    Task<long> SaveAsync(OpenIssueData data);
    Task ClearData();
}
