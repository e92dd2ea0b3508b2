/*
 * Names notifications whose read state is to change. The id list starts empty and the MarkAsUnRead
 * flag starts false.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationUpdate : ModelBase
    {
        public ModelNotificationUpdate()
        {
            Initialise();
        }

        private void Initialise()
        {
            NotificationIdCollection = new List<string>();
            MarkAsUnRead = false;
        }

        public IList<string> NotificationIdCollection { get; set; }

        public bool MarkAsUnRead { get; set; }
    }
}
