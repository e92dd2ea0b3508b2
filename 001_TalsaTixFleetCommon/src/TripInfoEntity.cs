/*
 * Gives a short display summary of a trip or subtrip. TripId is an int here, while TripEntity uses
 * a long.
 */
namespace TalsaTix.Fleet.Common
{
    public class TripInfoEntity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSubtrip { get; set; }
        public int TripId { get; set; }
        public int SubTripId { get; set; }
        public string ImageUrl { get; set; }
        public string MovementStatus { get; set; }
        public string AssociatedName { get; set; }
    }
}
