/*
 * Copies a UI media model into either a local store record (MediaBaseData) or an API DTO
 * (MediaBaseDto), field for field, and both mappings return null for null input.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    static class MediaConverter
    {
        /// <summary>
        /// Entity keeps the app's own enum type, so no cast is needed here.
        /// </summary>
        public static MediaBaseData ToDataStoreModel(this MediaBaseModel uiModel)
        {
            if (uiModel is null)
            {
                return null;
            }

            return new MediaBaseData
            {
                OrganisationId = uiModel.OrganisationId,
                EntityId = uiModel.EntityId,
                Entity = uiModel.Entity,
                FileName = uiModel.FileName,
                IsThumbnail = uiModel.IsThumbnail,
                MediaFile = uiModel.MediaFile,
            };
        }

        /// <summary>
        /// Entity is cast to the API enum by numeric value, so the two enum types must keep the
        /// same underlying numbers for each member; every other field is copied unchanged.
        /// </summary>
        public static MediaBaseDto ToDtoModel(this MediaBaseModel uiModel)
        {
            if (uiModel is null)
            {
                return null;
            }

            return new MediaBaseDto
            {
                OrganisationId = uiModel.OrganisationId,
                EntityId = uiModel.EntityId,
                Entity = (Api.Shared.Enums.MediaEntityType)uiModel.Entity,
                FileName = uiModel.FileName,
                IsThumbnail = uiModel.IsThumbnail,
                MediaFile = uiModel.MediaFile,
            };
        }
    }
}
