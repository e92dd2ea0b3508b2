/*
 * Request for the positions of an entity, tied to a trip and a position.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip
{
    public sealed class DtoReqEntityAvlPositions : DtoRequestBase
    {
        public DtoReqEntityAvlPositions()
        {
            TripId = 0;
            PositionId = 0;
            IsAssetInTrip = false;
        }

        public long TripId { get; set; }

        public long PositionId { get; set; }

        public bool IsAssetInTrip { get; set; }

        public override string GetParameters()
        {
            // Unlike most requests, this one also logs the base Id, which here sits beside TripId
            // and PositionId.
            return $"{base.GetParameters()}, Id={Id}, IsAssetInTrip={IsAssetInTrip}, TripId={TripId}, PositionId={PositionId}";
        }
    }
}
