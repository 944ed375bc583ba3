/*
 * Holds the most recent distinct items up to a fixed length. Adding an existing item moves it to
 * the end, and going over the length drops the oldest. It is a readonly struct around a List, so
 * copies of a value share the same list.
 */
using System.Collections;

namespace LorbeRel.Application.Services.Common;

public readonly struct CyclicQueue<T> : IEnumerable<T>
{
    private readonly int _length;
    private readonly List<T> _list;

    public CyclicQueue(int length)
        : this(Array.Empty<T>(), length)
    {
    }

    public CyclicQueue(IEnumerable<T> items, int length)
    {
        _list = new List<T>();
        _length = length;
        // Capacity is one more than the length because Add briefly holds one extra item before
        // trimming.
        _list.Capacity = length + 1;

        AddRange(items);
    }

    public void Add(T item)
    {
        // Removing first keeps items distinct by default equality. With length 3, adding A, B, C,
        // then B gives A, C, B; adding D then gives C, B, D.
        Remove(item);

        _list.Add(item);
        // With length 0 each added item is removed at once, so the queue stays empty.
        if (_list.Count > _length)
        {
            _list.RemoveAt(0);
        }
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    public void Remove(T item)
        => _list.Remove(item);

    public IEnumerator<T> GetEnumerator()
        => _list.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator()
        => GetEnumerator();
}
