using TalsaTix.Fleet.Common;

namespace TalsaTix.Fleet.Utilities.Platform.Application
{
    /// <summary>
    /// What the platform tells about the running app and device.
    /// </summary>
    public interface IApplicationConfiguration
    {
        DeviceType GetDeviceType();

        PlatformType GetPlatformType();

        string GetShortVersion();

        void ResetApplicationBadge();
    }
}
