/*
 * Classifies a reminder with a string id, a description and a category taken from the shared
 * ReminderClassificationCategory enum.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder
{
    public class ModelReminderClassification : ModelBase
    {
        public string Id { get; set; }

        public string Description { get; set; }

        public CoreEnums.ReminderClassificationCategory Category { get; set; }
    }
}
