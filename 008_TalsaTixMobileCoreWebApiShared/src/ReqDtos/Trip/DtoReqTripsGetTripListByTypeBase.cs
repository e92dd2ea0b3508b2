/*
 * Shared base for trip-list requests by asset or by driver. It holds one id, event ids, nullable
 * paging markers (before or after trip, last cost, fuel and entry date) and an optional date
 * range. IsInitialRequest reports whether any paging marker is set, and GetParameters builds the
 * log text from a subset of the fields.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip
{
    public abstract class DtoReqTripsGetTripListByTypeBase : DtoRequestBase
    {
        /// <summary>
        /// Every paging marker starts null, so a freshly built request counts as initial.
        /// </summary>
        protected DtoReqTripsGetTripListByTypeBase()
        {
            AssetOrDriverId = 0;
            EventIds = new List<long>();
            BeforeTripId = null;
            AfterTripId = null;
            LastCostEntryId = null;
            LastFuelEntryId = null;
            LastEntryDate = null;
            FromDate = null;
            ToDate = null;
        }

        /// <summary>
        ///     Asset or Driver Id
        /// </summary>
        public long AssetOrDriverId { get; set; }

        public IList<long> EventIds { get; set; }

        public long? BeforeTripId { get; set; }

        public long? AfterTripId { get; set; }

        public long? LastCostEntryId { get; set; }

        public long? LastFuelEntryId { get; set; }

        public DtoZonedDateTime LastEntryDate { get; set; }

        public DtoZonedDateTime FromDate { get; set; }

        public DtoZonedDateTime ToDate { get; set; }

        public bool IsInitialRequest
        {
            // True only while all five markers are unset. Setting BeforeTripId to 10, for example,
            // makes it false. FromDate, ToDate and EventIds play no part.
            get { return !BeforeTripId.HasValue && !AfterTripId.HasValue && !LastCostEntryId.HasValue && !LastFuelEntryId.HasValue && LastEntryDate == null; }
        }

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

            // The cost, fuel and entry-date markers and the date range are not logged. Null trip
            // markers appear as empty, e.g. "BeforeTripId=".
            return $"{base.GetParameters()}, AssetOrDriverId={AssetOrDriverId}, :EventIds={evenIdString}:, BeforeTripId={BeforeTripId}, AfterTripId={AfterTripId}";
        }
    }
}
