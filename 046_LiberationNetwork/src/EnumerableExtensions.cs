using System;
using System.Collections.Generic;

namespace Liberation.Network
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item at once, enumerating the sequence to its end.
        /// </summary>
        public static void Apply<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
