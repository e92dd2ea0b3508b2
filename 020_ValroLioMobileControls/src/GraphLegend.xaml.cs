/*
 * A legend view that exposes four bindable properties: a collection of line series, a dashed-line
 * flag, a text colour and a text size. Each property can be set by binding from markup or from
 * code, and its wrapper only forwards to the view's bindable value store.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.Graphs.LineSeries.Models;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.Controls;

public partial class GraphLegend : ContentView
{
	public GraphLegend()
	{
		// Loads the markup half of this partial class, so the named child elements exist before
		// anything uses them.
		InitializeComponent();
	}

	/// <summary>
	/// The default collection is created once with the property, so every legend that never sets
	/// LineSeriesData shares that same instance.
	/// </summary>
	public static readonly BindableProperty LineSeriesDataProperty = BindableProperty.Create(
		nameof(LineSeriesData),
		typeof(ObservableCollection<LineSeriesData>),
		typeof(GraphLegend),
		new ObservableCollection<LineSeriesData>());

	/// <summary>
	/// Bindable data needed for each line dataset: the name of the line and its colour.
	/// </summary>
	public ObservableCollection<LineSeriesData> LineSeriesData
	{
		get => (ObservableCollection<LineSeriesData>)GetValue(LineSeriesDataProperty);
		set => SetValue(LineSeriesDataProperty, value);
	}

	public static readonly BindableProperty UseDashedLinesProperty =
		BindableProperty.Create(
										  nameof(UseDashedLines),
										  typeof(bool),
										  typeof(GraphLegend),
										  false);

	public bool UseDashedLines
	{
		get => (bool)GetValue(UseDashedLinesProperty);
		set => SetValue(UseDashedLinesProperty, value);
	}

	/// <summary>
	/// Without a binding, the legend text is white and 11 units in size.
	/// </summary>
	public static readonly BindableProperty TextColourProperty = BindableProperty.Create(
		nameof(TextColour),
		typeof(Color),
		typeof(GraphLegend),
		Colors.White);

	public Color TextColour
	{
		get => (Color)GetValue(TextColourProperty);
		set => SetValue(TextColourProperty, value);
	}

	public static readonly BindableProperty TextSizeProperty =
		BindableProperty.Create(
									nameof(TextSize),
									typeof(float),
									typeof(GraphLegend),
									11f
	);

	public float TextSize
	{
		get => (float)GetValue(TextSizeProperty);
		set => SetValue(TextSizeProperty, value);
	}
}
