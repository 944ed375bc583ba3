/*
 * Extension methods that replace the contents of a Caliburn.Micro BindableCollection, either
 * wholesale or by applying only the differences against a new sequence. Every method locks on the
 * source collection itself, so calls on the same instance run one at a time, as does any other
 * code that locks that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;

namespace LorbeRel.Application.Extensions;

public static class BindableCollectionExtensions
{
    public static void Update<T>(this BindableCollection<T> source, IEnumerable<T> collection)
    {
        // An OperationCanceledException thrown while disposing, clearing or adding is swallowed,
        // which can leave the collection partly updated.
        try
        {
            lock (source)
            {
                // Disposable items are disposed before the clear, so callers must not reuse them
                // afterwards; the DeltaUpdate overloads remove items without disposing them.
                TryDispose(source);
                source.Clear();
                source.AddRange(collection);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    public static void DeltaUpdate<T>(this BindableCollection<T> source, IEnumerable<T> collection)
    {
        lock (source)
        {
            // Both lists are built before any change, so neither query sees a half-updated source.
            // Membership uses default equality: source [A,B] and collection [B,C] removes A and
            // appends C, giving [B,C]. Duplicates in collection that are missing from source are
            // all added.
            var itemsToRemove = source.Where(x => !collection.Contains(x)).ToList();
            var itemsToAdd = collection.Where(x => !source.Contains(x)).ToList();

            itemsToRemove.ForEach(x => source.Remove(x));
            itemsToAdd.ForEach(x => source.Add(x));
        }
    }

    public static void DeltaUpdate<T, T2>(this BindableCollection<T> source, IEnumerable<T> collection,
        Func<T, T2> funcGetPropToCompare)
        where T2 : class
    {
        lock (source)
        {
            // The same diff, but two items match when their keys from funcGetPropToCompare are
            // equal. The key of each collection item must not be null, since Equals is called on
            // it.
            var itemsToRemove = source
                .Where(sourceItem => !collection
                    .Any(collectionItem => funcGetPropToCompare.Invoke(collectionItem)
                        .Equals(funcGetPropToCompare.Invoke(sourceItem)))).ToList();

            var itemsToAdd = collection
                .Where(collectionItem => !source
                    .Any(sourceItem => funcGetPropToCompare.Invoke(collectionItem)
                        .Equals(funcGetPropToCompare.Invoke(sourceItem)))).ToList();

            itemsToRemove.ForEach(x => source.Remove(x));
            itemsToAdd.ForEach(x => source.Add(x));
        }
    }

    private static void TryDispose<T>(BindableCollection<T> collection)
    {
        foreach (var item in collection.OfType<IDisposable>())
        {
            item.Dispose();
        }
    }
}
