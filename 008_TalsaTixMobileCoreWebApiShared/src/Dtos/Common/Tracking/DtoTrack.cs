using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    /// <summary>
    /// Track points for one asset. The constructor always gives an empty Positions list and zero
    /// ids.
    /// </summary>
    [Serializable]
    public class DtoTrack : DtoBase
    {
        public DtoTrack()
        {
            Positions = new List<DtoTrackPosition>();
            // A value of 0 here or in PositionId means no trip or position in progress, as the
            // IsAssetInTrip comment explains.
            TripId = 0;
            PositionId = 0;
            IsAssetInTrip = false;
            RefreshDataOrMap = false;
        }
        public long TripId { get; set; }
        public long PositionId { get; set; }
        /// <summary>
        /// The order of the positions is set by whoever fills the list; nothing here sorts it.
        /// </summary>
        public IList<DtoTrackPosition> Positions { get; set; }

        /// <summary>
        /// This flag indicates if a trip (and subsequently a position) is currently
        /// in process. Use this to enable or not any functionality requiring that flag definition.
        /// A 0 TripId or PositionId will mean the latest completed data or a generic system preempted data was returned.
        /// </summary>
        public bool IsAssetInTrip { get; set; }


        /// <summary>
        /// Use this flag to make a decision if you need to refresh the dynamiX report
        /// that is a non-map related dynamiX propery report, or request new latest position
        /// data from the server. Please note that the server will be aware that this call to return 
        /// the verified latest position from the SLO server will always take time. The
        /// SLO (service level operations) will return a current position to you which the call will block.
        /// The consideration is that it will return the latest quality position available.
        /// If when reading this property as true, no action needs to be taken for any map views.
        /// </summary>
        public bool RefreshDataOrMap { get; set; }
    }
}
