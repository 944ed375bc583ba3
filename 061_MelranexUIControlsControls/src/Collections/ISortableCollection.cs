using System;
using System.ComponentModel;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// An observable list that reorders its items in place by a key.
/// </summary>
public interface ISortableCollection<T>
{
    void Sort(Func<T, IComparable> selector, ListSortDirection direction = ListSortDirection.Ascending);
}
