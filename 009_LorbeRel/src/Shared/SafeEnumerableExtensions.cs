using System;
using System.Collections.Generic;

namespace LorbeRel.Shared
{
    internal static class SafeEnumerableExtensions
    {
        /// <summary>
        /// DistinctBy that leaves out the items whose key cannot be read (the key selector throws),
        /// such as processes this one may not open.
        /// </summary>
        public static IEnumerable<T> SafeDistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector,
            IEqualityComparer<TKey> comparer = null)
        {
            var seenKeys = new HashSet<TKey>(comparer ?? EqualityComparer<TKey>.Default);
            foreach (var item in source)
            {
                TKey key;
                try
                {
                    key = keySelector(item);
                }
                catch (Exception)
                {
                    continue;
                }

                if (seenKeys.Add(key))
                {
                    yield return item;
                }
            }
        }
    }
}
