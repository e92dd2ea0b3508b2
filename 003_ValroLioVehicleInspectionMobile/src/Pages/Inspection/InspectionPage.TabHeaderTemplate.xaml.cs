/*
 * Holds one static template that the partial InspectionPage class can use to build its tab header
 * views.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Logging;
using ValroLio.VehicleInspection.Api.Shared;
using ValroLio.VehicleInspection.Mobile.Data;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionPage : ContentPageBase
{
    /// <summary>
    /// Every page instance shares this one template, but each time the template is used its lambda
    /// creates a new TabHeaderTemplate view.
    /// </summary>
    private static readonly DataTemplate TabHeaderItemTemplate = new DataTemplate(() => new TabHeaderTemplate());
}
