/*
 * Holds the URI scheme prefixes for the dashboard and trips apps.
 */
namespace ValroLio.Core.Constants;

public static class SupportedAppRoutes
{
    public const string DashboardApp = "mixdashboard://";

    public const string TripsApp = "mixtrips://";
}
