/*
 * Keeps a Version counter on a sortable observable collection. The counter rises by one on each
 * CollectionChanged event and on each PropertyChanged event except Version's own, so observers can
 * watch one property to learn that anything changed. The base is built with the shell's lazily
 * created synchronization context.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.Collections;

public class EnhancedObservableCollection<T> : SortableObservableCollection<T>, IEnhancedObservableCollection<T>
{
    private int _version;

    public EnhancedObservableCollection()
        : base(GetSynchronizationContext())
    {
        ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        ((INotifyPropertyChanged)this).PropertyChanged += IncrementOnVersionChanged;
    }

    public int Version
    {
        get => _version;
        private set
        {
            _version = value;
            OnNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Version)));
        }
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Version++;

    private void IncrementOnVersionChanged(object? sender, PropertyChangedEventArgs arg)
    {
        // This check stops recursion. The Version setter raises PropertyChanged for Version
        // itself, and without the check each increment would trigger another one.
        if (arg.PropertyName != nameof(Version))
        {
            Version++;
        }
    }

    private static SynchronizationContext GetSynchronizationContext() => LazyShellSynchronizationContext.Instance;
}
