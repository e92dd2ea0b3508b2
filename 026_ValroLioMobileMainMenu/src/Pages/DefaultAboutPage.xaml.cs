/*
 * Builds the About page, whose constructor copies the configured app name, wraps the fixed "About"
 * key and the configured description as translatable strings, then sets the view model as binding
 * context before loading the XAML.
 */
using ValroLio.Mobile.MainMenu.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Core.Configuration;
using Microsoft.Extensions.Options;
using ValroLio.Mobile.MainMenu.Configuration;
using ValroLio.Mobile.Languaging.Helpers;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class DefaultAboutPage : ContentPage
{
	/// <summary>
	/// These auto-properties raise no change notification, so values reassigned after construction
	/// won't update bound views.
	/// </summary>
	public string AppName { get; set; }
	public TranslatableString AboutText { get; set; }
	public TranslatableString CyroNexAboutText { get; set; }
	public DefaultAboutPage(DefaultAboutViewModel viewModel, ILanguageService languageService, AppOptions appOptions, IOptions<MenuPageOptions> menuPageOptions)
	{
		AppName = appOptions.ApplicationName;
		AboutText = new TranslatableString("About", languageService);
		// CyroNexAboutText shows the configured description, translated.
		CyroNexAboutText = new TranslatableString(menuPageOptions.Value.AboutPageDescription, languageService);
		BindingContext = viewModel;
        InitializeComponent();
	}
}
