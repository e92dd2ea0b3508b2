/*
 * Holds a single badge count for notifications. The constructor sets it to 0, which is also the
 * value an int has by default.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationBadgeCount : ModelBase
    {
        public ModelNotificationBadgeCount()
        {
            Initialise();
        }

        private void Initialise()
        {
            BadgeCount = 0;
        }

        public int BadgeCount { get; set; }
    }
}
