/*
 * Wraps Akavache's BlobCache with a persistent store (LocalMachine) and a per-process memory store
 * (InMemory), each read or written by its own methods. Asset entries use keys beginning with the
 * asset id and an underscore, and LoadCacheAssets copies such entries from the persistent store
 * into memory. Invalidate clears a key from both stores, and the fetch methods call it after a
 * null result unless cacheNulls is set, so the next call fetches again.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Data.Cache
{
  public class CacheManager : ICacheManager
  {
    public async Task<List<string>> GetCacheKeys(string prefix = null)
    {
      return await Task.Run<List<string>>((Func<List<string>>) (() =>
      {
        List<string> keys = new List<string>();
        IObservable<IEnumerable<string>> allKeys = BlobCache.LocalMachine.GetAllKeys();
        // Subscribe fills the list from the key sequence, and Wait blocks the worker thread until
        // that sequence ends, so the list is set before it is returned.
        allKeys.Subscribe<IEnumerable<string>>((Action<IEnumerable<string>>) (data =>
        {
          keys = data.ToList<string>();
          if (prefix == null)
            return;
          // With prefix "42_", "42_status" stays and "7_status" is dropped; a null prefix keeps
          // every key.
          keys.RemoveAll(k => !k.StartsWith(prefix));
        }));
        allKeys.Wait();
        return keys;
      }));
    }

    public async Task<TResult> GetOrFetchObject<TResult>(
      string key,
      Func<Task<TResult>> fetchFunc,
      DateTimeOffset? expiryDate = null,
      bool cacheNulls = false)
    {
      // A null expiryDate falls back to CacheExpiry.OneDay.
      TResult obj = await BlobCache.LocalMachine.GetOrFetchObject<TResult>(key, fetchFunc, expiryDate ?? CacheExpiry.OneDay);
      // Invalidate clears both stores, so a null result removes the key from the memory store too.
      if (!cacheNulls && (object) obj == null)
        await this.Invalidate(key);
      return obj;
    }

    public async Task<TResult> GetOrFetchObjectFromMemory<TResult>(
      string key,
      Func<Task<TResult>> fetchFunc,
      DateTimeOffset expiryDate,
      bool cacheNulls = false)
    {
      TResult obj = await BlobCache.InMemory.GetOrFetchObject<TResult>(key, fetchFunc, new DateTimeOffset?(expiryDate));
      if (!cacheNulls && (object) obj == null)
        await this.Invalidate(key);
      return obj;
    }

    public IObservable<TResult> GetAndFetchLatest<TResult>(
      string key,
      Func<Task<TResult>> fetchFunc,
      DateTimeOffset expiryDate,
      bool cacheNulls = false)
    {
      IObservable<TResult> andFetchLatest = BlobCache.LocalMachine.GetAndFetchLatest<TResult>(key, fetchFunc, (Func<DateTimeOffset, bool>) null, new DateTimeOffset?(expiryDate));
      if (!cacheNulls && andFetchLatest == null)
        this.Invalidate(key);
      return andFetchLatest;
    }

    public async Task<TResult> GetObjectInMemory<TResult>(string key)
    {
      TResult val;
      try
      {
        val = await BlobCache.InMemory.GetObject<TResult>(key);
      }
      catch (KeyNotFoundException)
      {
        // A missing key yields default(TResult), so callers cannot tell it from a stored default
        // value.
        val = default (TResult);
      }
      return val;
    }

    public async Task InsertObjectInMemory<TResult>(
      string key,
      TResult value,
      DateTimeOffset expiryDate)
    {
      await BlobCache.InMemory.InsertObject<TResult>(key, value, new DateTimeOffset?(expiryDate));
    }

    public async Task<TResult> GetObject<TResult>(string key)
    {
      TResult val;
      try
      {
        val = await BlobCache.LocalMachine.GetObject<TResult>(key);
      }
      catch (KeyNotFoundException)
      {
        val = default (TResult);
      }
      return val;
    }

    public async Task InsertObject<TResult>(string key, TResult value, DateTimeOffset expiryDate)
    {
      await BlobCache.LocalMachine.InsertObject<TResult>(key, value, new DateTimeOffset?(expiryDate));
    }

    /// <summary>
    /// Returns true when the persistent store reports no entry for the key; other exceptions
    /// propagate.
    /// </summary>
    public async Task<bool> IsExpiredInLocalStore<TResult>(string key)
    {
      bool val = false;
      try
      {
        await BlobCache.LocalMachine.GetObject<TResult>(key);
        val = false;
      }
      catch (KeyNotFoundException)
      {
        val = true;
      }
      return val;
    }

    public async Task LoadCacheAssets(List<long> assetIds)
    {
      // Ids 42 and 7 give prefixes "42_" and "7_"; an empty list matches no key.
      var prefixes = assetIds.Select(id => $"{id}_").ToList();
      foreach (string key in (await GetCacheKeys()).Where(k => prefixes.Any(k.StartsWith)))
        await BlobCache.InMemory.Insert(key, await BlobCache.LocalMachine.Get(key));
    }

    public async Task Invalidate(string key)
    {
      await BlobCache.InMemory.Invalidate(key);
      await BlobCache.LocalMachine.Invalidate(key);
    }

    public async Task InvalidateTwoObjectsInCache(string key1, string key2)
    {
      await BlobCache.InMemory.Invalidate(key1);
      await BlobCache.LocalMachine.Invalidate(key1);
      await BlobCache.InMemory.Invalidate(key2);
      await BlobCache.LocalMachine.Invalidate(key2);
    }
  }
}
