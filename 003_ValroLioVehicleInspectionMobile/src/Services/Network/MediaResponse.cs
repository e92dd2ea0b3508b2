/*
 * Wraps the API client's media repository and the local media store, so callers reach both through
 * one interface. Most methods pass straight through to a single client or store call.
 */
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services.Network;
internal class MediaResponse : IMediaResponse
{
    private readonly IVehicleInspectionMobileClient client;
    private readonly IApplicationStore database;

    public MediaResponse(IVehicleInspectionMobileClient client,
    IApplicationStore database)
    {
        this.client = client;
        this.database = database;
    }

    /// <summary>
    /// A file name counts as existing only when the stored row belongs to the same EntityId. The
    /// same name attached to another entity returns false.
    /// </summary>
    public async Task<bool> DatabaseMediaExists(MediaData data)
    {
        var dataMedia = await database.Media.SelectByFilenameAsync(data.FileName);

        return dataMedia != null && dataMedia.EntityId == data.EntityId;
    }

    public async Task<long> DatabaseMediaSaveAsync(MediaData data)
    {
        return await this.database.Media.InsertAsync(data);
    }

    /// <summary>
    /// A null or empty list returns 0 without touching the store.
    /// </summary>
    public async Task<long> DatabaseMediaSaveAsync(List<MediaData> data)
    {
        if (data == null || data.Count == 0)
        {
            return 0;
        }
        else
        {
            return await this.database.Media.SaveAsync(data);
        }
    }

    /// <summary>
    /// The server's reply is discarded. The caller gets a fresh DTO converted from the input model.
    /// </summary>
    public async Task<MediaBaseDto?> PostMediaAsync(MediaBaseModel inspection)
    {
        await this.client.MediaRepo.PostMedia(inspection.ToDtoModel());
        return inspection.ToDtoModel();
    }

    /// <summary>
    /// Unlike PostMediaAsync, this returns the server's own result.
    /// </summary>
    public async Task<MediaResultDto?> PostMediaDataAsync(MediaBaseDto media)
    {
        return await this.client.MediaRepo.PostMedia(media);
    }

    public async Task<long> SaveMediaAsync(MediaBaseData data)
    {
        long response = await this.database.Media.InsertAsync(data);
        return response;
    }

    public async Task<bool> UpdateMediaAsync(MediaData data)
    {
        return await this.database.Media.UpdateAsync(data);
    }
}
