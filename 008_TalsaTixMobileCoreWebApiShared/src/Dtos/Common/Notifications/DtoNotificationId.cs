/*
 * Carries a list of notification ids, created empty by the constructor. Its shape matches the
 * delete request, but the two types are unrelated.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationId : DtoBase
    {
        public DtoNotificationId()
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
