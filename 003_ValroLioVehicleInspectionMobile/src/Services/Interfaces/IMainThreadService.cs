/*
 * Runs an action on the app's main thread.
 */
namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IMainThreadService
{
    void InvokeOnMainThread(Action action);
}
