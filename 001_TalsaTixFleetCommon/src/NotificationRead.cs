/*
 * Gives two read filters: a status summarising a whole notification list, and an all, read or
 * unread choice.
 */
namespace TalsaTix.Fleet.Common
{
    public enum NotificationListReadStatus
    {
        AllUnread = 0,
        AllRead = 1,
        BothReadAndUnread = 2,
        Read = 3,
        UnRead = 4,
        None = 5
    }

    public enum NotificationRead
    {
        All = 0,
        Read = 1,
        Unread = 2
    }
}
