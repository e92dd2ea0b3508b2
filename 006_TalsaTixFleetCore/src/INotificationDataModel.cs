
/*
 * Notification record with an id, an ISO event-time string, and selected and read flags.
 */
namespace TalsaTix.Fleet.Core
{
    public interface INotificationDataModel
    {
        string NotificationId { get; set; }
        string EventTimeIsoDTStr { get; set; }
        bool Selected { get; set; }
        bool IsRead { get; set; }
    }
}
