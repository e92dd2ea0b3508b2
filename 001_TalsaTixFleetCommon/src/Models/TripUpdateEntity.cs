/*
 * Carries changes to one trip: its asset and driver ids, free-text notes and its classification as
 * a core enum value.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Common.Models
{
    public class TripUpdateEntity
    {
        public long Id { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public string Notes { get; set; }
        public CoreEnums.TripClassification Classification { get; set; }
    }
}
