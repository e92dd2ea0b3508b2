/*
 * Builds a developer settings screen: it sets up translated labels for the page, binds the page to
 * the injected view model, and sends the hardware back button to the view model's close command.
 */
using ValroLio.Mobile.Authentication.ViewModels;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Languaging.Helpers;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.Authentication.Pages;

public partial class DeveloperSettingsPage : ContentPageBase
{
    private readonly DeveloperSettingsViewModel _viewModel;

    public DeveloperSettingsPage(DeveloperSettingsViewModel viewModel, ILanguageService languageService)
    {
        // The labels are assigned before InitializeComponent, so they already hold values when the
        // page markup is built.
        PageTitle = new TranslatableString("Developer settings", languageService);
        EnvironmentText = new TranslatableString("Environment", languageService);
        LanguageText = new TranslatableString("Language", languageService);
        SaveText = new TranslatableString("Save", languageService);
        ShareText = new TranslatableString("Share log files", languageService);

        // The binding context is the view model, not the page. The field keeps a typed reference
        // for the back-button handler.
        BindingContext = _viewModel = viewModel;
        InitializeComponent();
    }

    public TranslatableString PageTitle { get; set; }
    public TranslatableString EnvironmentText { get; set; }
    public TranslatableString LanguageText { get; set; }
    public TranslatableString SaveText { get; set; }
    public TranslatableString ShareText { get; set; }

    /// <summary>
    /// Returning true marks the press as handled, so the platform's default back navigation does
    /// not run as well as the close command.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        _viewModel.CloseCommand.Execute(null);
        return true;
    }
}
