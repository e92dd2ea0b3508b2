/*
 * Binds the inspection-type page to its view model and routes the hardware back button to that
 * view model's back command.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels;

namespace ValroLio.VehicleInspection.Mobile.Pages;

public partial class InspectionTypePage : ContentPageBase
{
    private readonly InspectionTypeViewModel _viewModel;

    public InspectionTypePage(InspectionTypeViewModel viewModel)
    {
        BindingContext = _viewModel = viewModel;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        _viewModel.BackButtonCommand.Execute(null);

        // Returning true marks the back press as handled, so the page's default back navigation is
        // suppressed.
        return true;
    }
}
