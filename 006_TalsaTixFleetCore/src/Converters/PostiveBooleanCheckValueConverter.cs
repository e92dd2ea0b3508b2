/*
 * Gates a bound bool with a bool converter parameter: the result is true only when both are true;
 * a missing or non-bool parameter returns the value unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters
{
	public sealed class PostiveBooleanCheckValueConverter : MvxValueConverter<bool , bool>
	{
		protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter is bool param) {
				return param && value;
			}

			return value;
		}
	}
}
