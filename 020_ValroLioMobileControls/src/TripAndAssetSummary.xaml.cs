/*
 * A reusable view that summarises one trip and its asset, with each displayed value exposed as a
 * bindable property so a page can set or bind it from XAML. Each property pairs a static
 * BindableProperty registration with a wrapper that reads and writes through GetValue and
 * SetValue, so values go through the binding system rather than private fields. The layout comes
 * from the XAML half of this partial class.
 */
using CommunityToolkit.Maui.Core;
using ValroLio.Mobile.Controls.Trip.Models;
using ValroLio.Mobile.Core;

namespace ValroLio.Mobile.Controls;

public partial class TripAndAssetSummary : ContentView
{
    public TripAndAssetSummary()
    {
        // Builds the visual tree from the paired XAML; the static registrations already exist by
        // then, so bindings in the markup resolve against them.
        InitializeComponent();
    }

    /// <summary>
    /// No default value is given, so an unset count reads as 0; nameof keeps the registered name
    /// matched to the wrapper property, which XAML binding relies on.
    /// </summary>
    public static readonly BindableProperty TripCountProperty = BindableProperty.Create(
         nameof(TripCount), typeof(int), typeof(TripAndAssetSummary));

    public int TripCount
    {
        get => (int)GetValue(TripCountProperty);
        set => SetValue(TripCountProperty, value);
    }

    /// <summary>
    /// Unset string properties like this one read as null, not an empty string.
    /// </summary>
    public static readonly BindableProperty TripCountTextProperty = BindableProperty.Create(
         nameof(TripCountText), typeof(string), typeof(TripAndAssetSummary));

    public string TripCountText
    {
        get => (string)GetValue(TripCountTextProperty);
        set => SetValue(TripCountTextProperty, value);
    }

    public static readonly BindableProperty TripDistanceProperty = BindableProperty.Create(
         nameof(TripDistance), typeof(decimal), typeof(TripAndAssetSummary));

    public decimal TripDistance
    {
        get => (decimal)GetValue(TripDistanceProperty);
        set => SetValue(TripDistanceProperty, value);
    }

    public static readonly BindableProperty TripDistanceUnitProperty = BindableProperty.Create(
         nameof(TripDistanceUnit), typeof(string), typeof(TripAndAssetSummary));

    public string TripDistanceUnit
    {
        get => (string)GetValue(TripDistanceUnitProperty);
        set => SetValue(TripDistanceUnitProperty, value);
    }

    /// <summary>
    /// Stored as a bare decimal with no unit of its own; unset reads as 0.
    /// </summary>
    public static readonly BindableProperty TripDurationProperty = BindableProperty.Create(
     nameof(TripDuration), typeof(decimal), typeof(TripAndAssetSummary));

    public decimal TripDuration
    {
        get => (decimal)GetValue(TripDurationProperty);
        set => SetValue(TripDurationProperty, value);
    }

    public static readonly BindableProperty EventCountProperty = BindableProperty.Create(
     nameof(EventCount), typeof(int), typeof(TripAndAssetSummary));

    public int EventCount
    {
        get => (int)GetValue(EventCountProperty);
        set => SetValue(EventCountProperty, value);
    }

    /// <summary>
    /// The default ScoreModel is created once, when this static field is initialised, so every
    /// instance that never sets Score shares that same object.
    /// </summary>
    public static readonly BindableProperty ScoreProperty = BindableProperty.Create(
        nameof(Score), typeof(ScoreModel), typeof(TripAndAssetSummary), new ScoreModel());

    public ScoreModel Score
    {
        get => (ScoreModel)GetValue(ScoreProperty);
        set => SetValue(ScoreProperty, value);
    }

    public static readonly BindableProperty AssetNameAndRegNumberProperty = BindableProperty.Create(
     nameof(AssetNameAndRegNumber), typeof(string), typeof(TripAndAssetSummary));

    public string AssetNameAndRegNumber
    {
        get => (string)GetValue(AssetNameAndRegNumberProperty);
        set => SetValue(AssetNameAndRegNumberProperty, value);
    }

    public static readonly BindableProperty AssetIconProperty = BindableProperty.Create(
        nameof(AssetIcon), typeof(string), typeof(TripAndAssetSummary));

    public string AssetIcon
    {
        get => (string)GetValue(AssetIconProperty);
        set => SetValue(AssetIconProperty, value);
    }

    /// <summary>
    /// Color is a reference type, so this reads as null until set.
    /// </summary>
    public static readonly BindableProperty AssetIconColorProperty = BindableProperty.Create(
     nameof(AssetIconColor), typeof(Color), typeof(TripAndAssetSummary));

    public Color AssetIconColor
    {
        get => (Color)GetValue(AssetIconColorProperty);
        set => SetValue(AssetIconColorProperty, value);
    }

}
