// Stands in for the fleet app's map views: a map's pins and trail shown as text, the map page's calls and the map control's reports, the
// share's snapshot and e-mail composer, and on a phone the map shown with each other screen, which appears and disappears with it.
using System.Globalization;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using FleetPlatform;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TMapViews.Models;

namespace FleetHost
{
    public sealed partial class Screen
    {
        // The map view's diagonal and a pin's width, in the view's points.
        const double ViewDiagonal = 1000, PinSize = 40;
        static readonly byte[] BlankImage = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");
        readonly Dictionary<IMvxViewModel, MapViewModel> _maps = new();
        readonly Dictionary<MapViewModel, string> _mapPrinted = new();
        MapViewModel _screenMap;
        string _mapText;
        long _mapChange;

        // The map on top, or the one shown with the screen on top.
        MapViewModel ShownMap => Top is { } top ? top as MapViewModel ?? _maps.GetValueOrDefault(top) : null;

        // A screen's map appears with it and the one of the screen before disappears; a map screen keeps its own map, which takes the
        // messages back from the map that was shown with the screen it covered.
        async Task ShowMapWithAsync(IMvxViewModel viewModel)
        {
            if (_screenMap != null && _screenMap != _maps.GetValueOrDefault(viewModel))
            {
                _screenMap.ViewDisappearing();
                _screenMap.ViewDisappeared();
                _screenMap = null;
            }
            if (viewModel is MapViewModel own)
            {
                own.SubscribeTokens();
                MapPage(own);
            }
            // The screens above the navigation screen have a map, not a sign-in shown over it after a logout.
            else if (Screens.LastOrDefault(s => s is NavigationViewModel or LoginViewModel) is NavigationViewModel frame && viewModel != frame)
            {
                if (!_maps.TryGetValue(viewModel, out var map))
                {
                    _maps[viewModel] = map = await ((MvxNavigationService)_navigation).LoadViewModel<MapViewModel, MapParameter>(new MapParameter());
                    map.ViewCreated();
                    foreach (var p in typeof(MapViewModel).GetProperties().Where(p => p.PropertyType == typeof(MvxInteraction)))
                        ((MvxInteraction)p.GetValue(map)).Requested += (_, _) => { if (map == _screenMap) Console.WriteLine($"[{p.Name}] raised"); };
                }
                (_screenMap = map).ViewAppearing();
                map.ViewAppeared();
                MapPage(map);
            }
        }

