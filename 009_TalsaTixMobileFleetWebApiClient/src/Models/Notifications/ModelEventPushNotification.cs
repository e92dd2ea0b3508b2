/*
 * Carries the content of an event notification for pushing to a device: the event name, asset,
 * driver and organisation details, the rule type, and whether a position is available.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelEventPushNotification : ModelBase
    {
        public string NotificationId { get; set; }

        public string EventName { get; set; }

        public string AssetDescription { get; set; }

        public string RegistrationNumber { get; set; }

        public string OrgName { get; set; }

        public string AssetId { get; set; }

        public string DriverId { get; set; }

        public string DriverName { get; set; }

        // The time the event occurred.
        public DateTimeOffset EventDateTime { get; set; }

        /// <summary>
        /// The event time is a DateTimeOffset with the zone name in this separate string, whereas
        /// ModelNotification keeps its event time as a ModelZonedDateTime. RuleType is a string
        /// here but an enum in ModelNotification.
        /// </summary>
        public string TimeZone { get; set; }

        public string RuleType { get; set; }

        public string EmployeeNumber { get; set; }

        public bool HasPosition { get; set; }
    }
}
