using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using ValroLio.Mobile.Core.ViewModels;
using static Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions;
using BitmapDescriptor = Android.Gms.Maps.Model.BitmapDescriptor;
using BitmapDescriptorFactory = Android.Gms.Maps.Model.BitmapDescriptorFactory;

namespace ValroLio.Mobile.Controls;

/// <summary>
/// Pin handler that lets a CustomPin show either an asset icon or a coloured default marker; an
/// icon, when set, takes precedence over a colour.
/// </summary>
public class CustomPinHandler : MapPinHandler
{
	public CustomPinHandler() : base(CustomMapper)
	{
	}

	/// <summary>
	/// Runs only when Icon has a value; otherwise MapColor supplies the marker image.
	/// </summary>
	static void MapIcon(IMapPinHandler handler, ICustomPin mapPin)
	{
		if (string.IsNullOrEmpty(mapPin.Icon))
			return;

		// The icon name is resolved relative to the "Android/" asset folder, so it must be a file
		// shipped there.
		handler.PlatformView.SetIcon(BitmapDescriptorFactory.FromAsset("Android/" + mapPin.Icon));
	}

	/// <summary>
	/// Skips when an icon is set so that a colour update never overwrites the icon image.
	/// </summary>
	static void MapColor(IMapPinHandler handler, ICustomPin mapPin)
	{
		if (!string.IsNullOrEmpty(mapPin.Icon))
			return;

		// A null or empty HexColor reaches Color.FromArgb here, so pins without an icon need a
		// valid hex colour.
		handler.PlatformView.SetIcon(GetMarkerIconColor(mapPin.HexColor));
	}

	/// <summary>
	/// Default markers are tinted only by hue; saturation and brightness of the colour are dropped.
	/// The modulo keeps the hue inside 0 to 359, for example 360 becomes 0.
	/// </summary>
	static BitmapDescriptor GetMarkerIconColor(string hexColor)
		=> BitmapDescriptorFactory.DefaultMarker(Microsoft.Maui.Graphics.Color.FromArgb(hexColor).ToAndroid().GetHue() % 360);

	/// <summary>
	/// Replaces the default pin mapper, so any pin property not listed here is never pushed to the
	/// native marker.
	/// </summary>
	public static IPropertyMapper<IMapPin, IMapPinHandler> CustomMapper = new PropertyMapper<ICustomPin, IMapPinHandler>(Microsoft.Maui.Handlers.ElementHandler.ElementMapper)
	{
		["Location"] = MapLocation,
		["Label"] = MapLabel,
		["Address"] = MapAddress,
		["Icon"] = MapIcon,
		["HexColor"] = MapColor,
	};
}

public class Map : Microsoft.Maui.Controls.Maps.Map, Microsoft.Maui.Maps.IMap
{
	/// <summary>
	/// The default list instance is shared by every Map. The change callback fires only when a new
	/// list is assigned, never when items are added to the current one.
	/// </summary>
	public static readonly BindableProperty TripLocationsProperty =
		BindableProperty.Create(nameof(TripLocations), typeof(List<Location>), typeof(Map), defaultValue: new List<Location>(), BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => OnTripLocationsChanged(bindable, (List<Location>)newValue));



	private readonly List<Pin> _tripEndPins = new();

	public List<Location> TripLocations
	{
		get => (List<Location>)GetValue(TripLocationsProperty);
		set => SetValue(TripLocationsProperty, value);
	}

	public Map() : base()
	{
	}
	public Map(MapSpan mapSpan) : base(mapSpan)
	{
	}
	/// <summary>
	/// Change the Map On a specific location and zoom in in a spesific value
	/// </summary>
	/// <param name="km">Distance in km</param>
	public void MoveToRegionKilometer(double latitude, double longitude, double km = 1.0)
	{
		Location location = new(latitude, longitude);
		MoveToRegionKilometer(location, km);
	}

