/*
 * An ObservableCollection whose item writes take a shared lock and whose change events go through
 * RaiseOnContext. When no context was given, or the current thread is already on it, the event is
 * raised directly; otherwise Send runs it on the context and blocks until it finishes. Derived
 * classes lock SyncRoot around their own direct list writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// Observable collection whose changes may come from any thread: changes are serialised by a lock
/// and, when a synchronization context is given, the change events are raised on it (so bound WPF
/// views are told on their own thread).
/// </summary>
public class SynchronizedObservableCollection<T> : ObservableCollection<T>, IDisposable
{
    private readonly SynchronizationContext? _context;

    /// <summary>
    /// Protected so subclasses can group several writes under the same lock these overrides use.
    /// </summary>
    protected readonly object SyncRoot = new();

    public SynchronizedObservableCollection()
    {
    }

    public SynchronizedObservableCollection(SynchronizationContext context)
    {
        _context = context;
    }

    public SynchronizedObservableCollection(IEnumerable<T> items)
        : base(items)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    protected void OnNotifyPropertyChanged(PropertyChangedEventArgs e) => OnPropertyChanged(e);

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) =>
        RaiseOnContext(() => base.OnCollectionChanged(e));

    protected override void OnPropertyChanged(PropertyChangedEventArgs e) =>
        RaiseOnContext(() => base.OnPropertyChanged(e));

    protected override void InsertItem(int index, T item)
    {
        // The base write raises its change events from inside, so handlers run with SyncRoot held.
        lock (SyncRoot)
        {
            base.InsertItem(index, item);
        }
    }

    protected override void RemoveItem(int index)
    {
        lock (SyncRoot)
        {
            base.RemoveItem(index);
        }
    }

    protected override void SetItem(int index, T item)
    {
        lock (SyncRoot)
        {
            base.SetItem(index, item);
        }
    }

    protected override void MoveItem(int oldIndex, int newIndex)
    {
        lock (SyncRoot)
        {
            base.MoveItem(oldIndex, newIndex);
        }
    }

    protected override void ClearItems()
    {
        lock (SyncRoot)
        {
            base.ClearItems();
        }
    }

    private void RaiseOnContext(Action raise)
    {
        // Compares by reference; the constructor taking only items leaves the context null, so
        // events stay on the writing thread.
        if (_context == null || SynchronizationContext.Current == _context)
        {
            raise();
        }
        else
        {
            _context.Send(_ => raise(), null);
        }
    }
}
