/*
 * Collapses items that share an integer key, computed by the supplied mapping, onto the first
 * instance seen with that key. FoldArrayInstances rewrites the given array in place, while Values
 * collects each newly seen item in order of first appearance. For keys 5, 7, 5 the array becomes
 * [a, b, a] and Values becomes [a, b]; this state persists across calls.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Tools
{
    public class ValuesDeduplicationById<TValue>
    {
        public List<TValue> Values { get; } = new();
        public int Count => Values.Count;

        private readonly Func<TValue, int> _mappingToKey;
        private readonly Dictionary<int, TValue> _valuesDictionary = new();

        public ValuesDeduplicationById(Func<TValue, int> mappingToKey)
        {
            _mappingToKey = mappingToKey ?? throw new ArgumentNullException(nameof(mappingToKey));
        }

        public void FoldArrayInstances(TValue[] values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = UniqueInstance(values[i]);
            }
        }

        private TValue UniqueInstance(TValue item)
        {
            var key = _mappingToKey(item);
            if (_valuesDictionary.TryGetValue(key, out var existingInstance))
            {
                return existingInstance;
            }

            _valuesDictionary[key] = item;
            Values.Add(item);
            return item;
        }
    }
}
