/*
 * Navigation route strings for the account selection, developer settings and sign-in pages.
 */
namespace ValroLio.Mobile.Authentication.Constants;

public class AuthenticationRoutes
{
    public const string AccountSelectionRoute = "AccountSelectionPage";
    public const string DeveloperSettingsRoute = "DeveloperSettingsPage";

    /// <summary>
    /// This route alone starts with a double slash, unlike the two page routes above.
    /// </summary>
    public const string SignInRoute = "//SignInPage";
}
