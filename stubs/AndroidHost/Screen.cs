// Stands in for the phone's screen: no pixels; the page on top is read as text (its title, then each visible label,
// entry, picker, button, drawing pad and list row, numbered), and a numbered item is tapped or typed into as a finger would.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace AndroidHost;

public static class Screen
{
    public sealed record Item(string Text, Action? Tap, Action<string>? Type);

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;
    static readonly ConditionalWeakTable<ItemsView, ConditionalWeakTable<object, View>> rows = new();

    // The page the user sees: the top popup, else the top modal, else the shell's (or navigation/tab page's) current page. As the platform's
    // shell renderer does, a shell content not shown before gets its page made from its template.
    public static Page? CurrentPage
    {
        get
        {
            var page = Application.Current?.Windows.FirstOrDefault()?.Page;
            page = Mopups.Services.MopupService.Instance.PopupStack.LastOrDefault() ?? page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                var inner = page switch { Shell s => s.CurrentPage ?? (s.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent(), NavigationPage n => n.CurrentPage, TabbedPage t => t.CurrentPage, FlyoutPage f => f.Detail, _ => null };
                if (inner is null || inner == page) return page;
                page = inner;
            }
        }
    }

    // Reads the current page (on the main thread): its text and its numbered items.
    public static (string Text, List<Item> Items, Page? Page) Read()
    {
        var page = CurrentPage;
        var items = new List<Item>();
        if (page != null) Walk(page, items);
        var text = new StringBuilder($"== {(string.IsNullOrEmpty(page?.Title) ? "" : page.Title + " ")}({page?.GetType().Name ?? "no page"})\n");
        for (var i = 0; i < items.Count; i++) text.Append($"  {i + 1}. {items[i].Text}\n");
        return (text.ToString(), items, page);
    }

    static void Walk(Element element, List<Item> items)
    {
        if (element is VisualElement { IsVisible: false }) return;
        switch (element)
        {
            case Label label:
                var text = Clean(LabelText(label));
                if (text != null || Tapper(label) != null) items.Add(new(text ?? "(icon)", Tapper(label), null));
                return;
            case Button button:
                items.Add(new($"[{Clean(button.Text) ?? "(icon)"}]{(button.IsEnabled ? "" : " (disabled)")}", button.IsEnabled ? ((IButton)button).Clicked : null, null));
                return;
            case ImageButton image:
                items.Add(new("[(image)]", image.IsEnabled ? ((IButton)image).Clicked : null, null));
                return;
            case InputView input:
                items.Add(new($"[{input.Placeholder}: {(input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text)}]",
                    input is Entry entry ? ((IEntry)entry).Completed : null, t => input.Text = t));
                return;
            case CheckBox check:
                items.Add(new($"[{(check.IsChecked ? "x" : " ")}]", () => check.IsChecked = !check.IsChecked, null));
                return;
            case Picker picker:
                // Shows the choice and the choices; typing one of them picks it, as the platform's list dialog would.
                items.Add(new($"[{picker.Title}▾ {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} ({string.Join(", ", picker.Items)})]", null,
                    t => { if (picker.Items.IndexOf(t) is >= 0 and var i) picker.SelectedIndex = i; }));
                return;
            case Switch toggle:
                items.Add(new($"[{(toggle.IsToggled ? "on" : "off")}]", () => toggle.IsToggled = !toggle.IsToggled, null));
                return;
            case ActivityIndicator { IsRunning: true }:
                items.Add(new("(busy)", null, null));
                return;
            case ItemsView list:
                Rows(list, items);
                return;
            // A finger draws a stroke: tapped, a short line; typed, a line through the points given ("x,y x,y ...").
            case DrawingView pad:
                items.Add(new($"[drawing: {pad.Lines.Count} lines]", () => pad.OnDrawingLineCompleted(new Stroke("10,10 60,40")), t => pad.OnDrawingLineCompleted(new Stroke(t))));
                return;
        }
        if (element is View view && Tapper(view) is { } tap)
        {
            var inner = Texts(view);
            items.Add(new(inner.Count > 0 ? string.Join(" | ", inner) : "(tap)", tap, null));
            // Outside list rows, a button inside a tappable view takes its own taps, as a finger on it would.
            if (reading == 0) items.AddRange(Inner(view).Where(i => i.Tap != null && i.Type == null && i.Text.StartsWith('[')));
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>()) Walk(child, items);
    }

    // A list row: the texts of its item template filled with the item; tapping it runs its tap gesture, else selects it.
    static void Rows(ItemsView list, List<Item> items)
    {
        foreach (var item in (list.ItemsSource as IEnumerable)?.Cast<object>() ?? [])
        {
            if (list.ItemTemplate is null || item is null)
            {
                items.Add(new($"- {item}", Select(list, item), null));
                continue;
            }
            var view = rows.GetOrCreateValue(list).GetValue(item, i =>
            {
                var template = list.ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(i, list) : list.ItemTemplate;
                var content = template.CreateContent();
                var row = content as View ?? ((ViewCell)content).View;
                row.BindingContext = i;
                row.Parent = list;
                return row;
            });
            // A row whose tap is switched off reads so, as a disabled button does.
            var rowTap = TapIn(view) ?? Select(list, item);
            items.Add(new($"- {string.Join(" | ", Texts(view))}{(rowTap is null && TapOff(view) ? " (disabled)" : "")}", rowTap, null));
        }
    }

    static Action? Select(ItemsView list, object? item) => list switch
    {
        SelectableItemsView { SelectionMode: SelectionMode.Single } s => () => s.SelectedItem = item,
        SelectableItemsView { SelectionMode: SelectionMode.Multiple } m => () => { if (!m.SelectedItems.Remove(item!)) m.SelectedItems.Add(item!); },
        _ => null
    };

    static List<string> Texts(Element element) => Inner(element).Select(i => i.Text).Where(t => t != "(icon)").ToList();

    // Read on the main thread only; above zero while the items inside a view are read for its text.
    static int reading;

    static List<Item> Inner(Element element)
    {
        var items = new List<Item>();
        reading++;
        try { foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>()) Walk(child, items); }
        finally { reading--; }
        return items;
    }

    sealed class Stroke(string points) : IDrawingLine
    {
        public ObservableCollection<PointF> Points { get; } = new(points.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split(',')).Select(p => new PointF(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))));
    }

    static Action? TapIn(Element element) => element is View v && Tapper(v) is { } tap ? tap
        : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().Select(TapIn).FirstOrDefault(t => t != null);

    static bool TapOff(Element element) => element is View { IsEnabled: false } v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
        || ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().Any(TapOff);

    static Action? Tapper(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap && view.IsEnabled
        ? () => SendTapped.Invoke(tap, [view, null])
        : null;

    static string? LabelText(Label label) => label.FormattedText is { } f ? string.Concat(f.Spans.Select(s => s.Text)) : label.Text;

    // Icon-font glyphs (private use area) read as nothing.
    static string? Clean(string? text)
    {
        var kept = new string((text ?? "").Where(c => c < '\uE000' || c > '\uF8FF').ToArray()).Trim();
        return kept.Length == 0 ? null : kept.ReplaceLineEndings(" ");
    }
}
