/*
 * Uploads one locally stored media file to the server and records where it was stored.
 * ExecuteAsync skips entries already marked synced, loads the media record by id and hands it to
 * PostMedia. PostMedia builds a MediaBaseDto with the organisation group of the selected account's
 * first driver and the image bytes, and posts it through IMediaResponse. It then saves the
 * returned S3 key onto the local record. Failures are logged and returned as an unsuccessful
 * SyncResult with the exception message.
 */
using ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Api.Shared.Dto;

namespace ValroLio.VehicleInspection.Mobile.Synchronization
{
    internal class MediaRunner : IMediaRunner
    {
        private readonly ILogger<MediaRunner> _logger;
        private readonly IApplicationStore _store;
        private readonly IMediaResponse _response;
        private readonly IUserAccountInfo _account;

        public MediaRunner(ILogger<MediaRunner> logger, IApplicationStore store, IMediaResponse response, IUserAccountInfo account)
        {
            _logger = logger;
            _store = store;
            _response = response;
            _account = account;
        }

        public async Task<SyncResult> ExecuteAsync(ISyncCache item)
        {
            if (item.Synced)
            {
                _logger.LogWarning("Open issue already synced {@item}", item);
                return new SyncResult()
                {
                    Success = true
                };
            }

            return await ExecuteAsync(item.RecordId);
        }

        private async Task<SyncResult> ExecuteAsync(long id)
        {
            _logger.LogDebug("Executing sync for media {id}", id);
            try
            {
                // Unlike the inspection and open issue lookups, media is fetched by id alone,
                // without an organisation group.
                var media = await _store.Media.SelectByIdAsync(id);
                if (media == null)
                {
                    _logger.LogWarning("Media not found {id}", id);
                    return new SyncResult()
                    {
                        Success = false,
                        LastStatus = $"Media {id} not found"
                    };
                }
                return await PostMedia(media);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex.Message);
                return new SyncResult()
                {
                    Success = false,
                    LastStatus = ex.Message
                };
            }
        }

        /// <summary>
        /// Has its own catch, so upload and update errors are reported here, and the caller's catch
        /// only sees failures from the media lookup.
        /// </summary>
        private async Task<SyncResult> PostMedia(Data.MediaData media)
        {
            try
            {
                // The stored entity value is cast directly to the API's MediaEntityType, so the
                // two enums must keep matching numeric values. IsThumbnail is always false here.
                var mdto = new MediaBaseDto
                {
                    OrganisationId = _account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId,
                    Entity = (Api.Shared.Enums.MediaEntityType)media.Entity,
                    EntityId = media.EntityId,
                    FileName = media.FileName,
                    IsThumbnail = false,
                    MediaFile = media.GetImageByteArray(),
                };
                _logger.LogDebug("Uploading {file} for step record {id}", media.FileName, media.EntityId); 
                var result = await _response.PostMediaDataAsync(mdto);
                // The key is assigned before UpdateAsync so that it is saved with the record. A
                // null result from the post would throw here and end in the catch below as a
                // failure.
                media.S3Key = result.S3key;
                await _store.Media.UpdateAsync(media);
                _logger.LogDebug("Uploaded {file} with S3 Key: {S3}", media.FileName, media.S3Key);
                return new SyncResult()
                {
                    Success = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex.Message);
                return new SyncResult()
                {
                    Success = false,
                    LastStatus = ex.Message
                };
            }
        }
    }
}
