/*
 * Holds registered sync maps in insertion order and looks them up by Source, using case-sensitive
 * string equality.
 */
using Microsoft.Extensions.Logging;

using ValroLio.Mobile.Data.Exceptions;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Synchronization;

internal class SyncMapper : ISyncMapper
{
    private readonly List<ISyncMap> _map;

    private readonly ILogger<SyncMapper> _logger;

    public SyncMapper(ILogger<SyncMapper> logger)
    {
        _logger = logger;
        _map = [];
    }

    public void Add(ISyncMap map)
    {
        // The doubled braces leave {@map} as a template placeholder, so map is logged as a
        // structured argument.
        _logger.LogDebug($"Adding Map: {{@map}}", map);
        // A map whose Source is already registered is passed to
        // DuplicateMapExeption.ThrowIfDuplicate before the add.
        if (_map.Any(x => x.Source == map.Source))
        {
            DuplicateMapExeption.ThrowIfDuplicate(map.Source);
        }
        _map.Add(map);
    }

    public List<ISyncMap> GetMappings()
    {
        // Returns the live list, not a copy.
        return _map;
    }

    public ISyncMap MapBySource(string source)
    {
        if (!_map.Any(x => x.Source == source))
        {
            return null;
        }

        return _map.FirstOrDefault(x => x.Source == source);
    }

    /// <summary>
    /// Returns 0 for an unknown source, so an unregistered source cannot be told apart from one
    /// mapped with Priority 0.
    /// </summary>
    public int PriorityBySource(string source)
    {
        if (!_map.Any(x => x.Source == source))
        {
            return 0;
        }

        var map = _map.FirstOrDefault(x => x.Source == source);
        if (map != null)
        {
            return map.Priority;
        }

        return 0;
    }
}
