/*
 * Numbers are set explicitly, so reordering the members keeps their values.
 */
namespace ValroLio.VehicleInspection.Mobile.Enums;

public enum AssetSource
{
    Fleet = 0,
    External = 1
}
