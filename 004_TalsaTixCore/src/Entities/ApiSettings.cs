namespace TalsaTix.Core.Entities;

/// <summary>
/// Defines constants for the names of API settings used throughout the application.
/// These names correspond to configuration sections for various external service integrations.
/// </summary>
public static class ApiSettings
{
    /// <summary>
    /// Configuration section name for Map API settings
    /// </summary>
    public const string MapApi = "MapApi";

    /// <summary>
    /// Configuration section name for Legacy API settings
    /// </summary>
    public const string LegacyApi = "LegacyApi";

    /// <summary>
    /// Configuration section name for Legacy Data Warehouse API settings
    /// </summary>
    public const string LegacyDataWarehouseApi = "LegacyDataWarehouseApi";

    /// <summary>
    /// Configuration section name for DMX Services API settings
    /// </summary>
    public const string DmxServicesApi = "DmxServicesApi";

    /// <summary>
    /// Configuration section name for DMX Device Config API settings
    /// </summary>
    public const string DmxDeviceConfigApi = "DmxDeviceConfigApi";

    /// <summary>
    /// Configuration section name for Authentication API settings
    /// </summary>
    public const string AuthenticationApi = "AuthenticationApi";

    /// <summary>
    /// Configuration section name for Authorization API settings
    /// </summary>
    public const string AuthorisationApi = "AuthorisationApi";

    /// <summary>
    /// Configuration section name for Fleet Services API settings
    /// </summary>
    public const string FleetServicesApi = "FleetServicesApi";

    /// <summary>  
    /// Configuration section name for Fleet Services Integrate API settings  
    /// </summary>  
    public const string FleetServicesIntegrateApi = "FleetServicesIntegrateApi";

    /// <summary>
    /// Configuration section name for GHOS Services API settings
    /// </summary>
    public const string GHOSServicesApi = "GHOSServicesApi";

    /// <summary>
    /// Configuration section name for TalsaTix Video Services API settings
    /// </summary>
    public const string TalsaTixVideoServicesApi = "TalsaTixVideoServicesApi";

    /// <summary>  
    /// Configuration section name for Region Lambda Urls API settings  
    /// </summary>  
    public const string RegionLambdaUrls = "RegionLambdaUrls";

    /// <summary>
    /// Configuration section name for TalsaTix Video API settings
    /// </summary>
    public const string TalsaTixVideoApi = "TalsaTixVideoApi";

    /// <summary>
    /// Configuration section name for Communications Database API settings
    /// </summary>
    public const string CommsDbApi = "CommsDbApi";

    /// <summary>
    /// Configuration section name for TalsaTix Vision API settings
    /// </summary>
    public const string TalsaTixVisionApi = "TalsaTixVisionApi";

    /// <summary>
    /// Configuration section name for Fuel Extension API settings
    /// </summary>
    public const string FuelExtensionApi = "FuelExtensionApi";
}
