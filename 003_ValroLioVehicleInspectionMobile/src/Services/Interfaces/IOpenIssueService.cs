/*
 * Keeps an asset's open issues, including the lists awaiting approval for vehicles and trailers.
 * It approves, declines or removes single issues, and loads issues and their comments either by
 * callback or from the local store.
 */
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// Open issues (earlier defects) of an asset, their comments, and their approval or decline.
/// </summary>
public interface IOpenIssueService
{
    List<OpenIssueModel> VehicleOpenIssuesApprovalRequired { get; set; }
    List<OpenIssueModel> TrailerOpenIssuesApprovalRequired { get; set; }
    List<OpenIssueModel> CurrentOpenIssuesList { get; set; }

    void ApproveOpenIssue(OpenIssueModel openIssue);
    void DeclineOpenIssue(OpenIssueModel openIssue);
    void RemoveOpenIssue(long openIssueId);
    void GetOpenIssueComments(long orgId, long openIssueId, Action<List<OpenIssueCommentModel>> refresh);
    void GetOpenIssues(long assetId, Action<List<OpenIssueModel>> refresh);
    /// <summary>
    /// The Task result is nullable, so callers must allow for null.
    /// </summary>
    Task<List<OpenIssueModel>?> GetOpenIssuesFromDatabaseAsync(long assetId);
    /// <summary>
    /// isVehicle chooses which approval-required list is refreshed.
    /// </summary>
    Task RefreshOpenIssuesApprovalRequired(long assetId, bool isVehicle);
}
