/*
 * Map pin kinds numbered from 0, so an unset value reads as Position.
 */
namespace TalsaTix.Fleet.Core
{
    public enum PinType
    {
        Position = 0,
        Event = 1,
        Driver = 2,
        Vehicle = 3,
        Cluster = 4,
    }
}
