/*
 * Describes an asset by AssetType value and free-text description alone, without any id.
 */
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto
{
    public class ExternalAssetDto
    {
        public AssetType AssetType { get; set; }

        public string Description { get; set; }
    }
}
