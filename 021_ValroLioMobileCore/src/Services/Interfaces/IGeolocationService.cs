/*
 * Contract for making sure location permission is granted and for reading the device's current
 * latitude and longitude.
 */
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IGeolocationService
    {
        Task<bool> EnsureGeolocationPermissionAsync();
        Task<(double latitude, double longitude)> GetCurrentDeviceLocationAsync();
    }
}
