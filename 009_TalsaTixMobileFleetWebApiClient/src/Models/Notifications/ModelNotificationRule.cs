/*
 * Defines a notification rule: which assets, drivers and events it watches, which recipients get
 * it, and whether it goes by email or in-app. It also has groups of fields that its comments tie
 * to habitual location, movement alert and duration-at-location rules. The constructor gives every
 * list an empty instance, so a new rule has no targets.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationRule : ModelBase
    {
        public ModelNotificationRule()
        {
            Initialise();
        }

        private void Initialise()
        {
            AssetIds = new List<string>();
            DriverIds = new List<string>();
            EventIds = new List<string>();
            // Recipients are numeric ids, while assets, drivers and events are identified by
            // strings.
            Recipients = new List<long>();
            Email = false;
            // A new rule defaults to in-app delivery only, with InApp true and Email false.
            InApp = true;
            // Habitual location rule member variable initialisations
            EntryLocationIdCollection = new List<long>();
            ExitLocationIdCollection = new List<long>();
            StartedLocationIdCollection = new List<long>();
            StoppedLocationIdCollection = new List<long>();
            // Movement alert rule member variable initialisations
            MovementAlertCollection = new List<ModelMovementAlertNotification>();
            // Duration at location rule member variable initialisations
            DurationAtLocationIdCollection = new List<long>();
            // Duration defaults to five minutes, so a duration-at-location rule built without
            // setting it still has a non-zero threshold.
            DurationAtLocationInMinutes = 5;
        }

        public IList<string> AssetIds { get; set; }

        public IList<string> DriverIds { get; set; }

        public IList<string> EventIds { get; set; }

        public IList<long> Recipients { get; set; }

        public string NotificationId { get; set; }

        public string NotificationName { get; set; }

        /// <summary>
        /// RuleType is not set in Initialise, so it starts at the enum's default value.
        /// </summary>
        public CoreEnums.NotificationRuleType RuleType { get; set; }

        public bool Email { get; set; }

        public bool InApp { get; set; }

        // Habitual location rule member variables
        public IList<long> EntryLocationIdCollection { get; set; }
        public IList<long> ExitLocationIdCollection { get; set; }
        public IList<long> StartedLocationIdCollection { get; set; }
        public IList<long> StoppedLocationIdCollection { get; set; }

        // Movement alert rule member variables
        public IList<ModelMovementAlertNotification> MovementAlertCollection { get; set; }
        // Duration at location rule member variables
        public IList<long> DurationAtLocationIdCollection { get; set; }
        public int DurationAtLocationInMinutes { get; set; }
    }
}
