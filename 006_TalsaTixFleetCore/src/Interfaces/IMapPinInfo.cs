/*
 * Read-only pin data: title, description, latitude, longitude and a radius.
 */
namespace TalsaTix.Fleet.Core.Interfaces
{
    public interface IMapPinInfo
    {
        string Title { get; }
        string Description { get; }
        double Latitude { get; }
        double Longitude { get; }
        double Radius { get; }
    }
}
