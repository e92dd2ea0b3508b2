/*
 * Lookup helpers that return the stored value for a key, or default of T (null for reference
 * types, zero for numbers) when the key is absent, without throwing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
namespace ValroLio.Clients.Extensions
{
    internal static class CollectionExtensions
    {
        public static T GetValueOrDefault<TKey, T>(this Dictionary<TKey, T> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var t) ? t : default(T);
        }
        public static T GetValueOrDefault<TKey, T>(this ConcurrentDictionary<TKey, T> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var t) ? t : default(T);
        }
    }
}
