/*
 * Builds the portrait menu page: it registers two value converters as page resources, creates four
 * translatable labels from the language service, sets the view model as binding context, then
 * loads the markup.
 */
using CommunityToolkit.Maui.Converters;
using ValroLio.Mobile.Core.Converters;
using ValroLio.Mobile.Languaging.Helpers;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class MenuPagePortrait : MenuContentPage
{
    private MenuPagePortrait menuPage;
    private MenuCarousel Menu;

    public TranslatableString SignOutText { get; set; }
    public TranslatableString AboutText { get; set; }
    public TranslatableString SupportText { get; set; }
    public TranslatableString SettingsText { get; set; }

    public MenuPagePortrait(IMainMenuViewModel viewModel, ILanguageService languageService)
    {
        // Converters are added before InitializeComponent so that markup lookups by these keys
        // resolve while the page loads.
        Resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        Resources.Add("ByteToImageConverter", new ByteArrayToImageSourceConverter());

        // Labels are assigned before InitializeComponent, so markup that reads them finds them
        // set.
        SignOutText = new TranslatableString("Sign out", languageService);
        AboutText = new TranslatableString("About", languageService);
        SupportText = new TranslatableString("Support", languageService);
        SettingsText = new TranslatableString("Settings", languageService);  

        BindingContext = viewModel;

        InitializeComponent();
    }

    /// <summary>
    /// The base page reaches the carousel only through this override, which returns the Menu field.
    /// </summary>
    public override MenuCarousel MenuCarousel => Menu;
}
