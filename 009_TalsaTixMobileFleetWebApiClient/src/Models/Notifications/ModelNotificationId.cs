/*
 * Carries a list of notification ids that starts empty. It has the same shape as
 * ModelNotificationDelete but is a separate type.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationId : ModelBase
    {
        public ModelNotificationId()
        {
            Initialise();
        }

        private void Initialise()
        {
            NotificationIds = new List<string>();
        }

        public IList<string> NotificationIds { get; set; }
    }
}
