/*
 * Small LINQ-style helpers over collections and sequences: bulk add, a per-item action, copying
 * into an ObservableCollection, and keeping the first item for each key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Flare.Net.Internals.Utility
{
    internal static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> elements)
        {
            foreach (var element in elements) collection.Add(element);
        }

        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            // Runs eagerly, unlike LINQ operators.
            foreach (var element in collection) action(element);
        }

        public static ObservableCollection<T> AsObservable<T>(this IEnumerable<T> collection)
        {
            var observableCollection = new ObservableCollection<T>();
            // Copies the elements, so later changes to the source collection do not show in the
            // result.
            foreach (var element in collection) observableCollection.Add(element);
            return observableCollection;
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            // A null comparer makes the HashSet use the default equality comparer for TKey.
            return source.DistinctBy(keySelector, null);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // Deferred until enumerated. HashSet.Add returns false for a repeated key, so the
            // first element per key wins: keys a, b, a keep only items 1 and 2.
            var knownKeys = new HashSet<TKey>(comparer);
            foreach (var element in source)
                if (knownKeys.Add(keySelector(element)))
                    yield return element;
        }
    }
}
