/*
 * Lazily yields each item of first that matches no item of second under the caller-supplied
 * pairwise predicate.
 */
namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class EnumerableExtensions
    {
        internal static IEnumerable<T> ExceptWhere<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> predicate)
        {
            foreach (T item in first)
            {
                // Re-enumerates second for every item of first; an empty second lets every item
                // through.
                if (!second.Any(s => predicate(item, s)))
                {
                    yield return item;
                }
            }
        }
    }
}
