/*
 * Merges an array of source items into an observable range collection by key. Items are matched by
 * a key read from both sides. Array items with unknown keys are turned into collection items and
 * added. Collection items whose keys vanished are removed, or in patch mode only reported. Items
 * whose keys survive are then updated in place. MergeSettings holds the key selectors, callbacks
 * and optional predicates that steer each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.ViewModels.FileSharing.Extensions;

public static class MergeExtensions
{
    /// <summary>
    /// Merges a source array of DTOs into an observable collection of view models.
    /// </summary>
    /// <typeparam name="TSource">Type of model to copy data from.</typeparam>
    /// <typeparam name="TTarget">Type of target model to update.</typeparam>
    /// <typeparam name="TKey">Shared indentification type.</typeparam>
    public static void MergeFrom<TTarget, TSource, TKey>(
        this IRangeCollection<TTarget> data,
        TSource[] sourceArray,
        MergeSettings<TTarget, TSource, TKey> settings)
    {
        var sourceKey = settings.SourceKeySelector;
        var targetKey = settings.TargetKeySelector;
        var onCreate = settings.OnCreate;
        var onUpdate = settings.OnUpdate;
        var onRemove = settings.OnRemove;
        var addDuplicate = settings.AddDuplicate;
        var updateUnchanged = settings.UpdateUnchanged;
        var removeExisting = settings.RemoveExisting;

        // ToDictionary throws on duplicate keys, so every array item must have a distinct key.
        // TargetKeySelector reads keys from array items and SourceKeySelector reads them from
        // collection items, matching the swapped type arguments of MergeSettings.
        var sourceDictionary = sourceArray.ToDictionary(targetKey, x => x);
        var currentSessionIds = new HashSet<TKey>(data.Select(sourceKey));
        var updatedSessionIds = new HashSet<TKey>(sourceDictionary.Keys);
        // These are computed before anything is added, so newly created items are not in this set.
        // Example: collection keys {1,2} and array keys {2,3} give remaining {2}.
        var remainingSessionIds = new HashSet<TKey>(currentSessionIds.Intersect(updatedSessionIds));

        // In that example key 3 is new and gets created. AddDuplicate can force creation for an
        // existing key, which leaves two collection items with the same key. OnCreate may return
        // several items, and all of them are added.
        var viewModelsToAdd = sourceDictionary.Values
            .Where(m => !currentSessionIds.Contains(targetKey(m)) || addDuplicate(m))
            .SelectMany(onCreate)
            .ToArray();

        data.AddRange(viewModelsToAdd);

        // Patch mode keeps items whose key is missing from the array. OnRemove is still called for
        // the items that would have been removed.
        if (!settings.IsPatch || onRemove != null)
        {
            // The key-presence check runs first, so the dictionary lookup inside RemoveExisting
            // only happens for keys in the array. In the example, key 1 is selected.
            var viewModelsToRemove = data
                .Where(vm =>
                    !updatedSessionIds.Contains(sourceKey(vm)) ||
                    removeExisting(sourceDictionary[sourceKey(vm)], vm))
                .ToArray();

            if (!settings.IsPatch)
                data.RemoveRange(viewModelsToRemove);

            if (onRemove != null)
                foreach (var vm in viewModelsToRemove)
                    onRemove(vm);
        }

        // This query is lazy and runs in the foreach after the adds and removals. New items are
        // updated only when UpdateUnchanged allows it, and in patch mode items with keys missing
        // from the array are skipped.
        var viewModelsToUpdate = data.Where(vm =>
        {
            var key = sourceKey(vm);
            return remainingSessionIds.Contains(key) ||
                   (sourceDictionary.ContainsKey(key) && updateUnchanged(sourceDictionary[key], vm));
        });

        foreach (var vm in viewModelsToUpdate)
        {
            var sourceItem = sourceDictionary[sourceKey(vm)];
            onUpdate(sourceItem, vm);
        }
    }

    /// <summary>
    /// Merges items of the collection's own type, matched by the items themselves: items no longer
    /// in the array are removed and new ones added.
    /// </summary>
    public static void MergeFrom<T>(this IRangeCollection<T> data, T[] sourceArray)
        where T : notnull
    {
        // Each item is its own key, creation wraps the item in a one-element array and updating
        // does nothing. Equal items are kept, absent ones are removed and new ones are appended.
        data.MergeFrom(sourceArray, new MergeSettings<T, T, T>(item => item, item => item, item => new[] { item }, (_, _) => { }));
    }

    public class MergeSettings<TSource, TTarget, TKey>(
        Func<TSource, TKey> sourceKeySelector,
        Func<TTarget, TKey> targetKeySelector,
        Func<TTarget, TSource[]> onCreate,
        Action<TTarget, TSource> onUpdate,
        Action<TSource>? onRemove = null)
    {
        public Func<TSource, TKey> SourceKeySelector { get; } = sourceKeySelector;

        public Func<TTarget, TKey> TargetKeySelector { get; } = targetKeySelector;

        public Func<TTarget, TSource[]> OnCreate { get; } = onCreate;

        public Action<TTarget, TSource> OnUpdate { get; } = onUpdate;

        public Action<TSource>? OnRemove { get; } = onRemove;

        /// <summary>
        /// The default predicates never force a duplicate add, a removal or an update, and IsPatch
        /// defaults to false.
        /// </summary>
        public Func<TTarget, bool> AddDuplicate { get; init; } = _ => false;

        public Func<TTarget, TSource, bool> RemoveExisting { get; init; } = (_, _) => false;

        public Func<TTarget, TSource, bool> UpdateUnchanged { get; init; } = (_, _) => false;

        public bool IsPatch { get; init; }
    }
}
