using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for open issue comments. Results are delivered through the callback rather than
/// a returned task, so callers cannot await completion directly.
/// </summary>
public interface ICommentRequest
{
    #region Methods

    /// <summary>
    /// Gets the open issue comments.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="openIssueId">The open issue id.</param>
    /// <param name="refresh">Action to take.</param>
    void GetOpenIssueComments(long orgId, long openIssueId, Action<List<OpenIssueCommentModel>> refresh);

    #endregion
}
