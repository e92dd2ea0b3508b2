/*
 * Code-behind for a reusable XAML content view with no logic of its own.
 */
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using MvvmHelpers;

namespace ValroLio.VehicleInspection.Mobile.Controls;

public partial class CollapsibleCheckListItem : ContentView
{
	public CollapsibleCheckListItem()
	{
		// Builds the view tree declared in the paired XAML markup.
		InitializeComponent();
	}
}
