/*
 * Keeps a list of groups that mirrors an observed source collection: each item that passes the
 * item filter is placed in the group whose key the options' selector returns, and groups and items
 * are kept sorted and filtered by the current text filter. Source change events become add,
 * remove, reset or replace actions. Each action runs through InvokeSynchronized, which queues it
 * on the current thread and drains that queue under a write lock, so a change raised while an
 * action is running waits for the loop that is already draining. The _mappings dictionary records
 * the group key of every placed item, and the remove, regroup and filter steps depend on it. Item
 * property changes can move an item to another group, resort the collection or publish an
 * ItemObservationAnchor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using LorbeRel.Application.Collections.Interfaces;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.Collections
{
    public partial class GroupedObservableCollection<TGroup, TItem>
        : SynchronizedObservableCollection<IReadOnlyObservableGroup<TGroup, TItem>>
        where TItem : notnull
    {
        /// <summary>
        /// Holds each item currently placed in a group, with that group's key. Filtered-out items
        /// are absent. Remove uses it to find an item's old group, and add uses it to skip items
        /// already placed.
        /// </summary>
        private readonly Dictionary<TItem, TGroup> _mappings;

        private string _filter;
        private bool _isDisposed;

        protected readonly ReaderWriterLockSlim SourceItemsLocker;
        /// <summary>
        /// Each thread has its own queue, so a thread only ever drains the actions it queued
        /// itself.
        /// </summary>
        protected readonly ThreadLocal<Queue<Action>> SourceItemsActionQueue;

        private readonly GroupedCollectionOptions<TGroup, TItem> _options;

        public IEnhancedObservableCollection<TItem> Source { get; }

        public GroupedCollectionOptions<TGroup, TItem> Options
        {
            get => _options;
            // Setting Options through an initializer also hooks property changes on the predefined
            // group keys, so the predefined keys must already be in the options when they are set.
            init
            {
                _options = value;
                InitializePredefinedGroups();
            }
        }

        /// <summary>
        /// Holds the last item and property name that matched an observed property. It is replaced
        /// and announced on every such change.
        /// </summary>
        public ItemChange ItemObservationAnchor { get; protected set; }

        /// <summary>
        /// Recomputed on each read from the groups now shown, so filtered-out items are not
        /// counted.
        /// </summary>
        public int ItemsCount => this.Sum(x => x.Count);

        public string Filter
        {
            get => _filter;
            // The field is stored before filtering so that the predicates, which read Filter or
            // _filter, see the new text. Filtering runs even when the value has not changed.
            set
            {
                _filter = value;
                ApplyFilterSafe(value);
                OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Filter)));
            }
        }

        #region Constructors

        public GroupedObservableCollection()
            : this(GroupedCollectionOptions<TGroup, TItem>.Empty)
        {
        }

        /// <summary>
        /// Rebuilds every group from Source through the same path as a source Reset.
        /// </summary>
        public void Refresh()
        {
            OnItemsResetSafe();
        }

        #endregion

        #region Change handlers

        /// <summary>
        /// Actions other than the four handled cases only raise the ItemsCount notification.
        /// </summary>
        private void OnSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action is NotifyCollectionChangedAction.Replace)
            {
                // The check runs before any group is touched, so a replace of several items throws
                // and leaves the groups unchanged.
                if (e.OldItems?.Count > 1 || e.NewItems?.Count > 1)
                {
                    throw new NotSupportedException(
                        $"{nameof(GroupedObservableCollection<TGroup, TItem>)} doesn't support replace operations on multiple items at once.");
                }
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var added = e.NewItems.Cast<TItem>();
                    OnItemsAddSafe(added);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var removed = e.OldItems.Cast<TItem>();
                    OnItemsRemoveSafe(removed);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    OnItemsResetSafe();
                    break;

                case NotifyCollectionChangedAction.Replace:
                    var replaceOld = e.OldItems.Cast<TItem>().Single();
                    var replaceNew = e.NewItems.Cast<TItem>().Single();
                    OnItemReplaceSafe(replaceOld, replaceNew);
                    break;
            }

            OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ItemsCount)));
        }

        #endregion

        #region Safe changes

        private void OnItemReplaceSafe(TItem oldItem, TItem newItem)
        {
            InvokeSynchronized(() => OnItemReplace(oldItem, newItem));
        }

        /// <summary>
        /// Moves an item only when its selector now returns a key different from its mapped key. A
        /// null key gives null from ?. and never counts as different. The indexer requires the item
        /// to be mapped.
        /// </summary>
        private void OnItemUpdateSafe(TItem item)
        {
            var selectedGroup = _options.Group.Selector.Invoke(item);
            var existingGroup = _mappings[item];
            {
                if (selectedGroup?.Equals(existingGroup) == false)
                {
                    OnItemReplaceSafe(item, item);
                }
            }
        }

        private void OnItemsAddSafe(IEnumerable<TItem> items)
        {
            InvokeSynchronized(() => OnItemsAdd(items));
        }

        private void OnItemsRemoveSafe(IEnumerable<TItem> items)
        {
            InvokeSynchronized(() => OnItemsRemove(items));
        }

        private void OnItemsSortSafe()
        {
            InvokeSynchronized(OnItemsSort);
        }

        private void OnItemsResetSafe()
        {
            InvokeSynchronized(OnItemsReset);
        }

        private void ApplyFilterSafe(string value)
        {
            InvokeSynchronized(() => ApplyFilter(value));
        }

        #endregion

        #region Unsafe changes

        private void OnItemsUpdate(IEnumerable<TItem> items)
        {
            foreach (var item in items)
            {
                OnItemUpdate(item);
            }
        }

        /// <summary>
        /// Same check as OnItemUpdateSafe, but it runs directly. It is meant for code that is
        /// already inside a synchronized action.
        /// </summary>
        private void OnItemUpdate(TItem item)
        {
            var selectedGroup = _options.Group.Selector.Invoke(item);
            var existingGroup = _mappings[item];
            {
                if (selectedGroup?.Equals(existingGroup) == false)
                {
                    OnItemReplace(item, item);
                }
            }
        }

        /// <summary>
        /// Replacing an item with itself removes it and adds it again, which reruns the item filter
        /// and the group selector. The item either moves to its new group or drops out.
        /// </summary>
        private void OnItemReplace(TItem oldItem, TItem newItem)
        {
            OnItemsRemove(new[] { oldItem });
            OnItemsAdd(new[] { newItem });
        }

        private void OnItemsRemove(IEnumerable<TItem> items)
        {
            // Materialized once because the items are enumerated several times below. Passing
            // _mappings.Keys is also copied here before the dictionary is changed.
            var enumeratedItems = items as TItem[] ?? items.ToArray();
            UnsubscribeEvents(enumeratedItems);

            // Built before any group is removed, so the lookup still lists groups removed earlier
            // in this loop.
            var groupsLookup = this.ToLookup(x => x.Key, x => x);

            var groupedItems = enumeratedItems
                .Where(item => _mappings.ContainsKey(item))
                .GroupBy(item => _mappings[item]);

            foreach (var groupedItem in groupedItems)
            {
                var groupKey = groupedItem.Key;
                // Groups with no visible match are skipped. SingleOrDefault throws if two visible
                // groups share a key.
                var group = groupsLookup[groupKey].SingleOrDefault();
                if (group is null)
                {
                    continue;
                }

                foreach (var item in groupedItem)
                {
                    _mappings.Remove(item);
                }

                group.Source.RemoveRange(groupedItem);

                // Whether a group is kept depends on the group filter predicate, not on whether it
                // is empty. An emptied group stays unless the predicate rejects it.
                if (!IsGroupRelevant(group))
                {
                    if (group.Key is INotifyPropertyChanged notify)
                    {
                        notify.PropertyChanged -= OnGroupPropertiesChanged;
                    }

                    Remove(group);
                }
                Sort(group);
            }
        }

        /// <summary>
        /// Passes the current Filter text with the group, so whether a group is relevant can change
        /// when the filter changes.
        /// </summary>
        private bool IsGroupRelevant(IGrouping<TGroup, TItem> groupedItem)
        {
            return _options.Group.Filter.Predicate.Invoke(groupedItem, Filter);
        }

        private void OnItemsAdd(IEnumerable<TItem> items)
        {
            // Items rejected by the item filter are neither subscribed nor mapped, so later
            // property changes on them are ignored.
            var filteredItems = items.Where(x => _options.Item.Filter.Predicate.Invoke(x, _filter)).ToArray();
            SubscribeEvents(filteredItems);
            var groupsLookup = this.ToLookup(x => x.Key, x => x);

            var groupedItems = filteredItems
                .GroupBy(item => _options.Group.Selector.Invoke(item))
                .ToArray();

            foreach (var groupedItem in groupedItems)
            {
                var groupKey = groupedItem.Key;
                var isNew = !groupsLookup.Contains(groupKey);
                // An existing group is reused. Otherwise the factory creates one for the key, and
                // it is only shown after its items are added.
                var group = !isNew ? groupsLookup[groupKey].Single() : _options.Group.Factory.Invoke(groupKey);

                var groupItems = new List<TItem>();
                foreach (var item in groupedItem)
                {
                    // Items already mapped are skipped, so a duplicate add never places an item
                    // twice.
                    if (!_mappings.ContainsKey(item))
                    {
                        groupItems.Add(item);
                        _mappings.Add(item, groupKey);
                    }
                }

                group.Source.AddRange(groupItems);

                if (isNew)
                {
                    // The index is computed against the groups as they are before this insert.
                    var insertIndex = ResolveInsertIndex(group);
                    if (group.Key is INotifyPropertyChanged notify)
                    {
                        notify.PropertyChanged += OnGroupPropertiesChanged;
                    }
                    Insert(insertIndex, group);
                }
                Sort(group);
            }
        }

        /// <summary>
        /// Walks the expected order and moves each group to its target position. Example: current
        /// [C,A,B] in ascending order expects [A,B,C]. A moves from 1 to 0, giving [A,C,B]. B moves
        /// from 2 to 1, giving [A,B,C]. C is already in place.
        /// </summary>
        private void OnItemsSort()
        {
            var sortOptions = _options.Group.Sort;
            if (sortOptions == SortDescription<TGroup>.Empty)
            {
                return;
            }

            var expectedItems =
                sortOptions.Direction == ListSortDirection.Ascending
                    ? this.OrderBy(x => sortOptions.Selector.Invoke(x.Key)).ToList()
                    : this.OrderByDescending(x => sortOptions.Selector.Invoke(x.Key)).ToList();

            foreach (var item in expectedItems)
            {
                var currIndex = Items.IndexOf(item);
                var newIndex = expectedItems.IndexOf(item);
                if (currIndex != newIndex)
                {
                    Move(currIndex, newIndex);
                }
            }
        }

        /// <summary>
        /// Removes every placed item, re-adds all of Source through the item filter, then runs
        /// ApplyFilter so that predefined groups are shown or hidden as well.
        /// </summary>
        private void OnItemsReset()
        {
            OnItemsRemove(_mappings.Keys);
            OnItemsAdd(Source);
            ApplyFilter(Filter);
        }

        /// <summary>
        /// Reorders only the items inside one group. It does nothing when no item sort is set.
        /// </summary>
        private void Sort(IReadOnlyObservableGroup<TGroup, TItem> group)
        {
            var sortOptions = _options.Item.Sort;
            if (sortOptions == SortDescription<TItem>.Empty)
            {
                return;
            }

            group.Source.Sort(sortOptions.Selector, sortOptions.Direction);
        }

        private void ApplyFilter(string value)
        {
            var itemFilter = _options.Item.Filter;
            // With no item filter this returns at once, so the predefined-group step below is also
            // skipped.
            if (itemFilter == FilterDescription<TItem, string>.Empty)
            {
                return;
            }

            // The out set is the placed items that now fail the filter. The in set is the unplaced
            // Source items that now pass. Each set is materialized before the dictionary changes.
            var filteredOut = _mappings.Keys.Where(x => itemFilter.Predicate.Invoke(x, value) == false).ToArray();
            var filteredIn = Source.Where(x => !_mappings.ContainsKey(x)
                && itemFilter.Predicate.Invoke(x, value)).ToArray(); // avoid extra iteration

            OnItemsRemove(filteredOut);
            OnItemsAdd(filteredIn);

            // Every remaining item is checked again against its selector, in case its group key
            // changed while it was filtered.
            var items = _mappings.Keys.ToArray();
            OnItemsUpdate(items);

            var groupsLookup = Items.ToLookup(x => x.Key, x => x);

            bool hasGroupAdded = false;
            // Insert predefined groups so they are visible when filter is removed and we wan't to show all items.
            foreach (var predefinedGroup in _options.Group.Predefined)
            {
                var existingPredefinedGroup = this.FirstOrDefault(x => x.Key.Equals(predefinedGroup));
                var pedefinedGroup = groupsLookup.Contains(predefinedGroup)
                    ? groupsLookup[predefinedGroup].Single()
                    : _options.Group.Factory.Invoke(predefinedGroup);

                // Relevance is tested on the shown instance if there is one, otherwise on a new
                // factory instance for the key.
                bool addOrReAdd = IsGroupRelevant(pedefinedGroup);

                if (addOrReAdd == false)
                {
                    if (existingPredefinedGroup is not null)
                    {
                        Remove(existingPredefinedGroup);
                    }
                    continue;
                }

                if (addOrReAdd && existingPredefinedGroup is null)
                {
                    // A relevant predefined group that is missing is added at the end with a new
                    // factory instance. The full group sort below then moves it to its place.
                    Add(_options.Group.Factory.Invoke(predefinedGroup));
                    hasGroupAdded = true;
                }
            }

            if (hasGroupAdded)
            {
                OnItemsSort();
            }
        }

        #endregion

        #region Extra methods

        /// <summary>
        /// If this thread already holds the write lock, the call is nested inside a running action.
        /// The action stays queued, and the outer loop runs it after the current one. This also
        /// avoids re-entering a non-recursive ReaderWriterLockSlim. Another thread blocks at
        /// EnterWriteLock until the drain finishes. If an action throws, the lock is released and
        /// any actions still queued stay for that thread's next call.
        /// </summary>
        private void InvokeSynchronized(Action action)
        {
            SourceItemsActionQueue.Value.Enqueue(action);

            if (SourceItemsLocker.IsWriteLockHeld)
            {
                return;
            }

            SourceItemsLocker.EnterWriteLock();
            try
            {
                while (SourceItemsActionQueue.Value.Count != 0)
                {
                    SourceItemsActionQueue.Value.Dequeue().Invoke();
                }
            }
            finally
            {
                SourceItemsLocker.ExitWriteLock();
            }
        }

        private void SubscribeEvents(IEnumerable<TItem> items)
        {
            foreach (var item in items.OfType<INotifyPropertyChanged>())
            {
                // Removing the handler before adding it leaves exactly one handler even when an
                // item is added again.
                item.PropertyChanged -= OnItemPropertyChanged; // try avoid subscribing multiple times;
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void UnsubscribeEvents(IEnumerable<TItem> items)
        {
            foreach (var item in items.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A change to a grouping property only regroups the item and skips both sort checks. Other
        /// properties may trigger a group sort, an item sort of the item's group, or both. The
        /// observed-property check is separate from these and runs in every case.
        /// </summary>
        private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is not TItem item || string.IsNullOrEmpty(e.PropertyName))
            {
                return;
            }

            if (_options.Group.Properties.Contains(e.PropertyName))
            {
                OnItemUpdateSafe(item);
            }
            else
            {
                if (_options.Group.Sort.Properties.Contains(e.PropertyName))
                {
                    OnItemsSortSafe();
                }
                if (_options.Item.Sort.Properties.Contains(e.PropertyName))
                {
                    var group = GetItemGroup(item);
                    if (group is not null)
                        Sort(group);
                }
            }

            if (_options.Item.ObservedProperties.Contains(e.PropertyName))
            {
                ItemObservationAnchor = new ItemChange(item, e.PropertyName);
                OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ItemObservationAnchor)));
            }
        }

        /// <summary>
        /// A change to a group key property that the group filter uses reapplies the current
        /// filter, which can show or hide groups.
        /// </summary>
        private void OnGroupPropertiesChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (_options.Group.Filter.Properties.Contains(e.PropertyName) == true)
            {
                ApplyFilterSafe(Filter);
            }
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Hooks the predefined keys once, with the same remove-then-add step used for items. Other
        /// group keys are hooked when their groups are inserted in OnItemsAdd.
        /// </summary>
        private void InitializePredefinedGroups()
        {
            foreach (var group in _options.Group.Predefined)
            {
                //Note: group properties that depend on filtering criteria (ex. whether group contains
                // any items) need to be updated each time this change occurs to really see any changes.
                // As a simplfied example: when we have some group predefined, but we filter items so we
                // don't see any items in given group - we want to remove its visualization beause current
                // visualization is incorrect - no items can be seen in this group under current filtering
                // criterias.
                if (group is INotifyPropertyChanged notifyProps)
                {
                    notifyProps.PropertyChanged -= OnGroupPropertiesChanged;
                    notifyProps.PropertyChanged += OnGroupPropertiesChanged;
                }
            }
        }

        /// <summary>
        /// Returns null when the item is unplaced or no shown group has its key.
        /// </summary>
        private IReadOnlyObservableGroup<TGroup, TItem> GetItemGroup(TItem item)
        {
            var itemGroups = this.ToLookup(gid => gid.Key, gid => gid);
            if (!_mappings.TryGetValue(item, out var group))
            {
                return null;
            }

            return itemGroups[group].SingleOrDefault();
        }

        private static SynchronizationContext GetSynchronizationContext()
        {
            return LazyShellSynchronizationContext.Instance;
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Dispose(false) skips the managed cleanup branch, so the finalizer never touches the
        /// source, the lock or the items.
        /// </summary>
        ~GroupedObservableCollection()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!_isDisposed)
            {
                // The source is detached first so that no new change arrives. The final removal is
                // called directly, because going through InvokeSynchronized would use the queue
                // that was just disposed. The removal unsubscribes item handlers and drops the
                // groups that are no longer relevant.
                if (disposing)
                {
                    Source.CollectionChanged -= OnSourceCollectionChanged;

                    SourceItemsLocker.Dispose();
                    SourceItemsActionQueue.Dispose();

                    OnItemsRemove(_mappings.Keys);
                }

                _isDisposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Without a group sort, a new group is appended at the end. Otherwise the current groups
        /// plus the new one are sorted and the new one's position is returned. Example: ascending
        /// keys A and C with new key B give [A,B,C], so the index is 1. A stable sort puts a new
        /// group after any groups with an equal sort value.
        /// </summary>
        private int ResolveInsertIndex(IReadOnlyObservableGroup<TGroup, TItem> item)
        {
            var sortOptions = _options.Group.Sort;
            if (sortOptions == SortDescription<TGroup>.Empty)
            {
                return Items.Count;
            }

            var items = Items.Concat(new[] { item });

            var expectedItems =
                sortOptions.Direction == ListSortDirection.Ascending
                    ? items.OrderBy(x => sortOptions.Selector.Invoke(x.Key)).ToList()
                    : items.OrderByDescending(x => sortOptions.Selector.Invoke(x.Key)).ToList();

            return expectedItems.IndexOf(item);
        }

        /// <summary>
        /// Pairs an item with the name of its changed property for ItemObservationAnchor.
        /// </summary>
        public record ItemChange(TItem Item, string PropertyName);
    }
}
