/*
 * Generic helpers for sequences, collections, lists, dictionaries and enums, built on LINQ and
 * plain loops; no method shares state with another. Only the methods whose notes say so turn a
 * null source into an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Shared
{
    public static class CollectionExtensions
    {
        public static TResult[] SelectToArray<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            // A collection is copied into an array sized once from Count and filled in one pass;
            // for example, a List of 3 gives indexes 0, 1 and 2.
            if (source is ICollection<TSource> collection)
            {
                var result = new TResult[collection.Count];
                int index = 0;
                foreach (TSource item in collection)
                {
                    result[index++] = selector(item);
                }

                return result;
            }

            // Any other sequence goes through Select and ToArray.
            return source.Select(selector).ToArray();
        }

        /// <summary>
        /// A null sequence gives an empty array.
        /// </summary>
        public static T[] SafeToArray<T>(this IEnumerable<T>? source)
        {
            return source?.ToArray() ?? Array.Empty<T>();
        }

        /// <summary>
        /// The sequences one after another.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<IEnumerable<T>> sources)
        {
            return sources.SelectMany(source => source);
        }

        /// <summary>
        /// The items of an untyped array (such as Enum.GetValues gives) as a typed array; a null array gives an empty one.
        /// </summary>
        public static T[] SafeToArrayOfObj<T>(this System.Array? source)
        {
            return source?.Cast<T>().ToArray() ?? Array.Empty<T>();
        }

        public static bool ContainsInArray<T>(this T[] array, T value)
        {
            // Uses the default equality of T.
            return Array.IndexOf(array, value) >= 0;
        }

        /// <summary>
        /// The sequence followed by one more item.
        /// </summary>
        public static IEnumerable<T> ConcatItem<T>(this IEnumerable<T> source, T item)
        {
            return source.Append(item);
        }

        /// <summary>
        /// The action runs on the items in order; if it throws, the remaining items are not
        /// visited.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// IDictionary.Add throws on a key that is already present, and the pairs added before that
        /// key stay in the target.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                target.Add(item.Key, item.Value);
            }
        }

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                target.Add(item);
            }
        }

        public static void RemoveRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            // Items are copied to a list first, so passing the target itself, or a lazy view over
            // it, does not change the collection while it is being enumerated; an item not in the
            // target is skipped by Remove.
            foreach (T item in new List<T>(items))
            {
                target.Remove(item);
            }
        }

        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ICollection<T> target, Func<T, bool> predicate)
        {
            // Matches are collected before any removal for the same reason; two equal matching
            // items are both listed, so both are removed and the count is 2.
            var matches = target.Where(predicate).ToList();
            foreach (var item in matches)
            {
                target.Remove(item);
            }

            return matches.Count;
        }

        /// <summary>
        /// Removes the first item that matches; false when none does.
        /// </summary>
        public static bool RemoveFirst<T>(this IList<T> target, Func<T, bool> predicate)
        {
            for (var i = 0; i < target.Count; i++)
            {
                // Scans by index and stops at the first match, so later matches stay.
                if (predicate(target[i]))
                {
                    target.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        public static bool IsNullOrEmpty(this System.Collections.ICollection? collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// True when both are null, or both hold the same keys with equal values.
        /// </summary>
        public static bool CompareDictionary<TKey, TValue>(IDictionary<TKey, TValue>? first, IDictionary<TKey, TValue>? second)
        {
            // Covers both null and the same instance.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // With equal counts, finding every key of first in second proves both hold the same
            // keys; for example, {a:1, b:2} against {a:1, c:2} passes this check but fails on b
            // below.
            if (first == null || second == null || first.Count != second.Count)
            {
                return false;
            }

            foreach (KeyValuePair<TKey, TValue> pair in first)
            {
                // Values are compared with the default comparer, so types that don't override
                // Equals compare by reference.
                if (!second.TryGetValue(pair.Key, out TValue? otherValue) || !EqualityComparer<TValue>.Default.Equals(pair.Value, otherValue))
                {
                    return false;
                }
            }

            return true;
        }

        public static IEnumerable<T> GetEnumValues<T>() where T : struct, Enum
        {
            // Distinct is needed because enum names that share a value are each returned; an enum
            // with A = 1 and B = 1 yields 1 only once.
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }
    }
}
