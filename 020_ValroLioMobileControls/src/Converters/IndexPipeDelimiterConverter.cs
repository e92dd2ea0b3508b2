using System.Globalization;

namespace ValroLio.Mobile.Controls.Converters;

/// <summary>Picks the part at Index of a pipe-delimited text, e.g. "Brakes|3" gives "Brakes" at 0 and "3" at 1; a missing part gives "".</summary>
public class IndexPipeDelimiterConverter : IValueConverter
{
    public int Index { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var parts = (value as string ?? string.Empty).Split('|');
        return Index >= 0 && Index < parts.Length ? parts[Index] : string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
