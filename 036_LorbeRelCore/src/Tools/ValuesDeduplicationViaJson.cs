using System.Collections.Generic;
using LorbeRel.Shared.JsonUtils;

namespace LorbeRel.Core.Tools
{
    /// <summary>
    /// Caching for json-able objects, so identical 
    /// objects will hold same memory reference
    /// </summary>
    /// <typeparam name="TValue">Value type, public classes recommended</typeparam>
    public class ValuesDeduplicationViaJson<TValue> where TValue : class
    {
        /// <summary>
        /// Get unique instance for value, so identical values 
        /// compared via json serialization will hold same reference
        /// </summary>
        /// <param name="item">Item to get reference</param>
        /// <returns>Unique instance</returns>
        public TValue UniqueInstance(TValue item)
        {
            // The JSON text is the identity key, so two objects with equal serialized fields share
            // one instance even if their types define no equality.
            string key = item.ToJsonText();
            // On a hit the earlier stored instance is returned and the argument is dropped, so
            // callers must use the return value.
            if (_valuesDictionary.TryGetValue(key, out TValue value))
            {
                return value;
            }

            // Entries are never removed, so the cache grows with every distinct value seen. The
            // dictionary has no locking.
            _valuesDictionary[key] = item;
            return item;
        }

        private readonly Dictionary<string, TValue> _valuesDictionary = new Dictionary<string, TValue>();
    }
}
