using Microsoft.Maui.Controls;
using System;
using System.Globalization;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    /// <summary>
    /// A simple value converter that converts the number of items into a list height
    /// </summary>
    class ItemCountToHeightConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the height to return when at least one item exists.
        /// </summary>
        public double HeightWhenItemsExist { get; set; } = 100;

        /// <summary>
        /// Returns the configured height for a positive int count and 0 for anything else,
        /// including null, zero, negative or non-int values.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int intValue && intValue > 0)
            {
                return HeightWhenItemsExist;
            }
            // Boxed int 0, not a double, even though the other branch returns a double.
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
