/*
 * An event item tied to a notification by id.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationEventItem : DtoEventItem
    {
        public DtoNotificationEventItem()
        {
            Initialise();
        }

        /// <summary>
        /// Runs after the base constructor's own private setup, which remains in effect; both
        /// private methods execute, base first.
        /// </summary>
        private void Initialise()
        {
            NotificationId = null;
        }

        #region Properties

        public String NotificationId { get; set; }
        #endregion
    }
}
