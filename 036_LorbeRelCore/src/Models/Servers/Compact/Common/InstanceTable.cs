/*
 * Gives each value a dense integer index, keyed by the string that toStringFunc makes from it.
 * Equal strings share one index, and each new string gets the next number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Models.Servers.Compact.Common;

public class InstanceTable<T>
{
    private readonly Dictionary<string, int> _table;
    private readonly Func<T, string> _toStringFunc;

    public InstanceTable(Func<T, string> toStringFunc)
    {
        _table = new Dictionary<string, int>();
        _toStringFunc = toStringFunc;
    }

    public string[] Keys => _table.Keys.ToArray();

    public int this[T instance] => IndexOf(instance);

    /// <summary>
    /// Numbers the keys 0, 1, 2 in array order. Dictionary.Add throws ArgumentException on a
    /// repeated key or on a key already in the table.
    /// </summary>
    public void AddBulk(string[] keys)
    {
        var index = 0;
        foreach (var key in keys)
        {
            _table.Add(key, index);
            index++;
        }
        
    }

    private int IndexOf(T instance)
    {
        var key = _toStringFunc(instance);
        {
            if (_table.TryGetValue(key, out var index))
            {
                return index;
            }
        }
        
        // On a miss the key is stored at the current count, so reading the indexer also adds to
        // the table: with 2 keys held, a new key gets 2.
        var result = _table.Count;
        _table[key] = result;
        return result;

    }
}
