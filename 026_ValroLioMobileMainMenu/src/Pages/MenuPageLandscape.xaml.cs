/*
 * Builds the landscape main-menu page: the constructor registers value converters in the page
 * resources, creates translatable labels for sign out, about, support and settings through the
 * language service, sets the view model as binding context, and only then loads the XAML.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Converters;
using ValroLio.Mobile.Languaging.Helpers;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class MenuPageLandscape : MenuContentPage
{
    private MenuPageLandscape menuPage;
    private MenuCarousel Menu;

    public MenuPageLandscape(IMainMenuViewModel viewModel, ILanguageService languageService)
    {
        // The converters are added before InitializeComponent so that resource lookups in the XAML
        // can find them under these keys.
        Resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        Resources.Add("ByteToImageConverter", new ByteArrayToImageSourceConverter());

        SignOutText = new TranslatableString("Sign out", languageService);
        AboutText = new TranslatableString("About", languageService);
        SupportText = new TranslatableString("Support", languageService);
        SettingsText = new TranslatableString("Settings", languageService);

        BindingContext = viewModel;

        InitializeComponent();
    }

    public TranslatableString SignOutText { get; set; }
    public TranslatableString AboutText { get; set; }
    public TranslatableString SupportText { get; set; }
    public TranslatableString SettingsText { get; set; }

    /// <summary>
    /// Hands the carousel held in the Menu field to the base menu page.
    /// </summary>
    public override MenuCarousel MenuCarousel => Menu;
}
