/*
 * A .NET MAUI ContentView whose layout is declared in XAML.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Controls;

public partial class ListItemWithImage : ContentView
{
	public ListItemWithImage()
	{
		// Builds the XAML-declared children; named elements are null before this.
		InitializeComponent();
	}
}
