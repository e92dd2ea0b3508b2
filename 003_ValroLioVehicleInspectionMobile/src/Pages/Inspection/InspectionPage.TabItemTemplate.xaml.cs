/*
 * Builds the per-tab template for a Telerik TabView, binding each header to the item's
 * TabHeaderText and rendering the supplied template as the tab's body.
 */
using CommunityToolkit.Maui.Core;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Languaging;
using ValroLio.Reactive;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using Microsoft.Extensions.Logging;
using Telerik.Maui.Controls;


namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionPage : ContentPageBase
{
    private static DataTemplate CreateTabItemTemplate(DataTemplate tabContentTemplate)
    {
        // The factory runs for each tab item, so every tab gets its own TabViewItem.
        return new DataTemplate(() =>
        {
            var tabViewItem = new TabViewItem();
            tabViewItem.SetBinding(TabViewItem.HeaderTextProperty, new Binding(nameof(TabListItemModel.TabHeaderText)));
            // Set directly rather than bound, so all tabs share the one content template passed
            // in.
            tabViewItem.SetValue(TabViewItem.ContentTemplateProperty, tabContentTemplate);
            return tabViewItem;
        });
    }
}
