namespace ValroLio.VehicleInspection.Mobile.Converters;

// Toggle the visibility of a view when value is less than the Max value
internal class GreaterThanValueBoolConverter : IValueConverter
{
	#region Properties

	/// <summary>
	/// With the default of 1, the output is true only for ints of 0 or below.
	/// </summary>
	public int Max { get; set; } = 1; // Set default value to 1

	#endregion

	#region Methods

	/// <summary>
	/// Returns false for int values at or above Max. Non-int values, including null, return true.
	/// </summary>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // value is comming from fields value of data
        if (value is int data)
        {
            if (data >= Max)
            {
                return false;
            }
        }

        return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }

    #endregion
}
