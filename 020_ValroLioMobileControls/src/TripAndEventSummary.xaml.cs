/*
 * Bundles a trip and event summary (counts, distance with its unit, duration and a score) into
 * bindable properties so a page can bind these values onto one reusable view. Each CLR property
 * only reads or writes its BindableProperty through GetValue and SetValue, which is what lets
 * bindings, styles and change notification work on it.
 */
using ValroLio.Mobile.Controls.Trip.Models;

namespace ValroLio.Mobile.Controls;

public partial class TripAndEventSummary : ContentView
{
    /// <summary>
    /// These are registered without defaults, so the int and decimal properties start at zero and
    /// the string ones at null until something sets them.
    /// </summary>
    public static readonly BindableProperty TripCountProperty = BindableProperty.Create(nameof(TripCount), typeof(int), typeof(TripAndEventSummary));
    public static readonly BindableProperty TripCountTextProperty = BindableProperty.Create(nameof(TripCountText), typeof(string), typeof(TripAndEventSummary));
    public static readonly BindableProperty TripDistanceProperty = BindableProperty.Create(nameof(TripDistance), typeof(decimal), typeof(TripAndEventSummary));
    public static readonly BindableProperty TripDistanceUnitProperty = BindableProperty.Create(nameof(TripDistanceUnit), typeof(string), typeof(TripAndEventSummary));
    public static readonly BindableProperty TripDurationProperty = BindableProperty.Create(nameof(TripDuration), typeof(decimal), typeof(TripAndEventSummary));
    public static readonly BindableProperty EventCountProperty = BindableProperty.Create(nameof(EventCount), typeof(int), typeof(TripAndEventSummary));
    /// <summary>
    /// This ScoreModel is built once, when the type loads, so every control that never sets Score
    /// reads that same instance.
    /// </summary>
    public static readonly BindableProperty ScoreProperty = BindableProperty.Create(nameof(Score), typeof(ScoreModel), typeof(TripAndEventSummary), new ScoreModel());

    public TripAndEventSummary()
    {
        // Builds the child views declared in the paired XAML.
        InitializeComponent();
    }

    public int TripCount
    {
        get => (int)GetValue(TripCountProperty);
        set => SetValue(TripCountProperty, value);
    }

    /// <summary>
    /// Nothing here derives this text from TripCount, so callers set both.
    /// </summary>
    public string TripCountText
    {
        get => (string)GetValue(TripCountTextProperty);
        set => SetValue(TripCountTextProperty, value);
    }

    public decimal TripDistance
    {
        get => (decimal)GetValue(TripDistanceProperty);
        set => SetValue(TripDistanceProperty, value);
    }

    public string TripDistanceUnit
    {
        get => (string)GetValue(TripDistanceUnitProperty);
        set => SetValue(TripDistanceUnitProperty, value);
    }

    public decimal TripDuration
    {
        get => (decimal)GetValue(TripDurationProperty);
        set => SetValue(TripDurationProperty, value);
    }

    public int EventCount
    {
        get => (int)GetValue(EventCountProperty);
        set => SetValue(EventCountProperty, value);
    }

    public ScoreModel Score
    {
        get => (ScoreModel) GetValue(ScoreProperty);
        set => SetValue(ScoreProperty, value);
    }
}
