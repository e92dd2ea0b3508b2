// Stands in for Telerik.Maui.Controls: RadBusyIndicator, RadBorder, Badge and RadComboBox as plain MAUI views; UseTelerik.
using System.Collections;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls")]

namespace Telerik.Maui.Controls.Compatibility
{
    /// <summary>
    /// Unlike Telerik's UseTelerik, which registers the handlers for its controls, this one returns
    /// the builder unchanged.
    /// </summary>
    public static class AppHostBuilderExtensions
    {
        /// <summary>The controls of this stand-in are plain MAUI views and need no handlers.</summary>
        public static MauiAppBuilder UseTelerik(this MauiAppBuilder builder) => builder;
    }
}

namespace Telerik.Maui.Controls
{
    public enum AnimationType { Animation1, Animation2, Animation3 }

    /// <summary>Shows its content with a running activity indicator on top while IsBusy.</summary>
    public class RadBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false);
        public static readonly BindableProperty AnimationContentColorProperty = BindableProperty.Create(nameof(AnimationContentColor), typeof(Color), typeof(RadBusyIndicator));
        public static readonly BindableProperty AnimationContentHeightRequestProperty = BindableProperty.Create(nameof(AnimationContentHeightRequest), typeof(double), typeof(RadBusyIndicator), -1d);
        public static readonly BindableProperty AnimationContentWidthRequestProperty = BindableProperty.Create(nameof(AnimationContentWidthRequest), typeof(double), typeof(RadBusyIndicator), -1d);
        /// <summary>
        /// AnimationType is stored but never read, so every value shows the same MAUI
        /// ActivityIndicator, unlike Telerik's RadBusyIndicator, where it picks one of several
        /// built-in animations.
        /// </summary>
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(RadBusyIndicator), AnimationType.Animation1);

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Color AnimationContentColor { get => (Color)GetValue(AnimationContentColorProperty); set => SetValue(AnimationContentColorProperty, value); }
        public double AnimationContentHeightRequest { get => (double)GetValue(AnimationContentHeightRequestProperty); set => SetValue(AnimationContentHeightRequestProperty, value); }
        public double AnimationContentWidthRequest { get => (double)GetValue(AnimationContentWidthRequestProperty); set => SetValue(AnimationContentWidthRequestProperty, value); }
        public AnimationType AnimationType { get => (AnimationType)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }

        public RadBusyIndicator()
        {
            ControlTemplate = new ControlTemplate(() =>
            {
                var indicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, TemplateBinding(nameof(IsBusy)));
                indicator.SetBinding(IsVisibleProperty, TemplateBinding(nameof(IsBusy)));
                indicator.SetBinding(ActivityIndicator.ColorProperty, TemplateBinding(nameof(AnimationContentColor)));
                indicator.SetBinding(HeightRequestProperty, TemplateBinding(nameof(AnimationContentHeightRequest)));
                indicator.SetBinding(WidthRequestProperty, TemplateBinding(nameof(AnimationContentWidthRequest)));
                return new Grid { new ContentPresenter(), indicator };
            });
        }

        static Binding TemplateBinding(string path) => new(path, source: RelativeBindingSource.TemplatedParent);
    }

    /// <summary>
    /// BorderColor, BorderThickness and CornerRadius are only stored, since nothing in this stub
    /// draws them, so the content shows with no frame, unlike Telerik's RadBorder, which draws the
    /// border around its content.
    /// </summary>
    public class RadBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadBorder));
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadBorder), default(Thickness));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RadBorder), default(CornerRadius));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>A badge: its Text in a label, placed by TextMargin.</summary>
    public class Badge : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Badge));
        public static readonly BindableProperty TextMarginProperty = BindableProperty.Create(nameof(TextMargin), typeof(Thickness), typeof(Badge), default(Thickness));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Badge));
        /// <summary>
        /// CornerRadius is stored but never applied to the label, so this badge keeps square
        /// corners, unlike Telerik's Badge, which rounds its background.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(Badge), default(CornerRadius));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Badge));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Badge), 12d);

        public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Thickness TextMargin { get => (Thickness)GetValue(TextMarginProperty); set => SetValue(TextMarginProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public Badge()
        {
            var label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(MarginProperty, new Binding(nameof(TextMargin), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            Content = label;
        }
    }

    public class ComboBoxSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems) : EventArgs
    {
        public IList<object> AddedItems { get; } = addedItems;
        public IList<object> RemovedItems { get; } = removedItems;
    }

    /// <summary>A single-selection combo box, played by a Picker whose items show DisplayMemberPath.</summary>
    public class RadComboBox : Picker
    {
        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(RadComboBox),
            propertyChanged: (b, _, n) => ((RadComboBox)b).ItemDisplayBinding = n is string path && path.Length > 0 ? new Binding(path) : null);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadComboBox));
        public static new readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadComboBox),
            propertyChanged: (b, _, n) => ((Picker)b).ItemsSource = n as IList ?? (n as IEnumerable)?.Cast<object>().ToList());

        public new IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string? DisplayMemberPath { get => (string?)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public event EventHandler<ComboBoxSelectionChangedEventArgs>? SelectionChanged;

        object? _selected;

        /// <summary>
        /// SelectionChanged is raised only from Picker's single SelectedItem, so each event adds
        /// and removes at most one item and the box cannot be typed into, unlike Telerik's
        /// RadComboBox, which can be editable and can hold several selected items.
        /// </summary>
        public RadComboBox()
        {
            PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(SelectedItem) || Equals(_selected, SelectedItem)) return;
                var removed = _selected is null ? Array.Empty<object>() : new[] { _selected };
                _selected = SelectedItem;
                SelectionChanged?.Invoke(this, new ComboBoxSelectionChangedEventArgs(_selected is null ? Array.Empty<object>() : new[] { _selected }, removed));
            };
        }
    }
}
