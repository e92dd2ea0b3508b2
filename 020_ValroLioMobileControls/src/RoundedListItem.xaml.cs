/*
 * A content view whose layout is built from its XAML by InitializeComponent.
 */
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.Mobile.Controls;

public partial class RoundedListItem : ContentView
{
    public RoundedListItem()
	{
		InitializeComponent();
	}
}
