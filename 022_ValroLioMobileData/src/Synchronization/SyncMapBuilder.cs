/*
 * Fluent front end that forwards each added map to the injected ISyncMapper and returns itself for
 * chaining.
 */
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Synchronization;

internal class SyncMapBuilder : ISyncMapBuilder
{
    private readonly ISyncMapper _syncMap;

    public SyncMapBuilder(ISyncMapper mapper)
    {
        _syncMap = mapper;
    }

    public ISyncMapBuilder AddMap(ISyncMap map)
    {
        _syncMap.Add(map);
        return this;
    }
}
