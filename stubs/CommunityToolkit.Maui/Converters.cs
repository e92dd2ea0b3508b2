// Stands in for CommunityToolkit.Maui.Converters: the converters the app's XAML and pages use.
using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Converters;

/// <summary>
/// One-way converters that XAML can use as resources or inline as markup extensions; each accepts
/// any value, so InvertedBoolConverter gives true for null or a non-bool, where the toolkit's
/// accepts only a bool.
/// </summary>
public interface ICommunityToolkitValueConverter : IValueConverter { }

/// <summary>Usable as a resource or inline as a markup extension ({toolkit:IsNotNullConverter}).</summary>
public abstract class BaseConverterOneWay : ICommunityToolkitValueConverter, IMarkupExtension<ICommunityToolkitValueConverter>
{
    public abstract object? Convert(object? value);
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Convert(value);
    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    public ICommunityToolkitValueConverter ProvideValue(IServiceProvider serviceProvider) => this;
    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
}

public class InvertedBoolConverter : BaseConverterOneWay
{
    public override object? Convert(object? value) => value is not true;
    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}

public class IsNullConverter : BaseConverterOneWay { public override object? Convert(object? value) => value is null; }
public class IsNotNullConverter : BaseConverterOneWay { public override object? Convert(object? value) => value is not null; }
public class IsStringNotNullOrEmptyConverter : BaseConverterOneWay { public override object? Convert(object? value) => !string.IsNullOrEmpty(value as string); }
public class IsStringNotNullOrWhiteSpaceConverter : BaseConverterOneWay { public override object? Convert(object? value) => !string.IsNullOrWhiteSpace(value as string); }

public class IsListNullOrEmptyConverter : BaseConverterOneWay
{
    public override object? Convert(object? value) => value is not IEnumerable list || !list.GetEnumerator().MoveNext();
}

public class IsListNotNullOrEmptyConverter : BaseConverterOneWay
{
    public override object? Convert(object? value) => value is IEnumerable list && list.GetEnumerator().MoveNext();
}

/// <summary>Hands the selected item of a SelectedItemChanged event on to a command.</summary>
public class SelectedItemEventArgsConverter : BaseConverterOneWay
{
    public override object? Convert(object? value) => (value as SelectedItemChangedEventArgs)?.SelectedItem;
}
