/*
 * Extends ITripBaseModel with a trip classification and a read-permission flag.
 */
using TalsaTix.Fleet.Common.Models;

namespace TalsaTix.Fleet.Core
{
    public interface ITripModel : ITripBaseModel
    {
        TripClassificationEntity Classification { get; set; }
        bool HasReadPermission { get; set; }
    }
}
