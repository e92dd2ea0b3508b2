using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;

/// <summary>
/// The sync runner that uploads saved photos.
/// </summary>
public interface IMediaRunner : ISyncRunner
{
}
