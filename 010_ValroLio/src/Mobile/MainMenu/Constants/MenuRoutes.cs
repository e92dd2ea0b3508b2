/*
 * Default route names that MenuPageOptions falls back to for unset menu pages.
 */
namespace ValroLio.Mobile.MainMenu.Constants;

public class MenuRoutes
{
    public const string AboutPage = "DefaultAboutPage";
    public const string LogSupportPage = "DefaultLogSupportPage";
    public const string SettingsPage = "DefaultSettingsPage";
    public const string SupportPage = "DefaultSupportPage";
}
