using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;

/// <summary>
/// The sync runner that posts saved inspections.
/// </summary>
public interface IInspectionRunner : ISyncRunner
{
}
