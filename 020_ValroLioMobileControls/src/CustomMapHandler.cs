using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Platform;

#if ANDROID
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
#elif IOS
using UIKit;
using CoreLocation;
using MapKit;
#endif

namespace ValroLio.Mobile.Controls;

/// <summary>
/// Custom map handler
/// </summary>
public class CustomMapHandler: MapHandler
{
    /// <summary>
    /// Initializes an instance of the custom map handler class
    /// </summary>
    public CustomMapHandler()
    {
    }
}
