using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.Collections.Interfaces;

/// <summary>
/// The writable, sortable source collection behind a group of the grouped collections.
/// </summary>
public interface IEnhancedObservableCollection<T> : IRangeCollection<T>, ISortableCollection<T>
{
}
