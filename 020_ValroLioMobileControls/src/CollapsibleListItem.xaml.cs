/*
 * Code-behind for a content view whose constructor only loads its XAML-defined layout.
 */
namespace ValroLio.Mobile.Controls;

public partial class CollapsibleListItem : ContentView
{
    public CollapsibleListItem()
    {
        InitializeComponent();
    }
}
