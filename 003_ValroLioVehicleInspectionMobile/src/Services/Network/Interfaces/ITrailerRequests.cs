using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for trailers. The refresh callback returns a Task, and onCompleted must be
/// supplied because, unlike ITrailerService.GetTrailers, it has no default.
/// </summary>
public interface ITrailerRequests
{
    #region Methods

    /// <summary>
    /// Gets the trailers.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="refresh">Refreshes whether to refresh.</param>
    /// <param name="onCompleted">Action to be performed once the actions completes.</param>
    void GetTrailers(long orgId, Func<List<TrailerModel>, Task> refresh, Action onCompleted);

    #endregion
}
