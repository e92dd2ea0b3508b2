using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

/// <summary>
/// Base of the menu pages: on each appearance the carousel starts from its first page and the view
/// model loads the driver's menu.
/// </summary>
public abstract class MenuContentPage : ContentPage
{
    public abstract MenuCarousel MenuCarousel { get; }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        MenuCarousel?.OnAppearing();
        if (BindingContext is IMainMenuViewModel viewModel)
        {
            await viewModel.InitializeAsync();
        }
    }
}
