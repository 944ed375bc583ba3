using System.Linq;
using System.Runtime.CompilerServices;

namespace LorbeRel.Application.Collections.Interfaces;

/// <summary>
/// Read-only group of observable items.
/// For use in general WPF bindings where write access is not required.
/// </summary>
public interface IReadOnlyObservableGroup<out TKey, TValue> : IReadOnlyCollection<TValue>, IGrouping<TKey, TValue>
{
    /// <summary>
    /// Source <see cref="ObservableGroup{TKey,TValue}"/> collection is built from.
    /// </summary>
    IEnhancedObservableCollection<TValue> Source { get; }
}
