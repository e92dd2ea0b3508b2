using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.Mobile.Data.Network;
using ValroLio.Mobile.Data.Events;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.Core.Events;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    /// <summary>
    /// Represents a service to retrieve and save vehicle Data
    /// </summary>
    internal class VehicleRequests : IVehicleRequests
    {
        #region Private Fields

        /// <summary>
        /// Represents the logger
        /// </summary>
        private ILogger<VehicleRequests> _ilogger;

        /// <summary>
        /// Represents the client
        /// </summary>
        private IVehicleInspectionMobileClient _client;

        /// <summary>
        /// Represents the database
        /// </summary>
        private IApplicationStore _database;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiate the instance of the <c>VehicleRequests</c> class
        /// </summary>
        /// <param name="logger"><c>ILogger</c> interface instance</param>
        /// <param name="client"><c>IVehicleInspectionMobileClient</c> interface instance</param>
        /// <param name="database"><c>IApplicationStore</c> interface instance</param>
        public VehicleRequests(
            ILogger<VehicleRequests> logger, 
            IVehicleInspectionMobileClient client,
            IApplicationStore database)
        {
            _ilogger = logger;
            _client = client;
            _database = database;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetch all the vehicles from the server and the database
        /// </summary>
        /// <param name="orgId">Organisation identifier</param>
        /// <param name="refresh">The callback containing the vehicles to refresh the user interface</param>
        /// <param name="onCompleted">The callback on completion</param>
        public void GetVehicles(
            long orgId,
            Func<List<VehicleModel>, Task> refresh,
            Action onCompleted)
        {
            _ilogger.LogDebug("Retrieving vehicle(s) for organization {orgId}", orgId);

            // The three type arguments are, in order, the UI model, the API DTO and the stored
            // record; the converters below must map between exactly these types.
            NetworkRequest<List<VehicleModel>, List<Api.Shared.Dto.VehicleDto>, List<VehicleData>> request = new()
            {
                ApiEndPoint = async () =>
                {
                    return await _client.AssetRepo.GetVehiclesWithInspectionTemplatesAsync(orgId);
                },
                DatabaseQuery = async () =>
                {
                    return await _database.Vehicles.SelectByOrganisationAsync(orgId);
                },
                FromApiConverter = (converter) =>
                {
                    return VehicleConverter.ToDataStoreModelCollection(converter);
                },
                FromDatabaseConverter = (converter) =>
                {
                    return VehicleConverter.ToUIModelCollection(converter);
                },
                RefreshData = async (data) =>
                {
                    await refresh.Invoke(data);
                },
                SaveToDatabase = async (data) =>
                {
                    // The list fetch always passes false for the last SaveAsync flag, so vehicles
                    // stored from this path are never marked as locally created.
                    return await _database.Vehicles.SaveAsync(data, true, false);
                },
                DatabaseCleanup = async (data) =>
                {
                    // Cleanup receives the same converted server data that was saved, so it works
                    // against the full organisation list returned by the server.
                    await _database.Vehicles.RemoveUnlinkedVehicles(data);
                },
                OnCompleted = onCompleted
            };

            // A new request object is built per call and its handlers are attached here; nothing
            // keeps a reference to it after FetchData returns, so no handlers are detached.
            NetworkBoundRequest<List<VehicleModel>, List<Api.Shared.Dto.VehicleDto>, List<VehicleData>> networkRequest = new();
            
            // The handlers must be attached before FetchData, or errors and messages raised during
            // the fetch would not be logged.
            networkRequest.ExceptionRaised += Request_ExceptionRaised;
            networkRequest.LoggingRaised += Request_LoggingRaised;
            // FetchData is not awaited, so this method returns before the data arrives; results
            // come back only through the refresh and onCompleted callbacks.
            networkRequest.FetchData(request);
        }

        /// <summary>
        /// Gets a vehicle by id
        /// </summary>
        /// <param name="orgId">Organisation identifier</param>
        /// <param name="assetId">Asset identifier</param>
        /// <param name="refresh">The callback containing the vehicle to refresh the user interface</param>
        /// <param name="onCompleted">The callback on completion</param>
        /// <param name="isLocallyCreated">Represents if the asset has been locally created</param>
        public void GetVehicleById(
            long orgId,
            long assetId,
            Func<VehicleModel, Task> refresh,
            Action onCompleted,
            bool isLocallyCreated = false,
            bool forceRefresh = false)
        {
            _ilogger.LogDebug("Retrieving vehicle with assetId {assetId} for organization {orgId}", assetId, orgId);

            NetworkRequest<VehicleModel, Api.Shared.Dto.VehicleDto, VehicleData> request = new()
            {
                ApiEndPoint = async () =>
                {
                    return await _client.AssetRepo.GetVehicleDetailsByIdAsync(orgId, assetId);
                },
                DatabaseQuery = async () =>
                {
                    // The database lookup uses only the asset id, while the server call also
                    // passes the organisation id.
                    return await _database.Vehicles.SelectVehicleByIdAsync(assetId);
                },
                FromApiConverter = (converter) =>
                {
                    return VehicleConverter.ToDataStoreModel(converter);
                },
                FromDatabaseConverter = (converter) =>
                {
                    return VehicleConverter.ToUIModel(converter);
                },
                RefreshData = async (data) =>
                {
                    await refresh.Invoke(data);
                },
                SaveToDatabase = async (data) =>
                {
                    // The single vehicle is wrapped in a one-item list because SaveAsync takes a
                    // collection; isLocallyCreated is passed through here, unlike in the list
                    // fetch.
                    return await _database.Vehicles.SaveAsync(new List<VehicleData>() { data }, true, isLocallyCreated);
                },
                DatabaseCleanup = async (data) =>
                {
                    // Cleanup gets only this one vehicle, in the same one-item list form as the
                    // save above.
                    await _database.Vehicles.RemoveUnlinkedVehicles(new List<VehicleData>() { data });
                },
                OnCompleted = onCompleted
            };

            NetworkBoundRequest<VehicleModel, Api.Shared.Dto.VehicleDto, VehicleData> networkRequest = new();
            networkRequest.ForceOnline = forceRefresh;
            networkRequest.ExceptionRaised += Request_ExceptionRaised;
            networkRequest.LoggingRaised += Request_LoggingRaised;
            networkRequest.FetchData(request);
        }

        /// <summary>
        /// Sends the vehicles to the API to be saved, used for locally created assets that require a api generated primary key
        /// </summary>
        /// <param name="orgId">Organisation identifier</param>
        /// <param name="vehicles">The vehicles to be saved</param>
        public void SaveVehicles(
            long orgId,
            List<VehicleModel> vehicles)
        {
            // The types follow the same order as the fetch requests: UI model, API DTO, stored
            // record.
            NetworkResponse<List<VehicleModel>, List<Api.Shared.Dto.VehicleDto>, List<VehicleData>> request = new()
            {
                ApiEndPoint = async (data) =>
                {
                    // The data argument is not used; this endpoint requests the organisation's
                    // vehicle list by orgId alone.
                    return await _client.AssetRepo.GetVehiclesWithInspectionTemplatesAsync(orgId);
                },
                ToSourceConverter = (converter) =>
                {
                    return VehicleConverter.ToDtoModelCollection(converter);
                },
                FromModelConverter = (converter) =>
                {
                    return VehicleConverter.ToDataStoreModelCollection(converter);
                },
                SaveToDatabase = async (data) =>
                {
                    // Both SaveAsync flags are false here, unlike the fetch paths, which pass true
                    // as the first flag.
                    return await _database.Vehicles.SaveAsync(data, false, false);
                }
            };

            // No exception or logging handlers are attached on this path, so failures during
            // sending are not logged by this class.
            NetworkBoundResponse<List<VehicleModel>, List<Api.Shared.Dto.VehicleDto>, List<VehicleData>> networkRequest = new();
            // SendData is not awaited and no completion callback is given, so callers cannot tell
            // when saving has finished.
            networkRequest.SendData(request, vehicles);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to log the exception
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments containing the error</param>
        private void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
        {
            // The exception message is passed as a structured argument rather than as the
            // template, so braces inside it are not read as placeholders.
            _ilogger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
        }

        /// <summary>
        /// Method to log the message raised by the request
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event arguments containing the message</param>
        private void Request_LoggingRaised(object? sender, LoggingEventArgs e)
        {
            // The level chosen by the request is kept, so the logger's filtering still applies to
            // these messages.
            _ilogger.Log(e.LogLevel, "{message}", e.Message);
        }

        #endregion
    }
}
