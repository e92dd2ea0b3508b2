/*
 * Builds the row template for a list of attachments. Each row shows an icon, the bound file name
 * and size, and a tappable remove icon, with a divider line underneath. Styles, glyphs and colors
 * are dynamic resources, so they follow resource changes at runtime, while margins are read from
 * application resources once, when each row is created.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Core.Pages;
using Microsoft.Maui.Controls.Xaml;
using ValroLio.Mobile.Controls.Buttons;
using ValroLio.Mobile.Logging.Models;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class DefaultLogSupportPage : ContentPageBase
{
    /// <summary>
    /// The factory runs for each row the list creates, so every row gets its own labels and its own
    /// tap recognizer.
    /// </summary>
    protected override DataTemplate LoadDataTemplate => new DataTemplate(() =>
    {
        var icon = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
        };

        icon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelMedium");
        icon.SetDynamicResource(Label.TextProperty, "AttachmentIcon");
        icon.SetDynamicResource(Label.TextColorProperty, "Accent");

        // Tail truncation with one line keeps a long file name from wrapping and pushing the size
        // and remove icon out of the row.
        var name = new Label
        {
            Margin = (Thickness)Application.Current.Resources["HalfSpacingLeft"],
            HorizontalOptions = LayoutOptions.StartAndExpand,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 1,
        };

        name.SetBinding(Label.TextProperty, new Binding(nameof(AttachmentModel.FileName)));
        name.SetDynamicResource(Label.TextColorProperty, "Primary");
        name.VerticalOptions = LayoutOptions.Center;

        var size = new Label
        {
            Margin = (Thickness)Application.Current.Resources["HalfSpacingRight"],
            HorizontalOptions = LayoutOptions.End,
        };

        size.SetBinding(Label.TextProperty, new Binding(nameof(AttachmentModel.Size)));
        size.SetDynamicResource(Label.TextColorProperty, "Primary");
        size.VerticalOptions = LayoutOptions.Center;

        var delete = new Label
        {
            HorizontalOptions = LayoutOptions.End,
        };

        delete.SetDynamicResource(VisualElement.StyleProperty, "IconLabelMedium");
        delete.SetDynamicResource(Label.TextProperty, "RemoveIcon");
        delete.SetDynamicResource(Label.TextColorProperty, "Danger");

        var deleteRecognizer = new TapGestureRecognizer();
        // Binding to "." sets the parameter to the row's whole binding context, so
        // DeleteRecognizer_Tapped receives the attachment item to remove through the tap
        // arguments.
        deleteRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        deleteRecognizer.Tapped += this.DeleteRecognizer_Tapped;

        delete.GestureRecognizers.Add(deleteRecognizer);

        var infoLayout = new StackLayout
        {
            Margin = (Thickness)Application.Current.Resources["HalfSpacingVertical"],
            Children =
            {
                icon,
                name,
                size,
                delete,
            },
            Orientation = StackOrientation.Horizontal
        };

        // The styled BoxView sits below the info row as a divider between rows.
        var line = new BoxView();
        line.SetDynamicResource(VisualElement.StyleProperty, "HorizontalLine");

        return new StackLayout
        {
            Children =
            {
                infoLayout,
                line,
            }
        };
    });
}
