/*
 * Defines a notification rule: which assets, drivers and events it covers, who receives it, and
 * over which channels. It also holds location id lists for entry, exit, start, stop, duration,
 * over-speeding, distance and events at a location, plus movement alert windows. The constructor
 * fills every collection, so a new rule serialises with empty lists rather than nulls;
 * NotificationId, NotificationName and RuleType stay unset.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationRule : DtoBase
    {
        public DtoNotificationRule()
        {
            Initialise();
        }

        /// <summary>
        /// In-app delivery is on and email is off by default, and the duration threshold starts at
        /// zero minutes.
        /// </summary>
        private void Initialise()
        {
            AssetIds = new List<String>();
            DriverIds = new List<string>();
            EventIds = new List<string>();
            Recipients = new List<long>();
            InApp = true;
            Email = false;
            EntryLocationIdCollection = new List<long>();
            ExitLocationIdCollection = new List<long>();
            StartedLocationIdCollection = new List<long>();
            StoppedLocationIdCollection = new List<long>();
            MovementAlertCollection = new List<DtoMovementAlertNotification>();
            DurationAtLocationIdCollection = new List<long>();
            DurationAtLocationInMinutes = 0;
            OverSpeedingInLocationIdCollection = new List<long>();
            DistanceInLocationIdCollection = new List<long>();
            EventAtLocationIdCollection = new List<long>();
        }

        #region Properties

        /// <summary>
        /// Asset, driver and event ids are held as strings, while recipients and location ids are
        /// Int64.
        /// </summary>
        public IList<String> AssetIds { get; set; }
        public IList<String> DriverIds { get; set; }
        public IList<String> EventIds { get; set; }
        public IList<Int64> Recipients { get; set; }
        public String NotificationId { get; set; }
        public String NotificationName { get; set; }
        public CoreEnums.NotificationRuleType RuleType { get; set; }
        public Boolean Email { get; set; }
        public Boolean InApp { get; set; }
        /// <summary>
        /// The location lists are typed as List rather than IList, unlike the id lists above.
        /// Assigning null replaces the empty list the constructor created.
        /// </summary>
        public List<Int64> EntryLocationIdCollection { get; set; }
        public List<Int64> ExitLocationIdCollection { get; set; }
        public List<Int64> StartedLocationIdCollection { get; set; }
        public List<Int64> StoppedLocationIdCollection { get; set; }
        public List<DtoMovementAlertNotification> MovementAlertCollection { get; set; }
        public List<Int64> DurationAtLocationIdCollection { get; set; }
        public Int32 DurationAtLocationInMinutes { get; set; }
        public List<Int64> OverSpeedingInLocationIdCollection { get; set; }
        public List<Int64> DistanceInLocationIdCollection { get; set; }
        public List<Int64> EventAtLocationIdCollection { get; set; }

        #endregion
    }
}
