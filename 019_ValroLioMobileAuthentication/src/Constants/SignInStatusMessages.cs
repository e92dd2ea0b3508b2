/*
 * Shared text constants for sign-in failures and for progress reporting while the app starts up
 * and loads accounts.
 */
namespace ValroLio.Mobile.Authentication.Constants;

/// <summary>
/// Error texts covering driver account loading, an empty account list, account access, missing
/// startup configuration and invalid or unavailable configuration.
/// </summary>
internal class SignInStatusMessages
{
    public const string LoadingDriverAccountError = "There was an error loading your information";
    public const string NoDriverAccountsError = "No driver accounts loaded for this user";
    public const string SignInError = "We are not able to access your account at the moment";
    public const string MissingHomePage = "Startup not configured";
    public const string ConfigInvalid = "Current configuration invalid";
    public const string ConfigUnavailable = "Required service temporarily unavailable";
}

/// <summary>
/// Progress texts for each startup stage, from running startup code through environment checks and
/// authentication to loading account information.
/// </summary>
internal class DebugStatusMessages
{
    public const string StartingApp = "Running startup code";
    public const string EnvironmentCheck = "Checking current environment";
    public const string EnvironmentLoad = "Loading current environment";
    public const string SignInSilent = "Authenticating current user";
    public const string SignedInLoading = "Signed in, loading";
    public const string AccountDriver = "Loading accounts";
    public const string AccountInformation = "Loading account information";
}
