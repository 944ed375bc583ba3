/*
 * Constructors of a grouped read-only view: the first starts from a new empty source collection,
 * and the second attaches to a given one and groups what it already holds.
 */
using System.Collections.Generic;
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections;

public partial class ReadOnlyGroupedObservableCollection<TGroup, TItem>
{
    public ReadOnlyGroupedObservableCollection(GroupedCollectionOptions<TGroup, TItem> options)
        : this(options, new EnhancedObservableCollection<TItem>())
    {
    }

    /// <summary>
    /// Groups the items of source by the options and follows its changes.
    /// </summary>
    public ReadOnlyGroupedObservableCollection(GroupedCollectionOptions<TGroup, TItem> options, IEnhancedObservableCollection<TItem> source)
    {
        _mappings = new Dictionary<TItem, TGroup>();
        Options = options;
        Source = source;
        // Subscribes first and then adds the items already present, so the groups start in step
        // with the source and later changes flow through OnSourceCollectionChanged.
        Source.CollectionChanged += OnSourceCollectionChanged;
        OnItemsAdd(Source);
    }
}
