/*
 * Helpers for the kind and display time zone of DateTime values. SpecifyUTC only relabels a value
 * as UTC and does not shift its clock time. ConvertToTimezone turns a UTC value into the zone
 * given by the time zone service, and FormatShortDateWithTimezone adds that service's short zone
 * name. Both of these look up services through ServiceLocator on every call; if anything throws,
 * they log it and fall back to the value unchanged or to plain formatting.
 */
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using Microsoft.Extensions.Logging;

namespace ValroLio.VehicleInspection.Mobile.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// The clock time is kept as it is: a Local value of 10:00 becomes a Utc value of 10:00, not a
    /// converted time.
    /// </summary>
    public static DateTime SpecifyUTC(this DateTime value)
    {
        return DateTime.SpecifyKind(value, DateTimeKind.Utc);
    }

    public static DateTime? SpecifyUTC(this DateTime? value)
    {
        // Null stays null; any other value is relabelled as UTC in the same way as the
        // non-nullable overload.
        return !value.HasValue ? null : DateTime.SpecifyKind(value.GetValueOrDefault(), DateTimeKind.Utc);
    }

    public static DateTime ConvertToTimezone(this DateTime value)
    {
        var logger = ServiceLocator.Get<ILogger<ITimeZoneService>>();
        try
        {
            var iana = ServiceLocator.Get<ITimeZoneService>().ConvertToIANA();
            if (string.IsNullOrEmpty(iana))
            {
                // An empty IANA id falls back to UTC, so the value comes back with its time
                // unchanged.
                iana = "Etc/UTC";
            }

            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(iana);
            // ConvertTimeFromUtc throws for a value whose Kind is Local. That exception falls into
            // the catch below, which returns the value unconverted.
            var convertedTime = TimeZoneInfo.ConvertTimeFromUtc(value, timeZone);
            return convertedTime;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error converting datetime to user timezone");
            return value;
        }
    }

    public static string FormatShortDateWithTimezone(this DateTime value, string? format = "dd MMM yyyy, HH:mm")
    {
        var logger = ServiceLocator.Get<ILogger<ITimeZoneService>>();
        try
        {
            var timzeZoneData = ServiceLocator.Get<ITimeZoneService>();
            if (string.IsNullOrEmpty(timzeZoneData.ShortName()))
            {
                // With no short name, only the formatted value is returned. A null format becomes
                // "", which gives the default format.
                return value.ToString(format ?? "");
            }

            // The short name is added in brackets after a space, and ShortName is called a second
            // time to do this.
            return value.ToString(format) + " (" + timzeZoneData.ShortName() + ")";
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error converting datetime to short date with timezone");
            // This fallback formats with the same pattern but adds no zone suffix.
            return value.ToString(format);
        }
    }
}
