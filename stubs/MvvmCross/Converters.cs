// Stands in for MvvmCross value converters (MvvmCross.Converters, MvvmCross.Plugin.Color).
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert((TFrom)value, targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack((TTo)value, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter : IMvxValueConverter
    {
        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);

        /// <summary>
        /// The System.Drawing.Color goes back to the binding unchanged, unlike MvvmCross, which
        /// converts it to the platform's native colour.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, parameter, culture);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
