using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class ReviewAssetRepairPage : ContentPageBase
{
    /// <summary>
    /// Constructs a new instance of the <see cref="ReviewAssetRepairPage"/> class.
    /// </summary>
    public ReviewAssetRepairPage(ReviewAssetRepairViewModel reviewAssetRepairViewModel)
        : base(reviewAssetRepairViewModel)
    {
        // Builds the XAML-declared controls; the view model is handed to the base class first, so
        // it exists before any bindings resolve.
        InitializeComponent();
    }
}
