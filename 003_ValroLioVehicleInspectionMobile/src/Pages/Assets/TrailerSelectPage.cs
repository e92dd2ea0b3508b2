/*
 * Builds the row template for a trailer list, where each row stacks a checkbox list item above a
 * styled horizontal line and takes its margin from a resource found on the page or, failing that,
 * on the application.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Controls;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets{
	public partial class TrailerSelectPage : ValroLio.Mobile.Core.Pages.ContentPageBase{
		private DataTemplate CreateTrailerItemTemplate() {
			return new DataTemplate(() => {
				ListItemWithCheckbox item = new ListItemWithCheckbox();
				// If the key is missing or holds something other than a Thickness, the item keeps
				// its default margin.
				if (TryGetPageResource("HalfSpacingVertical", out object spacing) && spacing is Thickness margin)
					item.Margin = margin;

				BoxView line = new BoxView();
				line.SetDynamicResource(VisualElement.StyleProperty, "HorizontalLine");

				StackLayout layout = new StackLayout();
				layout.Children.Add(item);
				layout.Children.Add(line);
				return layout;
			});
		}

		/// <summary>
		/// Page resources win over application resources, and a missing key yields false with a
		/// null value.
		/// </summary>
		private bool TryGetPageResource(string key, out object value) {
			if (Resources != null && Resources.TryGetValue(key, out value))
				return true;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return true;
			value = null;
			return false;
		}
	}
}
