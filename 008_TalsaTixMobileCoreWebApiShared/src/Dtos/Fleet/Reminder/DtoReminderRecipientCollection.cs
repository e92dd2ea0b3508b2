/*
 * Recipients for one reminder, identified by ReminderId. The constructor starts the list empty;
 * the list is typed IList here, while DtoReminderDetail uses List.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderRecipientCollection : DtoBase
    {
        public DtoReminderRecipientCollection()
        {
            RecipientCollection = new List<DtoReminderRecipient>();
        }
        
        public long ReminderId { get; set; }

        public IList<DtoReminderRecipient> RecipientCollection { get; set; }
    }
}
