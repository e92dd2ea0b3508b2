using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

/// <summary>
/// Represents a user interface page for managing and displaying vehicle inspections within the mobile application.
/// </summary>
/// <remarks>The InspectionPage class extends ContentPageBase and provides functionality for displaying and
/// interacting with inspection-related content, using an InspectionViewModel as its BindingContext.</remarks>
public partial class InspectionPage : ContentPageBase
{
    /// <summary>
    /// Yields null whenever BindingContext is unset or is not an InspectionViewModel, so callers
    /// must null-check rather than assume the page always has its view model.
    /// </summary>
    private InspectionViewModel? ViewModel => BindingContext as InspectionViewModel;
}
