/*
 * Keeps a list of groups built from a flat source collection and updates it as source change
 * events arrive. Add, remove, reset and replace events become batch add or remove steps. Adds
 * group items with Options.Group.Selector, create a group through Options.Group.Factory for a new
 * key, and record each item's key in _mappings; removes look up the group through that recorded
 * key. Items that raise PropertyChanged are subscribed: a grouping property moves the item, a sort
 * property re-sorts, and an observed property is published through ItemObservationAnchor. Sorting
 * applies only when a sort description other than Empty is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections;

public partial class ReadOnlyGroupedObservableCollection<TGroup, TItem> : SynchronizedObservableCollection<IReadOnlyObservableGroup<TGroup, TItem>>
{
    /// <summary>
    /// Holds the key each item was grouped under when it was added. After a grouping property
    /// changes, the selector already gives the new key while the item still sits in the old group.
    /// Dictionary.Add throws if an equal item is added twice.
    /// </summary>
    private readonly Dictionary<TItem, TGroup> _mappings;

    public IEnhancedObservableCollection<TItem> Source { get; }

    public GroupedCollectionOptions<TGroup, TItem> Options { get; init; }

    public ItemChange? ItemObservationAnchor { get; protected set; }

    /// <summary>
    /// Recomputed on every read by adding up the group counts.
    /// </summary>
    public int ItemsCount => this.Sum(x => x.Count);

    public ReadOnlyGroupedObservableCollection()
        : this(GroupedCollectionOptions<TGroup, TItem>.Empty)
    {
    }

    public void Refresh()
    {
        OnReset();
    }
    
    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Replacing several items at once is rejected because OnItemReplace handles exactly one
        // old and one new item.
        if (e.Action == NotifyCollectionChangedAction.Replace && (e.OldItems?.Count > 1
                                                                  || e.NewItems?.Count > 1))
        {
            throw new NotSupportedException(
                "ReadOnlyGroupedObservableCollection doesn't support replace operations on multiple items at once.");
        }

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                IEnumerable<TItem> items = e.NewItems!.Cast<TItem>();
                OnItemsAdd(items);
                break;
            }

            case NotifyCollectionChangedAction.Remove:
            {
                IEnumerable<TItem> items = e.OldItems!.Cast<TItem>();
                OnItemsRemove(items);
                break;
            }

            case NotifyCollectionChangedAction.Reset:
                OnReset();
                break;

            case NotifyCollectionChangedAction.Replace:
            {
                TItem oldItem = e.OldItems!.Cast<TItem>().Single();
                TItem newItem = e.NewItems!.Cast<TItem>().Single();
                OnItemReplace(oldItem, newItem);
                break;
            }
        }

        // Raised after every event, including Move, which the switch does not handle.
        OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ItemsCount)));
    }

    private void OnItemReplace(TItem oldItem, TItem newItem)
    {
        // The removal must come first: it deletes the item's mapping, so the add after it does not
        // throw when oldItem and newItem are the same object.
        OnItemRemove(oldItem);
        OnItemAdd(newItem);
    }

    private void OnItemUpdate(TItem item)
    {
        TGroup itemGroup = Options.Group.Selector(item);
        TGroup mappedItemGroup = _mappings[item];
        // A null current key also counts as a change; for example, a key going from "A" to null
        // triggers a replace.
        if (!itemGroup?.Equals(mappedItemGroup) ?? true)
        {
            OnItemReplace(item, item);
        }
    }

    private void OnItemRemove(TItem item)
    {
        OnItemsRemove(new[] { item });
    }

    private void OnItemsRemove(IEnumerable<TItem> items)
    {
        // The items are copied once because they are enumerated twice; this also copies
        // _mappings.Keys during a reset before the dictionary is changed.
        IEnumerable<TItem> itemsArray = items as TItem[] ?? items.ToArray();
        UnsubscribeEvents(itemsArray);

        ILookup<TGroup, IReadOnlyObservableGroup<TGroup, TItem>> collection =
            this.ToLookup(x => x.Key, x => x);

        // Grouping by the recorded key, not the selector, finds the group the item is actually in.
        IEnumerable<IGrouping<TGroup, TItem>> groups = itemsArray.GroupBy(item => _mappings[item]);
        foreach (IGrouping<TGroup, TItem> group in groups)
        {
            TGroup key = group.Key;
            // Each key has exactly one group, because adds reuse existing groups.
            IReadOnlyObservableGroup<TGroup, TItem> existingGroup = collection[key].Single();
            existingGroup.Source.RemoveRange(group);

            foreach (TItem item in group)
            {
                _mappings.Remove(item);
            }

            // A group left empty is removed from the list.
            if (!existingGroup.Any())
            {
                Remove(existingGroup);
            }
        }
    }

    private void OnItemAdd(TItem item)
    {
        OnItemsAdd(new[] { item });
    }

    private void OnItemsAdd(IEnumerable<TItem> items)
    {
        IEnumerable<TItem> itemsArray = items as TItem[] ?? items.ToArray();
        SubscribeEvents(itemsArray);

        ILookup<TGroup, IReadOnlyObservableGroup<TGroup, TItem>> collection =
            this.ToLookup(x => x.Key, x => x);

        IEnumerable<IGrouping<TGroup, TItem>> groups =
            itemsArray.GroupBy(item => Options.Group.Selector(item)).ToArray();

        foreach (IGrouping<TGroup, TItem> group in groups)
        {
            TGroup key = group.Key;
            bool newGroup = !collection.Contains(key);
            // Within one batch GroupBy makes the keys unique, so the lookup taken before the loop
            // never causes two groups to be created for the same key.
            IReadOnlyObservableGroup<TGroup, TItem> observableGroup = newGroup ? Options.Group.Factory(key) : collection[key].Single();
            
            observableGroup.Source.AddRange(group);

            if (newGroup)
            {
                Add(observableGroup);
            }

            foreach (TItem item in group)
            {
                _mappings.Add(item, key);
            }

            // Each group that was touched is sorted here; the groups themselves are reordered
            // once, after the loop.
            Sort(observableGroup);
        }

        Sort();
    }

    private void OnReset()
    {
        // Every mapped item is removed, then everything now in Source is added again.
        OnItemsRemove(_mappings.Keys);
        OnItemsAdd(Source);
    }

    private void Sort()
    {
        SortDescription<TGroup> sortOptions = Options.Group.Sort;
        // The check compares references, so only the shared Empty instance turns sorting off.
        if (sortOptions == SortDescription<TGroup>.Empty)
        {
            return;
        }

        // Any direction other than Ascending sorts in descending order.
        List<IReadOnlyObservableGroup<TGroup, TItem>> allGroupsOrdered = sortOptions.Direction switch
        {
            ListSortDirection.Ascending => this.OrderBy(x => sortOptions.Selector(x.Key)).ToList(),
            _ => this.OrderByDescending(x => sortOptions.Selector(x.Key)).ToList(),
        };

        // Groups are placed in target order, front first. For [B, C, A] ascending, A moves from 2
        // to 0, giving [A, B, C], and B and C are then already in place.
        foreach (IReadOnlyObservableGroup<TGroup, TItem> group in allGroupsOrdered)
        {
            int oldIndex = Items.IndexOf(group);
            int newIndex = allGroupsOrdered.IndexOf(group);
            if (oldIndex != newIndex)
            {
                Move(oldIndex, newIndex);
            }
        }
    }

    private void Sort(IReadOnlyObservableGroup<TGroup, TItem> group)
    {
        SortDescription<TItem> sortOptions = Options.Item.Sort;
        if (sortOptions == SortDescription<TItem>.Empty)
        {
            return;
        }

        group.Source.Sort(sortOptions.Selector, sortOptions.Direction);
    }

    private void SubscribeEvents(IEnumerable<TItem> items)
    {

        foreach (INotifyPropertyChanged item in items.OfType<INotifyPropertyChanged>())
        {
            // Removing the handler before adding it keeps one handler on an item that is
            // subscribed again.
            item.PropertyChanged -= OnItemPropertyChanged;
            item.PropertyChanged += OnItemPropertyChanged;
        }
    }

    private void UnsubscribeEvents(IEnumerable<TItem> items)
    {
        foreach (INotifyPropertyChanged item in items.OfType<INotifyPropertyChanged>())
        {
            item.PropertyChanged -= OnItemPropertyChanged;
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not TItem item || string.IsNullOrEmpty(e.PropertyName))
        {
            return;
        }

        // A grouping change skips the sort checks; the replace it triggers re-sorts through
        // OnItemsAdd.
        if (Options.Group.Properties.Contains(e.PropertyName))
        {
            OnItemUpdate(item);
        }
        else
        {
            if (Options.Group.Sort.Properties.Contains(e.PropertyName))
            {
                Sort();
            }

            if (Options.Item.Sort.Properties.Contains(e.PropertyName))
            {
                IReadOnlyObservableGroup<TGroup, TItem>? group = GetItemGroup(item);
                if (group is not null)
                {
                    Sort(group);
                }
            }
        }

        if (Options.Item.ObservedProperties.Contains(e.PropertyName))
        {
            // A new record is created each time, so changing the same property twice still
            // produces a new value.
            ItemObservationAnchor = new ItemChange(item, e.PropertyName);
            OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ItemObservationAnchor)));
        }
    }

    private IReadOnlyObservableGroup<TGroup, TItem>? GetItemGroup(TItem item)
    {
        ILookup<TGroup, IReadOnlyObservableGroup<TGroup, TItem>> collection =
            this.ToLookup(x => x.Key, x => x);

        TGroup currentGroup = _mappings[item];

        return collection[currentGroup].SingleOrDefault();
    }

    public record ItemChange(TItem Item, string PropertyName);
}
