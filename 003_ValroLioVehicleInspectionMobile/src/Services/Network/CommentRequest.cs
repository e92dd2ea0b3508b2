/*
 * Loads the comments of one open issue by describing the work as a set of delegates in a
 * NetworkRequest and handing it to a NetworkBoundRequest to run. The delegates cover the API call,
 * the local database query, conversion of API DTOs into data-store models, conversion of stored
 * rows into UI models, and saving. The caller's refresh action is the only route by which results
 * come back. Errors and log messages raised by the request are routed as events into this class's
 * logger.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;

internal class CommentRequest : ICommentRequest
{
    Microsoft.Extensions.Logging.ILogger<CommentRequest> _logger;
    IVehicleInspectionMobileClient _client;
    private readonly IApplicationStore _database;

    /// <param name="logger"></param>
    /// <param name="client"></param>
    /// <param name="database"></param>
    public CommentRequest(Microsoft.Extensions.Logging.ILogger<CommentRequest> logger, IVehicleInspectionMobileClient client, IApplicationStore database)
    {
        _logger = logger;
        _client = client;
        _database = database;
    }

    /// <inheritdoc/>
    public void GetOpenIssueComments(long orgId, long openIssueId, Action<List<OpenIssueCommentModel>> refresh)
    {
        _logger.LogDebug("Retrieving open issue comment(s) for asset {openIssueId} in organization {orgId}", openIssueId, orgId);

        // Type arguments are, in order, the UI model, the API DTO and the data-store model. The
        // API result is converted only to the store shape, and UI models are built only from the
        // store shape.
        NetworkRequest<List<OpenIssueCommentModel>, List<OpenIssueCommentDto>, List<OpenIssueCommentData>> request = new()
        {
            ApiEndPoint = async () => await _client.CommentRepo.GetCommentsByOpenIssueIdAsync(orgId, openIssueId),
            DatabaseQuery = async () => await _database.CommentStore.GetOpenIssueCommentsByIdAsync(openIssueId),
            FromApiConverter = (converter) => CommentConverter.ToDataStoreModelCollection(converter),
            FromDatabaseConverter = (converter) => CommentConverter.ToUIModelCollection(converter),
            RefreshData = (data) => refresh(data),
            SaveToDatabase = _database.CommentStore.SaveAsync
        };

        // A new runner is created for each call, so the event subscriptions below belong to this
        // one fetch only.
        NetworkBoundRequest<List<OpenIssueCommentModel>, List<OpenIssueCommentDto>, List<OpenIssueCommentData>> networkRequest = new();
        // Both handlers are attached before FetchData so that anything raised during the fetch
        // reaches the logger.
        networkRequest.ExceptionRaised += Request_ExceptionRaised;
        networkRequest.LoggingRaised += Request_LoggingRaised;
        // Nothing is returned here; the comments arrive later through the refresh delegate.
        networkRequest.FetchData(request);
    }

    /// <summary>
    /// Raised when an exception is sent from the <see cref="NetworkBoundRequest{Tout,Tdto,Tdb}"/>.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">An object containing event details.</param>
    private void Request_ExceptionRaised(object sender, ValroLio.Core.Events.ExceptionEventArgs e)
    {
        // Passes the exception object along with its message, so the log keeps the stack trace.
        _logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
    }

    /// <summary>
    /// Raised when information needs to be logged from the <see cref="NetworkBoundRequest{Tout, Tdto, Tdb}"/>.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">An object containing event details.</param>
    private void Request_LoggingRaised(object sender, LoggingEventArgs e)
    {
        // The severity is chosen by the sender, not by this class.
        _logger.Log(e.LogLevel, "{message}", e.Message);
    }
}
