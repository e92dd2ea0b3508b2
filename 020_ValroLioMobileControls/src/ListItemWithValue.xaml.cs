/*
 * MAUI content view whose constructor only builds its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Controls;
    public partial class ListItemWithValue : ContentView 
{
    public ListItemWithValue()
    {
        InitializeComponent();
    }
}
