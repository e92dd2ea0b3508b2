/*
 * Builds a MAUI data template that produces ImageCollection controls for the repair review page.
 */
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls.Images;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class ReviewAssetRepairPage : ContentPageBase
{
    private static DataTemplate CreateImageCollectionTemplate()
    {
        // The lambda runs each time the template is used, so no ImageCollection instance is
        // shared.
        return new DataTemplate(() => new ImageCollection());
    }
}
