using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for templates filtered by organisation and asset. It takes separate refresh and
/// onCompleted callbacks, and here onCompleted has no default, so every caller must supply it.
/// </summary>
public interface ITemplateRequests
{
    #region Methods

    /// <summary>
    /// Gets the templates.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="assetId">The asset id.</param>
    /// <param name="refresh">Action to take.</param>
    /// <param name="onCompleted">Action to do when refresh has completed</param>
    void GetTemplates(long orgId, long assetId, Action<List<TemplateModel>> refresh, Action onCompleted);

    #endregion
}
