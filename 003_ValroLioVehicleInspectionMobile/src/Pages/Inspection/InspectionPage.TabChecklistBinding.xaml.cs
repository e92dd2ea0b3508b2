/*
 * Configures any bindable list control so its items come from the current binding context's
 * ChecklistDisplay and each item renders as a CheckListItem.
 */
using Microsoft.Maui.Controls;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;
public partial class InspectionPage : ContentPageBase {
    private static void BindTabChecklist(BindableObject target, BindableProperty itemsSourceProperty, BindableProperty itemTemplateProperty) {
        // The path resolves against the target's BindingContext, so it must expose
        // ChecklistDisplay.
        target.SetBinding(itemsSourceProperty, new Binding(nameof(TabListItemModel.ChecklistDisplay)));
        // The factory runs per item, so every row gets its own control.
        target.SetValue(itemTemplateProperty, new DataTemplate(() => new CheckListItem()));
    }
}
