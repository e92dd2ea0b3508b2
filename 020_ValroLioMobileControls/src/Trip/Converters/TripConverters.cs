using System.Globalization;
using ValroLio.Mobile.Controls.Trip.Models;

namespace ValroLio.Mobile.Controls.Trip.Converters;

/// <summary>True for a number above zero, so an empty count, duration or distance hides its segment.</summary>
public class NumberToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is IConvertible number && number.ToDecimal(culture) > 0;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>A duration in hours as text, e.g. 1.5 gives "1h 30m" and 0.25 gives "15m".</summary>
public class TripDurationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IConvertible hours) return string.Empty;
        var time = TimeSpan.FromMinutes(Math.Round(hours.ToDouble(culture) * 60));
        var wholeHours = (int)time.TotalHours;
        return wholeHours > 0 ? $"{wholeHours}h {time.Minutes}m" : $"{time.Minutes}m";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>Red-amber-green for a score out of 10: 7 and over is green, 4 and over amber, lower red; no score is muted.</summary>
public class ScoreToColourConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is not ScoreModel score ? Core.Styles.Colors.Muted
            : score.Score >= 7 ? Core.Styles.Colors.RagGradientGreen
            : score.Score >= 4 ? Core.Styles.Colors.RagGradientAmberEnd
            : Core.Styles.Colors.Danger;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
