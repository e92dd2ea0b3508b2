/*
 * Request for the positions of a trip, with a view mode and an optional sub-trip.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Position
{
    public sealed class DtoReqPositionGetPositionsForTrip : DtoRequestBase
    {
        public DtoReqPositionGetPositionsForTrip()
        {
            OrgId = 0;
            TripId = 0;
            ViewMode = 0;
            SubTripId = null;
        }

        public long TripId { get; set; }

        public int ViewMode { get; set; }

        public long? SubTripId { get; set; }

        /// <summary>
        /// Only view mode 0 counts as an asset request.
        /// </summary>
        public bool IsAssetRequest => ViewMode == 0;

        public bool HasEndDate { get; set; }

        public override string GetParameters()
        {
            // HasEndDate is not logged, and a null SubTripId is rendered as empty.
            return $"{base.GetParameters()}, TripId={TripId}, ViewMode={ViewMode}, SubTripId={SubTripId}";
        }
    }
}
