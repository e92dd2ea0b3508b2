/*
 * Gives the review page a data template that builds image collection controls.
 */
using Microsoft.Maui.Controls;
using ValroLio.VehicleInspection.Mobile.Controls.Images;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets
{
	public partial class ReviewAssetRepairPage : global::ValroLio.Mobile.Core.Pages.ContentPageBase
	{
		private static DataTemplate CreateImageCollectionTemplate()
		{
			// The factory runs for each item, so no two items share one control.
			return new DataTemplate(() => new ImageCollection());
		}
	}
}
