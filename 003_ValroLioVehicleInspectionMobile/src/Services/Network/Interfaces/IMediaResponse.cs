using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Response contract pairing local MediaData storage with backend posts. Both
/// DatabaseMediaSaveAsync overloads return a single long, so the list overload yields one value for
/// the whole batch rather than one per item. PostMediaAsync and PostMediaDataAsync return DTOs, not
/// booleans, despite their return descriptions, and only UpdateMediaAsync reports a bool.
/// </summary>
public interface IMediaResponse
{
    #region Methods

    /// <summary>
    /// Determines whether a media item exists asynchronously.
    /// </summary>
    /// <param name="data">The media data to check for existance.</param>
    /// <returns>Whether a media row exists or not.</returns>
    Task<bool> DatabaseMediaExists(MediaData data);

    /// <summary>
    /// Saves MediaData asynchronously.
    /// </summary>
    /// <param name="data">The media data.</param>
    /// <returns>>The primary id.</returns>
    Task<long> DatabaseMediaSaveAsync(MediaData data);

    /// <summary>
    /// Saves MediaData list asynchronously.
    /// </summary>
    /// <param name="data">The list of media data.</param>
    /// <returns>The primary id.</returns>
    Task<long> DatabaseMediaSaveAsync(List<MediaData> data);

    /// <summary>
    /// Posts the media asynchronously.
    /// </summary>
    /// <param name="media">The media to post.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<MediaBaseDto> PostMediaAsync(MediaBaseModel media);

    /// <summary>
    /// Posts the media asynchronously.
    /// </summary>
    /// <param name="media">The media to post.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<MediaResultDto> PostMediaDataAsync(MediaBaseDto media);

    /// <summary>
    /// Saves the media data asynchronously.
    /// </summary>
    /// <param name="data">The media data to save.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<long> SaveMediaAsync(MediaBaseData data);

    /// <summary>
    /// Updates the media data asynchronously.
    /// </summary>
    /// <param name="data">The media data to update.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<bool> UpdateMediaAsync(MediaData data);

    #endregion
}
