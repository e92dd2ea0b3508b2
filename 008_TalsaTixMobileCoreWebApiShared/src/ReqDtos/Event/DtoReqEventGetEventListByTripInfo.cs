/*
 * Request for a trip's events, with a view mode, an optional sub-trip, a date window and the
 * current and previous trip boundaries held as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Event
{
    public sealed class DtoReqEventGetEventListByTripInfo : DtoRequestBase
    {
        public DtoReqEventGetEventListByTripInfo()
        {
            OrgId = 0;
            EventIds = new List<long>();
            TripId = 0;
            ViewMode = 0;
            SubTripId = null;
            HasEndDate = false;
            // The window is fixed when the object is built, running from one month before UtcNow
            // to two days after it. A request built at noon UTC covers noon a month earlier to
            // noon two days later.
            StartDate = (DateTime.UtcNow.AddMonths(-1));
            EndDate = (DateTime.UtcNow.AddDays(2));
            CurrentTripStartDate = null;
            CurrentTripEndDate = null;
            PreviousTripEndDate = null;
        }

        public IList<long> EventIds { get; set; }

        public long TripId { get; set; }

        public int ViewMode { get; set; }

        /// <summary>
        /// View mode 0 counts as an asset request; any other value does not.
        /// </summary>
        public bool IsAssetRequest => ViewMode == 0;

        public long? SubTripId { get; set; }

        public bool HasEndDate { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string CurrentTripStartDate { get; set; }

        public string CurrentTripEndDate { get; set; }

        public string PreviousTripEndDate { get; set; }

        public override string GetParameters()
        {
            // Replaces a null list with an empty one so that Count and Aggregate below are safe.
            if (EventIds == null)
            {
                EventIds = new List<long>();
            }

            string idString = "";
            if (EventIds.Count > 0)
            {
                idString = EventIds.Aggregate("", (current, id) => current + $"{id}, ");
            }

            // Dates and trip boundaries are left out of the text, and a null SubTripId shows as
            // empty, e.g. "SubTripId=".
            return $"{base.GetParameters()},EventIds={idString}, TripId={TripId}, ViewMode={ViewMode}, SubTripId={SubTripId}";
        }
    }
}
