// Stands in for Telerik's RadTabView family: a row of header items over the selected item's content.
using System.Collections;
using System.Collections.Specialized;

namespace Telerik.Maui.Controls;

/// <summary>One tab: its header text and its content (given, or made from ContentTemplate).</summary>
public class TabViewItem : ContentView
{
    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabViewItem));
    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(TabViewItem),
        propertyChanged: (b, _, n) => { if (n is DataTemplate t) ((TabViewItem)b).Content = (View)t.CreateContent(); });

    public string? HeaderText { get => (string?)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
}

/// <summary>The header of one tab; a ControlTemplate may reshape it, else it shows its Text.</summary>
public class TabViewHeaderItem : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem));
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false,
        propertyChanged: (b, _, n) => VisualStateManager.GoToState((VisualElement)b, n is true ? "Selected" : "Normal"));
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(TabViewHeaderItem));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TabViewHeaderItem), 14d);
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewHeaderItem));

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

    public TabViewHeaderItem()
    {
        var label = new Label { VerticalTextAlignment = TextAlignment.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
        label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        Content = label;
    }
}

/// <summary>The strip that holds the header items (its Content); HeaderTemplate reshapes it.</summary>
public class TabViewHeader : ContentView
{
    /// <summary>
    /// ContentPadding, BorderThickness and CornerRadius are only stored on this plain ContentView
    /// and nothing applies them, unlike Telerik's TabViewHeader, which uses them to pad and frame
    /// the header strip.
    /// </summary>
    public static readonly BindableProperty ContentPaddingProperty = BindableProperty.Create(nameof(ContentPadding), typeof(Thickness), typeof(TabViewHeader), default(Thickness));
    public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(TabViewHeader), default(Thickness));
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(TabViewHeader), default(CornerRadius));

    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

/// <summary>Holds the content of the selected tab.</summary>
public class TabViewContent : ContentView { }

public class RadTabView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadTabView),
        propertyChanged: (b, o, n) => ((RadTabView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadTabView),
        propertyChanged: (b, _, _) => ((RadTabView)b).Rebuild());
    public static readonly BindableProperty HeaderItemStyleProperty = BindableProperty.Create(nameof(HeaderItemStyle), typeof(Style), typeof(RadTabView),
        propertyChanged: (b, _, _) => ((RadTabView)b).Rebuild());
    public static readonly BindableProperty HeaderItemTemplateProperty = BindableProperty.Create(nameof(HeaderItemTemplate), typeof(ControlTemplate), typeof(RadTabView),
        propertyChanged: (b, _, _) => ((RadTabView)b).Rebuild());
    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(ControlTemplate), typeof(RadTabView),
        propertyChanged: (b, _, n) => ((RadTabView)b)._header.ControlTemplate = n as ControlTemplate);
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadTabView), -1, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((RadTabView)b).OnSelectedIndexChanged());

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public Style? HeaderItemStyle { get => (Style?)GetValue(HeaderItemStyleProperty); set => SetValue(HeaderItemStyleProperty, value); }
    public ControlTemplate? HeaderItemTemplate { get => (ControlTemplate?)GetValue(HeaderItemTemplateProperty); set => SetValue(HeaderItemTemplateProperty, value); }
    public ControlTemplate? HeaderTemplate { get => (ControlTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

    public event EventHandler? SelectionChanged;

    readonly List<TabViewItem> _items = new();
    readonly List<TabViewHeaderItem> _headerItems = new();
    readonly TabViewHeader _header = new();
    readonly HorizontalStackLayout _headerStrip = new();
    readonly TabViewContent _content = new() { VerticalOptions = LayoutOptions.Fill };

    public RadTabView()
    {
        _header.Content = _headerStrip;
        Content = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, Children = { _header, _content } };
        Grid.SetRow(_content, 1);
    }

    void OnItemsSourceChanged(IEnumerable? oldSource, IEnumerable? newSource)
    {
        if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
        if (newSource is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
        Rebuild();
    }

    void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    /// <summary>Each source item becomes a TabViewItem (the template's, or one wrapping the template's view) with a header.</summary>
    void Rebuild()
    {
        // This stub throws away every tab and header and rebuilds them from the source on any
        // change, so views made by ItemTemplate are created anew each time.
        _items.Clear();
        _headerItems.Clear();
        _headerStrip.Clear();
        foreach (var model in ItemsSource ?? Array.Empty<object>())
        {
            var made = ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(model, this)?.CreateContent() : ItemTemplate?.CreateContent();
            var item = made as TabViewItem ?? new TabViewItem { Content = made as View, HeaderText = model?.ToString() };
            item.BindingContext = model;
            _items.Add(item);

            var header = new TabViewHeaderItem { BindingContext = model };
            if (HeaderItemStyle is not null) header.Style = HeaderItemStyle;
            if (HeaderItemTemplate is not null) header.ControlTemplate = HeaderItemTemplate;
            header.SetBinding(TabViewHeaderItem.TextProperty, new Binding(nameof(TabViewItem.HeaderText), source: item));
            var index = _items.Count - 1;
            header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = index) });
            _headerItems.Add(header);
            _headerStrip.Add(header);
        }
        if (SelectedIndex >= _items.Count) SelectedIndex = _items.Count - 1;
        else if (SelectedIndex < 0 && _items.Count > 0) SelectedIndex = 0;
        else ShowSelected();
    }

    void OnSelectedIndexChanged()
    {
        ShowSelected();
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    void ShowSelected()
    {
        for (var i = 0; i < _headerItems.Count; i++) _headerItems[i].IsSelected = i == SelectedIndex;
        _content.Content = SelectedIndex >= 0 && SelectedIndex < _items.Count ? _items[SelectedIndex] : null;
    }
}
