using System.Text.RegularExpressions;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
	// Trims multiple spaces into one space and removes all end white spaces.
	class WhitespaceTrimConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is string text)
			{
				// Trim multiple spaces
				text = Regex.Replace(text, @"\s{2,}", " ");

				// Trim end whitespace
				text = Regex.Replace(text, @"\s+$", string.Empty);

				return text;
			}

			// Values that are not strings, null included, are passed through unchanged.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
