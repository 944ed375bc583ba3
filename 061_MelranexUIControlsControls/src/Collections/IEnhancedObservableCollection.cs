namespace Melranex.UI.Controls.Collections;

/// <summary>
/// The writable, sortable source collection behind a group of the grouped collections.
/// </summary>
public interface IEnhancedObservableCollection<T> : IRangeCollection<T>, ISortableCollection<T>
{
}
