/*
 * A map pin carrying an optional icon and hex colour string as bindable properties, so XAML
 * bindings and styles can set them.
 */
using Microsoft.Maui.Controls.Maps;

namespace ValroLio.Mobile.Controls;

public class CustomPin: Pin, ICustomPin
{
    public static readonly BindableProperty IconProperty = BindableProperty.Create(
        propertyName: nameof(Icon),
        returnType: typeof(string),
        declaringType: typeof(CustomPin));

    public string? Icon
    {
        get => (string?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// Created without a default or validation, so it starts null and stores any string as given.
    /// </summary>
    public static readonly BindableProperty HexColorProperty = BindableProperty.Create(
        propertyName: nameof(HexColor),
        returnType: typeof(string),
        declaringType: typeof(CustomPin));

    public string? HexColor
    {
        get => (string?)GetValue(HexColorProperty);
        set => SetValue(HexColorProperty, value);
    }
}
