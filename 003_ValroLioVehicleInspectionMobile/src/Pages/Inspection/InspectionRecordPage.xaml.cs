/*
 * Shows an inspection record bound to its view model, and runs the base appearing logic after a
 * half-second delay.
 */
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionRecordPage : ValroLio.Mobile.Core.Pages.ContentPageBase
{
    public InspectionRecordPage(InspectionRecordViewModel viewModel)
    {
        // Assigned before InitializeComponent, so XAML bindings find the view model as the page is
        // built.
        BindingContext = viewModel;

        this.InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        await Task.Delay(500);

        base.OnAppearing();
    }
}
