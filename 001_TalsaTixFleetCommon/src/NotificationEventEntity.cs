/*
 * Adds a notification id to all of the trip event fields.
 */
namespace TalsaTix.Fleet.Common
{
    public class NotificationEventEntity : TripEventEntity
    {
        public string NotificationId { get; set; }
    }
}
