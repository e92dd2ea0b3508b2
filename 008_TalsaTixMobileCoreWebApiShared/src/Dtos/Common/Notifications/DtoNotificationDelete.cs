/*
 * Lists the string ids of notifications to delete. The list is created empty in the constructor,
 * so it is never null on a new instance.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationDelete : DtoBase
    {
        public DtoNotificationDelete()
        {
            Initialise();
        }

        private void Initialise()
        {
            NotificationIds = new List<String>();
        }

        public IList<String> NotificationIds { get; set; }
    }
}
