/*
 * Code-behind for a MAUI page that binds its view model and hands a tapped account to that view
 * model's selection command.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.ViewModels;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.Mobile.Authentication.Pages;

public partial class AccountSelectionPage : ContentPageBase
{
    public AccountSelectionPage(AccountSelectionPageViewModel viewModel) : base(viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
	}

    private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
        if (BindingContext is AccountSelectionPageViewModel viewModel)
        {
            // The tap's parameter is expected to carry the tapped DriverProfileDto, which goes to
            // the command unchanged.
            var account = (DriverProfileDto)e.Parameter!;
            viewModel.OnAccountSelectedCommand.Execute(account);
        }
    }
}
