/*
 * Converts stored metric quantities (litres, kilometres, kilograms, km/h) into the unit system the
 * user selected, formats them with a unit label, and turns second counts into short duration text.
 * Each ...Units method resolves IUnitsOfMeasureService through ServiceLocator and maps its
 * SelectedUoM string to a unit name. It keeps the metric default when the service is missing or
 * the selection is unrecognised. The To... methods pass the value as a double to the external
 * Converter, then convert back to decimal and round with ToRoundedDecimal. Each ...WithUnits
 * method looks the selection up twice, once for the number and once for the label.
 */
using System;
using Microsoft.Maui.Devices.Sensors;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using TalsaTix.Core.Conversion;

namespace ValroLio.Mobile.Core.Extensions
{
    public static class UnitsOfMeasureExtensions
    {
        /// <summary>
        /// These are the units the stored values are held in. Each is the source unit of every
        /// To... conversion, the target of FromUserDistanceToKm, and the label used when no
        /// selection applies.
        /// </summary>
        private const string VolumeDefaultUnits = "l";
        private const string DistanceDefaultUnits = "km";
        private const string WeightDefaultUnits = "kg";
        private const string OdometerDefaultUnits = "km";
        private const string SpeedDefaultUnits = "km/h";

        public static decimal ToUserVolume(this decimal liters)
        {
            // Example: with "Imperial (UK)" selected, 10 litres become ConvertValue(10.0, "l",
            // "gal"). Convert.ToDecimal throws OverflowException if the converter returns NaN, an
            // infinity or a value outside decimal's range.
            return Convert.ToDecimal(Converter
.ConvertValue(Convert.ToDouble(liters), VolumeDefaultUnits, ToUserVolumeUnits())).ToRoundedDecimal();
        }

        public static string ToUserVolumeWithUnits(this decimal liters)
        {
            return $"{liters.ToUserVolume()} {ToUserVolumeUnits()}";
        }

        public static string ToUserVolumeUnits()
        {
            var unitName = VolumeDefaultUnits;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            // ServiceLocator may return null when no service is registered, and the metric default
            // is returned then.
            if (selector == null)
                return unitName;

            // Matching is exact and case-sensitive. Any other SelectedUoM, including null, leaves
            // unitName at "l".
            switch (selector.SelectedUoM)
            {
                case "Metric":
                    unitName = "l";
                    break;
                case "Imperial (UK)":
                    unitName = "gal";
                    break;
                case "Imperial (US)":
                    unitName = "gal (US)";
                    break;
            }
            return unitName;
        }

        public static decimal ToUserDistance(this decimal kms)
        {
            return Convert.ToDecimal(Converter
.ConvertValue(Convert.ToDouble(kms), DistanceDefaultUnits, ToUserDistanceUnits())).ToRoundedDecimal();
        }
        
        public static string ToUserDistanceWithUnits(this decimal kms)
        {
            return $"{kms.ToUserDistance()} {ToUserDistanceUnits()}";
        }

        /// <summary>
        /// Convert.ToDecimal(double) throws OverflowException for NaN, infinities or magnitudes
        /// beyond decimal's range, before any unit conversion runs.
        /// </summary>
        public static string ToUserDistanceWithUnits(this double kms)
        {
            return $"{Convert.ToDecimal(kms).ToUserDistance()} {ToUserDistanceUnits()}";
        }

        public static string ToUserDistanceUnits()
        {
            var unitName = DistanceDefaultUnits;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            if (selector == null)
                return unitName;

            // Both Imperial selections map to miles, so distances do not differ between the UK and
            // US choices.
            switch (selector.SelectedUoM)
            {
                case "Metric":
                    unitName = "km";
                    break;
                case "Imperial (UK)":
                    unitName = "mi";
                    break;
                case "Imperial (US)":
                    unitName = "mi";
                    break;
            }
            return unitName;
        }

        /// <summary>
        /// Uses the same selection mapping as ToUserDistanceUnits but returns the MAUI
        /// DistanceUnits enum instead of a name string. A change to one mapping needs the same
        /// change here.
        /// </summary>
        public static DistanceUnits ToUserMauiDistanceUnits()
        {
            var unitName = DistanceUnits.Kilometers;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            if (selector == null)
                return unitName;

            switch (selector.SelectedUoM)
            {
                case "Metric":
                    unitName = DistanceUnits.Kilometers;
                    break;
                case "Imperial (UK)":
                    unitName = DistanceUnits.Miles;
                    break;
                case "Imperial (US)":
                    unitName = DistanceUnits.Miles;
                    break;
            }
            return unitName;
        }

        public static decimal ToUserWeight(this decimal kgs)
        {
            // Example: with "Imperial (US)" selected, 50 kg become ConvertValue(50.0, "kg", "lb").
            return Convert.ToDecimal(Converter.ConvertValue(Convert.ToDouble(kgs), WeightDefaultUnits, ToUserWeightUnits())).ToRoundedDecimal();
        }

        public static string ToUserWeightWithUnits(this decimal kgs)
        {
            return $"{ToUserWeight(kgs)} {ToUserWeightUnits()}";
        }

        public static string ToUserWeightUnits()
        {
            var unitName = WeightDefaultUnits;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            if (selector == null)
                return unitName;

            switch (selector.SelectedUoM)
            {
                case "Metric":
                    // Metric assigns the same default, so this case and an unrecognised selection
                    // behave alike.
                    unitName = WeightDefaultUnits;
                    break;
                case "Imperial (UK)":
                    unitName = "lb";
                    break;
                case "Imperial (US)":
                    unitName = "lb";
                    break;
            }
            return unitName;
        }