        // What the map page and its control do once the map is ready: report its bounds, size and overlapping pins, end each camera move
        // it is asked for, and share a snapshot through the e-mail composer.
        void MapPage(MapViewModel map)
        {
            if (map.MapReady) return;
            var main = SynchronizationContext.Current ?? new SynchronizationContext();
            map.MapBounds = () => Task.FromResult(Bounds(map));
            map.DiagonalSize = () => Task.FromResult(ViewDiagonal);
            map.ShouldCluster = async (a, b) => Distance(a.Location, b.Location) <= Diagonal(await map.MapBounds()) * PinSize / ViewDiagonal;
            map.CenterInteraction.Requested += (_, _) => main.Post(_ => map.MapCameraAutoMoveCompletedCommand.Execute(null), null);
            map.ShareInteraction.Requested += (_, _) => main.Post(async _ =>
            {
                var snapshot = Path.Combine(PlatformSettings.FromEnvironment().Folder, "map-snapshot.png");
                try { await File.WriteAllBytesAsync(snapshot, BlankImage); await map.DoShareInfoAsync(snapshot); }
                catch (Exception e) { Console.Error.WriteLine($"[failed] share: {e.Message}"); }
            }, null);
            map.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(MapViewModel.EmailContentReady) && map.EmailContentReady && map.ShareInfoViewModel is { } mail)
                    Console.WriteLine($"[e-mail] Subject: {mail.Subject}\n  Body: {mail.Body?.TrimEnd().Replace("\n", "\n    ")}\n  Attachment: {mail.Attachment}");
            };
            map.MapReadyCommand.Execute(null);
        }

        // The region holding the shown pins and trail, as south, west, north, east.
        static (double S, double W, double N, double E) Bounds(MapViewModel map)
        {
            var points = map.ContextViewModel.MapSource.ToList().Select(p => p?.Location)
                .Concat(map.ContextViewModel.OverlaySource.OfType<TrailOverlay>().SelectMany(t => t.Points?.ToList() ?? []).Select(p => p.Location)).Where(l => l != null).ToList();
            return points.Count == 0 ? default : (points.Min(l => l.Latitude), points.Min(l => l.Longitude), points.Max(l => l.Latitude), points.Max(l => l.Longitude));
        }

        static double Diagonal((double S, double W, double N, double E) b) => MapHelper.DistanceBetweenCoordinates(b.S, b.W, b.N, b.E);

        static double Distance(I2DLocation a, I2DLocation b) => MapHelper.DistanceBetweenCoordinates(a.Latitude, a.Longitude, b.Latitude, b.Longitude);

        // The settle waits while the shown map still changes.
        bool MapQuiet(int quietMs)
        {
            var text = MapText(ShownMap);
            if (text != _mapText) (_mapText, _mapChange) = (text, Environment.TickCount64);
            return Environment.TickCount64 - _mapChange > quietMs;
        }

        // A map screen shows its map; another screen shows its map's pins when a command changed them.
        string DescribeMap(IMvxViewModel top)
        {
            var map = top as MapViewModel ?? _maps.GetValueOrDefault(top);
            if (map == null) return "";
            var text = MapText(map);
            var changed = _mapPrinted.TryGetValue(map, out var printed) && printed != text;
            _mapPrinted[map] = text;
            return top is MapViewModel || changed ? text : "";
        }

        // Each pin's label, latitude, longitude and state (a cluster with its members' labels), then the trail's points.
        static string MapText(MapViewModel map)
        {
            const string changing = "  map: (changing)\n";
            if (map?.ContextViewModel is not { } context) return "";
            try
            {
                var pins = context.MapSource.ToList();
                // A copy taken while the context adds a pin may hold an empty slot.
                if (pins.Contains(null)) return changing;
                var trail = context.OverlaySource.OfType<TrailOverlay>().SelectMany(t => t.Points?.ToList() ?? []).ToList();
                return $"  map {context.GetType().Name}: MapSource ({pins.Count}) (list Map 1 | list MapSource N)\n"
                    + string.Concat(pins.Select((pin, i) => $"    {i + 1}. {Pin(pin)} {Point(pin.Location)}\n"))
                    + (trail.Count > 0 ? $"  trail ({trail.Count}): {string.Join(" ", trail.Select(p => Point(p.Location)))}\n" : "");
            }
            // The map's context fills its lists off the main thread.
            catch (Exception e) when (e is InvalidOperationException or ArgumentException) { return changing; }
        }

        static string Pin(IMapAnnotationViewModel pin) => (pin is ClusterViewModel cluster ? $"cluster [{string.Join(", ", cluster.ClusteredAnnotations.Select(Pin))}]" : Label(pin))
            + (pin.IsSelected ? " selected" : "") + (pin.IsFollowed ? " followed" : "");

        static string Point(I2DLocation l) => l == null ? "?" : string.Create(CultureInfo.InvariantCulture, $"{l.Latitude:F5},{l.Longitude:F5}");

        // `list Map 1` is the shown map itself, `list MapSource N` its pin N.
        List<object> MapRows(string list) => ShownMap is not { } map ? null
            : list == "Map" ? [map] : list == "MapSource" ? map.ContextViewModel?.MapSource.Cast<object>().ToList() : null;

        // A map's command takes a pin of the shown map by number, or a map point "lat,lon".
        object MapArgument(Type type, string argument)
        {
            if (type == typeof(Binding2DLocation) && LatLon(argument) is [var lat, var lon])
                return new Binding2DLocation { Latitude = lat, Longitude = lon };
            return type == typeof(IMapAnnotationViewModel) && MapRows("MapSource") is { } pins && int.TryParse(argument, out var n) && n >= 1 && n <= pins.Count ? pins[n - 1] : null;
        }
    }
}
