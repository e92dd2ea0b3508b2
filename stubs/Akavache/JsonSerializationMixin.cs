// Stands in for Akavache's object extensions on IBlobCache (Akavache.JsonSerializationMixin): objects stored as Json.NET text.
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
            => blobCache.Insert(key, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), absoluteExpiration);

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
            => blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)));

        // A missing or expired key is fetched and stored (null results too).
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
            => GetOrFetch(blobCache, key, fetchFunc, absoluteExpiration).ToObservable();

        // Emits the cached value if any, then (when fetchPredicate is null or approves the cached entry's age) the fetched one, which is stored.
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null)
            => Observable.Create<T>(async observer =>
            {
                var createdAt = await blobCache.GetCreatedAt(key);
                if (createdAt != null) observer.OnNext(await blobCache.GetObject<T>(key));
                if (createdAt == null || fetchPredicate == null || fetchPredicate(createdAt.Value))
                {
                    var fetched = await fetchFunc();
                    await blobCache.InsertObject(key, fetched, absoluteExpiration);
                    observer.OnNext(fetched);
                }
                observer.OnCompleted();
            });

        static async Task<T> GetOrFetch<T>(IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration)
        {
            try { return await blobCache.GetObject<T>(key); }
            catch (KeyNotFoundException) { }
            var fetched = await fetchFunc();
            await blobCache.InsertObject(key, fetched, absoluteExpiration);
            return fetched;
        }
    }
}
