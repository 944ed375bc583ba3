/*
 * Small LINQ-style helpers for adding items, iterating, copying into an ObservableCollection and
 * removing duplicates by key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Utility
{
	internal static class CollectionExtensions
	{
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> elements)
		{
			// Adds items in source order and enumerates the source once, which also runs any lazy
			// query such as the parser's releases.
			foreach (T element in elements)
			{
				collection.Add(element);
			}
		}

		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			foreach (T obj in collection)
			{
				action(obj);
			}
		}

		public static ObservableCollection<T> AsObservable<T>(this IEnumerable<T> collection)
		{
			ObservableCollection<T> observableCollection = new ObservableCollection<T>();
			foreach (T item in collection)
			{
				observableCollection.Add(item);
			}
			return observableCollection;
		}

		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return source.DistinctBy(keySelector, null);
		}

		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey>? comparer)
		{
			// A null comparer makes HashSet use default equality. Add returns false for a key
			// already seen, so only the first element per key is yielded, and lazily. Keys a, b, a
			// give the first two elements.
			HashSet<TKey> knownKeys = new HashSet<TKey>(comparer);
			foreach (TSource element in source)
			{
				if (knownKeys.Add(keySelector(element)))
				{
					yield return element;
				}
			}
		}
	}
}
