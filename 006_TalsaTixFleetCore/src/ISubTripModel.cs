namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// Marks a trip row as a sub-trip (a leg of a trip).
    /// </summary>
    public interface ISubTripModel
    {
    }
}
