/*
 * Fleet is 0 and External is 1, set explicitly, so their stored numbers do not move if the members
 * are reordered.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums
{
    public enum AssetSource
    {
        Fleet = 0,
        External = 1
    }
}
