/*
 * Names the tab destinations a router can select.
 */
namespace TalsaTix.Fleet.Core.Routers
{
    public enum TabRoute
    {
        /// <summary>
        /// Unknown is 0, so an unset TabRoute reads as Unknown. Map is 1 and Dashboard is 5.
        /// </summary>
        Unknown = 0,
        Map,
        Notifications,
        Menu,
        FleetOverview,
        Dashboard
    }
}
