/*
 * Carries an id and a duplicate flag; disposing it hands the id to the callback given at
 * construction, so a using block ends by reporting that id.
 */
namespace TalsaTix.Core.Caching;

public readonly struct DuplicateContextSlim : IDisposable
{
    private readonly int _uniqueId;

    private readonly Action<int> _update;

    public bool IsDuplicate { get; }

    internal DuplicateContextSlim(int uniqueId, bool isDuplicate, Action<int> update)
    {
        _uniqueId = uniqueId;
        IsDuplicate = isDuplicate;
        _update = update;
    }

    public void Dispose()
    {
        _update(_uniqueId);
    }
}
