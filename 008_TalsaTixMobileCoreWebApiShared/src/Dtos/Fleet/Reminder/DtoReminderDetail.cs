/*
 * Full reminder: ids for the reminder, organisation and entity, the entity kind as a byte, the
 * current odometer, a classification, duration and distance rules, and the recipients. The
 * constructor leaves the recipient list empty. Classification and both rules are never set here,
 * so each stays null until assigned and readers must allow for any of them missing.
 */
using System;

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderDetail : DtoBase
    {
        public DtoReminderDetail()
        {
            // Explicitly null, the same as its default, so a new reminder carries no odometer
            // reading.
            CurrentOdometer = null;
            RecipientCollection = new List<DtoReminderRecipient>();
        }
        
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long EntityId { get; set; }
        public byte EntityType { get; set; }
        public DtoOdometer CurrentOdometer { get; set; }

        public DtoReminderClassification Classification { get; set; }
        public DtoReminderDurationRule DurationRule { get; set; }
        public DtoReminderDistanceRule DistanceRule { get; set; }

        public List<DtoReminderRecipient> RecipientCollection { get; set; }
    }
}
