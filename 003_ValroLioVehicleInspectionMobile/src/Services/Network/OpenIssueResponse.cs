/*
 * Carries out approval and decline of an open issue against the API, and stores the result and its
 * media locally. Each action converts the UI model to a DTO and sends it through the API client.
 * If a DTO comes back and the model lists media paths, each image not yet stored is saved as a
 * MediaData record and queued under "MediaData", and a sync is triggered for the new ids.
 * SaveOpenIssueAsync writes an open-issue record to the local store and reports its id. Failures
 * of the API actions are logged and rethrown; save failures are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Api.Shared.Dto;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    /// <summary>
    /// Open issue initiation / settings responses to network requests
    /// </summary>
    internal class OpenIssueResponse : IOpenIssueResponse
    {
        private IVehicleInspectionMobileClient _client;
        private IMediaResponse _mediaResponse;
        private IApplicationStore _database;
        private ISyncHelper _syncHelper;
        private ILogger<OpenIssueResponse> _logger;

        /// <summary>
        /// Constructor for responding to open issue requests
        /// </summary>
        public OpenIssueResponse(IVehicleInspectionMobileClient client,
            IMediaResponse mediaResponse,
            IApplicationStore database,
            ISyncHelper syncHelper,
            ILogger<OpenIssueResponse> logger)
        {
            _client = client;
            _mediaResponse = mediaResponse;
            _database = database;
            _syncHelper = syncHelper;
            _logger = logger;
        }
        /// <summary>
        /// Method approves open issue asynchronously
        /// </summary>
        public async Task<OpenIssueDto> ApproveOpenIssueAsync(OpenIssueModel openIssueModel)
        {
            _logger.LogDebug("ApproveOpenIssueAsync submission for openIssueId: {id}", openIssueModel.OpenIssueId);

            try
            {
                var converter = OpenIssueConverter.ToDtoModel(openIssueModel);
                // ContinueWith runs the media sync once the API call completes. Awaiting it yields
                // the inner sync task, and reading its Result waits for that sync and returns the
                // DTO, or null when the API returned none.
                OpenIssueDto openIssueDto = (await _client.OpenIssueRepo.ApproveOpenIssueAsync(converter)
                   .ContinueWith(x => SyncOpenIssueMediaAsync(x.Result, openIssueModel))).Result;

                return openIssueDto;
            }
            catch (Exception e)
            {
                // Rethrown after logging, as for inspections, so the sync queue marks the submission failed.
                _logger.LogError(e, e.Message);
                throw;
            }
        }
        /// <summary>
        /// Method declines open issue asynchronously
        /// </summary>
        public async Task<OpenIssueDto> DeclineOpenIssueAsync(OpenIssueModel openIssueModel)
        {
            _logger.LogDebug("DeclineOpenIssueAsync submission for openIssueId: {id}", openIssueModel.OpenIssueId);

            try
            {
                var converter = OpenIssueConverter.ToDtoModel(openIssueModel);
                // Mirrors the approve path with the decline endpoint; any failure from the call or
                // the media sync is logged and rethrown.
                OpenIssueDto openIssueDto = (await _client.OpenIssueRepo.DeclineOpenIssueAsync(converter)
                   .ContinueWith(x => SyncOpenIssueMediaAsync(x.Result, openIssueModel))).Result;

                return openIssueDto;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                throw;
            }
        }
        /// <summary>
        /// Method saves open issue to database asynchronously
        /// </summary>
        public async Task<long> SaveOpenIssueAsync(OpenIssueData data)
        {
            try
            {
                await _database.OpenIssue.SaveAsync(data);

                _logger.LogDebug("SaveAsync submission for openIssueId: {id}", data.OpenIssueId);

                // Returns the id already on the record, not a value produced by the save.
                return data.OpenIssueId;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
            }
            // Reached only when the save threw, so callers receive 0 in place of an id.
            return 0;
        }
        /// <summary>
        /// Method calls media for open issue
        /// </summary>
        private async Task<List<long>> SaveMediaToDatabase(OpenIssueModel model)
        {
            List<long> recordIds = new();

            // Null paths give null rather than an empty list; SyncOpenIssueMediaAsync only calls
            // this method when there is at least one path.
            if (model.MediaPaths == null)
            {
                _logger.LogDebug("No images for {id}", model.OpenIssueId);
                return null;
            }

            // ImageFilenames is read at the same index as MediaPaths, so it must hold at least as
            // many entries; for example, two paths need two file names.
            for (int i = 0; i < model.MediaPaths.Count; i++)
            {
                MediaData entity = new MediaData()
                {
                    Entity = MediaEntityType.OpenIssue,
                    EntityId = model.OpenIssueId,
                    FileName = model.ImageFilenames[i],
                    FilePath = model.MediaPaths[i]
                };

                // Images already stored for this entity are skipped and add no id, so repeating
                // the call for the same images yields no new ids.
                if (await _mediaResponse.DatabaseMediaExists(entity))
                {
                    _logger.LogDebug("Image {image} already saved", model.ImageFilenames[i]);
                }
                else
                {
                    _logger.LogDebug("Saving image {image}", model.ImageFilenames[i]);

                    // The continuation runs after the save, queues the new record id for sync and
                    // collects it. Awaiting the continuation ensures the id is in recordIds before
                    // the next image is processed.
                    await _mediaResponse.DatabaseMediaSaveAsync(entity).ContinueWith(x =>
                    {
                        _syncHelper.Queue("MediaData", x.Result);

                        recordIds.Add(x.Result);
                    });
                }
            }
            return recordIds;
        }
        /// <summary>
        /// Method syncs media of open issue
        /// </summary>
        private async Task<OpenIssueDto> SyncOpenIssueMediaAsync(OpenIssueDto openIssueResult, OpenIssueModel openIssueModel)
        {
            List<long> recordIds = new();
            var hasRecordIds = false;

            // No DTO from the API means nothing to attach media to, so null is returned and no
            // media is saved.
            if (openIssueResult == default)
                return null;

            if (openIssueResult != default)
            {
                if (openIssueModel.MediaPaths?.Count > 0)
                {
                    recordIds = await SaveMediaToDatabase(openIssueModel);
                    // If every image was already stored, the list is empty and no sync is
                    // triggered.
                    hasRecordIds = recordIds.Count != 0;
                }
            }

            if (hasRecordIds)
            {
                _syncHelper.TriggerSync(recordIds, false);
            }
            return openIssueResult;
        }
    }
}
