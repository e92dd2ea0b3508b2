/*
 * A reusable content view whose state comes entirely from bindable properties: six boolean flags
 * for whether a comment and a photo are set, required or shown, plus an integer badge number. Each
 * CLR property only wraps GetValue/SetValue, so bindings, styles and code all share one property
 * store and raise change notifications.
 */
namespace ValroLio.VehicleInspection.Mobile.Controls;

public partial class CommentAndPhotoItem : ContentView
{
    /// <summary>
    /// No default value is given, so this bool starts as false; every flag below does the same, and
    /// BadgeNumber starts at 0.
    /// </summary>
    public static readonly BindableProperty IsCommentSetProperty =
        BindableProperty.Create(
            nameof(IsCommentSet),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool IsCommentSet
    {
        // Bindings call SetValue directly and bypass this setter, so validation or change handling
        // belongs on the BindableProperty, not here.
        get => (bool)GetValue(IsCommentSetProperty);
        set => SetValue(IsCommentSetProperty, value);
    }

    public static readonly BindableProperty ShowCommentRequiredProperty =
        BindableProperty.Create(
            nameof(ShowCommentRequired),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool ShowCommentRequired
    {
        get => (bool)GetValue(ShowCommentRequiredProperty);
        set => SetValue(ShowCommentRequiredProperty, value);
    }

    public static readonly BindableProperty ShowCommentSectionProperty =
        BindableProperty.Create(
            nameof(ShowCommentSection),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool ShowCommentSection
    {
        get => (bool)GetValue(ShowCommentSectionProperty);
        set => SetValue(ShowCommentSectionProperty, value);
    }

    public static readonly BindableProperty IsPhotoSetProperty =
        BindableProperty.Create(
            nameof(IsPhotoSet),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool IsPhotoSet
    {
        get => (bool)GetValue(IsPhotoSetProperty);
        set => SetValue(IsPhotoSetProperty, value);
    }

    public static readonly BindableProperty ShowPhotoRequiredProperty =
        BindableProperty.Create(
            nameof(ShowPhotoRequired),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool ShowPhotoRequired
    {
        get => (bool)GetValue(ShowPhotoRequiredProperty);
        set => SetValue(ShowPhotoRequiredProperty, value);
    }

    public static readonly BindableProperty ShowPhotoSectionProperty =
        BindableProperty.Create(
            nameof(ShowPhotoSection),
            typeof(bool),
            typeof(CommentAndPhotoItem));

    public bool ShowPhotoSection
    {
        get => (bool)GetValue(ShowPhotoSectionProperty);
        set => SetValue(ShowPhotoSectionProperty, value);
    }

    public static readonly BindableProperty BadgeNumberProperty =
        BindableProperty.Create(
            nameof(BadgeNumber),
            typeof(int),
            typeof(CommentAndPhotoItem));

    /// <summary>
    /// Any int is accepted, including zero and negatives; no range is enforced.
    /// </summary>
    public int BadgeNumber
    {
        get => (int)GetValue(BadgeNumberProperty);
        set => SetValue(BadgeNumberProperty, value);
    }

    public CommentAndPhotoItem()
    {
        // Runs first so the children declared in markup exist before any other constructor code
        // touches them.
        InitializeComponent();
    }
}
