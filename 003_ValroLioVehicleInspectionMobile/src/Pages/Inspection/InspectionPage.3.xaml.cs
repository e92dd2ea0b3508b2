using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Authentication.Abstractions;
using ValroLio.Mobile.Controls.Enums;
using ValroLio.Mobile.Core.Models.TalsatixNavigation;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core.Popups;
using ValroLio.Mobile.Data.Abstractions.Forms;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Models;
using ValroLio.Mobile.Core.Models.Navigate;
using ValroLio.Mobile.Core.Models.Navigation;
using ValroLio.Mobile.Core.Models.Popup;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Abstractions.Forms.Dto;
using ValroLio.Mobile.Data.Forms;
using ValroLio.Mobile.Logging;
using ValroLio.VehicleInspection.Api.Shared;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Notifications;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionPage : ContentPageBase
{
    /// <summary>
    /// Shared by every instance of this page, but the factory runs once per header, so each tab
    /// gets its own TabHeaderTemplate view rather than sharing one control between tabs.
    /// </summary>
    private static readonly DataTemplate TabHeaderItemTemplate = new DataTemplate(() => new TabHeaderTemplate());

    public InspectionPage()
    {
    }
}
