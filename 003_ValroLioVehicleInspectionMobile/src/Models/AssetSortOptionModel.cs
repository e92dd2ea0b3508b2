/*
 * Pairs an AssetSortType value with a text name for that sort option.
 */
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class AssetSortOptionModel
    {
        public AssetSortType AssetSortType { get; set; }
        public string SortOptionName { get; set; }
    }
}
