/*
 * Merges the connection targets of several search-overlay providers into one grouped, sorted and
 * filterable collection. Each sort, filter, group selector and group factory delegate finds the
 * one provider that supports the item or key and forwards to that provider's own option. Property
 * sets and predefined group keys are unions across all providers. The constructor creates the
 * predefined groups, copies each provider's current items into Source and subscribes to its
 * changes. OnSourceCollectionChanged then keeps Source and a per-provider snapshot in step,
 * disposing targets as they leave.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class SearchConnectionTargetGroupedObservableCollection
    : GroupedObservableCollection<IConnectionTargetGroupKey, IConnectionTarget>
{
    /// <summary>
    /// Searched by GetProviderFor; each item or group key must be supported by exactly one of these
    /// providers.
    /// </summary>
    private readonly ISearchOverlayConnectionTargetProvider[] _providers;
    /// <summary>
    /// Keyed by each provider's source collection object, this holds a copy of the items last taken
    /// from that source, because after a Reset the source no longer reports which items it held.
    /// </summary>
    private readonly Dictionary<object, List<IConnectionTarget>> _mappings = [];

    public SearchConnectionTargetGroupedObservableCollection(ISearchOverlayConnectionTargetProvider[] providers)
    {
        _providers = providers;
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>()
        {
            Item = new ItemOptions<IConnectionTarget>()
            {
                Sort = new SortDescription<IConnectionTarget>()
                {
                    Properties = providers!.SelectMany(x => x.Options.Item.Sort.Properties).ToHashSet(),
                    Selector = x => GetProviderFor(x).Options.Item.Sort.Selector(x),
                },
                Filter = new FilterDescription<IConnectionTarget, string>()
                {
                    Properties = providers!.SelectMany(x => x.Options.Item.Filter.Properties).ToHashSet(),
                    Predicate = (item, filter) =>                            
                        GetProviderFor(item).Options.Item.Filter.Predicate(item, filter)
                }
            },
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>()
            {
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>()
                {
                    Properties = providers!.SelectMany(x => x.Options.Group.Filter.Properties).ToHashSet(),
                    Predicate = (x, filter) => GetProviderFor(x.Key).Options.Group.Filter.Predicate(x, filter)
                },
                Predefined = providers!.SelectMany(x => x.Options.Group.Predefined).ToHashSet(),
                Selector = x => GetProviderFor(x).Options.Group.Selector(x),
                Factory = x => GetProviderFor(x).Options.Group.Factory(x),
                Sort = new SortDescription<IConnectionTargetGroupKey>()
                {
                    Selector = x => GetProviderFor(x).Options.Group.Sort.Selector(x)
                }
            }
        };

        foreach (var key in Options!.Group.Predefined)
        {
            // Predefined groups are created up front from the merged key set, so they exist before
            // any item is added.
            Add(Options.Group.Factory(key));
        }
        
        foreach (var provider in providers)
        {
            provider.Source.CollectionChanged += OnSourceCollectionChanged;
            // The snapshot is a separate list, so later edits to the source do not alter it until
            // the handler applies them.
            _mappings.Add(provider.Source, provider.Source.ToList());
            Source.AddRange(provider.Source);
        }
        
        // Refresh runs once, after every provider's items are already in Source.
        Refresh();
    }
    
    private ISearchOverlayConnectionTargetProvider GetProviderFor(IConnectionTargetGroupKey item)
    {
        // Single throws if no provider, or more than one, claims the key; the item overload below
        // behaves the same way.
        return _providers.Single(x => x.IsItemSupported(item));
    }
    
    private ISearchOverlayConnectionTargetProvider GetProviderFor(IConnectionTarget item)
    {
        return _providers.Single(x => x.IsItemSupported(item));
    }
    
    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (sender == null)
        {
            return;
        }
        
        // Only sources registered in the constructor are subscribed, so any sender raised here has
        // a snapshot entry.
        var items = _mappings[sender];
        
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    // A missing NewItems list is treated as an empty array, so the add becomes a
                    // no-op.
                    var adding = e.NewItems?.Cast<IConnectionTarget>().ToArray() ?? [];
                    items!.AddRange(adding);
                    Source.AddRange(adding);

                    break;
                }

            case NotifyCollectionChangedAction.Remove:
                {
                    var removing = e.OldItems?.Cast<IConnectionTarget>().ToArray() ?? [];
                    items!.RemoveRange(removing);
                    Source.RemoveRange(removing);
                    // Removed targets that implement IDisposable are disposed after they have left
                    // Source.
                    foreach (var item in removing)
                    {
                        (item as IDisposable)?.Dispose();
                    }

                    break;
                }

            case NotifyCollectionChangedAction.Reset:
                {
                    // Example: when a source holding A and B is reset to hold C, A and B are
                    // removed and disposed using the snapshot. The source is then re-read, and C
                    // is added to both the snapshot and Source.
                    Source.RemoveRange(items);
                    foreach (var item in items)
                    {
                        (item as IDisposable)?.Dispose();
                    }

                    items!.Clear();
                    var resetting = ((IEnumerable<IConnectionTarget>)sender).ToArray();
                    items!.AddRange(resetting);
                    Source.AddRange(resetting);

                    break;
                }

            default:
                // Replace and Move notifications are not handled and raise this exception.
                throw new ArgumentOutOfRangeException();
        }
    }
}
