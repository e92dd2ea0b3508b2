/*
 * Reminder recipient with a name, contact details, a byte recipient type and two notification
 * switches.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderRecipient : DtoBase
    {
        public DtoReminderRecipient()
        {
            // These assignments restate the defaults: a new recipient has no name or contact
            // details and both channels off, and RecipientType stays 0 until set.
            FirstName = null;
            LastName = null;
            MobileNumber = null;
            EmailAddress = null;
            EmailNotification = false;
            InAppNotification = false;
        }
        
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }
        public string EmailAddress { get; set; }
        public byte RecipientType { get; set; }
        public bool EmailNotification { get; set; }
        public bool InAppNotification { get; set; }
    }
}
