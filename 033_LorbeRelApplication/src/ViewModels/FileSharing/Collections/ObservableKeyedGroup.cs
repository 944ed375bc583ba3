using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections
{
    /// <summary>
    /// Groups items by item key within a group that has its own key.
    /// </summary>
    public class ObservableKeyedGroup<TGroupKey, TItemKey, TItemValue>
        : ReadOnlyGroupedObservableCollection<TItemKey, TItemValue>,
          IReadOnlyObservableGroup<TGroupKey, TItemValue>
    {
        public TGroupKey Key { get; }

        public ObservableKeyedGroup(TGroupKey key)
        {
            Key = key;
        }

        /// <summary>
        /// Hides the base enumerator so that foreach over this type yields the values from Source;
        /// callers going through the base type or interface still get the base enumerator.
        /// </summary>
        public new IEnumerator<TItemValue> GetEnumerator()
        {
            return Source.GetEnumerator();
        }
    }
}
