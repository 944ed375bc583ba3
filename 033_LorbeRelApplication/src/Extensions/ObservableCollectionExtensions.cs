/*
 * Replaces or clears the contents of an observable collection while disposing the items being
 * removed. Update and DisposeClear dispose every IDisposable item before clearing and lock on the
 * collection instance itself. Replace disposes only the replaced item and takes no lock. An
 * OperationCanceledException from any step is swallowed, leaving the collection in whatever state
 * it had reached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorbeRel.Shared;

namespace LorbeRel.Application.Extensions;

public static class ObservableCollectionExtensions
{
    public static void Update<T>(
        this ObservableCollection<T> source,
        IEnumerable<T> collection)
    {
        try
        {
            lock (source)
            {
                // Disposal happens inside the lock and before Clear, so other code that locks on
                // the collection never sees the list half cleared.
                TryDispose(source);
                source.Clear();
                source.AddRange(collection);
            }
        }
        catch (OperationCanceledException)
        {
            // Intentionally left blank
        }
    }

    public static void DisposeClear<T>(this ObservableCollection<T> source)
    {
        try
        {
            lock (source)
            {
                TryDispose(source);
                source.Clear();
            }
        }
        catch (OperationCanceledException)
        {
            // Intentionally left blank
        }
    }

    public static void Replace<T>(this ObservableCollection<T> source, T itemToReplace, T itemToReplaceWith)
    {
        try
        {
            var index = source.IndexOf(itemToReplace);

            // If the item is not found, the collection is left unchanged and the replacement is
            // neither added nor disposed. IndexOf uses default equality, so only the first equal
            // item is replaced.
            if (index == -1)
            {
                return;
            }

            TryDispose(source[index]);
            source[index] = itemToReplaceWith;
        }
        catch (OperationCanceledException)
        {
            // Intentionally left blank
        }
    }

    private static void TryDispose<T>(ObservableCollection<T> collection)
    {
        foreach (var disposable in collection.OfType<IDisposable>())
        {
            disposable.Dispose();
        }
    }

    private static void TryDispose<T>(T item)
    {
        if (item is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