        public static decimal ToUserOdometer(this decimal kms)
        {
            // Uses ToUserOdometerUnits, whose mapping matches ToUserDistanceUnits case for case.
            return Convert.ToDecimal(Converter.ConvertValue(Convert.ToDouble(kms), OdometerDefaultUnits, ToUserOdometerUnits())).ToRoundedDecimal();
        }

        public static decimal FromUserDistanceToKm(this decimal userDistance)
        {
            // Reverses ToUserOdometer, converting from the user's odometer unit back to km. With a
            // Metric selection both units are "km", so the value only goes through the double
            // round trip and the rounding.
            return Convert.ToDecimal(Converter.ConvertValue(Convert.ToDouble(userDistance), ToUserOdometerUnits(), OdometerDefaultUnits)).ToRoundedDecimal();
        }

        public static string ToUserOdometerWithUnits(this decimal kms)
        {
            return $"{ToUserOdometer(kms)} {ToUserOdometerUnits()}";
        }

        public static string ToUserOdometerWithUnits(this double kms)
        {
            return ToUserOdometerWithUnits(Convert.ToDecimal(kms));
        }

        public static string ToUserOdometerUnits()
        {
            var unitName = OdometerDefaultUnits;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            if (selector == null)
                return unitName;

            switch (selector.SelectedUoM)
            {
                case "Metric":
                    unitName = "km";
                    break;
                case "Imperial (UK)":
                    unitName = "mi";
                    break;
                case "Imperial (US)":
                    unitName = "mi";
                    break;
            }
            return unitName;
        }

        public static decimal ToUserSpeed(this decimal kmph)
        {
            return Convert.ToDecimal(Converter.ConvertValue(Convert.ToDouble(kmph), SpeedDefaultUnits, ToUserSpeedUnits())).ToRoundedDecimal();
        }

        public static string ToUserSpeedWithUnits(this decimal kmph)
        {
            return $"{ToUserSpeed(kmph)} {ToUserSpeedUnits()}";
        }

        public static string ToUserSpeedWithUnits(this float kmph)
        {
            // Convert.ToDecimal(float) keeps at most seven significant digits, so the float
            // overload can lose precision before the unit conversion.
            return $"{Convert.ToDecimal(kmph).ToUserSpeed()} {ToUserSpeedUnits()}";
        }

        public static string ToUserSpeedWithUnits(this double kmph)
        {
            return $"{Convert.ToDecimal(kmph).ToUserSpeed()} {ToUserSpeedUnits()}";
        }

        public static string ToUserSpeedUnits()
        {
            var unitName = SpeedDefaultUnits;
            var selector = ServiceLocator.Get<IUnitsOfMeasureService>();

            if (selector == null)
                return unitName;

            switch (selector.SelectedUoM)
            {
                case "Metric":
                    unitName = SpeedDefaultUnits;
                    break;
                case "Imperial (UK)":
                    unitName = "mph";
                    break;
                case "Imperial (US)":
                    unitName = "mph";
                    break;
            }
            return unitName;
        }

        public static string ToUserDurationWithUnits(this double seconds)
        {
            // The value goes from double to decimal and back to double at the TimeSpan step. NaN
            // or an infinity throws OverflowException here.
            return ToUserDurationWithUnits(Convert.ToDecimal(seconds));
        }

        public static string ToUserDurationWithUnits(this decimal seconds)
        {
            // Only exactly zero gives empty text. A value such as 0.4 s still reaches the seconds
            // branch and prints "0s".
            if (seconds == 0)
            {
                return string.Empty;
            }
            
            var timespan = TimeSpan.FromSeconds(Convert.ToDouble(seconds));
        
            // Values up to and including 60 s print as rounded seconds, so both 60 and 59.6 give
            // "60s". Math.Round rounds halves to even, so 0.5 gives "0s". Negative input also
            // lands here, for example -90 gives "-90s".
            if (timespan.TotalSeconds <= 60)
            {
                return $"{Math.Round(timespan.TotalSeconds, 0)}s";
            }
            else if (timespan.TotalMinutes <= 60 )
            {
                // TotalMinutes is truncated to whole minutes, as milliseconds are not shown.
                // Example: 120 s gives "2m".
                if (timespan.Seconds == 0)
                {
                    // Exactly 3600 s also reaches this line and prints "60m" rather than "1h".
                    return $"{(int)timespan.TotalMinutes}m";
                }
                else
                {
                    // Fractional seconds are dropped, so 90.7 s gives "1m 30s" and 61 s gives "1m
                    // 1s".
                    return $"{timespan.Minutes}m {timespan.Seconds}s";
                }
            }
            else
            {
                // Hours are whole total hours, so durations of one day or more keep the days.
                // Example: 90000 s gives "25h".
                if (timespan.Seconds == 0 && timespan.Minutes == 0)
                {
                    // Example: 7200 s gives "2h".
                    return $"{(int)timespan.TotalHours}h";
                }
                else if(timespan.Seconds == 0)
                {
                    // Example: 5400 s gives "1h 30m".
                    return $"{(int)timespan.TotalHours}h {timespan.Minutes}m";
                }
                else if(timespan.Minutes == 0)
                {
                    // Example: 3630 s is over 60 minutes and gives "1h 30s".
                    return $"{(int)timespan.TotalHours}h {timespan.Seconds}s";
                }
                else
                {
                    // Example: 3661 s gives "1h 1m 1s".
                    return $"{(int)timespan.TotalHours}h {timespan.Minutes}m {timespan.Seconds}s";
                }
            }
        }
    }
}
