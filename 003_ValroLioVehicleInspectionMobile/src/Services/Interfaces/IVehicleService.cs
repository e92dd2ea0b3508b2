using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// Asynchronous event handler signature whose Task lets the raiser await each handler. The
/// contravariant TEventArgs lets a handler written for a base argument type accept a more derived
/// argument type.
/// </summary>
public delegate Task SelectedAssetChangedAsync<in TEventArgs>(object sender, TEventArgs e);

/// <summary>
/// Defines the vehicle organised service.
/// </summary>
public interface IVehicleService
{
    #region Properties
    /// <summary>
    /// Gets or sets a value indicating whether the vehicles were retrieved from the API.
    /// </summary>
    /// <value>
    /// Whether the vehicles were retrieved from the API.
    /// </value>
    bool VehiclesRetrievedFromApi { get; set; }
    #endregion
    
    #region Methods
    /// <summary>
    /// Gets the vehicle by its Id.
    /// </summary>
    /// <param name="assetId">The vehicle's Id.</param>
    /// <returns>The found <see cref="VehicleModel"/> or no if it wasn't found</returns>
    Task<VehicleModel> GetVehicleByAssetId(long assetId);

    /// <summary>
    /// Gets the vehicles.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="siteId">The site id.</param>
    /// <param name="refresh">Refreshes whether to refresh.</param>
    /// <param name="onCompleted">Action to be performed when the action completes.</param>
    void GetVehicles(long orgId, long? siteId, Func<List<VehicleModel>, Task> refresh, Action onCompleted = null);

    /// <summary>
    /// Gets the vehicle by its Id
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="assetId">The vehicle Id.</param>
    /// <param name="refresh">Indicator of whether the refresh.</param>
    /// <param name="onCompleted">Action to be performed when the action completes.</param>
    /// <param name="isLocallyCreated">if set to <c>true</c> [is locally created].</param>
    void GetVehicleById(long orgId, long assetId, Func<VehicleModel, Task> refresh, Action onCompleted = null, bool isLocallyCreated = false);

    /// <summary>
    /// Gets the vehicle by its description.
    /// </summary>
    /// <param name="description">The description.</param>
    /// <returns>The found <see cref="VehicleModel"/> or no if it wasn't found.</returns>
    Task<VehicleModel> GetVehicleByDescription(string description);

    /// <summary>
    /// Saves the local LiteDb vehicle data.
    /// </summary>
    /// <param name="vehicle">The vehicle model whose data will be persisted.</param>
    /// <returns>An awaitable task.</returns>
    Task SaveVehicle(VehicleModel vehicle);

    /// <summary>
    /// Creates an unmanaged vehicle based on the specified description.
    /// </summary>
    /// <param name="description">The description.</param>
    /// <param name="orgId">The org id.</param>
    /// <param name="assetId">The asset id. If not specified (0) a negative number is generated.</param>
    /// <returns>The vehicle and an indicator of whether an existing one was found.</returns>
    public Task<(VehicleModel Vehicle, bool AlreadyExists)> CreateUnmanagedVehicle(string description, long orgId, long assetId = 0);
    #endregion
}
