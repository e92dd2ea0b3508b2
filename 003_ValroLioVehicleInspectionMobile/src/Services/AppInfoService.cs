/*
 * Exposes the running app's name, read from MAUI's AppInfo.Current on every access, through
 * IAppInfoService.
 */
using Microsoft.Maui.ApplicationModel;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

/// <summary>
/// Class <c>AppInfoService</c>
/// </summary>
public class AppInfoService : IAppInfoService
{
    public string AppName => AppInfo.Current.Name;
}
