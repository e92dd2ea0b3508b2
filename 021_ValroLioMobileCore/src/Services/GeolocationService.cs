using ValroLio.Mobile.Core.Services.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.Mobile.Core.Services;

/// <summary>
/// Provides methods and properties for interacting with geolocation services
/// on the device, including retrieving the current location and ensuring required
/// runtime permissions are granted.
/// </summary>
/// <remarks>This service abstracts platform-specific location APIs and permission
/// handling, allowing consumers to obtain device location without managing permissions
/// directly. Permission checks are performed asynchronously and may prompt the user
/// for location access if not already granted. All location retrieval methods handle
/// exceptions internally, returning default coordinates and logging details when errors
/// occur.</remarks>
public class GeolocationService(
    ILogger<GeolocationService> logger,
    IPermissionService permissionService,
    Microsoft.Maui.Devices.Sensors.IGeolocation geolocation) : IGeolocationService
{
    /// <summary>
    /// Only Granted counts as success; any other status returns false.
    /// </summary>
    public async Task<bool> EnsureGeolocationPermissionAsync()
    {
        var requestStatus = await permissionService.CheckAndRequestLocationPermission();

        return requestStatus == PermissionStatus.Granted;
    }

    /// <summary>
    /// Never throws: every failure, and a null location, is returned as (0, 0), so callers cannot
    /// tell a failure from a real position at latitude 0, longitude 0.
    /// </summary>
    public async Task<(double latitude, double longitude)> GetCurrentDeviceLocationAsync()
    {
        try
        {
            var location = await geolocation.GetLocationAsync();
            
            // A null location from the platform becomes (0, 0) rather than an exception.
            var result = (latitude: location?.Latitude ?? 0, longitude: location?.Longitude ?? 0);

            return result;
        }
        catch (FeatureNotSupportedException fnsEx)
        {
            logger.LogWarning(fnsEx, "Location services are not supported on this device.");
        }
        catch (FeatureNotEnabledException fneEx)
        {
            logger.LogWarning(fneEx, "Location services are not enabled on this device.");
        }
        catch (PermissionException pEx)
        {
            logger.LogWarning(pEx, "Location permission is not permitted on this device.");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error occurred while fetching device location.");
        }
        
        return (latitude: 0, longitude: 0);
    }
}
