using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Data.Cache
{
    /// <summary>
    /// Cache Manager
    /// </summary>
    public interface ICacheManager
    {
        #region Serialize and Deserialize objects from cache

        /// <summary>
        /// Gets or fetch an object from cache
        /// </summary>
        /// <returns>The or fetch object.</returns>
        /// <param name="key">Key to lookup in the cache</param>
        /// <param name="fetchFunc">Fetch function in case there's no object in the cache or in case it is already expired</param>
        /// <param name="expiryDate">Expire date of the object being stored; the end of today when not given</param>
        /// <param name="cacheNulls">If set to true cache when the fetchFunc returns null, otherwise return default value of return type</param>
        /// <typeparam name="TResult">T object type</typeparam>
        Task<TResult> GetOrFetchObject<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset? expiryDate = null, bool cacheNulls = false);

        /// <summary>
        /// Gets the or fetch object from memory.
        /// </summary>
        /// <returns>The or fetch object from memory.</returns>
        /// <param name="key">Key to lookup in memory cache</param>
        /// <param name="fetchFunc">Fetch function in case there's no object in the cache or in case it is already expired</param>
        /// <param name="expiryDate">Expire date of the object being stored</param>
        /// <param name="cacheNulls">If set to true cache when the fetchFunc returns null, otherwise return default value of return type</param>
        /// <typeparam name="TResult">T object type</typeparam>
        Task<TResult> GetOrFetchObjectFromMemory<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate, bool cacheNulls = false);

        /// <summary>
        /// Gets the and fetch latest object in the cache, this method will return an IObservable with the object stored in the cache,
        /// and then will try to fetch latest object from the internet, if there's internet connection it will return an IObservable again with the new object available
        /// </summary>
        /// <returns>The and fetch latest.</returns>
        /// <param name="key">Key to lookup in the cache</param>
        /// <param name="fetchFunc">Fetch function.</param>
        /// <param name="expiryDate">Expiry date.</param>
        /// <param name="cacheNulls">If set to true cache when the fetchFunc returns null, otherwise return default value of return type</param>
        /// <typeparam name="TResult">Object type to fetch.</typeparam>
        IObservable<TResult> GetAndFetchLatest<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate, bool cacheNulls = false);

        /// <summary>
        /// Gets an object from memory cache
        /// </summary>
        /// <returns>The object in memory.</returns>
        /// <param name="key">Key to lookup in memory cache</param>
        /// <typeparam name="TResult">Object type</typeparam>
        Task<TResult> GetObjectInMemory<TResult>(string key);

        /// <summary>
        /// Inserts the object in memory cache
        /// </summary>
        /// <returns>The task when the object is serialized in memory cache.</returns>
        /// <param name="key">Key to lookup in memory cache</param>
		/// <param name="value">Value.</param>
		/// <param name="expiryDate">Expire date of the data.</param>
        /// <typeparam name="TResult">Object type</typeparam>
        Task InsertObjectInMemory<TResult>(string key, TResult value, DateTimeOffset expiryDate);

        /// <summary>
        /// Gets an object from cache
        /// </summary>
        /// <returns>The object.</returns>
        /// <param name="key">the key to lookup</param>
        /// <typeparam name="TResult">Expected return type</typeparam>
		Task<TResult> GetObject<TResult>(string key);

        /// <summary>
        /// Inserts the object.
        /// </summary>
        /// <returns>The task when the object is serialized into cache</returns>
        /// <param name="key">Key for the object to save</param>
        /// <param name="value">object to be stored</param>
		/// <param name="expiryDate">Expire date of the data.</param>
		/// <typeparam name="TResult">Object type</typeparam>
		Task InsertObject<TResult>(string key, TResult value, DateTimeOffset expiryDate);

        /// <summary>
        /// Checks if the object is expired in the local store.
        /// </summary>
        /// <returns><c>true</c>, if expired was gotten, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <typeparam name="TResult">The 1st type parameter.</typeparam>
        Task<bool> IsExpiredInLocalStore<TResult>(string key);
        #endregion

        /// <summary>
        /// Invalidates the object in the cache, meaning its value is no longer valid and should be re-calculated
        /// </summary>
        /// <returns>The completion task.</returns>
        /// <param name="key">Key of the object to invalidate</param>
		Task Invalidate(string key);


        /// <summary>
        /// Invalidates the two objects in cache.
        /// </summary>
        /// <returns>The task.</returns>
        /// <param name="key1">Key1.</param>
        /// <param name="key2">Key2.</param>
        Task InvalidateTwoObjectsInCache(string key1, string key2);

        /// <summary>
        /// Gets all keys in cache
        /// </summary> 
        /// <param name="prefix">optional prefix to filter on</param>
        /// <returns>The list of all keys in cache</returns>
        Task<List<string>> GetCacheKeys(string prefix = null);

        /// <summary>
        /// Loads the given assets' entries (keys "{assetId}_...") from the local store into the memory cache.
        /// </summary>
        /// <param name="assetIds">Ids of the assets</param>
        Task LoadCacheAssets(List<long> assetIds);
    }
}
