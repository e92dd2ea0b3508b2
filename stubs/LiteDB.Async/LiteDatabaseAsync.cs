// Stands in for LiteDB.Async: async wrappers that run LiteDB 5 calls off the caller's thread.
using System.Linq.Expressions;

namespace LiteDB.Async;

public sealed class LiteDatabaseAsync(string connectionString, BsonMapper? mapper = null) : IDisposable
{
    readonly LiteDatabase _db = new(connectionString, mapper);

    public Task<bool> DropCollectionAsync(string name) => Task.Run(() => _db.DropCollection(name));

    public LiteCollectionAsync<T> GetCollection<T>() => new(_db.GetCollection<T>());

    public void Dispose() => _db.Dispose();
}

public sealed class LiteCollectionAsync<T>(ILiteCollection<T> collection)
{
    public Task<int> DeleteAllAsync() => Task.Run(collection.DeleteAll);
    public Task<int> DeleteManyAsync(Expression<Func<T, bool>> predicate) => Task.Run(() => collection.DeleteMany(predicate));
    public Task<bool> DeleteAsync(BsonValue id) => Task.Run(() => collection.Delete(id));
    public Task<bool> UpsertAsync(T entity) => Task.Run(() => collection.Upsert(entity));
    public Task<int> UpsertAsync(IEnumerable<T> entities) => Task.Run(() => collection.Upsert(entities));
    public Task<BsonValue> InsertAsync(T entity) => Task.Run(() => collection.Insert(entity));
    public Task<IEnumerable<T>> FindAllAsync() => Task.Run(() => (IEnumerable<T>)collection.FindAll().ToList());
    public Task<bool> UpdateAsync(T entity) => Task.Run(() => collection.Update(entity));
    public Task<int> UpdateManyAsync(Expression<Func<T, T>> extend, Expression<Func<T, bool>> predicate) => Task.Run(() => collection.UpdateMany(extend, predicate));
    public LiteQueryableAsync<T> Query() => new(collection.Query());
}

public sealed class LiteQueryableAsync<T>(ILiteQueryable<T> query)
{
    public LiteQueryableAsync<T> Where(Expression<Func<T, bool>> predicate) => new(query.Where(predicate));
    public Task<List<T>> ToListAsync() => Task.Run(query.ToList);
}
