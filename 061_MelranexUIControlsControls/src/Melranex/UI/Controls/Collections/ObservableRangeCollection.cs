using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// An observable collection that adds, removes or replaces many items with one Reset
/// notification instead of one per item.
/// </summary>
public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    private readonly List<(string PropertyName, PropertyChangedEventHandler Handler)> _itemSubscriptions = new();

    public ObservableRangeCollection()
    {
    }

    public ObservableRangeCollection(IEnumerable<T> collection)
        : base(collection)
    {
    }

    public void AddRange(IEnumerable<T> collection)
    {
        var items = collection.ToList();
        if (items.Count == 0)
        {
            return;
        }

        CheckReentrancy();
        foreach (var item in items)
        {
            Items.Add(item);
            Subscribe(item);
        }

        RaiseReset();
    }

    public void RemoveRange(IEnumerable<T> collection)
    {
        var items = collection.ToList();
        CheckReentrancy();
        var removed = false;
        foreach (var item in items)
        {
            if (Items.Remove(item))
            {
                Unsubscribe(item);
                removed = true;
            }
        }

        if (removed)
        {
            RaiseReset();
        }
    }

    public void ReplaceRange(IEnumerable<T> collection)
    {
        var items = collection.ToList();
        CheckReentrancy();
        foreach (var item in Items)
        {
            Unsubscribe(item);
        }

        Items.Clear();
        foreach (var item in items)
        {
            Items.Add(item);
            Subscribe(item);
        }

        RaiseReset();
    }

    /// <summary>
    /// Forwards the named property's changes of every item, present and later added, to the
    /// handler with the item as sender.
    /// </summary>
    public void SubscribeToPropertyChangedEvents(string propertyName, PropertyChangedEventHandler handler)
    {
        _itemSubscriptions.Add((propertyName, handler));
        foreach (var item in Items)
        {
            Subscribe(item);
        }
    }

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        Subscribe(item);
    }

    protected override void RemoveItem(int index)
    {
        Unsubscribe(this[index]);
        base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
        foreach (var item in Items)
        {
            Unsubscribe(item);
        }

        base.ClearItems();
    }

    private void Subscribe(T item)
    {
        if (_itemSubscriptions.Count > 0 && item is INotifyPropertyChanged notifier)
        {
            notifier.PropertyChanged -= OnItemPropertyChanged;
            notifier.PropertyChanged += OnItemPropertyChanged;
        }
    }

    private void Unsubscribe(T item)
    {
        if (item is INotifyPropertyChanged notifier)
        {
            notifier.PropertyChanged -= OnItemPropertyChanged;
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        foreach (var (propertyName, handler) in _itemSubscriptions)
        {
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
