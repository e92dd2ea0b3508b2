/*
 * Trip data record holding the trip id and its start time both as an ISO string and as a zoned
 * date.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Fleet.Core
{
    public interface ITripDataModel
    {
        long TripId { get; set; }
        string StartTimeIsoDTStr { get; set; }
        ModelZonedDateTime StartDate { get; set; }
    }
}
