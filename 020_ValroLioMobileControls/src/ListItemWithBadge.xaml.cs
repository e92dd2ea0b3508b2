/*
 * A MAUI content view whose layout is defined in compiled XAML.
 */
using CommunityToolkit.Maui.Converters;

namespace ValroLio.Mobile.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListItemWithBadge : ContentView
{
    public ListItemWithBadge()
    {
        // Builds the XAML-declared child elements, which exist only after this call.
        InitializeComponent();
    }
}
