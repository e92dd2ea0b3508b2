/*
 * Builds the MAUI app via the Configure extension, calls Start, and returns it.
 */
using ValroLio.VehicleInspection.Mobile.Extensions;

namespace ValroLio.VehicleInspection.Mobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var maui = MauiApp
            .CreateBuilder()
            .Configure();

        var app = maui.Build().Start();

		return app;
    }
}
