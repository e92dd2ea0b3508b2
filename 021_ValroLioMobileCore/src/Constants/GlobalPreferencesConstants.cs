/*
 * Holds the shared string keys for stored account, organisation, sign-in and token-time values,
 * plus a keychain group name and the sign-in scope list.
 */
namespace ValroLio.Mobile.Core.Constants
{
    public static class GlobalPreferencesConstants
    {
        public const string PreferencesCurrentAccountId = "CurrentAccountId";
        public const string PreferencesGlobalIntent = "GlobalIntent";
        public const string PreferencesGlobalSignIn = "GlobalSignedIn";
        public const string PreferencesCurrentOrgId = "CurrentOrgId";
        public const string TokenAuthenticationTime = "TokenAuthenticationTime";
        public const string IOSKeyChainGroup = "group.com.jaldeno.mobile.sollazo";
        /// <summary>
        /// Scopes is a mutable static array rather than a constant, so any caller can replace it or
        /// change its elements at run time.
        /// </summary>
        public static string[] Scopes = new[] { "openid" };
    }
}