	/// <summary>
	/// Change the Map On a specific location and zoom in in a spesific value
	/// </summary>
	/// <param name="km">Distance in km</param>
	public void MoveToRegionKilometer(Microsoft.Maui.Devices.Sensors.Location location, double km = 1.0)
	{
		// The move is deferred by 500 ms on a one-shot timer, which gives the map time to be laid
		// out before the region is applied.
		var timer = Application.Current.Dispatcher.CreateTimer();
		timer.Interval = TimeSpan.FromMilliseconds(500);

		timer.Tick += (s, e) =>
		{
			// Stopping on the first tick makes the timer fire only once.
			timer?.Stop();
			var mapSpan = MapSpan.FromCenterAndRadius(location, Distance.FromKilometers(km));
			MainThread.BeginInvokeOnMainThread(() => MoveToRegion(mapSpan));
		};

		timer.Start();
	}

	/// <summary>
	/// Change the Map On a specific location and zoom in in a spesific value
	/// </summary>
	public void MoveToRegionMeter(double latitude, double longitude, double meter = 500)
	{
		Location location = new(latitude, longitude);
		MoveToRegionMeter(location, meter);
	}

	/// <summary>
	/// Change the Map On a specific location and zoom in in a spesific value
	/// </summary>
	public void MoveToRegionMeter(Microsoft.Maui.Devices.Sensors.Location location, double meter = 500)
	{
		// Same 500 ms one-shot delay as the kilometre overload.
		var timer = Application.Current.Dispatcher.CreateTimer();
		timer.Interval = TimeSpan.FromMilliseconds(500);

		timer.Tick += (s, e) =>
		{
			timer?.Stop();
			var mapSpan = MapSpan.FromCenterAndRadius(location, Distance.FromMeters(meter));
			MainThread.BeginInvokeOnMainThread(() => MoveToRegion(mapSpan));
		};

		timer.Start();
	}

	/// <summary>
	/// Add a pin on location
	/// </summary>
	public void AddPin(string label, Microsoft.Maui.Devices.Sensors.Location location)
	{
		AddPin(label, location.Latitude, location.Longitude);
	}

	/// <summary>
	/// Add a pin on location
	/// </summary>
	public void AddPin(string label, double latitude, double longitude)
	{
		Pins.Add(new Pin()
		{
			Label = label,
			Location = new Location(latitude, longitude)
		});
	}

	/// <summary>
	/// Add a pin on location
	/// </summary>
	public void AddPin(string label, Microsoft.Maui.Devices.Sensors.Location location, string? pinColor = null, string? icon = null)
	{
		AddPin(label, location.Latitude, location.Longitude, pinColor, icon);
	}

	/// <summary>
	/// Add a pin on location
	/// </summary>
	public void AddPin(string label, double latitude, double longitude, string? pinColor = null, string? icon = null)
	{
		Pins.Add(new CustomPin()
		{
			Label = label,
			Location = new Location(latitude, longitude),
			HexColor = pinColor,
			Icon = icon
		});
	}

	public void AddPin(Pin pin)
	{
		Pins.Add(pin);
	}

	/// <summary>
	/// Add a Predifine List of Pins
	/// </summary>
	public void AddTripPins(List<Pin> pins)
	{
		foreach (var pin in pins)
		{
			AddPin(pin);
		}
	}


	/// <summary>
	/// Add A Trip Line between places
	/// </summary>
	/// <param name="locations">List of Locations in this trip</param>
	/// <param name="tripColor">Line Color</param>
	/// <param name="pins">If you are not use handler pins in locations, you can add predifine pins, by default null </param>
	public void AddTrip(List<Microsoft.Maui.Devices.Sensors.Location> locations, Color tripColor, List<Pin>? pins = null)
	{
		// Drawing a trip replaces every map element, so only one route line is visible at a time.
		var trip = new Polyline { StrokeColor = tripColor, StrokeWidth = 5 };

		foreach (var location in locations)
		{
			trip.Geopath.Add(location);
		}

		MapElements.Clear();
		MapElements.Add(trip);

		// Existing pins stay when no list is given, so callers that add their own pins afterwards
		// keep them.
		if (pins is not null)
		{
			Pins.Clear();
			AddTripPins(pins);
		}
		//Map View
		var (centerLocation, maxDistance) = GetCenterLocationAndSpan(locations);
		MoveToRegionMeter(centerLocation, maxDistance);
	}

