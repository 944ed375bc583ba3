/*
 * Hands event subscribers the key, the value and the System.Runtime.Caching removal reason of an
 * entry dropped from a CacheDictionary. All three are set once in the constructor and are
 * read-only afterwards. Because the constructor is internal, only this assembly can create these
 * arguments.
 */
using System;
using System.Runtime.Caching;

namespace Melranex.Communication.Ipc.Core.Cache
{
    /// <summary>
    /// <see cref="CacheDictionary{TKey, TValue}"/> entry removal event arguments.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public sealed class CacheDictionaryEntryRemovedArguments<TKey, TValue> : EventArgs
    {
        /// <summary>
        /// Key of the removed entry.
        /// </summary>
        public TKey Key { get; }

        /// <summary>
        /// Value of the removed entry.
        /// </summary>
        public TValue Value { get; }

        /// <summary>
        /// Reason the entry has been removed.
        /// </summary>
        public CacheEntryRemovedReason Reason { get; }

        internal CacheDictionaryEntryRemovedArguments(TKey key, TValue value, CacheEntryRemovedReason reason)
        {
            Key = key;
            Value = value;
            Reason = reason;
        }
    }
}
