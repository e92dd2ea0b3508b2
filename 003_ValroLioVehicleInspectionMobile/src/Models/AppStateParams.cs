/*
 * Bundles an asset id, an integer inspection type, a description and trailer descriptions into one
 * mutable object.
 */
using System.Collections.Generic;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class AppStateParams
    {
        public long AssetId { get; set; }

        public int InspectionTypeParam { get; set; }

        public string AssetDescription { get; set; }

        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<string> TrailerDescriptions { get; set; } = new List<string>();
    }
}
