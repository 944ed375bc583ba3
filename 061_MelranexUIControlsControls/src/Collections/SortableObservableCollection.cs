using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Melranex.UI.Controls.Collections;

/// <summary>
/// Range collection that sorts in place by moving items, so bound views keep their item
/// containers and see Move changes rather than a reset. The sort is stable.
/// </summary>
public class SortableObservableCollection<T> : ObservableRangeCollection<T>, ISortableCollection<T>
{
    public SortableObservableCollection()
    {
    }

    public SortableObservableCollection(SynchronizationContext context)
        : base(context)
    {
    }

    public void Sort(Func<T, IComparable> selector, ListSortDirection direction = ListSortDirection.Ascending)
    {
        var sorted = direction == ListSortDirection.Ascending
            ? this.OrderBy(selector).ToList()
            : this.OrderByDescending(selector).ToList();

        for (var newIndex = 0; newIndex < sorted.Count; newIndex++)
        {
            // Searched from newIndex on, so an item that occurs twice is not taken from the part
            // already sorted.
            var oldIndex = newIndex;
            while (!Equals(this[oldIndex], sorted[newIndex]))
            {
                oldIndex++;
            }

            if (oldIndex != newIndex)
            {
                Move(oldIndex, newIndex);
            }
        }
    }
}
