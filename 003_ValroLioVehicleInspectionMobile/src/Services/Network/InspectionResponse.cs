/*
 * Submits a completed inspection to the server and then reconciles the local copy with the
 * server's reply. PostInspectionAsync runs the steps in a fixed order: it blanks the asset id for
 * external assets, posts, and restores the id. It then copies the server's inspection and step
 * record ids onto the model and stores any step media locally. It rewrites the stored inspection
 * and finally removes a locally created record with the same inspection id. Saved media ids are
 * queued for sync and passed to a background sync trigger.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;
internal class InspectionResponse : IInspectionResponse
{
    private readonly IVehicleInspectionMobileClient client;
    private readonly IApplicationStore database;
    private readonly IMediaResponse mediaResponse;
    private readonly ISyncHelper syncHelper;
    private readonly ILogger<InspectionResponse> logger;

    public InspectionResponse(IVehicleInspectionMobileClient client,
    IApplicationStore database,
    IMediaResponse mediaResponse,
    ISyncHelper syncHelper,
    ILogger<InspectionResponse> logger)
    {
        this.client = client;
        this.database = database;
        this.mediaResponse = mediaResponse;
        this.syncHelper = syncHelper;
        this.logger = logger;
    }

    /// <summary>
    /// Exceptions from any step are logged and rethrown, so callers still see the failure.
    /// </summary>
    public async Task<InspectionResultDto> PostInspectionAsync(InspectionResultModel inspectionModel)
    {
        try
        {
            // For an external asset with AssetId 42, the post goes out with -1 and the model is
            // set back to 42 on the next line; other asset sources pass through unchanged.
            long localAssetId = UpdateInspectionWithUnmanagedAssetAttached(inspectionModel);
            var inspectionResult = await this.client.InspectionRepo.PostInspection(inspectionModel.ToDtoModel());
            UpdateInspectionWithUnmanagedAssetAttached(inspectionModel, localAssetId);
            // This must follow the post, because it needs the server's inspection and step record
            // ids.
            await UpdateInspectionAndStepIdsFromServerAsync(inspectionResult, inspectionModel);
            await DeletePossibleDuplicateFromServer(inspectionModel);
            return inspectionResult;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Looks up a record flagged as locally created for the same organisation and inspection id. If
    /// one exists, it is deleted and an InspectionHistoryMessage(false) is broadcast so listeners
    /// can react.
    /// </summary>
    private async Task DeletePossibleDuplicateFromServer(InspectionResultModel model)
    {
        var duplicate = await this.database.Inspections.SelectByInspectionIdAndLocallyCreatedAsync(model.OrganisationId, model.InspectionId, true);
        if (duplicate != null)
        {
            logger.LogDebug("Found duplicate inspection  - Internal Id: {id} - InspectionId: {externalId}", duplicate.Id, duplicate.InspectionId);
            await this.database.Inspections.DeleteByIdAsync(duplicate.Id);
            WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false));
        }
    }

    /// <summary>
    /// Returns the new row id and also writes it to model.Id; 0 means the insert threw and was only
    /// logged.
    /// </summary>
    public async Task<long> SaveInspectionAsync(InspectionResultData data, InspectionResultModel model)
    {
        try
        {
            var id = await this.database.Inspections.InsertSingleAsync(data);
            model.Id = id;
            return id;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// Pairs MediaPaths[i] with ImageFilenames[i] by index, so both lists must line up. Each
    /// inserted row id is queued under "MediaData" and collected for the caller.
    /// </summary>
    private async Task<List<long>> SaveMediaToDatabase(StepResultModel step)
    {
        var recordIds = new List<long>();

        for (var i = 0; i < step.MediaPaths.Count; i++)
        {
            var media = new MediaData
            {
                Entity = MediaEntityType.StepRecord,
                EntityId = step.StepRecordId,
                FileName = step.ImageFilenames[i],
                FilePath = step.MediaPaths[i]
            };
            await mediaResponse.DatabaseMediaSaveAsync(media).ContinueWith(x =>
            {
                syncHelper.Queue("MediaData", x.Result);
                recordIds.Add(x.Result);
            });
        }

        return recordIds;
    }

    /// <summary>
    /// A null result, or a result with no steps, leaves the local record untouched.
    /// </summary>
    private async Task UpdateInspectionAndStepIdsFromServerAsync(InspectionResultDto? inspectionResult, InspectionResultModel inspectionModel)
    {
        logger.LogDebug("UpdateInspectionAndStepRecordIdsAsync locally for Id: {result} inspectionId: {id}", inspectionModel.Id, inspectionResult?.InspectionId);

        var hasMedia = false;
        var recordIds = new List<long>();

        if (inspectionResult == null)
        {
            return;
        }

        if (inspectionResult.Steps.Count != 0)
        {
            // Steps are matched one-for-one, so a count mismatch stops the update before any ids
            // are copied.
            if (inspectionResult.Steps.Count != inspectionModel.Steps.Count)
            {
                logger.LogWarning("Mismatch between the number of steps submitted locally and steps returned from remote source for inspectionId: {id}", inspectionModel.Id);
                return;
            }

            inspectionModel.InspectionId = inspectionResult.InspectionId;
            for (var i = 0; i < inspectionResult.Steps.Count; i++)
            {
                var model = inspectionModel.Steps[i];
                // Matches by library id and section rather than by position; a step with no match
                // gets record id 0, which skips its media.
                var step = inspectionResult.Steps.FirstOrDefault(x => x.StepLibraryId == model.StepLibraryId && (InspectionSection)x.InspectionSection == model.InspectionSection);
                model.StepRecordId = step?.StepRecordId ?? 0;
                if (model.MediaPaths?.Count > 0 && model.StepRecordId > 0)
                {
                    recordIds.AddRange(await SaveMediaToDatabase(model));
                    // recordIds only grows, so once media has been saved hasMedia stays true.
                    hasMedia = recordIds.Count != 0;
                }
            }

            // Persists the new InspectionId and StepRecordIds before sync is triggered for the
            // media.
            await this.database.Inspections.UpdateAsync(inspectionModel.ToDataStoreModel());

            if (hasMedia)
            {
                Task.Run(() =>
                {
                    syncHelper.TriggerSync(recordIds);
                });
            }

            logger.LogDebug("Updated StepRecordIds for submission inspection  - Internal Id: {id} - InspectionId: {externalId}", inspectionModel.Id, inspectionResult.InspectionId);
        }
    }

    /// <summary>
    /// Sets AssetId to the given value only when the source is External, and returns the id the
    /// model held before the call.
    /// </summary>
    private long UpdateInspectionWithUnmanagedAssetAttached(InspectionResultModel inspectionModel, long assetId = -1)
    {
        long localAssetId = inspectionModel.AssetId;
        if (inspectionModel.AssetSource == AssetSource.External)
        {
            inspectionModel.AssetId = assetId;
        }

        return localAssetId;
    }
}
