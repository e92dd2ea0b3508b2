using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for media. SaveMedia returns nothing, so the caller cannot await or observe the
/// outcome.
/// </summary>
public interface IMediaRequest
{
    #region Methods

    /// <summary>
    /// Saves the media data.
    /// </summary>
    /// <param name="media">The media data to save.</param>
    void SaveMedia(MediaBaseModel media);

    #endregion
}
