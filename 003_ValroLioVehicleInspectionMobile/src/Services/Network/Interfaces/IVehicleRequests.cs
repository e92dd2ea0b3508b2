using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for vehicles. The refresh callbacks return Task, and onCompleted must be
/// supplied here, unlike in IVehicleService. SaveVehicles returns nothing, so a batch save cannot
/// be awaited.
/// </summary>
public interface IVehicleRequests
{
   #region Methods

   /// <summary>
   /// Gets the vehicles.
   /// </summary>
   /// <param name="orgId">The org id.</param>
   /// <param name="refresh">Refreshes whether to refresh.</param>
   /// <param name="onCompleted">Action to be performed when the action completes.</param>
   void GetVehicles(long orgId, Func<List<VehicleModel>, Task> refresh, Action onCompleted);

   /// <summary>
   /// Gets the vehicle by its Id
   /// </summary>
   /// <param name="orgId">The org id.</param>
   /// <param name="assetId">The vehicle Id.</param>
   /// <param name="refresh">Indicator of whether the refresh.</param>
   /// <param name="onCompleted">Action to be performed when the action completes.</param>
   /// <param name="isLocallyCreated">if set to <c>true</c> [is locally created].</param>
   void GetVehicleById(long orgId, long assetId, Func<VehicleModel, Task> refresh, Action onCompleted, bool isLocallyCreated = false, bool forceRefresh = false);

   /// <summary>
   /// Saves the vehicles.
   /// </summary>
   /// <param name="orgId">The org id.</param>
   /// <param name="vehicles">The vehicles to save.</param>
   void SaveVehicles(long orgId, List<VehicleModel> vehicles);

   #endregion
}
