/*
 * Lists the ids of notifications to delete. The list starts empty, so an instance that is left
 * unchanged names no notifications.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationDelete : ModelBase
    {
        public ModelNotificationDelete()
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
