/*
 * Request for the sub-trips of a trip, with a view mode, event ids and a date range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip
{
    public sealed class DtoReqTripsGetSubTripListByTripInfo : DtoRequestBase
    {
        public DtoReqTripsGetSubTripListByTripInfo()
        {
            TripId = 0;
            ViewMode = 0;
            EventIds = new List<long>();
        }

        public long TripId { get; set; }

        public int ViewMode { get; set; }

        /// <summary>
        /// Only view mode 0 counts as an asset request.
        /// </summary>
        public bool IsAssetRequest => ViewMode == 0;

        public IList<long> EventIds { get; set; }

        /// <summary>
        /// FromDate and ToDate are not set by the constructor, so they start at DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public override string GetParameters()
        {
            // Replaces a null list with an empty one before counting.
            if (EventIds == null)
            {
                EventIds = new List<long>();
            }

            string evenIdString = "";
            if (EventIds.Count > 0)
            {
                evenIdString = EventIds.Aggregate("", (current, id) => current + $"{id}, ");
            }

            // The event ids are set off by colons, e.g. ":EventIds=5, :". The dates are not
            // logged.
            return $"{base.GetParameters()}, :EventIds={evenIdString}:, TripId={TripId}, ViewMode={ViewMode}";
        }
    }
}
