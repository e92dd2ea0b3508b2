/*
 * Styles a MAUI button as a bold, rounded, centred control whose border, background and text
 * colours come from two bindable properties. A third bindable property copies its command into the
 * base Button.Command. Changing either colour property, through its setter or a binding, reruns
 * UpdateColors.
 */
using System.Windows.Input;

namespace ValroLio.Mobile.Controls;

public class WideRoundedButton : Button
{
    public static readonly BindableProperty IsOutlineProperty =
        BindableProperty.Create(nameof(IsOutline), typeof(bool), typeof(WideRoundedButton), true, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((WideRoundedButton)b).UpdateColors());

    public bool IsOutline
    {
        get => (bool)GetValue(IsOutlineProperty);
        // Colours are recomputed when the value is set through this property, and also when a
        // binding or style changes the bindable property, through its propertyChanged callback.
        set
        {
            SetValue(IsOutlineProperty, value);
            UpdateColors();
        }
    }

    public static readonly BindableProperty OutlineColorProperty =
        BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(WideRoundedButton), null,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((WideRoundedButton)b).UpdateColors());

    public Color OutlineColor
    {
        get => (Color)GetValue(OutlineColorProperty);
        set
        {
            SetValue(OutlineColorProperty, value);
            UpdateColors();
        }
    }
    public static readonly BindableProperty OnClickCommandProperty =
        BindableProperty.Create(nameof(OnClickCommand), typeof(ICommand), typeof(WideRoundedButton), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((WideRoundedButton)b).Command = (ICommand)n);

    public ICommand OnClickCommand
    {
        get => (ICommand)GetValue(OnClickCommandProperty);
        set
        {
            Command = value;
            SetValue(OnClickCommandProperty, value);
        }
    }

    public WideRoundedButton()
    {
        // The default is already true, so no change callback fires here. The setter's own
        // UpdateColors call runs while OutlineColor is still null, and the next line applies the
        // real colour.
        IsOutline = true;
        OutlineColor = Color.FromArgb("#50b848");

        FontAttributes = FontAttributes.Bold;
        FontSize = 25;
        HeightRequest = 45;
        WidthRequest = 45;
        HorizontalOptions = LayoutOptions.Center;
        VerticalOptions = LayoutOptions.Center;

        CornerRadius = 30;
        BorderWidth = 1;
    }

    private void UpdateColors()
    {
        BorderColor = OutlineColor;
        // With OutlineColor #50b848, outline mode gives a white background with green text and
        // border. Filled mode gives a green background with white text.
        BackgroundColor = IsOutline ? Colors.White : OutlineColor;
        TextColor = IsOutline ? OutlineColor : Colors.White;
    }
}
