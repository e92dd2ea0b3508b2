/*
 * Hosts the line graph as a MAUI view: bindable properties hold the data series and display
 * settings, and a paired drawable does the painting. Every property except ShowNoDataMessage
 * redraws on change through RedrawGraph, which copies the current values into the drawable and
 * invalidates the view. Changes to the series collection, and swaps of the collection instance,
 * also lead to RedrawGraph. The drawable only sees a snapshot taken at the last redraw, so it
 * never reads the bindable properties directly.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ValroLio.Mobile.Controls
{
    public class LineSeriesGraph : GraphicsView
    {
        /// <summary>
        /// Single drawable created in the constructor and reused for every redraw; it holds the
        /// last snapshot of settings and series.
        /// </summary>
        private LineSeriesGraphDrawable _drawable;

        public LineSeriesGraph()
        {
            Drawable = _drawable = new LineSeriesGraphDrawable();
            // Subscribes to the collection produced by the default value creator, so adding or
            // removing items on the default collection repaints the graph.
            LineSeriesData.CollectionChanged += LineSeriesData_CollectionChanged;
        }

        public static readonly BindableProperty AxesColourProperty = BindableProperty.Create(
            nameof(AxesColour),
            typeof(Color),
            typeof(LineSeriesGraph),
            Colors.White,
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnDataChanged(bindable)
        );

        public Color AxesColour
        {
            get => (Color)GetValue(AxesColourProperty);
            set => SetValue(AxesColourProperty, value);
        }

        public static readonly BindableProperty AxesFontSizeProperty = BindableProperty.Create(
            nameof(AxesFontSize),
            typeof(float),
            typeof(LineSeriesGraph),
            12f,
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnDataChanged(bindable)
        );

        public float AxesFontSize
        {
            get => (float)GetValue(AxesFontSizeProperty);
            set => SetValue(AxesFontSizeProperty, value);
        }

        public static readonly BindableProperty LineSeriesDataProperty = BindableProperty.Create(
            nameof(LineSeriesData),
            typeof(ObservableCollection<Graphs.LineSeries.Models.LineSeriesData>),
            typeof(LineSeriesGraph),
            null,
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnCollectionInstanceChanged(bindable, oldValue, newValue),
            defaultValueCreator: (BindableObject bindable) => new ObservableCollection<Graphs.LineSeries.Models.LineSeriesData>()
        );

        public ObservableCollection<Graphs.LineSeries.Models.LineSeriesData> LineSeriesData
        {
            get => (ObservableCollection<Graphs.LineSeries.Models.LineSeriesData>)GetValue(LineSeriesDataProperty);
            set => SetValue(LineSeriesDataProperty, value);
        }

        public static readonly BindableProperty ShowAxesProperty = BindableProperty.Create(
            nameof(ShowAxes),
            typeof(bool),
            typeof(LineSeriesGraph),
            false,
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnDataChanged(bindable)
        );

        public bool ShowAxes
        {
            get => (bool)GetValue(ShowAxesProperty);
            set => SetValue(ShowAxesProperty, value);
        }

        public static readonly BindableProperty UseDashedLinesProperty = BindableProperty.Create(
            nameof(UseDashedLines),
            typeof(bool),
            typeof(LineSeriesGraph),
            false,
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnDataChanged(bindable)
        );

        public bool UseDashedLines
        {
            get => (bool)GetValue(UseDashedLinesProperty);
            set => SetValue(UseDashedLinesProperty, value);
        }

        public static readonly BindableProperty NoDataMessageProperty = BindableProperty.Create(
            nameof(NoDataMessage),
            typeof(string),
            typeof(LineSeriesGraph),
            "No data",
            BindingMode.TwoWay,
            propertyChanged: (BindableObject bindable, object oldValue, object newValue) => OnDataChanged(bindable)
        );

        public string NoDataMessage
        {
            get => (string)GetValue(NoDataMessageProperty);
            set => SetValue(NoDataMessageProperty, value);
        }

        /// <summary>
        /// Has no propertyChanged callback, so setting this alone does not repaint; the new value
        /// reaches the drawable only at the next RedrawGraph.
        /// </summary>
        public static readonly BindableProperty ShowNoDataMessageProperty = BindableProperty.Create(
            nameof(ShowNoDataMessage),
            typeof(bool),
            typeof(LineSeriesGraph),
            true,
            BindingMode.TwoWay
        );

        public bool ShowNoDataMessage
        {
            get => (bool)GetValue(ShowNoDataMessageProperty);
            set => SetValue(ShowNoDataMessageProperty, value);
        }

        private static void OnDataChanged(BindableObject bindable) => ((LineSeriesGraph)bindable).RedrawGraph();

        /// <summary>
        /// Moves the CollectionChanged handler from the old collection to the new one, so only the
        /// current instance triggers repaints, then redraws once for the swap.
        /// </summary>
        private static void OnCollectionInstanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var lsg = (LineSeriesGraph)bindable;
            if (oldValue is ObservableCollection<Graphs.LineSeries.Models.LineSeriesData> oldCollection)
            {
                oldCollection.CollectionChanged -= lsg.LineSeriesData_CollectionChanged;
            }
            if (newValue is ObservableCollection<Graphs.LineSeries.Models.LineSeriesData> newCollection)
            {
                // Removing before adding keeps the handler attached once even if this collection
                // was already subscribed, for example by the constructor, so one change does not
                // cause two redraws.
                newCollection.CollectionChanged -= lsg.LineSeriesData_CollectionChanged;
                newCollection.CollectionChanged += lsg.LineSeriesData_CollectionChanged;
            }
            lsg.RedrawGraph();
        }

        /// <summary>
        /// Copies the current settings into the drawable and requests a repaint. A null collection
        /// is passed to the drawable as an empty list.
        /// </summary>
        private void RedrawGraph()
        {
            // ToList takes a copy of the current items, so later edits to the bound collection do
            // not affect drawing until another redraw.
            _drawable.LineSeriesData = (LineSeriesData ?? new ObservableCollection<Graphs.LineSeries.Models.LineSeriesData>()).ToList();
            _drawable.ShowAxes = ShowAxes;
            _drawable.AxesColour = AxesColour;
            _drawable.AxisFontSize = AxesFontSize;
            _drawable.UseDashedLines = UseDashedLines;
            _drawable.NoDataMessage = NoDataMessage;
            _drawable.ShouldShowNoDataMessage = ShowNoDataMessage;
            Invalidate();
        }

        private void LineSeriesData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RedrawGraph();
        }
    }
}
