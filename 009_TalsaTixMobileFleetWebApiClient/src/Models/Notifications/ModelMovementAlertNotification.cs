/*
 * Describes when a movement alert applies: a list of weekdays and an optional zoned start and end
 * time.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelMovementAlertNotification : ModelBase
    {
        public ModelMovementAlertNotification()
        {
            Initialise();
        }

        private void Initialise()
        {
            DayOfWeekCollection = new List<DayOfWeek>();
            // Start and end default to null, so a new alert has no time window and an empty
            // weekday list; code that reads it has to handle null times.
            StartTime = null;
            EndTime = null;
        }

        public IList<DayOfWeek> DayOfWeekCollection { get; set; }

        public ModelZonedDateTime StartTime { get; set; }

        public ModelZonedDateTime EndTime { get; set; }
    }
}
