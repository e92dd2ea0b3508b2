/*
 * Builds the translated trailer-selection title, adding the selected count out of a maximum of 12
 * when the bound value is an int.
 */
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
	class TrailerSelectionCountConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ILanguageService languageService = ServiceLocator.Get<ILanguageService>();

			string title = languageService.Translate("Select trailer(s)");

			// For example, 3 gives "<translated title> - 3/12". A non-int value, including null,
			// leaves the title without a count.
			if (value is int)
			{
				title += $" - {value}/12";
			}

			return title;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
