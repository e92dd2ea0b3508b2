/*
 * Detaches the trailer list's platform handler whenever the page appears or disappears, and on
 * appearing binds its selection mode to the view model's CollectionSelectionMode.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Microsoft.Maui.Controls.Xaml;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TrailerSelectPage : ContentPageBase
{
    private void OnAppearingTrailerList()
    {
        TrailerList.Handler?.DisconnectHandler();

        // With any other binding context the selection mode binding is left unchanged.
        if (BindingContext is TrailerSelectViewModel viewModel)
        {
            TrailerList.SetBinding(CollectionView.SelectionModeProperty, nameof(TrailerSelectViewModel.CollectionSelectionMode));
        }
    }

    private void OnDisappearingTrailerList()
    {
        TrailerList.Handler?.DisconnectHandler();
    }
}
