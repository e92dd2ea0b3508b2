/*
 * Binds the page to the injected view model, loads its markup, then gives the log details tab view
 * an item template wrapping a checklist template.
 */
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.Mobile.Controls;
using Telerik.Maui.Controls;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionPage : ContentPageBase
{

    public InspectionPage(InspectionViewModel viewModel)
    {
        BindingContext = viewModel;
        this.InitializeComponent();
        // This must follow InitializeComponent, which creates the named tab view.
        LogDetailsTabView.ItemTemplate = CreateTabItemTemplate(CreateChecklistTemplate());
    }
}
