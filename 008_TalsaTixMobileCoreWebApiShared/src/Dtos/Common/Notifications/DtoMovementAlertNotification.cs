/*
 * Sets one movement alert window as days of the week plus start and end times.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoMovementAlertNotification : DtoBase
    {
        public DtoMovementAlertNotification()
        {
            Initialise();
        }

        /// <summary>
        /// The day list starts empty and both times null, so a new window has no days and no time
        /// bounds.
        /// </summary>
        private void Initialise()
        {
            DayOfWeekCollection = new List<Int32>();
            StartTime = null;
            EndTime = null;
        }

        public IList<Int32> DayOfWeekCollection { get; set; }
        public DtoZonedDateTime StartTime { get; set; }
        public DtoZonedDateTime EndTime { get; set; }
    }
}
