namespace ValroLio.VehicleInspection.Mobile;

/// <summary>
/// The app's shell: sign-in is its root; the other pages are routes pushed on top of it.
/// </summary>
public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
