using System;
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections
{
    /// <summary>
    /// Empty instances give defaults: unsorted items, and a single group holding every item.
    /// </summary>
    public class GroupedCollectionOptions<TGroup, TItem>
    {
        public ItemOptions<TItem> Item { get; init; } = ItemOptions<TItem>.Empty;

        public GroupOptions<TGroup, TItem> Group { get; init; } = GroupOptions<TGroup, TItem>.Empty;

        public static GroupedCollectionOptions<TGroup, TItem> Empty { get; } = new();
    }

    public class GroupOptions<TGroup, TItem>
    {
        public SortDescription<TGroup> Sort { get; init; } = SortDescription<TGroup>.Empty;

        /// <summary>
        /// The default selector maps every item to the default key, putting all items in one group.
        /// </summary>
        public Func<TItem, TGroup> Selector { get; init; } = _ => default!;

        /// <summary>
        /// Empty is a shared static, and this set is mutable, so any change to it is seen by every
        /// user of Empty.
        /// </summary>
        public HashSet<string> Properties { get; init; } = new();

        public Func<TGroup, IReadOnlyObservableGroup<TGroup, TItem>> Factory { get; init; } =
            key => new ObservableGroup<TGroup, TItem>(key);

        public static GroupOptions<TGroup, TItem> Empty { get; } = new();
    }

    public class ItemOptions<TItem>
    {
        public SortDescription<TItem> Sort { get; init; } = SortDescription<TItem>.Empty;

        public HashSet<string> ObservedProperties { get; init; } = new();

        public static ItemOptions<TItem> Empty { get; } = new();
    }
}
