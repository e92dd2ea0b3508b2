using System.Globalization;

namespace ValroLio.Mobile.Controls.Labels.Converters;

/// <summary>Badge number and digit limit to text: a number longer than the limit shows as the largest that fits plus "+", e.g. 12 with 1 digit gives "9+".</summary>
public class BadgeNumberConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not [int number, int digitLimit, ..]) return string.Empty;
        var max = (int)Math.Min(int.MaxValue, Math.Pow(10, Math.Max(digitLimit, 1)) - 1);
        return number > max ? $"{max}+" : number.ToString(culture);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
