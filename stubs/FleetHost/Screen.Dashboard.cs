// Stands in for the fleet app's dashboard widget views: each widget's chart printed as its bars (or, once a bar is tapped, its details
// widget's rows), a bar tap as the chart makes it, the widget's commands and header buttons as a dashboard row's, and its back button.
using System.Collections;
using System.ComponentModel;
using System.Text;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Dashboard;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;

namespace FleetHost
{
    public sealed partial class Screen
    {
        // As a chart does on a bar tap: the bar's day (distance, duration) or event goes to the details widget, which then loads.
        public async Task<string> BarAsync(string widget, string bar)
        {
            if (Top is not DashboardViewModel dashboard || !int.TryParse(widget, out var n) || n < 1 || n > dashboard.DashboardItems.Count) return "no such widget";
            dynamic item = dashboard.DashboardItems[n - 1];
            var bars = ((IEnumerable)item.MainWidget.DataList).Cast<object>().ToList();
            if (!int.TryParse(bar, out var m) || m < 1 || m > bars.Count || (bool)item.MainWidget.IsGraphSelected) return "no such bar";
            switch (bars[m - 1])
            {
                case DashboardAverageTripGraphEntity day: item.DetailsWidget.DayStart = day.DayStart; item.DetailsWidget.DayEnd = day.DayEnd; break;
                case DashboardGraphEntity kind: item.DetailsWidget.EventId = kind.Id; item.DetailsWidget.EventName = kind.Category; break;
            }
            item.MainWidget.IsGraphSelected = true;
            await DoAsync(dashboard.LoadDetailsData);
            return Describe();
        }

        // As the widget's view does on its back button: the bars come back, and the page resets the details widget.
        static void ReturnOnBack(object item)
        {
            dynamic container = item;
            object main = container.MainWidget, details = container.DetailsWidget;
            ((INotifyPropertyChanged)details).PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != "IsBackSelected") return;
                ((dynamic)main).IsGraphSelected = false;
                ((dynamic)details).ResetWidget();
            };
        }

        // A dashboard row stands for the widget it shows; that widget's rows are its header buttons.
        static object Shown(object row) => row is IDashboardContainerBaseViewModel ? ((dynamic)row).MainWidget.IsGraphSelected ? ((dynamic)row).DetailsWidget : ((dynamic)row).MainWidget : row;

        static List<object> RowsOf(object row) => row.GetType().GetProperty("WidgetHeaderButtons")?.GetValue(row) is IEnumerable buttons
            ? buttons.Cast<object>().ToList() : Lists(row).FirstOrDefault(l => l != null);

        static string Widgets(DashboardViewModel dashboard)
        {
            var text = new StringBuilder("  widgets (bar N M taps bar M of widget N; list DashboardItems N[.M] for its commands or header buttons)\n");
            foreach (var (item, n) in dashboard.DashboardItems.Select((item, i) => (item, i + 1)))
            {
                dynamic widget = Shown(item);
                var buttons = ((IEnumerable<WidgetHeaderButtonViewModel>)widget.WidgetHeaderButtons).Select((b, i) => (b, i)).Where(x => x.b.IsVisible).Select(x => $"{x.i + 1}. {x.b.Type}");
                string[] heading = [widget.WidgetTitle, widget.EventName, widget.GraphLabelTop, (bool)widget.IsViewingDetails ? widget.ToogleLabelHighlighted : null, widget.GraphLabelY];
                text.Append($"  {n}. {string.Join(" | ", heading.Where(s => !string.IsNullOrEmpty(s)))} [{string.Join(", ", buttons)}]\n");
                if (!widget.ShowGraph) text.Append($"    {(widget.IsLoadingGraph ? "loading" : widget.EmptyMessage)}\n");
                else text.Append(string.Concat(((IEnumerable)widget.DataList).Cast<object>().Select((bar, i) => $"    {i + 1}. {Bar(bar)}\n")));
            }
            return text.ToString();
        }

        static string Bar(object bar) => bar switch
        {
            DashboardAverageTripGraphEntity day => $"{(string.IsNullOrEmpty(day.Description) ? day.DateLabelText : day.Description)} = {day.AverageValue}",
            DashboardGraphEntity kind => $"{kind.Category} = {kind.Value1}{(kind.Value2 > 0 ? $" (+{kind.Value2} other events)" : "")}",
            _ => Label(bar),
        };
    }
}
