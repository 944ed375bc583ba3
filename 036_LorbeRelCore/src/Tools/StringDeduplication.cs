/*
 * Interns strings per instance: the first occurrence of a value is stored and returned for every
 * later equal string. Null passes through unstored, and Count reports how many distinct values are
 * kept.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Tools
{
    public class StringDeduplication
    {
        public int Count => _valuesDictionary.Count;

        private readonly Dictionary<string, string> _valuesDictionary = new();

        public string UniqueInstance(string value)
        {
            if (value == null)
            {
                return null;
            }

            if (_valuesDictionary.TryGetValue(value, out var existingInstance))
            {
                return existingInstance;
            }

            _valuesDictionary[value] = value;
            return value;
        }
    }
}
