/*
 * Groups, per controller (account, organisation, profile), a route prefix and relative route
 * templates as string constants.
 */
namespace ValroLio.Authentication.Api.Shared.Http
{
    public static class HttpControllerRoutes
    {
        public static class Account
        {
            public const string RoutePrefix = "accounts";

            public const string GetAccountList = "list";

            /// <summary>
            /// Relative to the account prefix, this gives accounts/driver/{driverId}/status, where
            /// {driverId} is a placeholder filled per request.
            /// </summary>
            public const string GetDriverEnabled = "driver/{driverId}/status";
        }

        public static class Organisation
        {
            public const string RoutePrefix = "organisations";

            public const string GetOrganisationsByFeature = "features";
        }

        public static class Profile
        {
            public const string RoutePrefix = "profile";

            /// <summary>
            /// Both placeholders must be filled, so driver 5 and organisation 9 give
            /// driver/5/organisation/9.
            /// </summary>
            public const string GetDriverProfile = "driver/{driverId}/organisation/{organisationId}";
        }
    }
}
