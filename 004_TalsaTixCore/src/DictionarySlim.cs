using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Core
{
    /// <summary>
    ///     内存高效的可索引字典。数组紧凑存储使用极少的内存空间，且支持快速索引。
    /// </summary>
    /// <typeparam name="TKey">键类型。</typeparam>
    /// <typeparam name="TValue">值类型。</typeparam>
    public sealed class DictionarySlim<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Linear array storage: each lookup is O(n), so this suits only small tables.
        /// </summary>
        private readonly KeyValuePair<TKey, TValue>[] _arrayStorage;

        private readonly IEqualityComparer<TKey> _comparer;

        /// <summary>
        ///     初始化一个<see cref="DictionarySlim{TKey, TValue}" />实例。
        /// </summary>
        /// <param name="dictionary">构成内存紧凑的字典的数据源（构造前将复制一份，然后使用）。</param>
        public DictionarySlim(Dictionary<TKey, TValue> dictionary)
            : this(dictionary?.ToArray())
        {
        }

        /// <summary>
        ///     初始化一个<see cref="DictionarySlim{TKey, TValue}" />实例。
        /// </summary>
        /// <param name="values">键值对。</param>
        public DictionarySlim(IEnumerable<KeyValuePair<TKey, TValue>> values)
            : this(values, EqualityComparer<TKey>.Default)
        {
        }

        /// <summary>
        ///     初始化一个<see cref="DictionarySlim{TKey, TValue}" />实例。
        /// </summary>
        /// <param name="values">键值对。</param>
        public DictionarySlim(IEnumerable<(TKey Key, TValue Value)> values)
            : this(values, EqualityComparer<TKey>.Default)
        {
        }

        /// <summary>
        ///     初始化一个<see cref="DictionarySlim{TKey, TValue}" />实例。
        /// </summary>
        /// <param name="values">键值对。</param>
        /// <param name="comparer">用于比较键是否相等的对象。</param>
        public DictionarySlim(IEnumerable<(TKey Key, TValue Value)> values, IEqualityComparer<TKey> comparer) :
            this(values?.Select(s => new KeyValuePair<TKey, TValue>(s.Key, s.Value)), comparer)
        {
        }

        /// <summary>
        ///     初始化一个<see cref="DictionarySlim{TKey, TValue}" />实例。
        /// </summary>
        /// <param name="values">键值对。</param>
        /// <param name="comparer">用于比较键是否相等的对象。</param>
        /// <exception cref="ArgumentNullException">参数<paramref name="values" />或<paramref name="comparer" />为<c>null</c>。</exception>
        /// <exception cref="ArgumentException">参数<paramref name="values" />的长度为0。</exception>
        public DictionarySlim(IEnumerable<KeyValuePair<TKey, TValue>> values, IEqualityComparer<TKey> comparer)
        {
            // A null comparer is not checked here and fails on the first lookup.
            _comparer = comparer;
            _arrayStorage = values?.ToArray();

            // An empty source is rejected with ArgumentNullException, not ArgumentException, so
            // First always has an element.
            if (_arrayStorage == null || _arrayStorage.Length == 0)
            {
                throw new ArgumentNullException(nameof(values));
            }
            
            // Keys and Values are parallel snapshots in storage order; the arrays are exposed and
            // can be changed by callers without affecting lookups.
            Keys = _arrayStorage.Select(s => s.Key).ToArray();
            Values = _arrayStorage.Select(s => s.Value).ToArray();
        }

        /// <summary>
        ///     索引字典中特定<paramref name="key" />关联的值。若键不存在，则返回<c>default</c>。
        /// </summary>
        /// <param name="key">字典键。</param>
        public TValue this[TKey key]
        {
            get
            {
                // A missing key yields default with no exception, so indexer results cannot tell
                // absence from a stored default.
                TryGetValue(key, out var value);
                return value;
            }
        }

        /// <summary>
        ///     获取当前字典的所有键。
        /// </summary>
        public TKey[] Keys { get; }

        /// <summary>
        ///     获取当前字典的所有值。
        /// </summary>
        public TValue[] Values { get; }

        /// <summary>
        ///     获取当前字典的存储项个数。
        /// </summary>
        public int Count => _arrayStorage.Length;


        /// <summary>
        ///     判断字典是否包含特定的<paramref name="key" />。
        /// </summary>
        /// <param name="key">字典键。</param>
        /// <returns>若字典包含指定的<paramref name="key" />，则为<c>true</c>，否则为<c>false</c>。</returns>
        public bool ContainsKey(TKey key)
        {
            return TryGetValue(key, out _);
        }

        /// <summary>
        ///     获取内部存储的第一个值。
        /// </summary>
        public TValue First()
        {
            return Values[0];
        }

        /// <summary>
        ///     尝试检索与指定键关联的值。
        /// </summary>
        /// <param name="key">要获取其关联值的字典键。</param>
        /// <param name="value">
        ///     当该方法返回时，如果包含对应的初始化后的<paramref name="value" />，则返回其值；否则返
        ///     回<c>default</c>。
        /// </param>
        /// <returns>若字典包含指定的<paramref name="key" />，则为<c>true</c>，否则为<c>false</c>。</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // Duplicate keys are not rejected; the first match in storage order wins and later
            // ones are unreachable.
            for (var i = 0; i < _arrayStorage.Length; i++)
            {
                var pair = _arrayStorage[i];
                if (!_comparer.Equals(pair.Key, key))
                {
                    continue;
                }

                value = pair.Value;
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        ///     返回一个循环访问集合的枚举数。
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (var i = 0; i < _arrayStorage.Length; i++)
            {
                yield return _arrayStorage[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
