/*
 * The page binds IsLightboxVisible, ImageData and CloseImageLightboxCommand. The property-changed
 * callback copies IsLightboxVisible onto IsVisible, so visibility should be driven through that
 * property. The image and close button bind to this control itself, not to its BindingContext.
 */
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.Controls.Images;

/// <summary>
/// A photo shown over the whole page while IsLightboxVisible; the close button or a tap on the
/// backdrop runs CloseImageLightboxCommand.
/// </summary>
public class Lightbox : ContentView
{
    public static readonly BindableProperty ImageDataProperty =
        BindableProperty.Create(nameof(ImageData), typeof(ImageSource), typeof(Lightbox));

    public static readonly BindableProperty IsLightboxVisibleProperty =
        BindableProperty.Create(nameof(IsLightboxVisible), typeof(bool), typeof(Lightbox), false,
            propertyChanged: (b, _, n) => ((Lightbox)b).IsVisible = (bool)n);

    public static readonly BindableProperty CloseImageLightboxCommandProperty =
        BindableProperty.Create(nameof(CloseImageLightboxCommand), typeof(ICommand), typeof(Lightbox));

    public ImageSource ImageData
    {
        get => (ImageSource)GetValue(ImageDataProperty);
        set => SetValue(ImageDataProperty, value);
    }

    public bool IsLightboxVisible
    {
        get => (bool)GetValue(IsLightboxVisibleProperty);
        set => SetValue(IsLightboxVisibleProperty, value);
    }

    public ICommand CloseImageLightboxCommand
    {
        get => (ICommand)GetValue(CloseImageLightboxCommandProperty);
        set => SetValue(CloseImageLightboxCommandProperty, value);
    }

    public Lightbox()
    {
        IsVisible = false;
        // ZIndex 100 lifts the overlay above siblings in the same layout that have a lower ZIndex.
        ZIndex = 100;
        // Black at 80% opacity, so the page stays faintly visible behind the photo.
        BackgroundColor = Color.FromRgba(0, 0, 0, 0.8);

        var image = new Image { Aspect = Aspect.AspectFit, Margin = new Thickness(16) };
        image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageData), source: this));

        var close = new Button { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(16) };
        close.SetDynamicResource(Button.TextProperty, "CloseIcon");
        close.SetDynamicResource(StyleProperty, "IconButton");
        close.SetBinding(Button.CommandProperty, new Binding(nameof(CloseImageLightboxCommand), source: this));

        var backdrop = new TapGestureRecognizer();
        // Runs the same command as the close button, with no parameter.
        backdrop.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(CloseImageLightboxCommand), source: this));

        Content = new Grid { Children = { image, close }, GestureRecognizers = { backdrop } };
    }
}
