namespace ValroLio.VehicleInspection.Mobile.Constants;

/// <summary>
/// Which dashboard tab is showing, for the Android back button.
/// </summary>
public static class TabViewNavigationState
{
    public static bool IsHistoryPageVisible { get; set; }
}
