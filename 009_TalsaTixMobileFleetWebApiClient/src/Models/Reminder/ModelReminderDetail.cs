/*
 * Describes one reminder for an entity: its classification, its recipients, and an optional
 * duration rule and distance rule. OnDuration and OnDistance report which of the two rules
 * applies.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder
{
    public class ModelReminderDetail : ModelBase
    {
        public ModelReminderDetail()
        {
            // CurrentOdometer starts null, so a reminder without an odometer reading is valid; the
            // recipient list starts empty.
            CurrentOdometer = null;
            RecipientCollection = new List<ModelReminderRecipient>();
        }

        public long Id { get; set; }

        public long OrgId { get; set; }

        public long EntityId { get; set; }

        public CoreEnums.ReminderEntityType EntityType { get; set; }

        public ModelOdometer CurrentOdometer { get; set; }

        public ModelReminderClassification Classification { get; set; }

        public ModelReminderDurationRule DurationRule { get; set; }

        public ModelReminderDistanceRule DistanceRule { get; set; }

        public List<ModelReminderRecipient> RecipientCollection { get; set; }

        /// <summary>
        /// Distance applies only when a distance rule is set and the entity type is Asset. For
        /// example, a reminder for any other entity type reports OnDistance as false even if it has
        /// a distance rule.
        /// </summary>
        public bool OnDistance => this.DistanceRule != null && CanUseDistanceRule(this.EntityType);

        public bool OnDuration => this.DurationRule != null;

        public static bool CanUseDistanceRule(CoreEnums.ReminderEntityType reminderType)
        {
            return reminderType == CoreEnums.ReminderEntityType.Asset;
        }
    }
}
