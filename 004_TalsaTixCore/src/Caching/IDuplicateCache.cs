namespace TalsaTix.Core.Caching;

/// <summary>
/// Defines the contract for checking if an item identified by a unique id is a duplicate.
/// </summary>
public interface IDuplicateCache
{
    /// <summary>
    /// Takes an id and answers whether it counts as a duplicate.
    /// </summary>
    bool IsDuplicate(long uniqueId);
}
