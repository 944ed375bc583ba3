/*
 * Shares one array instance among arrays with the same contents. The key is the elements' string
 * forms joined with commas, so [1, 2] gives "1,2" and a later equal array gets the first stored
 * one back. Order matters, so [2, 1] is a different key. Empty input returns the shared empty
 * array without being stored. The StringBuilder is reused across calls and cleared before each
 * join.
 */
using System.Collections.Generic;
using System.Text;

namespace LorbeRel.Core.Tools
{
    public class ValuesDeduplicationViaString<TValue>
    {
        private readonly Dictionary<string, TValue[]> _valuesDictionary = new();
        private readonly StringBuilder _sb = new();

        public TValue[] UniqueInstance(TValue[] item)
        {
            if (item.Length == 0)
            {
                return System.Array.Empty<TValue>();
            }

            var key = SetJoin(',', item);
            if (_valuesDictionary.TryGetValue(key, out var existingInstance))
            {
                return existingInstance;
            }

            _valuesDictionary[key] = item;
            return item;
        }

        private string SetJoin(char c, TValue[] items)
        {
            _sb.Clear();
            var first = true;
            foreach (var item in items)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    _sb.Append(c);
                }

                _sb.Append(item);
            }

            return _sb.ToString();
        }
    }
}
