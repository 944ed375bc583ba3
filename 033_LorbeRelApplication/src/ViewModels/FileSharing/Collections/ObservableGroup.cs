/*
 * A collection of values tagged with a fixed key. It returns itself as its own Source, so it can
 * act as a group directly.
 */
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections
{
    public class ObservableGroup<TKey, TValue>
        : EnhancedObservableCollection<TValue>,
          IReadOnlyObservableGroup<TKey, TValue>
    {
        public TKey Key { get; }

        public IEnhancedObservableCollection<TValue> Source => this;

        public ObservableGroup(TKey key)
        {
            Key = key;
        }
    }
}
