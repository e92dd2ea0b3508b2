/*
 * Describes one person who receives a reminder: their name, mobile number and email address, a
 * recipient type, and separate flags for email and in-app delivery.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder
{
    public class ModelReminderRecipient : ModelBase
    {
        public long Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MobileNumber { get; set; }

        public string EmailAddress { get; set; }

        public CoreEnums.ReminderRecipientType RecipientType { get; set; }

        public bool EmailNotification { get; set; }

        public bool InAppNotification { get; set; }
    }
}
