namespace TalsaTix.Core.Entities;

/// <summary>
/// One key and its description, as loaded by SimpleListRepository.
/// </summary>
public class SimpleListItem<T>
{
    public T Key { get; set; }
    public string Description { get; set; }
}
