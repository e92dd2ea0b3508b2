/*
 * Collects added items into lists of at most batchSize, starting a new list when the current one
 * is full; with batchSize 2, five adds give lists of 2, 2 and 1.
 */
using System.Collections;

namespace TalsaTix.Core.Batching;

public sealed class BatchIterator<T> : IEnumerable<List<T>>
{
    private readonly int _batchSize;
    private readonly List<List<T>> _items = new List<List<T>>();
    private List<T> _current;


    public BatchIterator(int batchSize = 100)
    {
        _batchSize = batchSize;
        _current = new List<T>();
        // An empty list exists from construction and again after Clear, so BatchCount is never
        // below one.
        _items.Add(_current);
    }


    public int BatchCount => _items.Count;


    public List<T> this[int index] => _items[index];


    public void Add(T item)
    {
        if (_current.Count == _batchSize)
        {
            _current = new List<T>();
            _items.Add(_current);
        }

        _current.Add(item);
    }

    public void Clear()
    {
        _items.Clear();
        _current = new List<T>();
        _items.Add(_current);
    }


    public IEnumerator<List<T>> GetEnumerator()
    {
        foreach (var batch in _items)
        {
            yield return batch;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
