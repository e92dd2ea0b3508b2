/*
 * Base view model giving each derived view model an async command that opens the menu page through
 * Shell, using its type name as route.
 */
using CommunityToolkit.Mvvm.Input;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.MainMenu.Pages;

namespace ValroLio.VehicleInspection.Mobile.ViewModels;

public class BaseViewModel: ViewModelBase
{
    public BaseViewModel()
    {
        NavigateToMenuCommand = new AsyncRelayCommand(OpenMenu);
    }

    public IAsyncRelayCommand NavigateToMenuCommand { get; set; }

    private async Task OpenMenu()
    {
        await Shell.Current.GoToAsync(nameof(MenuPage));
    }
}
