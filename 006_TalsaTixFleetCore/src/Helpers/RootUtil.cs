using System.IO;
using System.Linq;
using TalsaTix.Fleet.Core.Exceptions;
using TalsaTix.Fleet.Core.Interfaces;

namespace TalsaTix.Fleet.Core.Helpers
{
    /// <summary>
    /// Treats a device as rooted (Android) or jailbroken (iOS) when a su binary, a superuser app or
    /// a jailbreak tool is present in its well-known place.
    /// </summary>
    public class RootUtil : IRootUtil
    {
        private static readonly string[] RootIndicators =
        {
            "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su",
            "/data/local/bin/su", "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su", "/su/bin/su",
            "/Applications/Cydia.app", "/Library/MobileSubstrate/MobileSubstrate.dylib", "/private/var/lib/apt/"
        };

        public void DoRootJailBreakCheck()
        {
            if (IsDeviceRooted())
                throw new JailBreakException("The device is rooted or jailbroken.");
        }

        public bool IsDeviceRooted() => RootIndicators.Any(path => File.Exists(path) || Directory.Exists(path));
    }
}
