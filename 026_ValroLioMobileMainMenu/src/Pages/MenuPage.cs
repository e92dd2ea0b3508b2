/*
 * Hosts the menu route as a modal page with no flyout and no tab bar, showing the content taken
 * from a portrait or a landscape layout page. The constructor picks the layout from the display
 * orientation. After that, each size allocation where both sides are positive picks it by
 * comparing width with height, so 800 by 400 gives landscape. The carousel the base class resets
 * is always the current layout's.
 */
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

/// <summary>
/// The menu route: shows the portrait or the landscape layout, following the screen's orientation.
/// </summary>
public class MenuPage : MenuContentPage
{
    private readonly IMainMenuViewModel _viewModel;
    private readonly ILanguageService _languageService;
    private MenuContentPage _layout;

    public MenuPage(IMainMenuViewModel viewModel, ILanguageService languageService)
    {
        _viewModel = viewModel;
        _languageService = languageService;
        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        Shell.SetPresentationMode(this, PresentationMode.Modal);
        Shell.SetTabBarIsVisible(this, false);
        BindingContext = viewModel;
        ShowLayout(DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape);
    }

    public override MenuCarousel MenuCarousel => _layout.MenuCarousel;

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        if (width > 0 && height > 0)
        {
            ShowLayout(width > height);
        }
    }

    private void ShowLayout(bool landscape)
    {
        // Returns when the wanted layout is already shown, so repeated size allocations keep the
        // same content and view state.
        if (_layout != null && (_layout is MenuPageLandscape) == landscape)
        {
            return;
        }

        _layout = landscape ? new MenuPageLandscape(_viewModel, _languageService) : new MenuPagePortrait(_viewModel, _languageService);
        var content = _layout.Content;
        _layout.Content = null;
        Content = content;
    }
}
