/*
 * Holds lowercase error texts for failed checks on request inputs such as correlation id,
 * platform, environment, account, user, session token, permissions and login credentials.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Status
{
    public static class TalsaTixStatusMessages
    {
        /// <summary>
        /// Because these are const, their values are copied into calling assemblies at compile
        /// time, so those callers must be rebuilt after a change.
        /// </summary>
        public const string CorrelationIdError = "invalid correlation id";
        public const string PlatformTypeError = "invalid platform type";
        /// <summary>
        /// Used when the name is absent from the settings file, whereas EnvironmentNameError covers
        /// a name that is present but invalid.
        /// </summary>
        public const string EnvironmentNameNotFoundError = "missing environment name in settings file";
        public const string EnvironmentNameError = "invalid environment name";
        public const string AccountIdError = "invalid account id";
        public const string UserNameError = "invalid username";
        public const string SystemUserTypeError = "invalid system user type";
        public const string SessionTokenError = "invalid session token";
        public const string PermissionsError = "insufficient permissions";
        public const string LoginCredentialsError = "invalid login credentials. please correct and try again";
    }
}
