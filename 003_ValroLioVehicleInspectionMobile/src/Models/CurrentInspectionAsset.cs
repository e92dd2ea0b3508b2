/*
 * Identifies an asset by its id together with its AssetType value.
 */
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class CurrentInspectionAsset
    {
        public long AssetId { get; set; }

        public AssetType AssetType { get; set; }
    }
}
