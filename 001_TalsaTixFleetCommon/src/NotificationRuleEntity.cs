/*
 * Defines a notification rule: the assets, drivers and events it covers, its recipients and
 * whether it is delivered by email or in the app, and its location, duration, weekday and
 * time-window conditions.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using System;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Common
{
    public class NotificationRuleEntity
    {
        public List<long> AssetIds { get; set; }
        public List<long> DriverIds { get; set; }
        public List<long> EventIds { get; set; }
        public string NotificationId { get; set; }
        public string NotificationName { get; set; }
        public string RuleType { get; set; }
        //  Recipients
        public IList<long> Recipients { get; set; }
        public bool Email { get; set; }
        public bool InApp { get; set; }
        //  Rule details
        public IList<long> EntryLocationIdCollection { get; set; }
        public IList<long> ExitLocationIdCollection { get; set; }
        public IList<long> StartedLocationIdCollection { get; set; }
        public IList<long> StoppedLocationIdCollection { get; set; }
        public IList<long> DurationAtLocationIdCollection { get; set; }
        public int DurationAtLocationInMinutes { get; set; }
        public bool MovementBetweenSelected { get; set; }
        /// <summary>
        /// Uses System.DayOfWeek, so values run from Sunday at 0 to Saturday at 6.
        /// </summary>
        public IList<DayOfWeek> DayOfWeekCollection { get; set; }
        public ModelZonedDateTime StartTime { get; set; }
        public ModelZonedDateTime EndTime { get; set; }

        public bool NavigatingFromMap { get; set; }
    }
}
