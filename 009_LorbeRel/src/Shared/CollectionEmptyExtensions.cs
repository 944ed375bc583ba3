/*
 * IsEmpty helper that reads Count; called on a null collection, it throws NullReferenceException.
 */
using System.Collections.Generic;

namespace LorbeRel.Shared
{
    internal static class CollectionEmptyExtensions
    {
        public static bool IsEmpty<T>(this ICollection<T> collection) => collection.Count == 0;
    }
}
