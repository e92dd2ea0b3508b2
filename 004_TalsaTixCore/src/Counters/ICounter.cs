/*
 * Counts named items within groups, with flush and exception events.
 */
namespace TalsaTix.Core.Counters;

public interface ICounter
{
    event Action<Exception> OnException;
    event EventHandler<CounterEventArgs> OnFlush;
    void Count(string groupName, string itemName);
    void Count(string groupName, string itemName, int value);
    void Flush();
}
