/*
 * Unknown is 0, which makes it the value of any unset AssetType field.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum AssetType
{
    Unknown,
    Vehicle,
    Trailer
}
