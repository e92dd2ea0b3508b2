/*
 * Shows driver profiles bound to its view model: resuming marks the model initialized and reloads
 * it, and a tapped row becomes the list selection before the model handles it.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Mobile.Core.Pages;

namespace ValroLio.Mobile.Authentication.Pages;

public partial class AccountSelectionPage : ContentPageBase
{
    private readonly AccountSelectionViewModel _viewModel;

    public AccountSelectionPage(AccountSelectionViewModel viewModel)
        : base()
    {
        BindingContext = _viewModel = viewModel;
        InitializeComponent();
    }

    public async void OnResume()
    {
        _viewModel.IsInitialized = true;
        await _viewModel.InitializeAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back press, so it cannot leave this page.
        return true;
    }

    private async void TapGestureRecognizer_Tapped(
        object sender,
        TappedEventArgs e)
    {
        // A parameter that is not a DriverProfileDto clears the selection.
        ItemsListView.SelectedItem = e.Parameter as DriverProfileDto;

        await ((AccountSelectionViewModel)BindingContext).ItemSelected();
    }
}
