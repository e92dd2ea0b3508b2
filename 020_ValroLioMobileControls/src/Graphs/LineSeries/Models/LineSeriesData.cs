namespace ValroLio.Mobile.Controls.Graphs.LineSeries.Models;

/// <summary>One line of a graph: its name and colour for the legend, its place among the lines and its points.</summary>
public class LineSeriesData
{
    public string Name { get; set; }
    public Color Colour { get; set; }
    public int Index { get; set; }
    public List<LineSeriesPoint> DataSet { get; set; } = new();
}

public class LineSeriesPoint
{
    public string Category { get; set; }
    public double Value { get; set; }
}
