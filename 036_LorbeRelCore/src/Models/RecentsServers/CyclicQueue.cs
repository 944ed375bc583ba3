/*
 * Keeps a bounded list with no duplicates and the most recent item last. Adding an item that is
 * already present moves it to the end, and going past the length drops the oldest entry at the
 * front. Enumeration yields the items oldest first.
 */
using System.Collections;
using System.Collections.Generic;

namespace LorbeRel.Core.Models.RecentsServers;

public class CyclicQueue<T> : IEnumerable<T>
{
    private readonly IList<T> _list = new List<T>();
    private readonly int _length;

    public CyclicQueue(int length)
        : this(new List<T>(), length)
    {
    }

    public CyclicQueue(IEnumerable<T> items, int length)
    {
        // _length is set before AddRange because Add compares the count against it.
        _length = length;
        AddRange(items);
    }

    public void Add(T item)
    {
        if (_list.Contains(item))
        {
            _list.Remove(item);
        }

        _list.Add(item);

        // Example with length 3: A,B,C plus A gives B,C,A; adding D then gives B,C,A,D, and
        // removing the front B leaves C,A,D.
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
    {
        if (_list.Contains(item))
        {
            _list.Remove(item);
        }
    }

    public IEnumerator<T> GetEnumerator() => _list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
