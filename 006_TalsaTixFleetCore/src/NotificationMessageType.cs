/*
 * Message severity levels numbered from 1, so default(NotificationMessageType) is 0 and names no
 * member.
 */
namespace TalsaTix.Fleet.Core
{
    public enum NotificationMessageType
    {
        Information = 1,
        Warning = 2,
        Error = 3,
    }
}
