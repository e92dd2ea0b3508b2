/*
 * Holds the data that ties a mobile device to an account: an application id, platform type, device
 * token and device key. All are plain settable values with no checks.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices
{
    public class ModelDeviceToken : ModelBase
    {
        public ModelDeviceToken()
        {
        }

        public long AccountId { get; set; }

        public string ApplicationId { get; set; }

        public string MobilePlatformType { get; set; }

        public string DeviceToken { get; set; }

        public string DeviceKey { get; set; }
    }
}
