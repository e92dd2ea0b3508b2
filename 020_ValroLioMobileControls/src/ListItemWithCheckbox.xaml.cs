/*
 * Code-behind for a XAML content view whose constructor only loads its declared markup.
 */
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.Mobile.Controls;

public partial class ListItemWithCheckbox : ContentView
{
    public ListItemWithCheckbox()
    {
        InitializeComponent();
    }
}
