/*
 * Adds batch operations that write straight into the inner list under the shared lock and then
 * report the batch once, as a Count change, an indexer change and a Reset. It can also forward
 * chosen PropertyChanged events of its items; every collection change re-syncs which items are
 * hooked before listeners hear of it, so items added or removed by any route are covered.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// Observable collection with range changes. One item changed raises the usual Add or Remove;
/// more raise one Reset, since WPF views do not take multi-item changes.
/// </summary>
public class ObservableRangeCollection<T> : SynchronizedObservableCollection<T>, IRangeCollection<T>
{
    public ObservableRangeCollection()
    {
    }

    public ObservableRangeCollection(SynchronizationContext context)
        : base(context)
    {
    }

    public ObservableRangeCollection(IEnumerable<T> items)
        : base(items)
    {
    }

    public void AddRange(IEnumerable<T> items)
    {
        var list = items.ToList();
        // An empty list changes nothing and raises nothing.
        if (list.Count == 1)
        {
            Add(list[0]);
            return;
        }

        if (list.Count == 0)
        {
            return;
        }

        lock (SyncRoot)
        {
            // Base check that throws when called from inside a CollectionChanged handler while
            // more than one handler is attached.
            CheckReentrancy();
            foreach (var item in list)
            {
                // Writing to Items bypasses InsertItem, so no per-item event is raised; RaiseReset
                // reports the batch once.
                Items.Add(item);
            }
        }

        RaiseReset();
    }

    public void RemoveRange(IEnumerable<T> items)
    {
        var list = items.ToList();
        if (list.Count == 1)
        {
            Remove(list[0]);
            return;
        }

        var removed = false;
        lock (SyncRoot)
        {
            CheckReentrancy();
            foreach (var item in list)
            {
                // Items.Remove drops only the first equal item and reports whether it found one;
                // the Reset is raised only if something was removed, so removing absent items is
                // silent.
                removed |= Items.Remove(item);
            }
        }

        if (removed)
        {
            RaiseReset();
        }
    }

    /// <summary>
    /// Replaces the whole content with the items, in one Reset.
    /// </summary>
    public void ReplaceRange(IEnumerable<T> items)
    {
        var list = items.ToList();
        lock (SyncRoot)
        {
            CheckReentrancy();
            // Runs even for an empty list, so ReplaceRange with no items clears the collection and
            // still raises a Reset.
            Items.Clear();
            foreach (var item in list)
            {
                Items.Add(item);
            }
        }

        RaiseReset();
    }

    private readonly List<(string PropertyName, PropertyChangedEventHandler Handler)> _itemSubscriptions = new();
    private readonly HashSet<INotifyPropertyChanged> _subscribedItems = new();

    /// <summary>
    /// Forwards the named property's changes of every item, present and later added, to the
    /// handler with the item as sender.
    /// </summary>
    public void SubscribeToPropertyChangedEvents(string propertyName, PropertyChangedEventHandler handler)
    {
        _itemSubscriptions.Add((propertyName, handler));
        SyncItemSubscriptions();
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (_itemSubscriptions.Count > 0)
        {
            SyncItemSubscriptions();
        }

        base.OnCollectionChanged(e);
    }

    private void SyncItemSubscriptions()
    {
        lock (SyncRoot)
        {
            // A hash set, so an item present twice is hooked once and unhooked only when no copy
            // remains.
            var current = Items.OfType<INotifyPropertyChanged>().ToHashSet();
            foreach (var gone in _subscribedItems.Where(item => !current.Contains(item)).ToList())
            {
                gone.PropertyChanged -= OnItemPropertyChanged;
                _subscribedItems.Remove(gone);
            }

            foreach (var item in current.Where(_subscribedItems.Add))
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        foreach (var (propertyName, handler) in _itemSubscriptions)
        {
            // A null or empty property name means every property changed, so such an event reaches
            // every subscription.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
            {
                handler(sender, e);
            }
        }
    }

    private void RaiseReset()
    {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
