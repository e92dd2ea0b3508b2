/*
 * Retrieves the trailers of an organization using the same request pattern as the other network
 * services. A NetworkRequest holds delegates for the trailers-with-templates API call, the
 * per-organization store query, the converters, saving, cleanup and completion. A new
 * NetworkBoundRequest runs that request through FetchData. Exceptions and log messages raised by
 * that process go to the injected logger.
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
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;
internal class TrailerRequests : ITrailerRequests
{
    private readonly ILogger<TrailerRequests> _logger;
    private readonly IVehicleInspectionMobileClient _client;
    private readonly IApplicationStore _database;

    public TrailerRequests(ILogger<TrailerRequests> logger, IVehicleInspectionMobileClient client,
        IApplicationStore database)
    {
        _logger = logger;
        _client = client;
        _database = database;
    }

    /// <summary>
    /// Here refresh returns a Task, and the RefreshData lambda awaits it, so an asynchronous update
    /// finishes inside that delegate's own task rather than being left running unobserved.
    /// </summary>
    public void GetTrailers(long orgId, Func<List<TrailerModel>, Task> refresh, Action onCompleted)
    {
        _logger.LogDebug("Retrieving trailers(s) in organization {orgId}", orgId);

        // DatabaseCleanup hands the data list to RemoveUnlinkedTrailers, and SaveAsync receives
        // the list with a true flag, as in the template request.
        var request = new NetworkRequest<List<TrailerModel>, List<TrailerDto>, List<TrailerData>>
        {
            ApiEndPoint = async () => await _client.AssetRepo.GetTrailersWithInspectionTemplatesAsync(orgId),

            DatabaseQuery = async () => await _database.Trailers.SelectByOrganisationAsync(orgId),

            FromApiConverter = (converter) => TrailerConverter.ToDataStoreModelCollection(converter),

            FromDatabaseConverter = (converter) => TrailerConverter.ToUIModelCollection(converter),

            RefreshData = async (data) => { await refresh.Invoke(data);  },

            SaveToDatabase = async (data) => await _database.Trailers.SaveAsync(data, true),

            DatabaseCleanup = async (data) => await _database.Trailers.RemoveUnlinkedTrailers(data),

            OnCompleted = onCompleted
        };

        var fetchProcess = new NetworkBoundRequest<List<TrailerModel>, List<TrailerDto>, List<TrailerData>>();
        fetchProcess.ExceptionRaised += Request_ExceptionRaised;
        fetchProcess.LoggingRaised += Request_LoggingRaised;
        fetchProcess.FetchData(request);
    }
    

    private void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
    {
        // Uses the same fixed {message} template as the log handler, so exception text is never
        // read as a format string.
        _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
    }

    private void Request_LoggingRaised(object? sender, LoggingEventArgs e)
    {
        _logger.Log(e.LogLevel, "{message}", e.Message);
    }
}
