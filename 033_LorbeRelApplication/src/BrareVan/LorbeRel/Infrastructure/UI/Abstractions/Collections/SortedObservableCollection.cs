using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;

/// <summary>
/// Keeps its items ordered by the comparer: Add inserts after the last item that is not greater.
/// </summary>
public class SortedObservableCollection<T>(IComparer<T> comparer) : ObservableCollection<T>
{
    private readonly IComparer<T> _comparer = comparer;

    public new void Add(T item)
    {
        var index = Count;
        while (index > 0 && _comparer.Compare(this[index - 1], item) > 0)
        {
            index--;
        }

        InsertItem(index, item);
    }

    public ReadOnlyObservableCollection<T> AsReadOnly() => new(this);
}
