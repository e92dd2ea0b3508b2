/*
 * Page code-behind whose only work is building the XAML-declared content.
 */
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class TrailerSelectPage : ContentPageBase
{
    #region C'tor
    public TrailerSelectPage()
    {
        // Without this call, none of the markup's controls are created.
        InitializeComponent();
    }
    #endregion
}
