/*
 * Content view whose constructor only builds the controls declared in its XAML.
 */
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.Mobile.Controls;

public partial class ListItemWithIcon : ContentView
{
	public ListItemWithIcon()
	{
		InitializeComponent();
	}
}
