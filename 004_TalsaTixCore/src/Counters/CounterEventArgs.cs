/*
 * Carries one flushed total: the group, the item name and the count accumulated since the previous
 * flush.
 */
namespace TalsaTix.Core.Counters;

public sealed class CounterEventArgs : EventArgs
{
    public CounterEventArgs(string groupName, string itemName, int count)
    {
        GroupName = groupName;
        ItemName = itemName;
        Count = count;
    }

    public string GroupName { get; set; }

    public string ItemName { get; set; }

    public int Count { get; set; }
}
