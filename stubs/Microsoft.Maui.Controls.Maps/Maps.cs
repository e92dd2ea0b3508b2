// Stands in for Microsoft.Maui.Maps and Microsoft.Maui.Controls.Maps: Map, Pin, Polyline, MapSpan, Distance, their handlers and UseMauiMaps.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using MarkerOptions = Android.Gms.Maps.Model.MarkerOptions;

namespace Microsoft.Maui.Maps
{
    public interface IMap : IView { }

    public interface IMapPin : IElement
    {
        Location Location { get; }
        string Label { get; }
        string? Address { get; }
    }

    public readonly struct Distance(double meters)
    {
        public double Meters { get; } = meters;
        public double Kilometers => Meters / 1000;
        public static Distance FromMeters(double meters) => new(meters);
        public static Distance FromKilometers(double kilometers) => new(kilometers * 1000);
    }

    /// <summary>A visible region: its centre and its height and width in degrees.</summary>
    public sealed class MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
    {
        const double EarthCircumferenceKm = 40075.016686;
        public Location Center { get; } = center;
        public double LatitudeDegrees { get; } = latitudeDegrees;
        public double LongitudeDegrees { get; } = longitudeDegrees;

        /// <summary>
        /// Near a pole, where the cosine falls under 1e-9, the longitude span is set to 360
        /// degrees. Nothing caps the spans here, unlike MAUI, whose MapSpan constructor holds
        /// latitude to at most 90 degrees and longitude to at most 180.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Location center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / EarthCircumferenceKm * 360;
            var cos = Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, latitudeDegrees, cos < 1e-9 ? 360 : latitudeDegrees / cos);
        }
    }
}

namespace Microsoft.Maui.Maps.Handlers
{
    public interface IMapPinHandler : IElementHandler
    {
        new IMapPin VirtualView { get; }
        new MarkerOptions PlatformView { get; }
    }

    /// <summary>No native map view exists here, as on MAUI's own non-platform build.</summary>
    public class MapHandler() : ViewHandler<IMap, object>(Mapper)
    {
        public static IPropertyMapper<IMap, MapHandler> Mapper = new PropertyMapper<IMap, MapHandler>(ViewMapper);
        protected override object CreatePlatformView() => throw new NotImplementedException("No native map on this platform");
    }

    public class MapPinHandler : ElementHandler<IMapPin, MarkerOptions>, IMapPinHandler
    {
        public static IPropertyMapper<IMapPin, IMapPinHandler> Mapper = new PropertyMapper<IMapPin, IMapPinHandler>(ElementMapper)
        {
            [nameof(IMapPin.Location)] = MapLocation,
            [nameof(IMapPin.Label)] = MapLabel,
            [nameof(IMapPin.Address)] = MapAddress,
        };

        public MapPinHandler() : base(Mapper) { }
        public MapPinHandler(IPropertyMapper? mapper) : base(mapper ?? Mapper) { }

        protected override MarkerOptions CreatePlatformElement() => new();

        // The marker options of this stand-in carry only an icon; no map shows the pin's place or texts.
        public static void MapLocation(IMapPinHandler handler, IMapPin mapPin) { }
        public static void MapLabel(IMapPinHandler handler, IMapPin mapPin) { }
        public static void MapAddress(IMapPinHandler handler, IMapPin mapPin) { }
    }
}

namespace Microsoft.Maui.Controls.Maps
{
    public class Map : View, Microsoft.Maui.Maps.IMap
    {
        public Map() { }
        public Map(MapSpan region) => VisibleRegion = region;

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<MapElement> MapElements { get; } = new ObservableCollection<MapElement>();
        public MapSpan? VisibleRegion { get; private set; }

        /// <summary>
        /// VisibleRegion is set at once here. In MAUI, MoveToRegion asks the native map to move,
        /// and VisibleRegion follows from what the map reports.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }

    public class Pin : Element, IMapPin
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), string.Empty);
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin));
        public static readonly BindableProperty LocationProperty = BindableProperty.Create(nameof(Location), typeof(Location), typeof(Pin), new Location());

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string? Address { get => (string?)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public Location Location { get => (Location)GetValue(LocationProperty); set => SetValue(LocationProperty, value); }
    }

    public class MapElement : Element
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(MapElement), Colors.Black);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(MapElement), 5f);

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
    }

    public class Polyline : MapElement
    {
        public IList<Location> Geopath { get; } = new ObservableCollection<Location>();
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Only Map and Pin get handlers here, while MAUI also registers a handler for map elements
        /// such as Polyline.
        /// </summary>
        public static MauiAppBuilder UseMauiMaps(this MauiAppBuilder builder)
            => builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<Microsoft.Maui.Controls.Maps.Map, MapHandler>().AddHandler<Pin, MapPinHandler>());
    }
}
