/*
 * Multi-binding converter that yields true only when it receives exactly four ints and maxValue +
 * currentValue < max, maxValue < stemp and currentValue < max; anything else yields false. It is
 * one-way, and ConvertBack returns null.
 */
namespace ValroLio.VehicleInspection.Mobile.Converters;

internal class DynamicMaxValueBoolConverter : IMultiValueConverter
{
    #region Methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length == 4)
        {
            if (values[0] is int
                && values[1] is int
                && values[2] is int
                && values[3] is int)
            {
                int maxValue = (int)values[0],
                    currentValue = (int)values[1],
                    stemp = (int)values[2],
                    max = (int)values[3];

                // With values 2, 3, 5, 10: 5 < 10, 2 < 5 and 3 < 10, so the result is true.
                return maxValue + currentValue < max && maxValue < stemp && currentValue < max;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    public object[]? ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }

    #endregion
}
