using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    /// <summary>
    /// Update request for a trip's notes and classification. A request can carry either one or
    /// both.
    /// </summary>
    [Serializable]
    public class DtoTripUpdate : DtoBase
    {
        public DtoTripUpdate()
        {
        }
        /// <summary>
        /// This Id will be used to be set against a trip to be updated with a classification or notes
        /// Or both Notes and Classification for the trip referenced by the Id property.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// This assetId can be sent to potentially filter an assetsdriver classification associated with the driver .
        /// </summary>
        public long AssetId { get; set; }
        /// <summary>
        /// This driverId can be sent to potentially filter an assetsdriver classification associated with the driver .
        /// </summary>
        public long DriverId { get; set; }
        /// <summary>
        /// This Notes property  can be set against the trip referenced by the Id property.
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// This Classification property  can be set against the trip referenced by the Id property.
        /// </summary>
        public DtoTripClassificationType Classification { get; set; }
    }
}
