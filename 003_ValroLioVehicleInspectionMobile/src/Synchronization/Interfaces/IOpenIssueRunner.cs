using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;

/// <summary>
/// The sync runner that sends approvals and declines of open issues.
/// </summary>
public interface IOpenIssueRunner : ISyncRunner
{
}
