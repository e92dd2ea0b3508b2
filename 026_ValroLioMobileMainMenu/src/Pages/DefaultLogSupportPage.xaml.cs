namespace ValroLio.Mobile.MainMenu.Pages;

using CommunityToolkit.Maui.Views;
using ValroLio.Mobile.Authentication.Services.Interfaces;
using ValroLio.Mobile.Authentication.ViewModels.Interfaces;
using ValroLio.Mobile.Core.Helpers;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Resource;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.MainMenu.ViewModels;
using ValroLio.Mobile.MainMenu.ViewModels.Interfaces;
using ValroLio.Mobile.MainMenu.Views.Mopups;
using Mopups.Services;

public partial class DefaultLogSupportPage : ContentPageBase
{
    /// <summary>
    /// The base receives the page name and view model before InitializeComponent, so the XAML
    /// bindings typed to ILogSupportViewModel resolve against that view model.
    /// </summary>
    public DefaultLogSupportPage(ILogSupportViewModel viewModel) : base(nameof(DefaultLogSupportPage), viewModel)
    {
        // Builds the XAML tree, including the AttachmentsListView SizeChanged handler the markup
        // references.
        this.InitializeComponent();
    }
}
