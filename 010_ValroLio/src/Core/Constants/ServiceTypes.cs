/*
 * Constant service type names, and each value equals its own member name. Renaming a member
 * without its string, or the string without its member, breaks that match.
 */
namespace ValroLio.Core.Constants;

public class ServiceTypes
{
    public const string CentralizedAuthentication = "CentralizedAuthentication";
    public const string DeviceConfig = "DeviceConfig";
    public const string FleetServices = "FleetServices";
    public const string GHOS = "GHOS";
    public const string TalsaTixAuthData = "TalsaTixAuthData";
    public const string TalsaTixFleetManagerPublicUrl = "TalsaTixFleetManagerPublicUrl";
    public const string Notifications = "Notifications";
    public const string Scoring = "Scoring";
    public const string VehicleMaintenance = "VehicleMaintenance";
    public const string VideoServices = "VideoServices";
}
