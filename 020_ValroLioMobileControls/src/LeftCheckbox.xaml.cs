/*
 * A tappable view that flips a boolean bindable property and mirrors it into a glyph string for
 * the XAML to show. A tap toggles IsChecked, whose change callback calls SetIcon, which writes
 * ExpandedIcon and raises PropertyChanged so bindings refresh.
 */
namespace ValroLio.Mobile.Controls;

public partial class LeftCheckbox : ContentView
{
    /// <summary>
    /// Plain backing field rather than a bindable property, so changes reach bindings only through
    /// the OnPropertyChanged call in the setter.
    /// </summary>
    private string _expandedIcon;
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(LeftCheckbox));

    /// <summary>
    /// The callback runs only when the value changes, so the constructor sets ExpandedIcon for the
    /// false default.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty =
         BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(LeftCheckbox), false,
             propertyChanged: (bindable, oldValue, newValue) => OnIsCheckedChanged(bindable));

    public LeftCheckbox()
    {
        InitializeComponent();
        SetIcon();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }


    public string ExpandedIcon
    {
        get => _expandedIcon;
        set
        {
            _expandedIcon = value;
            // The caller member name makes this raise PropertyChanged for "ExpandedIcon".
            OnPropertyChanged();
        }
    }

    private static void OnIsCheckedChanged(BindableObject bindable)
    {
        ((LeftCheckbox)bindable).SetIcon();
    }

    private void SetIcon()
    {
        // Uses the first glyph string when checked and the second when unchecked.
        ExpandedIcon = IsChecked ? "\ue919" : "\ue970";
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Flipping false to true fires OnIsCheckedChanged, so ExpandedIcon switches to the checked
        // glyph.
        IsChecked = !IsChecked;
    }
}
