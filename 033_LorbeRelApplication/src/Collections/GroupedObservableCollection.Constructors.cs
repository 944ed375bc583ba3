using System;
using System.Collections.Generic;
using System.Threading;
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.Collections
{
    public partial class GroupedObservableCollection<TGroup, TItem>
    {
        public GroupedObservableCollection(GroupedCollectionOptions<TGroup, TItem> options)
            : this(options, new EnhancedObservableCollection<TItem>())
        {
        }

        /// <summary>
        /// Groups the items of source by the options and follows its changes; change events are
        /// raised on the shell's synchronization context.
        /// </summary>
        public GroupedObservableCollection(GroupedCollectionOptions<TGroup, TItem> options, IEnhancedObservableCollection<TItem> source)
            : base(GetSynchronizationContext())
        {
            _mappings = new Dictionary<TItem, TGroup>();
            SourceItemsLocker = new ReaderWriterLockSlim();
            SourceItemsActionQueue = new ThreadLocal<Queue<Action>>(() => new Queue<Action>());
            Options = options;
            Source = source;
            Source.CollectionChanged += OnSourceCollectionChanged;
            OnItemsAddSafe(Source);
        }
    }
}
