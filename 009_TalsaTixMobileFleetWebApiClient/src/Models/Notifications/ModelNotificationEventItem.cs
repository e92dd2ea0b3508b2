using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    /// <summary>
    /// Event item query that can be narrowed to one notification.
    /// </summary>
    public class ModelNotificationEventItem : ModelEventItem
    {
        public ModelNotificationEventItem()
        {
            Initialise();
        }

        private void Initialise()
        {
            NotificationId = null;
        }

        /*
         * Populated when user is only interested in a specific notification
         */
        public string NotificationId { get; set; }
    }
}
