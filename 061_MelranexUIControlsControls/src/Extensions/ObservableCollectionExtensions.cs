using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Melranex.UI.Controls.Extensions;

public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Calls the handler whenever the named property of any item changes: items there now and
    /// items added later are subscribed, removed items are unsubscribed. After a reset the current
    /// items are subscribed again (each once).
    /// </summary>
    public static void SubscribeToPropertyChangedEvents<T>(this ObservableCollection<T> items, string propertyName, PropertyChangedEventHandler handler)
        where T : INotifyPropertyChanged
    {
        void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == propertyName)
            {
                handler(sender, e);
            }
        }

        void Subscribe(T item)
        {
            item.PropertyChanged -= OnItemPropertyChanged;
            item.PropertyChanged += OnItemPropertyChanged;
        }

        foreach (var item in items)
        {
            Subscribe(item);
        }

        items.CollectionChanged += (_, e) =>
        {
            foreach (T removed in e.OldItems ?? new T[0])
            {
                removed.PropertyChanged -= OnItemPropertyChanged;
            }

            var added = e.Action == NotifyCollectionChangedAction.Reset ? items : (System.Collections.IEnumerable)(e.NewItems ?? new T[0]);
            foreach (T item in added)
            {
                Subscribe(item);
            }
        };
    }
}
