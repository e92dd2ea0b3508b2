/*
 * Loads the inspection templates for one asset in an organization by describing the work as a
 * NetworkRequest of delegates and running it through a new NetworkBoundRequest. The API call is
 * keyed by organization and asset, while the database query uses the asset alone. The converters
 * map between DTO, stored and UI template lists. The caller's refresh and onCompleted callbacks
 * are wired straight through, and the fetch process's exception and log events go to the injected
 * logger.
 */
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.Core.Events;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using System;
using System.Collections.Generic;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;


internal class TemplateRequest : ITemplateRequests
{
    private readonly ILogger<TemplateRequest> _logger;
    private readonly IVehicleInspectionMobileClient _client;
    private readonly IApplicationStore _database;

    public TemplateRequest(ILogger<TemplateRequest> logger, IVehicleInspectionMobileClient client, IApplicationStore database)
    {
        _logger = logger;
        _client = client;
        _database = database;
    }

    /// <summary>
    /// ForceOnline is never set here, so the fetch process keeps its default value.
    /// </summary>
    public void GetTemplates(long orgId, long assetId, Action<List<TemplateModel>> refresh, Action onCompleted)
    {
        _logger.LogDebug("Retrieving inspection template(s) for asset {assetId} in organization {orgId}", assetId, orgId);

        // Besides saving, the stored list goes to AddTemplateAssetData together with assetId as
        // the DatabaseCleanup step, so the asset id captured here reaches that step as well.
        var request = new NetworkRequest<List<TemplateModel>, List<TemplateDto>, List<TemplateData>>
        {
            ApiEndPoint = async () => await _client.TemplateRepo.GetTemplatesByAssetIdAsync(orgId, assetId),

            DatabaseQuery = async () => await _database.Templates.GetTemplatesByAssetIdAsync(assetId),

            FromApiConverter = (converter) => TemplateConverter.ToDataStoreModelCollection(converter),

            FromDatabaseConverter = (converter) => TemplateConverter.ToUIModelCollection(converter),

            RefreshData = (data) => { refresh.Invoke(data); },

            SaveToDatabase = async (data) => await _database.Templates.SaveAsync(data, true),

            DatabaseCleanup = async (data) => await _database.Templates.AddTemplateAssetData(data, assetId),

            OnCompleted = onCompleted,

        };

        var fetchProcess = new NetworkBoundRequest<List<TemplateModel>, List<TemplateDto>, List<TemplateData>>();
        fetchProcess.ExceptionRaised += Request_ExceptionRaised;
        fetchProcess.LoggingRaised += Request_LoggingRaised;
        fetchProcess.FetchData(request);
    }
    

    private void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
    {
        // Attaches the exception itself while keeping its message out of the template text.
        _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
    }

    private void Request_LoggingRaised(object? sender, LoggingEventArgs e)
    {
        _logger.Log(e.LogLevel, "{message}", e.Message);
    }
}
