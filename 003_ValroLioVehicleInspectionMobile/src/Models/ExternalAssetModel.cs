/*
 * Describes an asset by its AssetType and description text only, with no id.
 */
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class ExternalAssetModel
    {
        public AssetType AssetType { get; set; }

        public string Description { get; set; }
    }
}
