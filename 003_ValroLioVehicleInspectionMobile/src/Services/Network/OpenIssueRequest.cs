/*
 * Turns open-issue actions from the UI into configured network-bound operations. Approve and
 * decline each build a NetworkResponse whose delegates route the API call and the local save
 * through the injected IOpenIssueResponse. They then pass it, with the model, to a fresh
 * NetworkBoundResponse. GetOpenIssues builds a NetworkRequest that pairs a remote query with a
 * local-store query, converters and a caller-supplied refresh callback, and hands it to a
 * NetworkBoundRequest. Exceptions and log messages raised by those helpers are forwarded to this
 * class's logger.
 */
using System;
using System.Collections.Generic;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Core.Events;
using ValroLio.VehicleInspection.Api.Shared.Dto;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    /// <summary>
    /// Open issue initiation / settings requests are to the API and define what is
    /// to happen. The responses ensure both network requests and offline records are resolved.
    /// </summary>
    internal class OpenIssueRequest : IOpenIssueRequest
    {
        /// <summary>
        /// Dependencies are set once by the constructor; _client and _database are used only by
        /// GetOpenIssues, while approve and decline go through _response.
        /// </summary>
        private ILogger<OpenIssueRequest> _logger;
        private IVehicleInspectionMobileClient _client;
        private IApplicationStore _database;
        private ISyncHelper _syncHelper;
        private IOpenIssueResponse _response;

        
        /// <summary>
        /// Constructor calls, it's for an open issue request
        /// </summary>
        public OpenIssueRequest(ILogger<OpenIssueRequest> logger,
            IVehicleInspectionMobileClient client,
            IApplicationStore database,
            ISyncHelper syncHelper,
            IOpenIssueResponse openIssueResponse)
        {
            _logger = logger;
            _client = client;
            _database = database;
            _syncHelper = syncHelper;
            _response = openIssueResponse;
        }
        /// <summary>
        /// Method calls approval for open issue
        /// </summary>
        public void ApproveOpenIssue(OpenIssueModel openIssue)
        {
            _logger.LogDebug("Approve open issue for id {openIssueId}, asset {assetId} in organization {orgId}", 
                openIssue.OpenIssueId,
                openIssue.AssetId,
                openIssue.OrganisationId);

            // The ApiEndPoint lambda ignores its argument and sends the captured openIssue. The
            // other delegates convert the model to a DTO and to a store record, and save through
            // SaveOpenIssueAsync, which yields the record's id or 0 if the save threw.
            NetworkResponse<OpenIssueModel, OpenIssueDto, OpenIssueData> responseRequest = new()
                {
                    ApiEndPoint = async (data) => await _response.ApproveOpenIssueAsync(openIssue),
                    ToSourceConverter = (converter) => OpenIssueConverter.ToDtoModel(converter),
                    FromModelConverter = (converter) => OpenIssueConverter.ToDataStoreModel(converter),
                    SaveToDatabase = async (data) => await _response.SaveOpenIssueAsync(data),
                    SyncHelper = _syncHelper
                };

            // A new helper is created for each call, so the handlers attached below belong to this
            // call's request only.
            NetworkBoundResponse<OpenIssueModel, OpenIssueDto, OpenIssueData> request = new();

            // Subscribed before SendData so that an exception raised while sending is logged
            // rather than missed.
            request.ExceptionRaised += Request_ExceptionRaised;

            request.SendData(responseRequest, openIssue);
        }
        /// <summary>
        /// Method calls decline for open issue
        /// </summary>
        public void DeclineOpenIssue(OpenIssueModel openIssue)
        {
            _logger.LogDebug("Decline open issue for id {openIssueId}, asset {assetId} in organization {orgId}",
                openIssue.OpenIssueId,
                openIssue.AssetId,
                openIssue.OrganisationId);

            // Same shape as the approve request; only the endpoint differs, calling
            // DeclineOpenIssueAsync with the captured model.
            NetworkResponse<OpenIssueModel, OpenIssueDto, OpenIssueData> responseRequest = new()
                {
                    ApiEndPoint = async (api) => await _response.DeclineOpenIssueAsync(openIssue),
                    ToSourceConverter = (converter) => OpenIssueConverter.ToDtoModel(converter),
                    FromModelConverter = (converter) => OpenIssueConverter.ToDataStoreModel(converter),
                    SaveToDatabase = async (data) => await _response.SaveOpenIssueAsync(data),
                    SyncHelper = _syncHelper
                };

            NetworkBoundResponse<OpenIssueModel, OpenIssueDto, OpenIssueData> request = new();

            request.ExceptionRaised += Request_ExceptionRaised;

            request.SendData(responseRequest, openIssue);
        }
        /// <summary>
        /// Method creates/calls http access to open issues/services
        /// </summary>
        public void GetOpenIssues(long orgId, long assetId, Action<List<OpenIssueModel>> refresh)
        {
            _logger.LogDebug("Retrieving open issue(s) for asset {assetId} in organization {orgId}", assetId, orgId);

            // The remote query fetches by asset within the organisation, and the local query reads
            // the store with the same orgId and assetId pair. API results convert to store records
            // and stored records convert to UI models, which RefreshData passes to the caller's
            // callback.
            NetworkRequest<List<OpenIssueModel>, List<OpenIssueDto>, List<OpenIssueData>> requestRequest = new()
                {
                    ApiEndPoint = async () => await _client.OpenIssueRepo.GetOpenIssuesByAssetIdAsync(orgId, assetId),
                    DatabaseQuery = async () => await _database.OpenIssue.GetOpenIssueByIdAsync(orgId, assetId),
                    FromApiConverter = (converter) => OpenIssueConverter.ToDataStoreModelCollection(converter),
                    FromDatabaseConverter = (converter) => OpenIssueConverter.ToUIModelCollection(converter),
                    RefreshData = (data) => { refresh(data); },
                    SaveToDatabase = async (data) => await _database.OpenIssue.SaveAsync(data),
                };

            NetworkBoundRequest<List<OpenIssueModel>, List<OpenIssueDto>, List<OpenIssueData>> request = new();

            request.ExceptionRaised += Request_ExceptionRaised;
            // Only the fetch path also forwards LoggingRaised, relaying the helper's own level and
            // message.
            request.LoggingRaised += Request_LoggingRaised;

            request.FetchData(requestRequest);
        }

        private void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
        {
            // The exception message is passed as an argument to a fixed template rather than used
            // as the template, so braces inside it are not parsed as placeholders.
            _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
        }

        private void Request_LoggingRaised(object? sender, LoggingEventArgs e)
        {
            // Keeps the log level chosen by the helper and uses the same fixed template for its
            // message.
            _logger.Log(e.LogLevel, "{message}", e.Message);
        }
    }
}
