/*
 * Identifies which setting changed; numbering starts at 1, so the default 0 names no member.
 */
namespace TalsaTix.Fleet.Core
{
    public enum SettingUpdateType
    {
        Server = 1,
        MeasurementType = 2,
        MapRefreshRate = 3,
        AutoLogin = 4,
        MapViewtype = 5,
        MapShowAssets = 6,
        MapShowDrivers = 7,
    }
}
