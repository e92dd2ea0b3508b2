using Android.App;
using Android.Runtime;

namespace ValroLio.VehicleInspection.Mobile;

/// <summary>
/// The app's Android application: Android creates it first; it builds the MAUI app before MainActivity starts.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
