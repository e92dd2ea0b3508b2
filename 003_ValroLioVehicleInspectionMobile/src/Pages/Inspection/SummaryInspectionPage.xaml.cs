/*
 * Shows the inspection summary page, using the view model passed to the constructor as its binding
 * context.
 */
using global::ValroLio.Mobile.Core.Pages;
using global::ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection {
	public partial class SummaryInspectionPage : ContentPageBase {
		public SummaryInspectionPage(SummaryInspectionViewModel viewModel) {
			// Set before InitializeComponent, so the XAML's bindings find the view model when the
			// page loads.
			BindingContext = viewModel;
			InitializeComponent();
		}
	}
}
