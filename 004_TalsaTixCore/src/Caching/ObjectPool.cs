/*
 * Reuses instances of T built by a caller-supplied factory, keeping one in a single interlocked
 * fast slot and the rest in a concurrent queue. Allocate takes the slot, then the queue, and falls
 * back to the factory. Free refills the slot or enqueues.
 */
using System.Collections.Concurrent;

namespace TalsaTix.Core.Caching
{
    public sealed class ObjectPool<T> : IDisposable
        where T : class
    {
        private readonly ConcurrentQueue<T> _items = new ConcurrentQueue<T>();
        private readonly Func<T> _factory;
        private T? _fastItem;

        public ObjectPool(Func<T> factory) : this(factory, Environment.ProcessorCount * 2) { }
        public ObjectPool(Func<T> factory, int size)
        {
            _factory = factory;

            if (size is 0)
            {
                throw new ArgumentException("Must provide a value larger than 0!", nameof(size));
            }
            // Builds size instances up front, one in the fast slot and size - 1 in the queue; with
            // size 8, that is eight instances.
            _fastItem = _factory.Invoke();

            for (int i = 0; i < size - 1; i++)
            {
                _items.Enqueue(_factory.Invoke());
            }
        }

        public T Allocate()
        {
            var item = _fastItem;
            if (item is not null)
            {
                // The swap succeeds only if no other thread took the slot since it was read;
                // otherwise the queue is tried.
                if (ReferenceEquals(Interlocked.CompareExchange(ref _fastItem, default, item), item))
                {
                    return item;
                }
            }

            if (!_items.TryDequeue(out item))
            {
                return _factory.Invoke();
            }
            return item;
        }

        public void Free(T item)
        {
            // A freed item goes to the queue if the slot is occupied or a concurrent Free fills it
            // first; the queue is unbounded, so frees beyond the initial size are all kept.
            if ((item is not null && _fastItem is not null) || Interlocked.CompareExchange(ref _fastItem, item, default) is not null)
            {
                _items.Enqueue(item);
            }
        }

        private bool disposedValue;

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes each queued item that implements IDisposable.
                    while (_items.TryDequeue(out var item))
                    {
                        if(item is IDisposable d)
                        {
                            d.Dispose();
                        }
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
