using System.Collections.Generic;
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.Collections;

/// <summary>
/// Представляет собой элемент в ObservableCollection (который также является коллекцией).
/// </summary>
/// <typeparam name="TGroupKey">Элемент IReadOnlyObservableGroup.Key.Type.</typeparam>
/// <typeparam name="TItemKey">Элемент ключа, в ObservableCollection ConcurrentDictionary.Key.Type.</typeparam>
/// <typeparam name="TItemValue">Элемент ключа ObservableCollection.Values.Type.</typeparam>
public class ObservableKeyedGroup<TGroupKey, TItemKey, TItemValue>
: GroupedObservableCollection<TItemKey, TItemValue>
, IReadOnlyObservableGroup<TGroupKey, TItemValue>
{
    public TGroupKey Key { get; }

    public ObservableKeyedGroup(TGroupKey key)
    {
        Key = key;
    }

    /// <summary>
    /// Hides the base enumerator so enumeration yields the values from Source, matching
    /// IReadOnlyObservableGroup of TItemValue.
    /// </summary>
    public new IEnumerator<TItemValue> GetEnumerator()
    {
        return Source.GetEnumerator();
    }
}
