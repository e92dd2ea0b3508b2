/*
 * Uploads one saved media item of an inspection.
 */
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IMediaInspectionService
{
    void UploadInspectionMedia(MediaBaseModel media);
}
