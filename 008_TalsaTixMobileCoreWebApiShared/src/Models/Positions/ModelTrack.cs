/*
 * A track made of a list of positions, trip and position ids, and two flags. Initialise gives all
 * of them explicit starting values.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions
{
    public class ModelTrack : ModelBase
    {
        public ModelTrack()
        {
            Initialise();
        }

        private void Initialise()
        {
            // Starts as an empty list, so callers can add positions without a null check.
            Positions = new List<ModelTrackPosition>();
            TripId = 0;
            PositionId = 0;
            IsAssetInTrip = false;
            RefreshDataOrMap = false;
        }

        public long TripId { get; set; }
        public long PositionId { get; set; }
        public bool IsAssetInTrip { get; set; }
        public bool RefreshDataOrMap { get; set; }
        public IList<ModelTrackPosition> Positions { get; set; }

    }
}
