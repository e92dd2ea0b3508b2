/*
 * Supplies the application's display name.
 */
namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IAppInfoService
{
    string AppName { get; }
}
