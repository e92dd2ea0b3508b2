/*
 * Implements the app's data-store interface over LiteDB, with one store per document type T. Every
 * operation opens its own LiteDatabaseAsync from the configured connection string and mapper and
 * disposes it when the method returns, so no connection or transaction spans two calls. The only
 * state shared between calls is the options object and the logger. Failures are logged and then
 * rethrown unchanged, so callers still see the original exception.
 */
using ValroLio.Mobile.Data.Interfaces;

using LiteDB;
using LiteDB.Async;

using Microsoft.Extensions.Logging;

using System.Linq.Expressions;

namespace ValroLio.Mobile.Data.LiteDB.Client;



/// <summary>LiteDB data store implementation.</summary>
/// <remarks>Initializes a new instance of the <see cref="LiteDataStore"/> class.</remarks>
/// <param name="logger">Logger implementation.</param>
/// <param name="options">LiteDB options.</param>
internal class LiteDataStore(ILogger<LiteDataStore> logger, LiteDataOptions options) : IDataStore
{
    /// <summary>
    /// Primary-constructor arguments kept in fields; every method reads them each time it opens a
    /// database.
    /// </summary>
    private ILogger<LiteDataStore> _logger = logger;
    private LiteDataOptions _options = options;

    public async Task<bool> ClearDataAsync<T>()
    {
        try
        {
            // The mapper is cast to BsonMapper because LiteDatabaseAsync needs the concrete type;
            // a mapper of another type makes the cast throw inside the try, so it is logged and
            // rethrown.
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // Drops the whole collection named after the bare type name, not just its documents;
            // the boolean from the drop is returned as is.
            var response = await store.DropCollectionAsync(typeof(T).Name);
            _logger.LogWarning("Data cleared for {name}", typeof(T).Name);

            return response;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            // A bare throw keeps the original stack trace after logging.
            throw;
        }
    }

    public async Task<long> DeleteAllAsync<T>() where T : new()
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // Removes every document but keeps the collection; the returned count may be zero for
            // an empty collection.
            var count = await store.GetCollection<T>().DeleteAllAsync();
            _logger.LogDebug("Deleted ALL ({count}) object(s) from {collection}", count, typeof(T).Name);

            return count;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<long> DeleteAsync<T>(Expression<Func<T, bool>> select)
        where T : new()
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // The predicate is translated by LiteDB, so it must use only expressions LiteDB can
            // map to document fields.
            var count = await store.GetCollection<T>().DeleteManyAsync(select);
            
            _logger.LogDebug("Deleted {count} object(s) from {collection}", count, typeof(T).Name);

            return count;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<bool> DeleteSingleAsync<T, TId>(TId id) where T : new()
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // The id is wrapped in a BsonValue and matched against the document id; a missing id
            // returns false with a warning instead of throwing.
            var response = await store.GetCollection<T>().DeleteAsync(new BsonValue(id));
            if (response)
            {
                _logger.LogDebug("Deleted 1 object from {name}", typeof(T).Name);
            }
            else
            {
                _logger.LogWarning("No objects deleted from {name}", typeof(T).Name);
            }

            return response;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<long> InsertOrReplaceAsync<T>(T data)
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            var count= await store.GetCollection<T>().UpsertAsync(data);

            // Collapses the upsert's boolean into a count: 1 when it returns true, otherwise 0.
            return count ? 1 : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<int> InsertOrReplaceAsync<T>(List<T> data)
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // Returns the count reported by the bulk upsert, passed through unchanged.
            return await store.GetCollection<T>().UpsertAsync(data);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<long> InsertSingleAsync<T>(T data)
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            var newId = await store.GetCollection<T>().InsertAsync(data);

            return newId.IsInt32 ? newId.AsInt32 : (long)newId;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<List<T>> SelectAsync<T>()
        where T : new()
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);

            // The result is enumerated once by Any and again by ToList; an empty collection yields
            // an empty list rather than null.
            var found = await store.GetCollection<T>().FindAllAsync();
            if (!found.Any())
            {
                _logger.LogDebug("No objects for {name}", typeof(T).Name);
            }

            return found.ToList();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<List<T>> SelectAsync<T>(Expression<Func<T, bool>> select) 
        where T : new()
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            var found = await store
                .GetCollection<T>()
                .Query()
                .Where(select)
                .ToListAsync();

            if (found.Count == 0)
            {
                // Unlike the unfiltered overload, an empty match logs a warning here.
                _logger.LogWarning("No data found for {name}", typeof(T).Name);
            }

            return found;

        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<T?> SelectSingleAsync<T>(Expression<Func<T, bool>> select) where T : new()
    {
        // Has no try/catch of its own: the filtered select already logs and rethrows. All matches
        // are loaded before the first is taken, and no match gives default, which is null for
        // reference types.
        var found = (await SelectAsync(select)).FirstOrDefault();
        if (found is not null)
        {
            return found;
        }

        return default;
    }

    public async Task<bool> UpdateAsync<T>(T data)
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // Matches the stored document by the id of the given object and returns whether one
            // was replaced; nothing is inserted.
            return await store.GetCollection<T>().UpdateAsync(data);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }

    public async Task<int> UpdateManyAsync<T>(Expression<Func<T, T>> transform, Expression<Func<T, bool>> predicate)
    {
        try
        {
            using var store = new LiteDatabaseAsync(_options.ConnectionString, (BsonMapper)_options.Mapper);
            // Applies the transform to each document matching the predicate and returns how many
            // were changed.
            return await store.GetCollection<T>().UpdateManyAsync(transform, predicate);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex.Message);
            throw;
        }
    }
}
