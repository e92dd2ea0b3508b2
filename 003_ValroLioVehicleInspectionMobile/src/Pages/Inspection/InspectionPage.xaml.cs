using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core.Tools;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.Mobile.Controls;
using Telerik.Maui.Controls;
using ValroLio.Reactive.DependencyInjection.Runtime;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

[DependencyRegister(RegisterAs.Transient)]
public partial class InspectionPage : ContentPageBase
{

    /// <summary>
    /// Registered as transient, so each navigation gets a fresh page; the bindings in the XAML
    /// expect an InspectionViewModel as binding context.
    /// </summary>
    public InspectionPage()
    {
        // Builds the XAML tree.
        this.InitializeComponent();
    }
}
