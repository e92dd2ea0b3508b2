/*
 * Sends a media item to the server and saves it locally by wiring delegates into a
 * NetworkBoundResponse. The conversion, upload and save delegates come from the model's converters
 * and from IMediaResponse. Exceptions and log messages raised by the bound response are forwarded
 * to this class's logger.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Network;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;

internal class MediaRequest : IMediaRequest
{
    private readonly ILogger<InspectionRequest> logger;
    private readonly IMediaResponse mediaResponse;


    public MediaRequest(ILogger<InspectionRequest> logger,
    IMediaResponse mediaResponse)
    {
        this.logger = logger;
        this.mediaResponse = mediaResponse;
    }

    /// <summary>
    /// ApiEndPoint ignores the DTO it receives and posts the captured media model through
    /// mediaResponse. SaveToDatabase stores the converted data model.
    /// </summary>
    public void SaveMedia(MediaBaseModel media)
    {
        logger.LogDebug("Save media for entity {entity}, id {entityId} in Organization {orgId}",
                media.Entity.ToString(), media.EntityId, media.OrganisationId);

        // Send the media to the server and save it in the database
        var networkResponse = new NetworkResponse<MediaBaseModel, MediaBaseDto, MediaBaseData>
        {
            ApiEndPoint = async (MediaBaseDto data) => await mediaResponse.PostMediaAsync(media),
            ToSourceConverter = (MediaBaseModel converter) => converter.ToDtoModel(),
            FromModelConverter = (MediaBaseModel converter) => converter.ToDataStoreModel(),
            SaveToDatabase = async (MediaBaseData data) => await mediaResponse.SaveMediaAsync(data)
        };

        var boundResponse = new NetworkBoundResponse<MediaBaseModel, MediaBaseDto, MediaBaseData>();
        // Both handlers are attached before SendData, so events raised while sending still reach
        // the logger.
        boundResponse.ExceptionRaised += Request_ExceptionRaised;
        boundResponse.LoggingRaised += Request_LoggingRaised;

        boundResponse.SendData(networkResponse, media);
    }

    /// <summary>
    /// Logs the raised exception with its message; the exception is not rethrown here.
    /// </summary>
    private void Request_ExceptionRaised(object? sender, ValroLio.Core.Events.ExceptionEventArgs e)
    {
        logger.LogError(e.ExceptionThrown, "{message}", e.ExceptionThrown.Message);
    }

    /// <summary>
    /// Keeps the log level chosen by the bound response.
    /// </summary>
    private void Request_LoggingRaised(object? sender, ValroLio.Mobile.Data.Events.LoggingEventArgs e)
    {
        logger.Log(e.LogLevel, "{message}", e.Message);
    }
}
