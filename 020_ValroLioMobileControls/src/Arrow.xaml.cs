/*
 * Shows a direction arrow as a Label whose glyph and color come from application resources.
 * ArrowType and ShowColorIndicator each have a property-changed callback that runs SetArrowColor.
 * SetArrowColor stores the chosen color in _arrowColor and raises change notices for ArrowColor
 * and ArrowIcon, so anything bound to them reads them again. ArrowIcon is worked out on every read
 * from four resource keys, while ArrowColor is a stored field. The four direction colors are used
 * only when ShowColorIndicator is true.
 */
using ValroLio.Mobile.Controls.Labels.Enums;

namespace ValroLio.Mobile.Controls;

public partial class Arrow : Label
{
    /// <summary>
    /// A change from any source, bindings included, runs OnColorsChanged, so the icon and color are
    /// refreshed even when the CLR setter is not used.
    /// </summary>
    public static readonly BindableProperty ArrowTypeProperty = BindableProperty.Create(
      propertyName: nameof(ArrowType),
      returnType: typeof(ArrowType),
      declaringType: typeof(Arrow),
      defaultValue: ArrowType.None,
      defaultBindingMode: BindingMode.OneWay,
      propertyChanged: (bindable, oldValue, newValue) => OnColorsChanged(bindable)
    );

    public static readonly BindableProperty ShowColorIndicatorProperty = BindableProperty.Create(
      propertyName: nameof(ShowColorIndicator),
      returnType: typeof(bool),
      declaringType: typeof(Arrow),
      defaultValue: false,
      defaultBindingMode: BindingMode.OneWay,
      propertyChanged: (bindable, oldValue, newValue) => OnColorsChanged(bindable)
    );

    /// <summary>
    /// No default is given, so each direction color starts as null until set. These color
    /// properties have no change callback, so changing only a color does not recompute ArrowColor.
    /// </summary>
    public static readonly BindableProperty ColorUpProperty = BindableProperty.Create(
    propertyName: nameof(ColorUp),
    returnType: typeof(Color),
    declaringType: typeof(Arrow),
    defaultBindingMode: BindingMode.OneWay
    );

    public static readonly BindableProperty ColorDownProperty = BindableProperty.Create(
      propertyName: nameof(ColorDown),
      returnType: typeof(Color),
      declaringType: typeof(Arrow),
      defaultBindingMode: BindingMode.OneWay
    );

    public static readonly BindableProperty ColorLeftProperty = BindableProperty.Create(
      propertyName: nameof(ColorLeft),
      returnType: typeof(Color),
      declaringType: typeof(Arrow),
      defaultBindingMode: BindingMode.OneWay
    );

    public static readonly BindableProperty ColorRightProperty = BindableProperty.Create(
      propertyName: nameof(ColorRight),
      returnType: typeof(Color),
      declaringType: typeof(Arrow),
      defaultBindingMode: BindingMode.OneWay
    );

    /// <summary>
    /// Holds the color last assigned by SetArrowColor or the ArrowColor setter, and is null before
    /// either runs.
    /// </summary>
    private Color _arrowColor;

    public Arrow()
    {
        InitializeComponent();
    }

    public ArrowType ArrowType
    {
        get => (ArrowType)GetValue(ArrowTypeProperty);
        // These extra notices fire only when the property is set from code; a binding writes
        // through SetValue and relies on the property-changed callback instead.
        set
        {
            SetValue(ArrowTypeProperty, value);
            OnPropertyChanged(nameof(ArrowIcon));
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public bool ShowColorIndicator
    {
        get => (bool)GetValue(ShowColorIndicatorProperty);
        set
        {
            SetValue(ShowColorIndicatorProperty, value);
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public Color ColorUp
    {
        get => (Color)GetValue(ColorUpProperty);
        set
        {
            SetValue(ColorUpProperty, value);
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public Color ColorDown
    {
        get => (Color)GetValue(ColorDownProperty);
        set
        {
            SetValue(ColorDownProperty, value);
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public Color ColorLeft
    {
        get => (Color)GetValue(ColorLeftProperty);
        set
        {
            SetValue(ColorLeftProperty, value);
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public Color ColorRight
    {
        get => (Color)GetValue(ColorRightProperty);
        set
        {
            SetValue(ColorRightProperty, value);
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    public string ArrowIcon
    {
        get
        {
            // All four keys must exist in the application resources, and each must hold a string
            // for the casts below, or the icon is empty. Example: ArrowType.Left with all keys
            // present returns the ArrowLeftIcon string, while ArrowType.None returns empty.
            if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("ArrowUpIcon", out var arrowUp)
            && Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("ArrowDownIcon", out var arrowDown)
            && Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("ArrowLeftIcon", out var arrowLeft)
            && Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("ArrowRightIcon", out var arrowRight))
            {
                return ArrowType switch
                {
                    ArrowType.Up => (string)arrowUp,
                    ArrowType.Down => (string)arrowDown,
                    ArrowType.Left => (string)arrowLeft,
                    ArrowType.Right => (string)arrowRight,
                    _ => string.Empty,
                };
            }
            return string.Empty;
        }
        // The assigned value is discarded; setting only raises a change notice so the getter is
        // read again.
        set => OnPropertyChanged(nameof(ArrowIcon));
    }

    public Color ArrowColor
    {
        get => _arrowColor;
        set
        {
            _arrowColor = value;
            OnPropertyChanged(nameof(ArrowColor));
        }
    }

    private static void OnColorsChanged(BindableObject bindable)
    {
        var talsaTixArrow = (Arrow)bindable;
        talsaTixArrow.SetArrowColor();
    }

    /// <summary>
    /// If the White resource is missing, the stored color stays as it was, but both notices are
    /// still raised. Example: Down with the indicator on gives ColorDown; with it off it gives the
    /// White resource.
    /// </summary>
    private void SetArrowColor()
    {
        if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("White", out var colorWhite))
        {
            this.ArrowColor = ShowColorIndicator ? getArrowColor(ArrowType) : (Color)colorWhite;
        }
        OnPropertyChanged(nameof(ArrowColor));
        OnPropertyChanged(nameof(ArrowIcon));
    }

    /// <summary>
    /// ArrowType.None, or any other value, falls back to the White resource, or to LightGray if
    /// that resource is absent.
    /// </summary>
    private Color getArrowColor(ArrowType arrowType)
    {
        return arrowType switch
        {
            ArrowType.Up => ColorUp,
            ArrowType.Down => ColorDown,
            ArrowType.Left => ColorLeft,
            ArrowType.Right => ColorRight,
            _ => Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("White", out var colorWhite) ? (Color)colorWhite : Colors.LightGray

        };
    }
}
