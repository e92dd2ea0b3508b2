/*
 * Serves inspection reads and writes through a network-bound pattern that pairs the remote API
 * with the local store. Each read builds a NetworkRequest holding the API call, the local query,
 * two converters and a save step, then passes it to a NetworkBoundRequest to fetch. Results reach
 * the caller only through the optional refresh callback, because the methods return void. The
 * write path builds a NetworkResponse that posts through the injected response service and saves
 * locally. Private helpers merge server data into the store and record last-sync times in
 * preferences, and two handlers forward the network classes' events to the logger.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Core.Events;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.Mobile.Authentication.Extensions;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    internal class InspectionRequest : IInspectionRequests
    {
        readonly ILogger<InspectionRequest> _logger;
        /// <summary>
        /// Used only by SaveInspection, for both the post and the local save.
        /// </summary>
        readonly IInspectionResponse _response;
        /// <summary>
        /// Only handed on to the NetworkResponse in SaveInspection; this class never calls it.
        /// </summary>
        readonly ISyncHelper _syncHelper;
        readonly IVehicleInspectionMobileClient _client;
        /// <summary>
        /// Holds the DataLastSynced object that InsertOrReplaceInspectionSummariesFromServer
        /// updates per asset.
        /// </summary>
        readonly IPreferences _preferences;
        readonly IApplicationStore _database;

        /// <summary>
        /// Stores the injected services without null checks; no other state is kept, so each call
        /// builds its own request objects.
        /// </summary>
        public InspectionRequest(ILogger<InspectionRequest> logger, IApplicationStore database, IInspectionResponse inspectionResponse, ISyncHelper syncHelper, IVehicleInspectionMobileClient client, IPreferences preferences)
        {
            _logger = logger;
            _response = inspectionResponse;
            _syncHelper = syncHelper;
            _client = client;
            _preferences = preferences;
            _database = database;
        }

        /// <summary>
        /// Get inspection record for an id
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="inspectionId"></param>
        /// <param name="refresh"></param>
        public void GetInspection(long orgId, long inspectionId, Action<InspectionResultModel> refresh = null)
        {
            // The doubled braces inside the interpolated string become literal placeholders, so
            // this stays a structured template filled from the trailing arguments.
            _logger.LogDebug($"Get inspection record for id {{inspectionId}} in {{orgId}}", inspectionId, orgId);

            // The type arguments are, in order, the UI model, the API DTO and the stored data
            // model; the API result is converted to the stored form, and stored rows are converted
            // to the UI form.
            NetworkRequest<InspectionResultModel, InspectionResultDto, InspectionResultData> request = new()
            {
                ApiEndPoint = async () => await _client.InspectionRepo.GetInspectionByIdAsync(orgId, inspectionId),
                DatabaseQuery = async () => await _database.Inspections.SelectByInspectionIdAsync(orgId, inspectionId),
                FromApiConverter = (converter) => converter.ToDataStoreModel(),
                FromDatabaseConverter = (converter) => converter.ToUIModel(),
                SaveToDatabase = async (data) => await SaveInspectionDetailFromServer(data)
            };

            // With no callback, RefreshData stays unset and the caller gets nothing back from this
            // call.
            if (refresh != null)
                request.RefreshData = (data) => refresh(data);

            NetworkBoundRequest<InspectionResultModel, InspectionResultDto, InspectionResultData> networkRequest = new();

            // Handlers are attached before FetchData so that events raised during the fetch reach
            // the logger.
            networkRequest.ExceptionRaised += Request_ExceptionRaised;
            networkRequest.LoggingRaised += Request_LoggingRaised;
            networkRequest.FetchData(request);
        }

        /// <summary>
        /// List of all or last sync inspection summaries per asset id
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="itemModels"></param>
        /// <param name="refresh"></param>
        public void GetLastSyncedInspectionSummaries(long orgId, DateTime startDate, DateTime endDate, List<LastSyncedInspectionSummaryItemModel> itemModels, Action<List<InspectionResultModel>> refresh = null)
        {
            _logger.LogDebug($"Retrieving inspection history by date record(s) for organization {{orgId}}", orgId);

            // This range filters only the local query; the API call below receives asset items,
            // not dates.
            InspectionDateRangeFilter dateRange = new()
            {
                StartDate = startDate,
                EndDate = endDate
            };

            // The save step passes the distinct asset ids with updateLastSync set to true, so each
            // requested asset gets a last-sync entry when server data is stored.
            NetworkRequest<List<InspectionResultModel>, List<InspectionSummaryDto>, List<InspectionResultData>> request = new()
            {
                ApiEndPoint = async () =>
                {
                    // Sends the caller's asset items, converted to DTOs, as the body of the
                    // last-synced summaries request.
                    return await _client.InspectionRepo.GetLastSyncedInspectionSummariesAsync(orgId, new LastSyncedInspectionSummaryDto
                    {
                        ItemDtoList = itemModels.ToDtoCollection()
                    });
                },
                DatabaseQuery = async () =>
                {
                    // Reads local inspections for the same organization, limited to the requested
                    // asset ids and the date range.
                    return await _database.Inspections.SelectByOrganizationAndDateRangesAsync(orgId, itemModels.Select(x => x.AssetId).ToList(), dateRange);
                },
                FromApiConverter = (converter) => converter.ToDataStoreModelCollection(),
                FromDatabaseConverter = (converter) => converter.ToUIModelCollection(),
                SaveToDatabase = async (data) => await InsertOrReplaceInspectionSummariesFromServer(data, itemModels.Select(item => item.AssetId).Distinct().ToList(), true)
            };

            if (refresh != null)
                request.RefreshData = (data) => refresh.Invoke(data);

            NetworkBoundRequest<List<InspectionResultModel>, List<InspectionSummaryDto>, List<InspectionResultData>> networkRequest = new();

            networkRequest.ExceptionRaised += Request_ExceptionRaised;
            networkRequest.LoggingRaised += Request_LoggingRaised;
            networkRequest.FetchData(request);
        }

        /// <summary>
        /// Get last inspection for an asset id
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="assetId"></param>
        /// <param name="refresh"></param>
        public void GetLatestInspection(long orgId, long assetId, Action<InspectionResultModel> refresh = null)
        {
            _logger.LogDebug($"Last inspection record for asset {{assetId}} in {{orgId}}", assetId, orgId);

            // Unlike GetInspection, the save step passes true for updateLastSync, which
            // SaveInspectionDetailFromServer forwards to the store.
            NetworkRequest<InspectionResultModel, InspectionResultDto, InspectionResultData> request = new()
            {
                ApiEndPoint = async () => await _client.InspectionRepo.GetLatestInspectionByAssetIdAsync(orgId, assetId),
                DatabaseQuery = async () => await _database.Inspections.SelectLatestByAssetAsync(orgId, assetId),
                FromApiConverter = (converter) => converter.ToDataStoreModel(),
                FromDatabaseConverter = (converter) => converter.ToUIModel(),
                SaveToDatabase = async (data) => await SaveInspectionDetailFromServer(data, true)
            };

            if (refresh != null)
                request.RefreshData = (data) => refresh(data);

            NetworkBoundRequest<InspectionResultModel, InspectionResultDto, InspectionResultData> networkRequest = new();

            networkRequest.ExceptionRaised += Request_ExceptionRaised;
            networkRequest.LoggingRaised += Request_LoggingRaised;
            networkRequest.FetchData(request);
        }

        /// <summary>
        /// Save new inspection
        /// </summary>
        /// <param name="inspection"></param>
        public void SaveInspection(InspectionResultModel inspection)
        {
            _logger.LogDebug($"Save inspection record for asset {{assetId}} in organization {{orgId}}", inspection.AssetId, inspection.OrganisationId);

            // The write uses the response pipeline: the model is converted to a DTO for the post
            // and to a stored model for the local save, and both steps go through the injected
            // response service.
            NetworkResponse<InspectionResultModel, InspectionResultDto, InspectionResultData> request = new()
            {
                ApiEndPoint = async (api) => await _response.PostInspectionAsync(inspection),
                ToSourceConverter = (converter) => converter.ToDtoModel(),
                FromModelConverter = (converter) => converter.ToDataStoreModel(),
                SaveToDatabase = async (data) => await _response.SaveInspectionAsync(data, inspection),
                SyncHelper = _syncHelper
            };

            NetworkBoundResponse<InspectionResultModel, InspectionResultDto, InspectionResultData> networkRequest = new();

            // Only exceptions are logged here; no LoggingRaised handler is attached on this path.
            networkRequest.ExceptionRaised += Request_ExceptionRaised;

            // The same inspection object is passed to SendData and is also captured by the
            // ApiEndPoint and SaveToDatabase lambdas.
            networkRequest.SendData(request, inspection);
        }

        /// <summary>
        /// Insert or replace all inspection summary records
        /// </summary>
        /// <param name="data"></param>
        /// <param name="assetIds"></param>
        /// <param name="updateLastSync"></param>
        /// <returns></returns>
        async Task<int> InsertOrReplaceInspectionSummariesFromServer(List<InspectionResultData> data, List<long> assetIds, bool updateLastSync = false)
        {
            // Collects only server records with no local row for the same organization and
            // inspection id, so existing rows are never replaced here. For example, three incoming
            // records with one already stored leave two to insert.
            var dataToSave = new List<InspectionResultData>();

            foreach (var record in data)
            {
                var previousData = await _database.Inspections.SelectByInspectionIdAsync(record.OrganisationId, record.InspectionId);
                
                if(previousData == null)
                    dataToSave.Add(record);
            }

            // Last-sync times are recorded before the insert runs, and also when nothing new is
            // saved.
            if (updateLastSync)
            {
                foreach(long assetId in assetIds)
                {
                    // Reads the stored object on every pass and writes it back, so each asset's
                    // update builds on the previous one; a fresh object is used when none is
                    // stored, and an empty asset list leaves preferences unchanged.
                    DataLastSynced lastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new();
                    lastSynced.UpdateLastSynced(DataCategory.Inspections, assetId.ToString());
                    _preferences.SetLocalStorage("DataLastSynced", lastSynced);
                }
            }

            // Called even when the list is empty; the result is whatever the store's bulk insert
            // reports.
            return await _database.Inspections.InsertOrReplaceAsync(dataToSave);
        }

        /// <summary>
        /// Insert or replace inspection detail
        /// </summary>
        /// <param name="data"></param>
        /// <param name="updateLastSync"></param>
        /// <returns></returns>
        async Task<long> SaveInspectionDetailFromServer(InspectionResultData data, bool updateLastSync = false)
        {
            // Looks up any local copy of the same inspection to decide between skipping, replacing
            // and inserting.
            InspectionResultData? previousData = await _database.Inspections.SelectByInspectionIdAsync(data.OrganisationId, data.InspectionId);

            if (previousData != null)
            {
                // Returns 0 without writing, so an inspection created on the device is kept over
                // the server's version.
                if (previousData.IsLocallyCreated)
                    return 0; //Prevents us from overwriting newly created data with data retrieved from api

                // Reusing the local row's Id makes the insert-or-replace target that row instead
                // of adding a second one.
                data.Id = previousData.Id;
            }

            long id = await _database.Inspections.InsertOrReplaceAsync(data, updateLastSync);
            // The value logged under the id placeholder is the inspection id, not the returned row
            // id.
            _logger.LogDebug($"Inserted inspection result {{id}}", data.InspectionId);
            return id;
        }

        /// <summary>
        /// Logs the exception object with its message as the template argument.
        /// </summary>
        void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
        {
            _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
        }

        void Request_LoggingRaised(object? sender, LoggingEventArgs e)
        {
            // Passes the event's own log level through, so the network classes choose the
            // severity.
            _logger.Log(e.LogLevel, "{message}", e.Message);
        }
    }
}
