/*
 * An observable collection that carries a fixed key, so it also serves as an IGrouping; its Source
 * is the group itself.
 */
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.Collections;

public class ObservableGroup<TKey, TValue> : EnhancedObservableCollection<TValue>, IReadOnlyObservableGroup<TKey, TValue>
{
    public ObservableGroup(TKey key)
    {
        Key = key;
    }

    public TKey Key { get; }

    public IEnhancedObservableCollection<TValue> Source => this;
}
