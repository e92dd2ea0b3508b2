/*
 * Hands inspection media models to the media request layer, whose SaveMedia call does the saving.
 * The wrapper adds no logic of its own and returns nothing.
 */
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services
{
    public class MediaInspectionService : IMediaInspectionService
    {
        readonly IMediaRequest _mediaRequest;

        public MediaInspectionService(IMediaRequest mediaRequest)
        {
            _mediaRequest= mediaRequest;
        }

        public void UploadInspectionMedia(MediaBaseModel media)
        {
            _mediaRequest.SaveMedia(media);
        }
    }
}
