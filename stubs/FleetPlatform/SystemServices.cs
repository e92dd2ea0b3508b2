// Stands in for the platform's app, device and system services (IApplicationConfiguration, ISystemActions, ISystemConfiguration, ITimeFormatUtil): an Android phone, online.
using System.Globalization;
using System.Reflection;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.System;

namespace FleetPlatform
{
    public sealed class ApplicationConfiguration : IApplicationConfiguration
    {
        public DeviceType GetDeviceType() => DeviceType.Phone;

        public PlatformType GetPlatformType() => PlatformType.Android;

        public string GetShortVersion() => (Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0)).ToString(3);

        // No badge is shown, so there is nothing to reset.
        public void ResetApplicationBadge() { }
    }

    public sealed class SystemServices : ISystemActions, ISystemConfiguration, ITimeFormatUtil
    {
        public void ForcePortrait() => Phone.SetOrientation(false);

        public void ForceLandscape() => Phone.SetOrientation(true);

        public bool HasNetworkConnection() => true;

        public bool Is24HourFormat() => CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('H');
    }
}
