using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for open issues. Approve and decline return nothing, and GetOpenIssues delivers
/// its list through the callback, so callers see results only via that callback.
/// </summary>
public interface IOpenIssueRequest
{
    #region Methods

    /// <summary>
    /// Approves the open issue.
    /// </summary>
    /// <param name="openIssue">The open issue to approve.</param>
    void ApproveOpenIssue(OpenIssueModel openIssue);

    /// <summary>
    /// Declines the open issue.
    /// </summary>
    /// <param name="openIssue">The open issue to decline.</param>
    void DeclineOpenIssue(OpenIssueModel openIssue);

    /// <summary>
    /// Gets the open issues.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="assetId">The asset id.</param>
    /// <param name="refresh">Action to take.</param>
    void GetOpenIssues(long orgId, long assetId, Action<List<OpenIssueModel>> refresh);

    #endregion
}
