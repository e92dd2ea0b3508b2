// Stands in for Akavache's IBlobCache and its in-memory and persistent caches (Akavache); the persistent one keeps its entries in a LiteDB file.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using LiteDB;

namespace Akavache
{
    /// <summary>
    /// Akavache's IBlobCache also declares Flush, Shutdown and Scheduler; this stub interface has
    /// none of them.
    /// </summary>
    public interface IBlobCache : IDisposable
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);
        IObservable<byte[]> Get(string key);
        IObservable<DateTimeOffset?> GetCreatedAt(string key);
        IObservable<IEnumerable<string>> GetAllKeys();
        IObservable<Unit> Invalidate(string key);
        IObservable<Unit> InvalidateAll();
        IObservable<Unit> Vacuum();
    }

    internal sealed class CacheEntry
    {
        public string Id { get; set; }
        public byte[] Value { get; set; }
        public long CreatedAt { get; set; }
        public long? ExpiresAt { get; set; }
    }

    // Each operation runs when called; the observable replays its outcome. An expired entry reads as missing.
    public class InMemoryBlobCache : IBlobCache
    {
        readonly ConcurrentDictionary<string, CacheEntry> _entries = new();

        private protected virtual CacheEntry Load(string key) => _entries.TryGetValue(key, out var entry) ? entry : null;
        private protected virtual void Save(CacheEntry entry) => _entries[entry.Id] = entry;
        private protected virtual void Delete(string key) => _entries.TryRemove(key, out _);
        private protected virtual List<CacheEntry> All() => _entries.Values.ToList();
        private protected virtual void Clear() => _entries.Clear();
        /// <summary>
        /// Dispose does nothing in this stub, so the in-memory cache keeps working afterwards.
        /// Akavache's InMemoryBlobCache instead fails later calls with ObjectDisposedException.
        /// </summary>
        public virtual void Dispose() { }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
            => Run(() => Save(new CacheEntry { Id = key, Value = data, CreatedAt = DateTime.UtcNow.Ticks, ExpiresAt = absoluteExpiration?.UtcTicks }));

        public IObservable<byte[]> Get(string key)
            => Live(key) is { } entry ? Observable.Return(entry.Value)
            : Observable.Throw<byte[]>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
            => Observable.Return(Live(key) is { } entry ? new DateTimeOffset(entry.CreatedAt, TimeSpan.Zero) : (DateTimeOffset?)null);

        public IObservable<IEnumerable<string>> GetAllKeys() => Observable.Return<IEnumerable<string>>(All().Where(e => !Expired(e)).Select(e => e.Id).ToList());

        public IObservable<Unit> Invalidate(string key) => Run(() => Delete(key));

        public IObservable<Unit> InvalidateAll() => Run(Clear);

        public IObservable<Unit> Vacuum() => Run(() => All().Where(Expired).ToList().ForEach(e => Delete(e.Id)));

        static bool Expired(CacheEntry entry) => entry.ExpiresAt <= DateTime.UtcNow.Ticks;

        CacheEntry Live(string key)
        {
            var entry = Load(key);
            if (entry == null || !Expired(entry)) return entry;
            Delete(key);
            return null;
        }

        static IObservable<Unit> Run(Action action)
        {
            try { action(); }
            catch (Exception e) { return Observable.Throw<Unit>(e); }
            return Observable.Return(Unit.Default);
        }
    }

    // Keys compare ordinally (case-sensitive), as in a dictionary.
    public class PersistentBlobCache : InMemoryBlobCache
    {
        readonly LiteDatabase _db;
        readonly ILiteCollection<CacheEntry> _entries;

        public PersistentBlobCache(string databaseFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databaseFile)));
            _db = new LiteDatabase(new ConnectionString
            {
                Filename = databaseFile,
                Connection = ConnectionType.Shared,
                Collation = new Collation(CultureInfo.InvariantCulture.LCID, CompareOptions.Ordinal)
            });
            _entries = _db.GetCollection<CacheEntry>("blobs");
        }

        private protected override CacheEntry Load(string key) => _entries.FindById(key);
        private protected override void Save(CacheEntry entry) => _entries.Upsert(entry);
        private protected override void Delete(string key) => _entries.Delete(key);
        private protected override List<CacheEntry> All() => _entries.FindAll().ToList();
        private protected override void Clear() => _entries.DeleteAll();
        public override void Dispose() => _db.Dispose();
    }
}
