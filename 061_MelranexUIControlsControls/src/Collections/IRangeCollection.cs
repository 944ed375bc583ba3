using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// An observable list that takes many items in one change.
/// </summary>
public interface IRangeCollection<T> : IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    void AddRange(IEnumerable<T> items);

    void RemoveRange(IEnumerable<T> items);

    void ReplaceRange(IEnumerable<T> items);
}
