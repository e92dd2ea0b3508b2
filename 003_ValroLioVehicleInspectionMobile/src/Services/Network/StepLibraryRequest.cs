/*
 * Fetches inspection step libraries for an organization by filling a NetworkRequest with delegates
 * and passing it to a new NetworkBoundRequest through FetchData. The delegates cover the API call,
 * the local store query, the two list converters, saving and, in one method, a refresh callback.
 * GetStepLibraries passes through the caller's forceOnline flag and refresh callback.
 * GetStepLibrariesOnline always sets ForceOnline and supplies no refresh callback. Both methods
 * subscribe the same two handlers, which send the fetch process's exceptions and log messages to
 * the injected logger.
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

internal class StepLibraryRequest : IStepLibraryRequests
{
    private readonly ILogger<StepLibraryRequest> _logger;
    private readonly IApplicationStore _database;
    private readonly IVehicleInspectionMobileClient _client;

    public StepLibraryRequest(ILogger<StepLibraryRequest> logger, IApplicationStore database, IVehicleInspectionMobileClient client)
    {
        _logger = logger;
        _database = database;
        _client = client;
    }

    /// <summary>
    /// The lambdas capture orgId and stepLibraryIds, so the API call and the database lookup use
    /// the same list instance.
    /// </summary>
    public void GetStepLibraries(long orgId, List<long> stepLibraryIds, Action<List<StepLibraryModel>> refresh, bool forceOnline = false)
    {
        _logger.LogDebug("Retrieving inspection step libraries {stepLibraryIds} in organization {orgId}", stepLibraryIds, orgId);

        var request = new NetworkRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>
        {
            ApiEndPoint = async () => await _client.StepLibraryRepo.GetStepLibraryByStepIdsAsync(orgId, stepLibraryIds),

            DatabaseQuery = async () => await _database.StepLibrary.GetStepLibraryByIdAsync(stepLibraryIds),

            FromApiConverter = (converter) => StepLibraryConverter.ToDataStoreModelCollection(converter),

            FromDatabaseConverter = (converter) => StepLibraryConverter.ToUIModelCollection(converter),

            RefreshData = (data) => { refresh.Invoke(data); },

            SaveToDatabase = async (data) => await _database.StepLibrary.SaveAsync(data)
        };

        // A new NetworkBoundRequest is built on every call, and its handlers are attached before
        // FetchData so that anything raised during the fetch reaches the logger.
        var fetchProcess = new NetworkBoundRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>();
        fetchProcess.ExceptionRaised += Request_ExceptionRaised;
        fetchProcess.LoggingRaised += Request_LoggingRaised;
        fetchProcess.ForceOnline = forceOnline;
        // The method returns void, so results reach the caller only through the refresh delegate.
        fetchProcess.FetchData(request);
    }

    /// <summary>
    /// Unlike GetStepLibraries, this sets no RefreshData and always sets ForceOnline. Among its
    /// delegates, only SaveToDatabase consumes the fetched data.
    /// </summary>
    public void GetStepLibrariesOnline(long orgId, List<long> stepLibraryIds)
    {
        _logger.LogDebug("Retrieving inspection step libraries {stepLibraryIds} in organization {orgId}", stepLibraryIds, orgId);

        var request = new NetworkRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>
        {
            ApiEndPoint = async () => await _client.StepLibraryRepo.GetStepLibraryByStepIdsAsync(orgId, stepLibraryIds),

            DatabaseQuery = async () => await _database.StepLibrary.GetStepLibraryByIdAsync(stepLibraryIds),

            FromApiConverter = (converter) => StepLibraryConverter.ToDataStoreModelCollection(converter),

            FromDatabaseConverter = (converter) => StepLibraryConverter.ToUIModelCollection(converter),
            
            SaveToDatabase = async (data) => await _database.StepLibrary.SaveAsync(data)
        };

        var fetchProcess = new NetworkBoundRequest<List<StepLibraryModel>, List<StepLibraryDto>, List<StepLibraryData>>();
        fetchProcess.ExceptionRaised += Request_ExceptionRaised;
        fetchProcess.LoggingRaised += Request_LoggingRaised;
        fetchProcess.ForceOnline = true;
        fetchProcess.FetchData(request);
    }


    private void Request_ExceptionRaised(object? sender, ExceptionEventArgs e)
    {
        // The text goes in as an argument to a fixed {message} template so that braces in
        // exception text are not parsed as placeholders.
        _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
    }

    private void Request_LoggingRaised(object? sender, LoggingEventArgs e)
    {
        // Logs at whatever level the fetch process chose, using the same fixed template.
        _logger.Log(e.LogLevel, "{message}", e.Message);
    }
}
