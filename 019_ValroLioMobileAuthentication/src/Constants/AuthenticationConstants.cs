/*
 * Groups two storage key names, a fourteen-day refresh token lifetime, and default and standard
 * polling time values for authentication.
 */
namespace ValroLio.Mobile.Authentication.Constants;

internal class AuthenticationConstants
{
    public const string DriverAccounts = "DriverAccounts";
    public const string DriverProfiles = "DriverProfiles";
    public const int RefreshTokenExpiryDays = 14;

    public const double DefaultAuthPollingTime = 30;
    public const double StandardAuthPollingDifference = 20;
}
