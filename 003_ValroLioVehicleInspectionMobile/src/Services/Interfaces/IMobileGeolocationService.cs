/*
 * Reads the device position after checking the location permission.
 */
namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IMobileGeolocationService
{
    int GetDeviceLocationPermissionDenialCount();
    Task<(double latitude, double longitude)> GetCurrentDeviceLocationAsync();
    Task<bool> EnsureGeolocationPermissionAsync();
}
