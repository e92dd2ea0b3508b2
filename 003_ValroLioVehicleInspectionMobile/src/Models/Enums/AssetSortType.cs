/*
 * The orders in which a list of assets can be sorted.
 */
namespace ValroLio.VehicleInspection.Mobile.Models.Enums;

public enum AssetSortType
{
    ByMostRecentlyUsed,
    ByDescription,
    ByRegistrationNumber,
    ByFleetNumber
}
