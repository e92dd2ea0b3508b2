/*
 * Queues an action onto the UI thread through MAUI's MainThread and returns without waiting for it
 * to run.
 */
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.VehicleInspection.Mobile.Services
{
    public class MainThreadService : IMainThreadService
    {
        public void InvokeOnMainThread(Action action) => MainThread.BeginInvokeOnMainThread(action);
    }
}
