/*
 * Names what a map share is about, each with a fixed integer.
 */
namespace TalsaTix.Fleet.Common.Enums
{
    public enum MapShareType
    {
        Favourite = 0,
        Trip = 1,
        Event = 2,
        CurrentPosition = 3,
        TripEvent = 4
    }
}
