/*
 * A thumbnail that finds its tap command by walking up to the nearest ancestor whose
 * BindingContext is a ViewModelBase. This lets one list template work under any such view model
 * that exposes OpenImageLightboxCommand.
 */
using System.Windows.Input;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;

namespace ValroLio.VehicleInspection.Mobile.Controls.Images;

/// <summary>
/// One photo thumbnail of a list of ImageCollectionModel. A tap runs TappedCommand with the model;
/// unless set, that is the page view model's OpenImageLightboxCommand.
/// </summary>
public class ImageCollection : ContentView
{
    public static readonly BindableProperty TappedCommandProperty =
        BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ImageCollection));

    public ICommand TappedCommand
    {
        get => (ICommand)GetValue(TappedCommandProperty);
        set => SetValue(TappedCommandProperty, value);
    }

    public ImageCollection()
    {
        // A fixed 70 by 70 square; AspectFill crops the photo to fill it.
        var image = new Image { Aspect = Aspect.AspectFill, HeightRequest = 70, WidthRequest = 70 };
        image.SetBinding(Image.SourceProperty, nameof(ImageCollectionModel.DisplayImage));

        var tap = new TapGestureRecognizer();
        // Reads the command from this control's TappedCommand rather than from the model.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TappedCommand), source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        // If no ancestor's BindingContext is a ViewModelBase, TappedCommand stays null and taps do
        // nothing.
        SetBinding(TappedCommandProperty, new Binding("OpenImageLightboxCommand",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModelBase))));

        Content = new Border { Padding = 0, Margin = new Thickness(0, 0, 5, 5), Content = image, GestureRecognizers = { tap } };
    }
}
