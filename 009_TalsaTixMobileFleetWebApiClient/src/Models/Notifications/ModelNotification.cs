/*
 * Represents a stored notification shown to a user. It holds event, asset, driver and organisation
 * details, the rule type that raised it, an image URL and a read flag. It keeps two times: the
 * zoned time of the event and the UTC time the notification was created.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotification : ModelBase
    {
        public ModelNotification()
        {
        }

        private void Initialise()
        {
        }

        public string NotificationId { get; set; }

        public string EventName { get; set; }

        public string AssetDescription { get; set; }

        public string RegistrationNumber { get; set; }

        public string OrgName { get; set; }

        public string AssetId { get; set; }

        public string DriverId { get; set; }

        public string DriverName { get; set; }

        // The time the event occurred.
        public ModelZonedDateTime EventTime { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// RuleType is the shared enum here, while ModelEventPushNotification carries the rule type
        /// as a string.
        /// </summary>
        public CoreEnums.NotificationRuleType RuleType { get; set; }

        /// <summary>
        /// IsRead is false on a new instance, because bool defaults to false and the constructor
        /// sets nothing.
        /// </summary>
        public bool IsRead { get; set; }

        public string EmployeeNumber { get; set; }

        // The time the notification was created in the system.
        // Represented in UTC time.
        public DateTime CreatedUtcTime { get; set; }
    }
}
