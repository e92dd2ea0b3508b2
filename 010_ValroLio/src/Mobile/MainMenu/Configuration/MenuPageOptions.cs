/*
 * Fills in default routes and an about description for the main menu through the options configure
 * hook.
 */
using Microsoft.Extensions.Options;
using ValroLio.Mobile.MainMenu.Constants;

namespace ValroLio.Mobile.MainMenu.Configuration;

public class MenuPageOptions : IConfigureOptions<MenuPageOptions>
{
    public string AboutPage { get; set; }
    public string AboutPageDescription { get; set; }
    public string LogSupportPage { get; set; }
    public string SettingsPage { get; set; }
    public string SupportPage { get; set; }

    /// <summary>
    /// Only null values are replaced, so an empty string set earlier is kept. A bound SettingsPage
    /// stays as it is, and a missing one becomes MenuRoutes.SettingsPage.
    /// </summary>
    public void Configure(MenuPageOptions options)
    {
        options.AboutPage = options.AboutPage ?? MenuRoutes.AboutPage;
        options.AboutPageDescription = options.AboutPageDescription ??
                                       "Tellarel";
        options.LogSupportPage = options.LogSupportPage ?? MenuRoutes.LogSupportPage;
        options.SettingsPage = options.SettingsPage ?? MenuRoutes.SettingsPage;
        options.SupportPage = options.SupportPage ?? MenuRoutes.SupportPage;
    }
}
