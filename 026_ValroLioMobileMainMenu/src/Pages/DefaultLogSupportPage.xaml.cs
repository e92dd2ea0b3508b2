/*
 * Page whose constructor receives a log support view model, sets it as the binding context, then
 * loads the XAML layout.
 */
namespace ValroLio.Mobile.MainMenu.Pages;

using CommunityToolkit.Maui.Views;
using ValroLio.Mobile.Core.Helpers;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.MainMenu.ViewModels;
using Mopups.Services;

public partial class DefaultLogSupportPage : ContentPageBase
{
    public DefaultLogSupportPage(ILogSupportViewModel viewModel)
    {
        // Set before loading the layout, so bindings created from XAML already see the view model.
        BindingContext = viewModel;
        this.InitializeComponent();
    }
}
