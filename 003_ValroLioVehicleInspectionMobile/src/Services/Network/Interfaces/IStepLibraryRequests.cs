using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for step libraries. GetStepLibraries takes a forceOnline flag, false by
/// default, while GetStepLibrariesOnline takes no callback and returns nothing.
/// </summary>
public interface IStepLibraryRequests
{
    #region Methods

    /// <summary>
    /// Gets the step libraries asynchronous.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="stepLibraryIds">The step library ids.</param>
    void GetStepLibrariesOnline(long orgId, List<long> stepLibraryIds);

    /// <summary>
    /// Gets the step libraries.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="stepLibraryIds">The step library ids.</param>
    /// <param name="refresh">The action to take.</param>
    void GetStepLibraries(long orgId, List<long> stepLibraryIds, Action<List<StepLibraryModel>> refresh, bool forceOnline = false);

    #endregion
}
