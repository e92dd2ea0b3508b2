/*
 * Gives the menu entries fixed integers and, separately, the kinds of menu level, numbered from 0
 * by order.
 */
namespace TalsaTix.Fleet.Common
{
    public enum MenuItem
    {
        Selections = 0,
        Manage = 1,
        EventNotifications = 2,
        Settings = 3,
        Logout = 4,
        Dashboard  = 5,
        Alerts = 6
    }

    public enum MenuItemType
    {
        Root,
        FirstLevel,
        WithoutChildren,
        SingleChild
    }
}
