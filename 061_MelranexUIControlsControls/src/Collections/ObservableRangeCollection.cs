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
            CheckReentrancy();
            foreach (var item in list)
            {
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
            Items.Clear();
            foreach (var item in list)
            {
                Items.Add(item);
            }
        }

        RaiseReset();
    }

    private void RaiseReset()
    {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
