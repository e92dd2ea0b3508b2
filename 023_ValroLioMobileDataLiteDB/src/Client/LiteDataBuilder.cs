/*
 * Opens the LiteDB database described by LiteDataOptions and works on its collections. Build first
 * calls ConnectAsync, then walks the inherited TableList and opens a typed collection for each
 * entry whose name already exists. ClearDatabase also starts with ConnectAsync, then drops every
 * collection and gets a handle to each name again. Every step opens its own short-lived
 * LiteDatabase from the same connection string and mapper, so no connection is held between calls.
 */
using System.Linq;
using LiteDB;
using ValroLio.Mobile.Data.Interfaces;
using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Data.LiteDB.Client;

/// <inheritdoc />
internal class LiteDataBuilder : DataStoreBuilder
{
    private readonly ILogger<LiteDataBuilder> _logger;
    private readonly LiteDataOptions _options;

    public LiteDataBuilder(ILogger<LiteDataBuilder> logger, LiteDataOptions options) : base(options)
    {
        _logger = logger;
        _options = options;
    }
    
    /// <inheritdoc />
    public override async Task<IDataStoreBuilder> Build()
    {
        if (!await ConnectAsync())
        {
            _logger.LogWarning("Connection to {database} failed", _options.DatabaseName);
            return this;
        }

        using var conn = new LiteDatabase(_options.ConnectionString, _options.Mapper);
        conn.GetCollectionNames();

        // An empty TableList leaves the database as it is and still returns the builder for
        // chaining.
        if (TableList.Count == 0)
        {
            return this;
        }

        TableList.ForEach(table =>
                               {
                                   try
                                   {
                                       var collectionName = table.Name;
                                       // The entry is passed only to fix the generic type T. Its
                                       // Name becomes the collection name.
                                       CreateCollection(table, collectionName);
                                   }
                                   catch (Exception e)
                                   {
                                       _logger.LogError(e.Message, e);
                                       // Rethrowing ends the ForEach, so entries after a failing
                                       // one are not processed.
                                       throw;
                                   }
                               });

        return this;
    }

    /// <inheritdoc />
    public override async Task<IDataStoreBuilder> ClearDatabase()
    {
        if (!await ConnectAsync())
        {
            _logger.LogWarning("Connection to {database} failed", _options.DatabaseName);
            return this;
        }

        using var conn = new LiteDatabase(_options.ConnectionString, _options.Mapper);
        var cols = conn.GetCollectionNames();
        // A database with no collections is returned unchanged.
        if (cols == null || !cols.Any())
        {
            return this;
        }

        foreach (var name in cols)
        {
            try
            {
                conn.DropCollection(name);
                _logger.LogDebug("{col} succesfully dropped", name);

                // After the drop removes the collection and its documents, this fetches a
                // collection handle under the same name.
                conn.GetCollection(name);
                _logger.LogDebug("{col} succesfully recreated", name);
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                throw;
            }
        }

        return this;
    }

    private Task<bool> ConnectAsync()
    {
        _logger.LogDebug("LiteDataOptions: {@options}", _options);

        try
        {
            using var conn = new LiteDatabase(_options.ConnectionString, _options.Mapper);
            // UtcDate makes LiteDB return stored dates as UTC instead of converting them to local
            // time.
            if (conn.UtcDate == false)
            {
                conn.UtcDate = true;
            }

            return Task.FromResult(true);
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message, e);
            throw;
        }
    }

    private void CreateCollection<T>(T _, string name)
    {
        using var connection = new LiteDatabase(_options.ConnectionString, _options.Mapper);
        // A name that does not exist yet is left alone here. Only existing collections are opened,
        // typed as T.
        if (connection.CollectionExists(name))
        {
            connection.GetCollection<T>(name);
        }
    }
}
