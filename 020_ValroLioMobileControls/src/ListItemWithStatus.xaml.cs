/*
 * Code-behind for a content view whose layout comes from XAML markup.
 */
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.Mobile.Controls;

public partial class ListItemWithStatus : ContentView
{
    public ListItemWithStatus()
    {
        // Loads the XAML layout; named elements stay null before this runs.
        InitializeComponent();
    }
}
