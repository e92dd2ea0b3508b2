/*
 * Open-issue comment store behind IApplicationStore.CommentStore, read back by open issue id.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface ICommentStore
{
    Task<long> SaveAsync(List<OpenIssueCommentData> data);
    Task<List<OpenIssueCommentData>> GetOpenIssueCommentsByIdAsync(long openIssueId);
    Task ClearData();
}
