/*
 * Builds the MAUI pieces the page uses to show its checklist: a template that makes one
 * collapsible item view, and bindings to the view model's item list and busy flag.
 */
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection
{
    public partial class InspectionRecordPage : ContentPageBase
    {
        /// <summary>
        /// The factory runs once per rendered item, so each item gets its own new control.
        /// </summary>
        private static DataTemplate CreateCheckListItemTemplate()
            => new DataTemplate(() => new CollapsibleCheckListItem());

        /// <summary>
        /// The nameof path follows property renames and resolves against the current
        /// BindingContext.
        /// </summary>
        private static Binding CreateCheckListItemsBinding()
            => new Binding(nameof(InspectionRecordViewModel.CollapsibleListItemModels));

        private static Binding CreateIsBusyBinding()
            => new Binding(nameof(InspectionRecordViewModel.IsBusy));
    }
}
