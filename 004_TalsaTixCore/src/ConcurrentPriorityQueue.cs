/*
 * A thread-safe min-priority queue: every public member takes _syncLock and then delegates to a
 * private binary heap stored in a List, with the smallest item by CompareTo at index 0. Insert
 * sifts a new item up from the end, and Remove moves the last item to the root and sifts it down,
 * so both cost O(log n). TryDequeue with a condition peeks and removes under one lock hold, so the
 * item that was tested is the one that is removed. Enumeration dequeues one item per step and
 * takes the lock separately each time, so enqueues from other threads can interleave with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalsaTix.Core
{
    /// <summary>
    ///     可线程安全访问的优先级队列。
    /// </summary>
    /// <typeparam name="T">队列中的元素类型。</typeparam>
    public sealed class ConcurrentPriorityQueue<T> : IEnumerable<T> where T : IComparable<T>, IEquatable<T>
    {
        /// <summary>
        ///     线程锁对象（用于控制访问<see cref="_minHeap" />实例）。
        /// </summary>
        private readonly object _syncLock = new object();

        /// <summary>
        ///     底层的<see cref="MinBinaryHeap" />实例，用于实现优先队列。
        /// </summary>
        private readonly MinBinaryHeap _minHeap;

        /// <summary>
        ///     初始化一个<see cref="ConcurrentPriorityQueue{T}" />实例。
        /// </summary>
        public ConcurrentPriorityQueue()
        {
            _minHeap = new MinBinaryHeap();
        }

        /// <summary>
        ///     初始化一个<see cref="ConcurrentPriorityQueue{T}" />实例。
        /// </summary>
        /// <param name="capacity">初始队列项的个数。</param>
        public ConcurrentPriorityQueue(int capacity)
        {
            _minHeap = new MinBinaryHeap(capacity);
        }

        /// <summary>
        ///     获取队列中的项数。
        /// </summary>
        public int Count
        {
            get
            {
                lock (_syncLock)
                {
                    return _minHeap.Count;
                }
            }
        }

        /// <summary>
        ///     向队列中添加项或更新与<paramref name="item" />对应的项。
        /// </summary>
        /// <remarks>
        ///     更新给定项不涉及新增项，而是插入该项（并对优先级队列进行排序、调整）。
        /// </remarks>
        /// <param name="item">待添加或需要更新的项。</param>
        public void Enqueue(T item)
        {
            lock (_syncLock)
            {
                // Insert never looks for an existing equal item, so an item enqueued twice is
                // stored twice and is dequeued twice.
                _minHeap.Insert(item);
            }
        }

        /// <summary>
        ///     移除并返回队列的最高优先级的项。如果队列计数为 0，则会返回<c>null</c>。
        /// </summary>
        /// <returns>队列中的最高优先级项，或如果队列为空，则为<c>default(<typeparamref name="T" />)</c>。</returns>
        public T Dequeue()
        {
            lock (_syncLock)
            {
                // The count check comes before Remove, which would otherwise throw on an empty
                // heap; when the queue is empty, default is returned after the lock is released.
                if (_minHeap.Count > 0)
                {
                    T val = _minHeap.Remove();
                    return val;
                }
            }

            return default;
        }

        /// <summary>
        ///     从队列中检索高优先级项（不移除该项）。如果队列计数为零，则为<c>null</c>。
        /// </summary>
        /// <returns>如果队列为空，则返回优先级最高的项或<c>default(<typeparamref name="T" />)</c>。</returns>
        public T Peak()
        {
            lock (_syncLock)
            {
                // An empty queue and a stored default item both yield default here; TryDequeue is
                // the way to tell them apart.
                return _minHeap.Peak();
            }
        }

        /// <summary>
        ///     尝试移除并返回队列的最高优先级的项。
        /// </summary>
        /// <param name="item">如果队列中包含优先级最高的项，则将移除的项返回，否则<c>default(<typeparamref name="T" />)</c>。</param>
        /// <returns>如果存在优先级最高的项项，则返回<c>true</c>，否则<c>false</c>。</returns>
        public bool TryDequeue(out T item)
        {
            lock (_syncLock)
            {
                if (_minHeap.Count == 0)
                {
                    item = default;
                    return false;
                }

                item = _minHeap.Remove();
                // A stored default value is removed and reported as true like any other item.
                return true;
            }
        }

        /// <summary>
        ///     尝试移除并返回满足指定筛选条件的优先级最高的项。
        /// </summary>
        /// <param name="item">
        ///     如果队列中存在满足指定筛选条件的优先级最高的项，则将移除的项返回，否则
        ///     <c>default(<typeparamref name="T" />)</c>。
        /// </param>
        /// <param name="condition">筛选条件。</param>
        /// <returns>如果满足指定筛选条件，返回<c>true</c>，否则<c>false</c>。</returns>
        public bool TryDequeue(out T item, Func<T, bool> condition)
        {
            lock (_syncLock)
            {
                // The Count check comes first, so the condition is never called on an empty queue.
                // It runs while the lock is held, so other threads block until it returns. When it
                // rejects, item still holds the peeked head even though nothing is removed.
                item = _minHeap.Peak();
                if (_minHeap.Count > 0 && condition.Invoke(item))
                {
                    item = _minHeap.Remove();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        ///     清空队列。
        /// </summary>
        public void Clear()
        {
            lock (_syncLock)
            {
                _minHeap.Clear();
            }
        }

        /// <summary>
        ///     遍历队列内的项。
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerating removes items, yielding them in ascending order until the queue is
            // empty.
            while (true)
            {
                // Each step is a separate locked TryDequeue, so the loop ends as soon as any
                // thread leaves the queue empty.
                if (!TryDequeue(out var item))
                {
                    yield break;
                }

                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     最小二叉堆实现，支持从最小值到最大值的排序。
        /// </summary>
        private sealed class MinBinaryHeap
        {
            /// <summary>
            ///     构造用于存储二叉堆中元素的数据结构。
            /// </summary>
            private readonly List<T> _items;

            /// <summary>
            ///     初始化一个<see cref="MinBinaryHeap" />实例，以允许从最小值到最大值排序（若无特别指定，则默认以此种方式排序）。
            /// </summary>
            public MinBinaryHeap()
            {
                _items = new List<T>();
            }

            /// <summary>
            ///     初始化一个<see cref="MinBinaryHeap" />实例，以允许从最小值到最大值排序（若无特别指定，则默认以此种方式排序）。
            /// </summary>
            public MinBinaryHeap(int capacity)
            {
                _items = new List<T>(capacity);
            }

            /// <summary>
            ///     获取当前优先级队列项的个数。
            /// </summary>
            public int Count => _items.Count;

            /// <summary>
            ///     索引特定<paramref name="index" />处的优先级项。
            /// </summary>
            /// <param name="index">目标项的索引。</param>
            public T this[int index] => _items[index];

            /// <summary>
            ///     向优先级队列中插入项。
            /// </summary>
            /// <remarks>更新给定项不涉及新增项，而是插入该项（并对优先级队列进行排序、调整）。</remarks>
            /// <param name="entry">项。</param>
            public void Insert(T entry)
            {
                // Sift-up with a hole: parents are moved down into the free slot, and entry is
                // written only once at the end. Example: with [1,3,2], inserting 0 puts the hole
                // at 3; parent 3 at index 1 moves down, then parent 1 at index 0 moves down, and 0
                // lands at the root, giving [0,1,3,2].
                _items.Add(entry);

                var i = _items.Count - 1;

                while (i > 0)
                {
                    var index = (i - 1) / 2;
                    var parent = _items[index];

                    // The loop stops on ties too, so an item equal to its parent stays below it,
                    // and equal items keep no particular order among themselves.
                    if (entry.CompareTo(parent) >= 0)
                    {
                        break;
                    }

                    _items[i] = parent;
                    i = index;
                }

                _items[i] = entry;
            }

            /// <summary>
            ///     移除并返回优先级队列中的最高优先级的项，如果队列为空则为<c>null</c>。
            /// </summary>
            /// <returns>最高优先级的项，如果队列为空则为<c>null</c>。</returns>
            public T Remove()
            {
                if (_items.Count == 0)
                {
                    throw new InvalidOperationException("The heap is empty.");
                }

                var entry = _items[0];

                // With one or two items, removing index 0 shifts the remaining item (if any) to
                // the root, which is already a valid heap, so no sift-down is needed.
                if (_items.Count <= 2)
                {
                    _items.RemoveAt(0);
                    return entry;
                }

                // The last item fills the root and the list shrinks by one; the loop below then
                // pushes that item down until neither child is smaller.
                _items[0] = _items[_items.Count - 1];
                _items.RemoveAt(_items.Count - 1);

                for (var i = 0;;)
                {
                    var leftIndex = 2 * i + 1;
                    var rightIndex = leftIndex + 1;

                    if (leftIndex >= _items.Count)
                    {
                        break;
                    }

                    var minIndex = i;
                    var parent = _items[i];

                    var left = _items[leftIndex];
                    if (left.CompareTo(parent) < 0)
                    {
                        minIndex = leftIndex;
                    }

                    // minIndex starts at the parent and is replaced by a child only if that child
                    // is strictly smaller, so the right child is compared against the smaller of
                    // the parent and the left child.
                    if (rightIndex < _items.Count)
                    {
                        var minEntry = _items[minIndex];
                        var right = _items[rightIndex];

                        if (right.CompareTo(minEntry) < 0)
                        {
                            minIndex = rightIndex;
                        }
                    }

                    // Neither child is smaller than the item, so the heap order holds again from
                    // here down.
                    if (i == minIndex)
                    {
                        break;
                    }

                    // Example: from [1,3,2,5], removing 1 leaves [5,3,2]; left 3 is below 5 and
                    // right 2 is below 3, so 5 and 2 swap to give [2,3,5], and at index 2 there
                    // are no children, so the loop ends.
                    var temp = _items[minIndex];
                    _items[minIndex] = _items[i];
                    _items[i] = temp;

                    i = minIndex;
                }

                return entry;
            }

            /// <summary>
            ///     查看优先级队列中的最高优先级的项，如果队列为空则为<c>null</c>。
            /// </summary>
            /// <returns>最高优先级的项，如果队列为空则为<c>null</c>。</returns>
            public T Peak()
            {
                // Peak has no empty-heap exception; the caller's lock makes the count check and
                // the read one atomic step.
                return _items.Count > 0 ? _items[0] : default;
            }

            /// <summary>
            ///     清除全部优先级项。
            /// </summary>
            public void Clear()
            {
                _items.Clear();
            }
        }
    }
}