	/// <summary>
	/// Return Permission status and request when is require to get GPS acsses
	/// </summary>
	public async Task<PermissionStatus> CheckAndRequestLocationPermissionAsync()
	{
		var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

		if (status == PermissionStatus.Granted)
			return status;

		if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
			return status;

		// The result is discarded and has no effect on the request made next.
		Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>();
		return await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
	}

	/// <summary>
	/// Call it when the content page on Unload
	/// </summary>
	public void OnContentPageUnloaded()
	{
		// The page must call this on unload so the native map is released.
		Handler?.DisconnectHandler();
	}

	private static void OnTripLocationsChanged(BindableObject bindable, List<Location> locations)
	{
		// An empty list leaves the map unchanged, which also keeps GetCenterLocationAndSpan from
		// being called with no points.
		if (locations.Any())
		{
			var map = ((Map)bindable);
			foreach (var oldPin in map._tripEndPins)
				map.Pins.Remove(oldPin);
			map._tripEndPins.Clear();
			//If We have trip added
			map.AddTrip(locations, Colors.Blue);

			//Add start and End location
			map.AddPin(string.Empty, locations[0].Latitude, locations[0].Longitude, "#32a834");
			map._tripEndPins.Add(map.Pins.Last());
			// The start pin is green and the end pin is red. With a single location, both pins
			// share the same point.
			map.AddPin(string.Empty, locations.Last().Latitude, locations.Last().Longitude, "#FF0000");
			map._tripEndPins.Add(map.Pins.Last());
		}
	}

	/// <summary>
	/// Returns the centre of the bounding box and a radius in metres for MoveToRegionMeter.
	/// </summary>
	private (Location location, double maxDistance) GetCenterLocationAndSpan(List<Location> locations)
	{
		// get Max and Min Latitude & Longitude on Locationslist
		double maxLatitude = locations.Max(location => location.Latitude);
		double minLatitude = locations.Min(location => location.Latitude);
		double maxLongitude = locations.Max(location => location.Longitude);
		double minLongitude = locations.Min(location => location.Longitude);

		// calculate Center of boundaure box
		Location centerLocation = new((maxLatitude + minLatitude) / 2, (maxLongitude + minLongitude) / 2);

		// distance in km from center
		var spanLatitude = centerLocation.CalculateDistance(new Location(maxLatitude, centerLocation.Longitude), DistanceUnits.Kilometers);
		// Distances are taken from the centre to the north and east edges, so each one is half the
		// box size.
		var spanLongitude = centerLocation.CalculateDistance(new Location(centerLocation.Latitude, maxLongitude), DistanceUnits.Kilometers);

		// The km spans are scaled by 1000 or 1200, giving metres plus a margin. For example, a 2
		// km latitude span in portrait gives 2400 m.
		var maxDistance = CalculateMapSpan(spanLatitude, spanLongitude);

		// The top limit lies 10% of the box height below the northern edge.
		var topLimit = maxLatitude - ((maxLatitude - minLatitude) * 0.10);

		// When the start or end point sits near the top, the view is shifted north by 5% and
		// zoomed out by 10% so that pin stays visible.
		if (Math.Max(locations.First().Latitude, locations.Last().Latitude) > topLimit)
		{
			centerLocation.Latitude += (maxLatitude - minLatitude) * 0.05;
			maxDistance *= 1.1;
		}

		return (centerLocation, maxDistance);
	}

	//calculate the value of the map zoom depend on MapOrientation
	private double CalculateMapSpan(double spanLatitude, double spanLongitude)
		=> MapOrientationIsPortrait(spanLatitude, spanLongitude) ? spanLatitude * 1200 : spanLongitude * 1000;

	//check the map orientation value
	private bool MapOrientationIsPortrait(double spanLatitude, double spanLongitude)
		=> spanLatitude * 1.2 > spanLongitude;
}
