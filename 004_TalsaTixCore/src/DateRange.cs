namespace TalsaTix.Core;

/// <summary>
/// A span of time from From to To, ordered by From and then by To.
/// </summary>
public readonly struct DateRange : IComparable<DateRange>
{
    public DateRange(DateTime from, DateTime to)
    {
        From = from;
        To = to;
    }

    public DateTime From { get; }
    public DateTime To { get; }

    public int CompareTo(DateRange other)
    {
        var result = From.CompareTo(other.From);
        return result != 0 ? result : To.CompareTo(other.To);
    }
}
