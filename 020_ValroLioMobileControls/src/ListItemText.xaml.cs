/*
 * A reusable list-row text control that exposes title, subtitle and note strings, a style for
 * each, and wrap flags for the title and subtitle as bindable properties. Each value lives in its
 * own BindableProperty and is read and written through a typed property wrapper. The constructor
 * builds the XAML-defined content first, then gives the subtitle a default style from the
 * application's resources.
 */
using ValroLio.Mobile.Core.Converters;

namespace ValroLio.Mobile.Controls;

public partial class ListItemText
{

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ListItemText));

    public static readonly BindableProperty TitleStyleProperty = BindableProperty.Create(nameof(TitleStyle), typeof(Style), typeof(ListItemText));

    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(ListItemText));

    public static readonly BindableProperty SubtitleStyleProperty = BindableProperty.Create(nameof(SubtitleStyle), typeof(Style), typeof(ListItemText));

    public static readonly BindableProperty NoteProperty = BindableProperty.Create(nameof(Note), typeof(string), typeof(ListItemText));

    public static readonly BindableProperty NoteStyleProperty = BindableProperty.Create(nameof(NoteStyle), typeof(Style), typeof(ListItemText));

    /// <summary>
    /// No default value is given, so both wrap flags start false until a caller sets them.
    /// </summary>
    public static readonly BindableProperty WrapTitleTextProperty = BindableProperty.Create(nameof(WrapTitleText), typeof(bool), typeof(ListItemText));

    public static readonly BindableProperty WrapSubtitleTextProperty = BindableProperty.Create(nameof(WrapSubtitleText), typeof(bool), typeof(ListItemText));

    public ListItemText()
    {
        InitializeComponent();

        // Needs Application.Current to be set, or the null-forgiving access throws. The "H6"
        // resource is used only if it exists and is a Style. A SubtitleStyle the consumer assigns
        // later replaces it.
        if (SubtitleStyle == null && Application.Current!.Resources.TryGetValue("H6", out var style))
        {
            if (style is Style styleConverted)
                SubtitleStyle = styleConverted;
        }
    }

    public bool WrapTitleText
    {
        get => (bool)GetValue(WrapTitleTextProperty);
        set => SetValue(WrapTitleTextProperty, value);
    }

    public bool WrapSubtitleText
    {
        get => (bool)GetValue(WrapSubtitleTextProperty);
        set => SetValue(WrapSubtitleTextProperty, value);
    }

    public string Title
    {
        // Returns null when unset, since the property was created without a default value.
        // Subtitle and Note behave the same way.
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Style TitleStyle
    {
        get => (Style)GetValue(TitleStyleProperty);
        set => SetValue(TitleStyleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public Style SubtitleStyle
    {
        get => (Style)GetValue(SubtitleStyleProperty);
        set => SetValue(SubtitleStyleProperty, value);
    }

    public string Note
    {
        get => (string)GetValue(NoteProperty);
        set => SetValue(NoteProperty, value);
    }

    public Style NoteStyle
    {
        get => (Style)GetValue(NoteStyleProperty);
        set => SetValue(NoteStyleProperty, value);
    }
}
