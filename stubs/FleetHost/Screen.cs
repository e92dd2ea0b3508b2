// Stands in for the fleet app's screens: the view model on top of the navigation stand-in's stack, shown as text, with its commands run by number, its
// list rows picked, its interactions and validation messages shown, and the loads its page makes when it appears.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.Routers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Dashboard;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Menu;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TalsaTix.Fleet.Utilities.Platform.System;
using MenuItem = TalsaTix.Fleet.Common.MenuItem;

namespace FleetHost
{
    public sealed partial class Screen
    {
        static readonly FieldInfo Stack = typeof(MvxNavigationService).GetField("_stack", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly string[] LabelNames = ["Name", "Label", "Title", "Text", "Caption"];
        readonly IMvxNavigationService _navigation;
        readonly HashSet<object> _tabbed = new();
        readonly HashSet<object> _widgetsSetUp = new();
        readonly HashSet<MvxInteraction> _bound = new();
        object _target;
        IMvxViewModel _shown;
        Task _load = Task.CompletedTask;

        public Screen(IMvxNavigationService navigation) => _navigation = navigation;

        public IReadOnlyList<IMvxViewModel> Screens
        {
            get
            {
                var stack = (List<IMvxViewModel>)Stack.GetValue(_navigation);
                lock (stack) return stack.ToList();
            }
        }

        public IMvxViewModel Top => Screens.LastOrDefault();

        // The navigation screen stays around its tabs: its menu is shown with whatever is on top.
        NavigationViewModel Frame => Screens.OfType<NavigationViewModel>().LastOrDefault();

        public Task SettleAsync() => SettleAsync(null, null);

        // Runs the action (a command) and waits until the screen settles.
        public Task DoAsync(Func<Task> action)
        {
            var start = Top;
            return SettleAsync(action(), start);
        }

        // Waits until running ends or another screen than start comes on top, and the top one has stopped loading and changing.
        async Task SettleAsync(Task running, IMvxViewModel start, int quietMs = 400, int maxMs = 60000)
        {
            var lastChange = Environment.TickCount64;
            PropertyChangedEventHandler changed = (_, _) => lastChange = Environment.TickCount64;
            INotifyPropertyChanged watched = null;
            for (var end = Environment.TickCount64 + maxMs; Environment.TickCount64 < end; await Task.Delay(50))
            {
                var top = Top;
                if (!ReferenceEquals(top, watched))
                {
                    if (watched != null) watched.PropertyChanged -= changed;
                    if ((watched = top as INotifyPropertyChanged) != null) watched.PropertyChanged += changed;
                    lastChange = Environment.TickCount64;
                }
                // A screen that comes on top (again) appears, and its page makes its load.
                if (top != null && !ReferenceEquals(top, _shown) && _load.IsCompleted)
                    _load = LoadAsync(_shown = top);
                // The first-login screen shows progress and moves on by itself.
                if ((running == null || running.IsCompleted || !ReferenceEquals(top, start)) && !(top is BaseViewModel { IsLoading: true } or FirstLoginViewModel)
                    && _load.IsCompleted && Environment.TickCount64 - lastChange > quietMs && MapQuiet(quietMs))
                    break;
            }
            if (watched != null) watched.PropertyChanged -= changed;
            // The overview's rows each fetch their position when shown.
            if (Top is FleetOverviewViewModel { FilteredList: { } rows })
                await Task.WhenAll(rows.Select(row => row.FetchPosition()));
            // The tab bar's view shows the first tab once the navigation screen is up.
            if (Top is NavigationViewModel navigation && _tabbed.Add(navigation))
                await DoAsync(() => navigation.TabsRouter.NavigateForFirstTabCommand.ExecuteAsync());
        }

        // The loads the fleet app's pages make when their view model appears; the dashboard's widget views set up their graphs first.
        // As the pages bind them, each interaction the view model raises is shown.
        async Task LoadAsync(IMvxViewModel viewModel)
        {
            foreach (var p in viewModel.GetType().GetProperties().Where(p => typeof(MvxInteraction).IsAssignableFrom(p.PropertyType)))
                if (Read(viewModel, p) is MvxInteraction interaction && _bound.Add(interaction))
                    interaction.Requested += (_, _) => Console.WriteLine($"[{p.Name}] raised");
            try
            {
                await ShowMapWithAsync(viewModel);
                switch (viewModel)
                {
                    case SubTripsViewModel subTrips: await subTrips.FetchSubTrips(); break;
                    case TripEventsViewModel events: await events.FetchTripEvents(); break;
                    case EventVideosViewModel videos: await videos.LoadEventVideos(); break;
                    case FleetOverviewViewModel overview: await overview.FetchFavouritesAsync(); break;
                    case FavouriteDetailViewModel { ForceRefreshTripData: true } detail: detail.RefreshTripData(); break;
                    case DashboardViewModel dashboard:
                        if (_widgetsSetUp.Add(dashboard))
                            foreach (dynamic item in dashboard.DashboardItems)
                            {
                                item.MainWidget.SetupWidget();
                                item.DetailsWidget.SetupWidget();
                                ReturnOnBack(item);
                            }
                        await dashboard.LoadGraphData();
                        break;
                }
            }
            catch (Exception e) { Console.Error.WriteLine($"[failed] {viewModel.GetType().Name} load: {e.Message}"); }
        }

        public async Task<string> TabAsync(string name)
        {
            var router = Frame?.TabsRouter;
            if (router == null) return "no tabs";
            if (!Enum.TryParse<TabRoute>(name, true, out var route) || !router.TabRoutes.ContainsKey(route))
                return "tabs: " + string.Join(" ", router.TabRoutes.Keys);
            await DoAsync(() => router.SelectTabWithNavigationCommand.ExecuteAsync(route));
            return Describe();
        }

        public async Task SignInAsync(string user, string password, string serverName)
        {
            if (Top is not LoginViewModel login) return;
            login.UserName = user;
            login.Password = password ?? "";
            var picking = ((IMvxAsyncCommand)login.ServersCommand).ExecuteAsync();
            await SettleAsync(picking, login);
            if (Top is not LoginServersViewModel { Servers.Count: > 0 } servers) throw new InvalidOperationException($"No server list to sign in to: {Top?.GetType().Name} {picking.Exception?.InnerException}");
            await servers.SaveServerCommand.ExecuteAsync(servers.Servers.FirstOrDefault(s => s.Name == serverName)
                ?? servers.Servers.FirstOrDefault(s => s.ServerEnvironment.IsDefault) ?? servers.Servers[0]);
            await picking;
            var signingIn = ((IMvxAsyncCommand)login.LoginCommand).ExecuteAsync();
            await SettleAsync(signingIn, login);
            await signingIn;
            await SettleAsync();
        }

        public string Describe()
        {
            var top = Top;
            if (top == null) return "(no screen)";
            var text = new StringBuilder($"== {top.GetType().Name}: {Read(top, top.GetType().GetProperty("NavbarTitle"))}\n");
            foreach (var p in OwnProperties(top).Where(p => IsSimple(p.PropertyType)))
                text.Append($"  {p.Name} = {Read(top, p)}\n");
            // A property holding a row (a chosen unit, a rule's type) shows by the row's label, as in a list; one holding a view model (the asset an edit
            // screen fills) also with the texts its page shows.
            foreach (var p in OwnProperties(top).Where(p => !IsSimple(p.PropertyType) && !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)))
                if (Read(top, p) is { } row && row != top && Label(row) is var label && label != row.GetType().Name)
                    text.Append($"  {p.Name} = {label}{(row is INotifyPropertyChanged ? $" ({Texts(row, label)})" : "")}\n");
            foreach (var p in OwnProperties(top).Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType)))
            {
                var items = (Read(top, p) as IEnumerable)?.Cast<object>().ToList() ?? [];
                text.Append($"  {p.Name} ({items.Count})\n");
                text.Append(string.Concat(items.Take(15).Select((item, i) => $"    {i + 1}. {Label(item)}\n")));
            }
            if (top is DashboardViewModel dashboard) text.Append(Widgets(dashboard));
            text.Append(DescribeMap(top));
            if (top is BaseViewModel { Errors.Count: > 0 } refused)
                text.Append($"  errors: {string.Join(" | ", refused.Errors.Select(e => $"{e.Key}: {e.Value?.Message}"))}\n");
            if (Frame is { } frame && frame != top)
                text.Append($"  menu: {string.Join(" | ", frame.OverflowMenuItems.Select((m, i) => $"{i + 1}. {m.MenuItem}"
                    + string.Concat(m.SubMenuItems.Select((s, j) => $" ({i + 1}.{j + 1}. {s.MenuItem})"))))} (list OverflowMenuItems N[.M])\n");
            return text.ToString().TrimEnd();
        }

        // With a list name and number, lists that row's commands; the next run runs one of them. N.M is item M of row N's own list (a menu item's sub-items).
        public string ListCommands(string list = null, string row = null)
        {
            _target = null;
            if (list != null)
            {
                var owner = Top?.GetType().GetProperty(list) != null ? Top : Frame;
                var items = (Read(owner, owner?.GetType().GetProperty(list)) as IEnumerable)?.Cast<object>().ToList() ?? MapRows(list);
                foreach (var number in (row ?? "").Split('.'))
                {
                    if (_target != null) items = RowsOf(_target);
                    if (items == null || !int.TryParse(number, out var n) || n < 1 || n > items.Count) { _target = null; return "no such row"; }
                    _target = Shown(items[n - 1]);
                }
            }
            return string.Join("\n", Commands(_target ?? Top).Select((c, i) =>
                $"  {i + 1}. {c.Property.Name}{(ParameterType(c.Command) is { } t ? $" ({t.Name})" : "")}"));
        }

        public async Task<string> RunAsync(int number, string argument)
        {
            var start = Top;
            var target = _target ?? start;
            var commands = Commands(target);
            _target = null;
            if (number < 1 || number > commands.Count) return "no such command";
            var command = commands[number - 1].Command;
            var type = ParameterType(command);
            var parameter = type == null || argument == null ? null : Parameter(type, argument);
            if (!command.CanExecute(parameter)) return "(cannot run now)";
            var running = Task.CompletedTask;
            try
            {
                var executeAsync = command.GetType().GetMethods().FirstOrDefault(m => m.Name == "ExecuteAsync" && m.GetParameters().Length == 1
                    && (type == null || m.GetParameters()[0].ParameterType == type));
                // The menu's view logs out through the navigation screen; the Logout item has nowhere to navigate to.
                if (target is OverflowMenuItemViewModel { MenuItem: MenuItem.Logout } item && command == item.ItemSelectedCommand && Frame is { } frame)
                    frame.LogoutFromMenu();
                else if (executeAsync != null) running = (Task)executeAsync.Invoke(command, [parameter]);
                else command.Execute(parameter);
            }
            catch (Exception e) { return $"[failed] {(e.InnerException ?? e).Message}"; }
            await SettleAsync(running, start);
            return running.IsFaulted ? $"[failed] {running.Exception!.InnerException!.Message}\n{Describe()}" : Describe();
        }

        // As a page's list does when a row is tapped: the top view model's Selected… property that takes the row is set to it.
        public async Task<string> PickAsync(string list, string row)
        {
            var top = Top;
            var items = (Read(top, top?.GetType().GetProperty(list)) as IEnumerable)?.Cast<object>().ToList();
            if (items == null || !int.TryParse(row, out var n) || n < 1 || n > items.Count) return "no such row";
            var selected = top.GetType().GetProperties().FirstOrDefault(p => p.Name.StartsWith("Selected") && p.GetSetMethod() != null && p.PropertyType.IsInstanceOfType(items[n - 1]));
            if (selected == null) return "nothing to pick on this screen";
            selected.SetValue(top, items[n - 1]);
            await SettleAsync();
            return Describe();
        }

        public async Task<string> SetAsync(string name, string value)
        {
            var top = Top;
            var property = top?.GetType().GetProperty(name);
            if (property is not { CanWrite: true } || !IsSimple(property.PropertyType)) return "no such property";
            property.SetValue(top, Convert(property.PropertyType, value));
            await SettleAsync();
            return Describe();
        }

        public async Task<string> BackAsync()
        {
            if (Top is { } top) await _navigation.Close(top);
            await SettleAsync();
            return Describe();
        }

        static List<(PropertyInfo Property, ICommand Command)> Commands(object vm) => vm == null ? [] :
            vm.GetType().GetProperties().Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .Select(p => (p, Read(vm, p) as ICommand)).Where(c => c.Item2 != null).ToList();

        // The view models' own properties, not the shared ones of their base classes.
        static IEnumerable<PropertyInfo> OwnProperties(object vm) => vm.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0
            && !p.DeclaringType!.Name.StartsWith("BaseViewModel") && p.DeclaringType.Namespace?.StartsWith("MvvmCross") != true
            && !typeof(ICommand).IsAssignableFrom(p.PropertyType));

        // The lists a view model (or a row) shows, in order; a filtered one (what a search leaves on screen) first.
        static IEnumerable<List<object>> Lists(object vm) => OwnProperties(vm).Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
            .OrderBy(p => !p.Name.StartsWith("Filtered"))
            .Select(p => (Read(vm, p) as IEnumerable)?.Cast<object>().ToList());

        static string Texts(object row, string label) => string.Join(", ", OwnProperties(row).Where(f => f.PropertyType == typeof(string) && f.CanWrite)
            .Select(f => (f.Name, Value: Read(row, f) as string)).Where(f => !string.IsNullOrEmpty(f.Value) && f.Value != label).Select(f => $"{f.Name}: {f.Value}"));

        static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(DateTimeOffset);
        }

        static Type ParameterType(ICommand command) => command.GetType().GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];

        // A simple parameter is parsed from the text, a map point from "lat,lon"; any other is item N of the first list on screen holding that kind (a filtered one first).
        object Parameter(Type type, string argument)
        {
            if (IsSimple(type)) return Convert(type, argument);
            if (MapArgument(type, argument) is { } onMap) return onMap;
            if (type == typeof(Coordinate))
                return LatLon(argument) is [var lat, var lon] ? new Coordinate(lat, lon) : null;
            var list = Lists(Top).FirstOrDefault(l => l != null && l.Any(type.IsInstanceOfType));
            return int.TryParse(argument, out var n) && list != null && n >= 1 && n <= list.Count ? list[n - 1] : null;
        }

        // A map point typed as "lat,lon".
        static double[] LatLon(string argument) => argument.Split(',') is [var lat, var lon]
            ? [double.Parse(lat, CultureInfo.InvariantCulture), double.Parse(lon, CultureInfo.InvariantCulture)] : null;

        static object Convert(Type type, string text)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.CurrentCulture);
        }

        static string Label(object item) => item.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
            .OrderBy(p => Array.IndexOf(LabelNames, p.Name) is var i and >= 0 ? i : LabelNames.Length).Where(p => LabelNames.Any(p.Name.EndsWith))
            .Select(p => Read(item, p) as string).FirstOrDefault(s => !string.IsNullOrEmpty(s)) ?? item.GetType().Name;

        static object Read(object target, PropertyInfo property)
        {
            if (property == null) return null;
            try { return property.GetValue(target); }
            catch (TargetInvocationException e) { return $"!{e.InnerException?.GetType().Name}"; }
        }
    }
}
