/*
 * Lists notification ids to update, together with a MarkAsUnRead flag. The list starts empty and
 * the flag false.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationUpdate : DtoBase
    {
        public DtoNotificationUpdate()
        {
            Initialise();
        }

        private void Initialise()
        {
            NotificationIdCollection = new List<String>();
            MarkAsUnRead = false;
        }

        public IList<String> NotificationIdCollection { get; set; }
        public Boolean MarkAsUnRead { get; set; }
    }
}
