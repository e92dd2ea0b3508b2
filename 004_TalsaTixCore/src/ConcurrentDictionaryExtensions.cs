using System.Collections.Concurrent;

namespace TalsaTix.Core
{
    /// <summary>
    ///     引入和扩展<see cref="ConcurrentDictionary" />相关方法。
    /// </summary>
    public static class ConcurrentDictionaryExtensions
    {
        /// <summary>
        ///     更新<see cref="ConcurrentDictionary{TKey,TValue}" />中由键<paramref name="key" />索引的<paramref name="value" />值。若没有该键则添加。
        /// </summary>
        /// <param name="dictionary"><see cref="ConcurrentDictionary" />。</param>
        /// <param name="key">索引键值。</param>
        /// <param name="value">新值。</param>
        /// <typeparam name="TKey">键类型。</typeparam>
        /// <typeparam name="TValue">值类型。</typeparam>
        public static void AddOrUpdate<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key,
            TValue value)
        {
            // The same value is used for both add and update, so the value already stored is
            // discarded.
            dictionary.AddOrUpdate(key, value, (oldkey, oldvalue) => value);
        }

        /// <summary>
        ///     更新<see cref="ConcurrentDictionary{TKey,TValue}" />中由<paramref name="key" />索引的<paramref name="value" />值。若没有该键则不更新。
        /// </summary>
        /// <param name="dict"><see cref="ConcurrentDictionary" />。</param>
        /// <param name="key">索引键值。</param>
        /// <param name="value">新值。</param>
        /// <typeparam name="TKey">键类型。</typeparam>
        /// <typeparam name="TValue">值类型。</typeparam>
        public static void TryUpdate<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dict, TKey key,
            TValue value)
        {
            while (true)
            {
                // Loops while another writer changes the value between the read and the
                // compare-and-swap; it exits without adding once the key is missing.
                if (dict.TryGetValue(key, out var origValue))
                {
                    // TryUpdate compares with the default comparer for TValue, so reference types
                    // need the same instance to match.
                    if (dict.TryUpdate(key, value, origValue))
                    {
                        break;
                    }

                    continue;
                }

                break;
            }
        }

        /// <summary>
        ///     尝试从<see cref="ConcurrentDictionary" />中移除相关的<paramref name="key" />值。
        /// </summary>
        /// <param name="dict"><see cref="ConcurrentDictionary" />。</param>
        /// <param name="key">索引键值。</param>
        /// <typeparam name="TKey">键类型。</typeparam>
        /// <typeparam name="TValue">值类型。</typeparam>
        public static bool TryRemove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dict, TKey key)
        {
            return dict.TryRemove(key, out _);
        }
    }
}
