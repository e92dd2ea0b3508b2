/*
 * Turns a measurement-type enum value into its localized display name from LanguageResolver.
 */
using System;
using System.Globalization;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters {
	public sealed class MeasurementTypesValueConverter : MvxValueConverter<CoreEnums.MeasurementType, string> {

		protected override string Convert(CoreEnums.MeasurementType value, Type targetType, object parameter, CultureInfo culture)
		{
			// Each of the seven listed measurement types has its own LanguageResolver string; the
			// member SemiMetricUK reads the property spelled SemiMetricUk.
			switch (value) {
				case CoreEnums.MeasurementType.Metric:
					return LanguageResolver.Metric;
				case CoreEnums.MeasurementType.Imperial:
					return LanguageResolver.Imperial;
				case CoreEnums.MeasurementType.MetricHiRes:
					return LanguageResolver.MetricHiRes;
				case CoreEnums.MeasurementType.SemiMetricUsGallons:
					return LanguageResolver.SemiMetricUsGallons;
				case CoreEnums.MeasurementType.USImperial:
					return LanguageResolver.USImperial;
				case CoreEnums.MeasurementType.SemiMetricCanada:
					return LanguageResolver.SemiMetricCanada;
                case CoreEnums.MeasurementType.SemiMetricUK:
                    return LanguageResolver.SemiMetricUk;
                default:
					// Any other value, such as an integer cast to the enum without a matching
					// member, falls back to the base converter's Convert instead of a localized
					// string.
					return base.Convert(value, targetType, parameter, culture);
			}
		}
	}
}
