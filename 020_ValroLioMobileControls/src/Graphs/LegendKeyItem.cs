/*
 * Draws a legend key as a horizontal line across the middle of its area, redrawing whenever its
 * colour, index or dash setting changes.
 */
namespace ValroLio.Mobile.Controls.Graphs;

/// <summary>A short line in a series' colour; dashed as LineSeriesGraph dashes the series at Index (none for the first, {2i,2i} after).</summary>
public class LegendKeyItem : GraphicsView, IDrawable
{
    /// <summary>
    /// The colour defaults to white.
    /// </summary>
    public static readonly BindableProperty ColourProperty = BindableProperty.Create(nameof(Colour), typeof(Color), typeof(LegendKeyItem), Colors.White, propertyChanged: Redraw);
    public static readonly BindableProperty IndexProperty = BindableProperty.Create(nameof(Index), typeof(int), typeof(LegendKeyItem), 0, propertyChanged: Redraw);
    public static readonly BindableProperty UseDashedLinesProperty = BindableProperty.Create(nameof(UseDashedLines), typeof(bool), typeof(LegendKeyItem), false, propertyChanged: Redraw);

    public LegendKeyItem()
    {
        // The view is its own drawable, so Invalidate calls Draw on this instance.
        Drawable = this;
        // A width of 20 sets how long the key is.
        WidthRequest = 20;
    }

    public Color Colour { get => (Color)GetValue(ColourProperty); set => SetValue(ColourProperty, value); }
    public int Index { get => (int)GetValue(IndexProperty); set => SetValue(IndexProperty, value); }
    public bool UseDashedLines { get => (bool)GetValue(UseDashedLinesProperty); set => SetValue(UseDashedLinesProperty, value); }

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        // The first series (index 0) stays solid. Index 3 gives a pattern of 6 drawn and 6 blank.
        if (UseDashedLines && Index > 0)
            canvas.StrokeDashPattern = new float[] { Index * 2, Index * 2 };
        canvas.StrokeColor = Colour;
        canvas.StrokeSize = 2;
        // The line spans the whole width of the dirty rectangle at its vertical centre, 2 units
        // thick.
        canvas.DrawLine(dirtyRect.Left, dirtyRect.Center.Y, dirtyRect.Right, dirtyRect.Center.Y);
    }

    /// <summary>
    /// Shared by all three properties, so any change asks the view to repaint.
    /// </summary>
    private static void Redraw(BindableObject bindable, object oldValue, object newValue) => ((LegendKeyItem)bindable).Invalidate();
}
