/*
 * Every write goes to a ConcurrentDictionary and then, only if it took effect, through Changed.
 * Reads, lookups and enumeration go straight to the inner store and raise nothing. Handlers run
 * synchronously on the thread that made the write, which may be a background load rather than the
 * UI thread.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace TalsaTix.Fleet.Core.Helpers.Dictionary
{
    /// <summary>
    /// A dictionary that tells bound views about every change (as a reset, with Count and the indexer). View models fill it
    /// from loads that run side by side (a detail's permissions and its trips), so it takes writes from several threads.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Each inner operation is thread-safe on its own, but the events follow it as a separate
        /// step, so two writers may both notify after both changes have landed.
        /// </summary>
        readonly ConcurrentDictionary<TKey, TValue> _items = new ConcurrentDictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get => _items[key];
            // Adds or replaces, and notifies even when the new value equals the old one; the
            // getter throws KeyNotFoundException for a missing key.
            set { _items[key] = value; Changed(); }
        }

        public ICollection<TKey> Keys => _items.Keys;
        public ICollection<TValue> Values => _items.Values;
        public int Count => _items.Count;
        public bool IsReadOnly => false;

        /// <summary>
        /// Through the IDictionary cast, a duplicate key throws ArgumentException before Changed
        /// runs, so a failed add raises no event.
        /// </summary>
        public void Add(TKey key, TValue value) { ((IDictionary<TKey, TValue>)_items).Add(key, value); Changed(); }
        /// <summary>
        /// The &amp;&amp; skips Changed when the key was absent; Changed returns true, so a real
        /// removal still returns true.
        /// </summary>
        public bool Remove(TKey key) => _items.TryRemove(key, out _) && Changed();
        public void Clear() { _items.Clear(); Changed(); }
        public bool ContainsKey(TKey key) => _items.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);
        /// <summary>
        /// Removes only when both key and value match; otherwise it returns false and raises no
        /// event.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Remove(item) && Changed();

        bool Changed()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            return true;
        }
    }
}
