/*
 * Turns the device's zone, or a given zone id, into an IANA id and into a short display name,
 * using NodaTime's TZDB data. With no id, iOS uses the local zone's Id and other platforms its
 * StandardName. Off iOS the id is treated as a Windows name and mapped to IANA. On iOS it is
 * treated as an IANA id and canonicalised, or mapped back to a Windows name for the short name.
 */
using ValroLio.Mobile.Core.Helpers;
using ValroLio.Mobile.Core.Services.Interfaces;
using NodaTime.TimeZones;

namespace ValroLio.Mobile.Core.Services
{
    public class TimeZoneService : ITimeZoneService
    {
        public string? ConvertToIANA(string? windowsZoneId = default)
        {
            if (string.IsNullOrEmpty(windowsZoneId))
            {
                windowsZoneId = DeviceInfo.Platform == DevicePlatform.iOS ? TimeZoneInfo.Local.Id : TimeZoneInfo.Local.StandardName;
            }

            // Checked before any mapping. Example: "UTC" returns "Etc/UTC" on every platform.
            if (windowsZoneId.Equals("UTC", StringComparison.Ordinal))
            {
                return "Etc/UTC";
            }

            TzdbDateTimeZoneSource xmlSource = TzdbDateTimeZoneSource.Default;

            if (DeviceInfo.Platform != DevicePlatform.iOS)
            {
                if (!xmlSource.WindowsMapping.PrimaryMapping.TryGetValue(windowsZoneId, out var timeZone))
                {
                    return null;
                }
                // The indexer throws KeyNotFoundException if the mapped id has no canonical entry.
                return xmlSource.CanonicalIdMap[timeZone];
            }

            // Example: an alias id resolves to its canonical id, and an id missing from the map
            // returns null.
            if (!xmlSource.CanonicalIdMap.TryGetValue(windowsZoneId, out var iOidTimeZone))
            {
                return null;
            }
            return iOidTimeZone;
        }

        public string? ShortName(string? windowsZoneId = default)
        {
            if (string.IsNullOrEmpty(windowsZoneId))
            {
                windowsZoneId = DeviceInfo.Platform == DevicePlatform.iOS ? TimeZoneInfo.Local.Id : TimeZoneInfo.Local.StandardName;
            }

            TzdbDateTimeZoneSource xmlSource = TzdbDateTimeZoneSource.Default;

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // This is a reverse lookup from IANA value to Windows key. If it finds nothing, it
                // is retried with the canonical form of the id.
                var timeZone = xmlSource.WindowsMapping.PrimaryMapping.FirstOrDefault(x => x.Value == windowsZoneId).Key;

                if (string.IsNullOrEmpty(timeZone))
                {
                    var canonicalId = xmlSource.CanonicalIdMap.FirstOrDefault(x => x.Key == windowsZoneId).Value;
                    timeZone = xmlSource.WindowsMapping.PrimaryMapping.FirstOrDefault(x => x.Value == canonicalId).Key;
                }

                // The default pair's Key is null when nothing matches, so an empty string goes to
                // the short-name lookup.
                windowsZoneId = timeZone ?? string.Empty;
            }

            return TimeZoneShortNames.GetShortName(windowsZoneId);
        }
    }
}
